/*
 * Settings panel with music and sound sliders stored in PlayerPrefs. Start loads the saved values
 * or the defaults, writes them back and has EPAudio apply them; every later slider change saves
 * both values, applies them again and plays a click.
 */
using UnityEngine;
using UnityEngine.UI;

using Fabric;

using UnityEngine.Analytics;

using Spine.Unity;

public class Options : Entity 
{
	
	Slider slideMusic;
	Slider slideAudio;
	
	public static int maxslider = 7;

	public override void Start()
	{
		slideMusic = this.transform.Find("MusicSlider").gameObject.GetComponent<Slider>();
		slideAudio = this.transform.Find("SoundSlider").gameObject.GetComponent<Slider>();
		
		if(PlayerPrefs.HasKey(G.keyMusicVolume))
		{
			slideMusic.value = PlayerPrefs.GetInt(G.keyMusicVolume);
		}
		else
		{
			// Integer arithmetic: 3 * 7 / 4 is 21 / 4, giving a music default of 5.
			slideMusic.value = 3* maxslider /4;
		}
		if(PlayerPrefs.HasKey(G.keySoundVolume))
		{
			slideAudio.value = PlayerPrefs.GetInt(G.keySoundVolume);
		}
		else
		{
			slideAudio.value = maxslider;
		}

		// Listeners are attached only after the starting values are set, so loading them plays no
		// click.
		slideMusic.onValueChanged.AddListener(delegate { ValueChangeCheck(); });
		slideAudio.onValueChanged.AddListener(delegate { ValueChangeCheck(); });
		
		// Writing here stores the defaults on the first run, so later reads of the keys find
		// values.
		Save();
		EPAudio.instance.CheckVolumes();

	}

	void OnClose(){
		EPAudio.instance.Play(EPAudio.instance.quitstage, bus:EPAudio.Bus.SFX);
	}

	public void ValueChangeCheck()
	{
		ValueChangeDelay();
	}
	
	void ValueChangeDelay()
	{	
		Save();
		EPAudio.instance.CheckVolumes();
		EPAudio.instance.Play(EPAudio.instance.sliderClick, bus:EPAudio.Bus.SFX);
	}
	
	public override void Update()
	{
		
	}
	
	void Save()
	{
		PlayerPrefs.SetInt(G.keyMusicVolume, (int)(slideMusic.value));
		PlayerPrefs.SetInt(G.keySoundVolume, (int)(slideAudio.value));
	}
}
