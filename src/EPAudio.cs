/*
 * Central sound player, reached through the static instance that Awake sets. Awake adds two music
 * sources and a pool of 32 effect sources to this object, then fills the name table and clip
 * arrays. Effects pass from Play by name, to Play on an array, to Play on a single clip. That last
 * overload throttles repeats per clip through ClipData, picks a free pooled source and sets its
 * volume and pitch. Music alternates between two sources in PlayTrack, and Update moves each
 * source's volume in its fade direction every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class EPAudio : Entity
{
	public static EPAudio instance;

	/// <summary>
	/// SFX is the pool of effect channels that Play uses.
	/// </summary>
	public enum Bus
	{
		SFX
	}

	/// <summary>
	/// One music source and its fade direction: +1 makes Update raise its volume, -1 lowers it, and
	/// 0 holds it.
	/// </summary>
	public class Track
	{
		public AudioSource track;
		public float fade;
	}

	/// <summary>
	/// Per-key playback settings, created on first use by GetClipData; a play is dropped while
	/// Time.time has not yet passed nextPlayClip.
	/// </summary>
	public class ClipData
	{
		public float nextPlayClip;
		public float delayBetweenClips = 0.05f;
		/// <summary>
		/// Added to the caller's pitch spread, so a caller spread of 0 gives a pitch of 1 plus
		/// Fensatia.RandomRange(-0.03, 0.03).
		/// </summary>
		public float pitchMod = 0.03f;
	}

	/// <summary>
	/// Source that PlayTrack treats as current; it is only ever tr1 or tr2.
	/// </summary>
	private Track currTrack;
	private AudioSource aud0;

	private const float delayBetweenClips = 0.01f;
	private const int numAuds = 32;
	/// <summary>
	/// Pool slot where the next free-source search begins; the modulo after each play keeps it in
	/// 0..31.
	/// </summary>
	private int currSoundEffectAud;

	[HideInInspector]
	private AudioSource[] soundEffectAuds;

	[Header( "Music" )]
	public AudioClip track1;
	public AudioClip track2;

	[Header( "Interface" )]
	public AudioClip button1;
	public AudioClip button2;
	public AudioClip button3;
	public AudioClip button4;
	public AudioClip win;
	public AudioClip win2;
	public AudioClip keyunlock;
	public AudioClip keyunlock2;
	public AudioClip revealLetter;
	public AudioClip close;
	public AudioClip popup1;
	public AudioClip popup2;
	public AudioClip popup3;
	public AudioClip popup4;
	public AudioClip slidein;
	public AudioClip slideout;
	public AudioClip menuin;
	public AudioClip menuout;
	public AudioClip badnotice;
	public AudioClip enterportal;
	public AudioClip elimletter;
	public AudioClip hint1;
	public AudioClip hint2;
	public AudioClip hint3;
	public AudioClip hint4;
	public AudioClip type;
	public AudioClip metal;
	public AudioClip goldcoin;
	public AudioClip fail;
	public AudioClip bonusChime;
	public AudioClip firework;
	public AudioClip bonusChime2;
	public AudioClip confetti;
	public AudioClip dropgold;
	public AudioClip sliderClick;
	public AudioClip scrambleClick;
	public AudioClip wand;
	public AudioClip nextstage;
	public AudioClip quitstage;
	public AudioClip tap2;
	public AudioClip biggo;
	public AudioClip biggo2;
	public AudioClip startpuzzle;
	public AudioClip blockToCoin;
	public AudioClip breakReward;
	public AudioClip bubble1;
	public AudioClip bubble2;
	public AudioClip bubble3;
	public AudioClip bip;
	public AudioClip inappPurchase;

	private AudioClip prevTrack;

	[HideInInspector]
	public AudioClip[] keyunlocks;
	[HideInInspector]
	public AudioClip[] wins;
	[HideInInspector]
	public AudioClip[] bubbles;

	private bool doForcedPitch;
	private float forcedPitch;

	private Track tr1 = new Track();
	private Track tr2 = new Track();
	/// <summary>
	/// Holds both music tracks, so Update can fade whichever one is rising or falling.
	/// </summary>
	private List< Track > tracks = new List< Track >();

	public bool musicEnabled = true;
	public bool soundfxEnabled = true;

	/// <summary>
	/// Keys are the AudioClip or AudioClip[] passed to Play, so an array and each clip in it keep
	/// separate throttles.
	/// </summary>
	public Dictionary< object, ClipData > clipData = new Dictionary< object, ClipData >();
	/// <summary>
	/// Values are either a single AudioClip or an AudioClip[]; Play(string) checks for both.
	/// </summary>
	public Dictionary< string, object > namedClips = new Dictionary< string, object >();
	/// <summary>
	/// Looping sources started by Play, kept so StopLoops can end them.
	/// </summary>
	private List< AudioSource > loops = new List< AudioSource >();

	public float masterSoundVolume = 1;
	public float trackVolume = 1;

	public override void Awake()
	{
		base.Awake();

		instance = this;

		aud0 = gameObject.AddComponent< AudioSource >();
		aud0.hideFlags = HideFlags.HideInInspector;

		tr1.track = gameObject.AddComponent< AudioSource >();
		tr1.track.hideFlags = HideFlags.HideInInspector;
		tr2.track = gameObject.AddComponent< AudioSource >();
		tr2.track.hideFlags = HideFlags.HideInInspector;

		currTrack = tr1;
		tracks.Add( tr1 );
		tracks.Add( tr2 );

		keyunlocks = new AudioClip[] { keyunlock, keyunlock2 };
		wins = new AudioClip[] { win, win2 };
		bubbles = new AudioClip[] { bubble1, bubble2, bubble3 };

		soundEffectAuds = new AudioSource[ numAuds ];
		for ( int i = 0; i < numAuds; ++i )
		{
			soundEffectAuds[i] = gameObject.AddComponent< AudioSource >();
			soundEffectAuds[i].hideFlags = HideFlags.HideInInspector;
		}

		// With zero delay, nextPlayClip equals the play time, and the check is strict, so these
		// still play at most once per frame.
		GetClipData( firework ).delayBetweenClips = 0;
		GetClipData( scrambleClick ).delayBetweenClips = 0;

		namedClips["button1"] = button1;
		namedClips["button2"] = button2;
		namedClips["button3"] = button3;
		namedClips["button4"] = button4;
		namedClips["win"] = win;
		namedClips["type"] = type;
		namedClips["tap2"] = tap2;
		namedClips["biggo"] = biggo;
	}

	/// <summary>
	/// Creates a default ClipData the first time a key is seen and returns that same entry
	/// afterwards, so changes made through it persist.
	/// </summary>
	public ClipData GetClipData( object obj )
	{
		if ( !clipData.ContainsKey( obj ) )
		{
			clipData[obj] = new ClipData();
		}

		return clipData[obj];
	}

	/// <summary>
	/// Only gates later PlayTrack calls; a track already playing keeps playing.
	/// </summary>
	public void ToggleMusic( bool b )
	{
		musicEnabled = b;
	}

	public void ToggleSoundFX( bool b )
	{
		soundfxEnabled = b;
	}

	void Start()
	{
		base.Start();
	}

	void Update()
	{
		base.Update();

		foreach ( var t in tracks )
		{
			// Moves volume by half a unit per second in the fade direction, clamped to
			// 0..trackVolume. A fade-in to trackVolume 1 takes 2 s, and to 0.5 takes 1 s. Lowering
			// trackVolume caps both tracks at once.
			t.track.volume = Mathf.Clamp( t.track.volume + t.fade * 0.5f * Time.deltaTime, 0, trackVolume );
		}
	}

	/// <summary>
	/// Sets the shared flag around the call so Play uses the given pitch instead of a random
	/// spread; the flag is cleared right after, because Play runs to completion inside it.
	/// </summary>
	public void PlayForcedPitch( string name, float vol = 1, float pitch = 0, float delay = 0 )
	{
		doForcedPitch = true;
		forcedPitch = pitch;
		Play( name, vol, forcedPitch, delay );
		doForcedPitch = false;
	}

	public void PlayForcedPitch( AudioClip clip, float vol = 1, float pitch = 0, float delay = 0 )
	{
		doForcedPitch = true;
		forcedPitch = pitch;
		Play( clip, vol, forcedPitch, delay, false );
		doForcedPitch = false;
	}

	public void Play( string name, float vol = 1, float pitchMod = 0, float delay = 0 )
	{
		if ( name != null )
		{
			if ( namedClips.ContainsKey( name ) )
			{
				var clip = namedClips[name] as AudioClip;
				var clips = namedClips[name] as AudioClip[];

				if ( clip != null )
				{
					Play( clip, vol, pitchMod, delay, false );
					return;
				}

				if ( clips != null )
				{
					Play( clips, vol, pitchMod, delay );
					return;
				}
			}
			else
			{
				print( "warn: AudioClip not found " + name );
			}
		}
	}

	/// <summary>
	/// Plays one clip of the array, throttled under the array's own ClipData and again under the
	/// chosen clip's. The array's pitchMod is added here and the clip's in the next overload, so
	/// the defaults give a spread of 0.06.
	/// </summary>
	public AudioSource Play( AudioClip[] clips, float vol = 1, float pitchMod = 0, float delay = 0 )
	{
		AudioSource source = null;

		if ( soundfxEnabled && clips != null )
		{
			var data = GetClipData( clips );
			if ( data.nextPlayClip < Time.time )
			{
				pitchMod += data.pitchMod;
				source = Play( Fensatia.RandomElement< AudioClip >( clips ), vol, pitchMod, delay, false );
				data.nextPlayClip = Time.time + data.delayBetweenClips;
			}
		}

		return source;
	}

	/// <summary>
	/// Stops only sources still looping and playing, since a pooled source may have been reused for
	/// a one-shot clip after it was added. Then it forgets all of them.
	/// </summary>
	public void StopLoops()
	{
		foreach ( var aud in loops )
		{
			if ( aud.loop && aud.isPlaying )
			{
				aud.Stop();
			}
		}

		loops.Clear();
	}

	public AudioSource Play( AudioClip clip, float vol = 1, float pitchMod = 0, float delay = 0, bool loop = false, Bus bus = Bus.SFX )
	{
		AudioSource source = null;

		// Turns game-time delay into real seconds, since PlayDelayed ignores timeScale. For
		// example, a 0.5 delay at timeScale 0.5 becomes 1 s. While paused at timeScale 0 the delay
		// stays in real seconds.
		if ( Time.timeScale > 0 )
		{
			delay /= Time.timeScale;
		}

		if ( soundfxEnabled && clip != null )
		{
			var data = GetClipData( clip );
			// The throttle is advanced before a source is sought, so a play skipped because the
			// pool is full still blocks repeats of that clip for delayBetweenClips.
			if ( data.nextPlayClip < Time.time )
			{
				data.nextPlayClip = Time.time + data.delayBetweenClips;
				pitchMod += data.pitchMod;

				// Find a free channel, starting from the current one
				AudioSource aud = null;
				// Walks at most once around the pool from currSoundEffectAud, wrapping at the end.
				// With a start of 30 and slots 30 and 31 busy, slot 0 is used.
				int index = currSoundEffectAud;
				for ( int i = 0; i < soundEffectAuds.Length; ++i )
				{
					var candidate = soundEffectAuds[index];
					if ( !candidate.isPlaying )
					{
						aud = candidate;
						break;
					}

					index++;
					index %= soundEffectAuds.Length;
				}

				// Every source is busy, so the sound is skipped and null is returned.
				if ( aud == null )
				{
					return null;
				}

				currSoundEffectAud = index;
				source = aud;

				aud.clip = clip;
				aud.volume = vol * masterSoundVolume;
				// Pitch spread is the caller's pitchMod plus the clip's; a forced pitch set just
				// below overrides it.
				aud.pitch = 1 + Fensatia.RandomRange( -pitchMod, pitchMod );

				if ( doForcedPitch )
				{
					aud.pitch = forcedPitch;
				}

				aud.loop = loop;

				// Delays below G.epsilon start at once; longer ones are scheduled in real seconds.
				if ( delay < G.epsilon )
				{
					aud.Play();
				}
				else
				{
					aud.PlayDelayed( delay );
				}

				// Moving past the slot just used makes the next search start one after it; in the
				// example above, at slot 1.
				currSoundEffectAud++;
				currSoundEffectAud %= numAuds;

				if ( loop )
				{
					loops.Add( aud );
				}
			}
		}

		return source;
	}

	/// <summary>
	/// On first use, stores defaults of full sound volume and a music value of 5, both on the
	/// Options.maxslider scale, then converts each to a 0..1 factor. With a maxslider of 10, the
	/// default music volume would be 0.5. masterSoundVolume affects effects started afterwards, and
	/// trackVolume takes effect through the clamp in Update.
	/// </summary>
	public void CheckVolumes()
	{
		if ( !PlayerPrefs.HasKey( G.keySoundVolume ) )
		{
			PlayerPrefs.SetInt( G.keySoundVolume, Options.maxslider );
		}

		if ( !PlayerPrefs.HasKey( G.keyMusicVolume ) )
		{
			PlayerPrefs.SetInt( G.keyMusicVolume, 5 );
		}

		masterSoundVolume = (float)PlayerPrefs.GetInt( G.keySoundVolume ) / (float)Options.maxslider;
		trackVolume = (float)PlayerPrefs.GetInt( G.keyMusicVolume ) / (float)Options.maxslider;
	}

	public void PlayTrack( AudioClip newTrack, bool fade = true )
	{
		// Asking for the track already playing is a no-op; prevTrack changes only when a track
		// starts, so one asked for while music is off plays when asked for again.
		if ( musicEnabled && newTrack != null && newTrack != prevTrack )
		{
			// The outgoing track either fades out through Update or stops at once.
			if ( fade )
			{
				currTrack.fade = -1;
			}
			else
			{
				currTrack.track.Stop();
			}

			// Switches to the other source, so a third track started during a crossfade reuses the
			// one still fading out.
			if ( currTrack == tr1 )
			{
				currTrack = tr2;
			}
			else
			{
				currTrack = tr1;
			}

			currTrack.track.clip = newTrack;
			currTrack.track.Play();
			currTrack.track.loop = true;
			currTrack.fade = 1;

			// When fading, the new track starts from silence and Update ramps it up; otherwise it
			// starts at trackVolume.
			if ( fade )
			{
				currTrack.track.volume = 0;
			}
			else
			{
				currTrack.track.volume = trackVolume;
			}

			prevTrack = newTrack;
		}
	}

	/// <summary>
	/// Stops both sources but keeps prevTrack, so a later PlayTrack with that same clip does
	/// nothing.
	/// </summary>
	public void StopTrack()
	{
		tr1.track.Stop();
		tr2.track.Stop();
	}
}
