/*
 * Drives the game's effect, audio, button, layout and screen-fade components frame by frame and
 * checks the state they leave behind. Tests build bare objects with Make and advance the clock
 * through the GameTest base's Host, where Frame runs one update and Wait runs a span of seconds.
 * They then assert on transforms, colours, audio sources, touch lists and whether objects have
 * been destroyed. Singletons from the base, such as EPAudio.instance, Puzzle.instance and the
 * captured log, carry state from step to step, so the order of calls and waits inside a test
 * matters.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : GameTest
{
    /// <summary>
    /// Every object is named x. Parenting uses worldPositionStays false, so a null parent leaves it
    /// a root. The position is set after parenting, which makes x and y local to the parent rather
    /// than world values.
    /// </summary>
    static GameObject Make(float x = 0, float y = 0, Transform parent = null)
    {
        var obj = new GameObject("x");
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = new Vector3(x, y);
        return obj;
    }

    /// <summary>
    /// Passes when actual lies within tolerance either side of expected, with both ends included.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.01f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);

    /// <summary>
    /// Compares x and y only; this overload never checks z.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Near(expected.x, actual.x, tolerance);
        Near(expected.y, actual.y, tolerance);
    }

    /// <summary>
    /// Finds sources by clip name among the AudioSource components on EPAudio's own object that are
    /// playing; tests count the results to see how many channels a sound holds.
    /// </summary>
    static AudioSource[] Playing(string clip) => EPAudio.instance.GetComponents<AudioSource>().Where(a => a.isPlaying && a.clip.name == clip).ToArray();

    /// <summary>
    /// Each phase gets one frame with a single touch at the point, and a final empty frame lets
    /// components see the finger gone, so Hold(at, Began) runs two frames.
    /// </summary>
    static void Hold(Vector2 at, params TouchPhase[] phases)
    {
        foreach (var phase in phases)
        {
            Input.touches = new[] { new Touch { position = at, phase = phase } };
            Host.Frame();
        }
        Input.touches = new Touch[0];
        Host.Frame();
    }

    [Fact]
    public void AnimPlaysOverTheScaleItFirstFound()
    {
        var obj = Make();
        obj.transform.localScale = new Vector3(2, 2, 1);
        EPAnim.Apply(obj, EPAnim.Test);
        Host.Wait(0.2f);
        Assert.True(obj.transform.localScale.x < 2);
        // This anim is applied while the Test anim has already shrunk the object, yet it still
        // scales from 2, the scale found first. One frame in, it reads 2 × 1.009, not a factor of
        // the shrunken value.
        EPAnim.Apply(obj, "JellyTap");
        Host.Frame();
        Near(2 * 1.009f, obj.transform.localScale.x, 0.001f);
        Host.Wait(0.4f);
        // After 0.4 s the scale is back to exactly (2, 2, 1) and the EPAnim component has removed
        // itself.
        Assert.Equal(new Vector3(2, 2, 1), obj.transform.localScale);
        Assert.Null(obj.GetComponent<EPAnim>());
        EPAnim.Apply(obj, EPAnim.Test);
        Host.Wait(0.6f);
        // A fresh run starts over from the restored 2, so 0.6 s into Test the scale is 2 × 0.327.
        Near(2 * 0.327f, obj.transform.localScale.x, 0.001f);
    }

    [Fact]
    public void InterpMovesBendsScalesAndTurns()
    {
        var obj = Make();
        obj.transform.localScale = new Vector3(2, 2, 1);
        var terp = obj.AddComponent<EPInterp>();
        // Moves from the origin to (10, 0) over 0.5 s, linearly, starting from a scale of 2.
        terp.Set(new Vector3(10, 0), 0.5f, Easing.Linear);
        terp.Bend(0.5f);
        terp.SetScale1Rel(2);
        terp.rot1 = 90;
        int done = 0;
        terp.onfinish = t => done++;
        Host.Wait(0.25f);
        // At 0.25 s, halfway, the straight path would be at (5, 0). Bend(0.5) lifts it to (5, 5),
        // an offset of 0.5 × the distance of 10. Meanwhile the scale passes 3 on its way from 2 to
        // 4.
        Near(new Vector3(5, 5), obj.transform.localPosition);
        Near(3, obj.transform.localScale.x);
        Host.Wait(0.3f);
        // At 0.55 s the interp has passed its 0.5 s end: position, scale (4, 4, 1) and the 90
        // degree turn are exact, onfinish ran once and the component is gone.
        Near(new Vector3(10, 0), obj.transform.localPosition, 0.0001f);
        Assert.Equal(new Vector3(4, 4, 1), obj.transform.localScale);
        Assert.Equal(90, obj.transform.eulerAngles.z);
        Assert.Equal(1, done);
        Assert.Null(obj.GetComponent<EPInterp>());
    }

    [Fact]
    public void InterpForceFinishesAndGoesWithItsObject()
    {
        var obj = Make();
        var terp = obj.AddComponent<EPInterp>();
        // Ten seconds would not end during the test, so the end values below come from ForceFinish
        // alone.
        terp.Set(new Vector3(4, 4), 10, Easing.Linear, true);
        terp.SetScale1Abs(0.5f);
        Host.Frame();
        terp.ForceFinish();
        Assert.Equal(new Vector3(4, 4), obj.transform.localPosition);
        Assert.Equal(0.5f, obj.transform.localScale.x);
        // With the fourth Set argument true, the test expects the object itself to be destroyed by
        // the next frame.
        Host.Frame();
        Assert.True(obj == null);
    }

    [Fact]
    public void InterpFollowsAMovingTarget()
    {
        var target = Make(100);
        target.AddComponent<EPManual>();
        var obj = Make();
        var terp = obj.AddComponent<EPInterp>();
        terp.Set(new Vector3(0, 10), 1, Easing.Linear);
        // The destination becomes the target's position plus the (0, 10) given to Set.
        terp.SetPos1ToGameObject(target);
        Host.Wait(0.5f);
        // The target moves and is destroyed with 0.5 s still to run, yet the interp ends at (200,
        // 10), the target's last position plus the offset.
        target.transform.localPosition = new Vector3(200, 0);
        Object.Destroy(target);
        Host.Wait(0.6f);
        Near(new Vector3(200, 10), obj.transform.localPosition, 0.0001f);
    }

    [Fact]
    public void InterpExplosionsLandOnTheTarget()
    {
        // Both interps head for the origin over 1 s. ExplodeUp and Explode add an outward drift of
        // speed 100: upward for the first, and for the second in a direction checked here only by
        // distance.
        var up = Make().AddComponent<EPInterp>();
        up.Set(Vector3.zero, 1, Easing.Linear);
        up.ExplodeUp(100);
        var any = Make().AddComponent<EPInterp>();
        any.Set(Vector3.zero, 1, Easing.Linear);
        any.Explode(100);
        Host.Wait(0.5f);
        // Drifted half a second at 100 a second, pulled back by 0.5^5.
        var p = up.transform.localPosition;
        Assert.True(p.y > 40 && Mathf.Abs(p.x) < p.y);
        // 50 × (1 − 1/32) ≈ 48.4, with 0.5 leeway.
        Near(50 * (1 - 1 / 32f), any.transform.localPosition.magnitude, 0.5f);
        Host.Wait(0.6f);
        // At 1.1 s, past the 1 s end, the drift is gone and the object sits exactly on its target.
        Assert.Equal(Vector3.zero, up.transform.localPosition);
    }

    [Fact]
    public void FadeScaleShakeAndSpasmEndAndGo()
    {
        var sprite = Make().AddComponent<SpriteRenderer>();
        // Fades the sprite's alpha to 0 over 0.5 s with an identity curve, so at 0.25 s it should
        // read 0.5.
        sprite.gameObject.AddComponent<EPFade>().Fade(0, 0.5f, k => k);
        var image = Make().AddComponent<Image>();
        image.gameObject.AddComponent<EPFade>().Fade(1, 0, 0, 0.5f, 0, null);
        Assert.Equal(new Color(1, 0, 0, 0.5f), image.color);
        var scaled = Make();
        var scale = scaled.AddComponent<EPScale>();
        scale.scale1 = 3;
        // Scales from Make's default of 1 toward scale1 3 over 0.5 s. It reads about 2 at the 0.25
        // s check and exactly 3 when finished fires, after which the object is destroyed.
        scale.Set(0.5f);
        float end = 0;
        scale.finished = () => end = scaled.transform.localScale.x;
        var shaken = Make(1, 2);
        // Only x shakes: y stays 2 mid-shake, and the position returns to (1, 2) by 0.65 s, when
        // EPShake has gone.
        shaken.AddComponent<EPShake>().QuickHorizontal();
        var spasm = Make();
        spasm.transform.localScale = new Vector3(2, 2, 1);
        spasm.AddComponent<EPSpasm>();
        Host.Wait(0.05f);
        // A second spasm takes over the first one's resting scale.
        spasm.AddComponent<EPSpasm>();
        // The jump above 2.5 shows with no frame run since the second spasm was added.
        Assert.True(spasm.transform.localScale.y > 2.5f);
        Host.Wait(0.05f);
        Assert.NotEqual(1, shaken.transform.localPosition.x);
        Assert.Equal(2, shaken.transform.localPosition.y);
        // That makes 0.25 s in all: the sprite is halfway through its fade and the EPScale halfway
        // through its climb.
        Host.Wait(0.15f);
        Near(0.5f, sprite.color.a);
        Near(2, scaled.transform.localScale.x, 0.05f);
        Host.Wait(0.4f);
        Assert.Equal(new Color(1, 1, 1, 0), sprite.color);
        Assert.Null(sprite.GetComponent<EPFade>());
        Assert.Equal(3, end);
        Assert.True(scaled == null);
        Assert.Equal(new Vector3(1, 2), shaken.transform.localPosition);
        Assert.Null(shaken.GetComponent<EPShake>());
        // The spasms leave the original (2, 2, 1), not a scale from mid-spasm, and none of them
        // stays.
        Assert.Equal(new Vector3(2, 2, 1), spasm.transform.localScale);
        Assert.Empty(spasm.GetComponents<EPSpasm>());
    }

    [Fact]
    public void SpinRockPulseEnlargeAndManualRun()
    {
        var enlarge = Make().AddComponent<EPEnlarge>();
        enlarge.transform.localScale = new Vector3(2, 2, 1);
        Host.Frame();
        // Enlarge starts after one frame, from the scale of 2 set before it.
        enlarge.Enlarge();
        var spin = Make().AddComponent<EPSpin>();
        var rock = Make().AddComponent<EPBobbleAngle>();
        var pulse = Make();
        pulse.transform.localScale = new Vector3(2, 2, 1);
        pulse.AddComponent<EPPulse>();
        var manual = Make().AddComponent<EPManual>();
        manual.onupdate = m => m.iota1++;
        Host.Wait(0.4f);
        // manual counts 24 updates in these 0.4 s, and spin's −144 is −6 per update over those 24;
        // the angle stays unwrapped.
        Assert.Equal(-6 * 24, spin.transform.localEulerAngles.z);
        // The rock angle follows 8 × sin(4t) with t = 0.4.
        Near(8 * Mathf.Sin(4 * 0.4f), rock.transform.localEulerAngles.z);
        // Pulse is checked against Time.time rather than 0.4. Its factor runs from 1 to 1.2, so
        // the scale stays between 2 and 2.4.
        Near(2 * (1 + 0.2f * (1 + Mathf.Sin(Time.time * 4.2f)) / 2), pulse.transform.localScale.x, 0.0001f);
        Assert.Equal(24, manual.iota1);
        // 2.3 is 1.15 × the starting scale of 2.
        Near(2.3f, enlarge.transform.localScale.x, 0.0001f);
        enlarge.ShrinkBack();
        Host.Wait(0.3f);
        Near(2, enlarge.transform.localScale.x, 0.0001f);
    }

    [Fact]
    public void BobbleWandersAndDampensBack()
    {
        var obj = Make(10, 10);
        var bob = obj.AddComponent<EPBobble>();
        Host.Wait(0.5f);
        // The object wanders off its start but stays within 0.3 of it.
        Assert.NotEqual(new Vector3(10, 10), obj.transform.localPosition);
        Assert.InRange((obj.transform.localPosition - new Vector3(10, 10)).magnitude, 0, 0.3f);
        obj.transform.localPosition = new Vector3(50, 50);
        // After the object is moved by hand, Regen makes it bob around the new spot within one
        // frame.
        bob.Regen();
        Host.Frame();
        Assert.InRange((obj.transform.localPosition - new Vector3(50, 50)).magnitude, 0, 0.3f);
        // By 0.2 s neither EPBobble nor any EPInterp remains, and the object sits exactly at (50,
        // 50).
        bob.DampenAndDie();
        Host.Wait(0.2f);
        Assert.Null(obj.GetComponent<EPBobble>());
        Assert.Null(obj.GetComponent<EPInterp>());
        Near(new Vector3(50, 50), obj.transform.localPosition, 0.0001f);
    }

    [Fact]
    public void FollowerTracksItsTarget()
    {
        var target = Make(2, 3);
        var follow = Make().AddComponent<EPFollowObject>();
        follow.target = target;
        follow.xmul = 0.5f;
        follow.offset = new Vector3(0, 1);
        follow.transform.localScale = new Vector3(2, 2, 1);
        follow.EnableScaling();
        target.transform.localScale = new Vector3(3, 3, 1);
        // x is 2 × xmul 0.5 + 0 = 1 and y is 3 + offset 1 = 4. With scaling on, the follower's own
        // 2 times the target's 3 gives 6.
        Host.Frame();
        Assert.Equal(new Vector3(1, 4), follow.transform.localPosition);
        Assert.Equal(new Vector3(6, 6, 1), follow.transform.localScale);
        follow.locky = true;
        // locky replaces y with locked_y while x still follows, giving (1, 7).
        follow.locked_y = 7;
        Host.Frame();
        Assert.Equal(new Vector3(1, 7), follow.transform.localPosition);
        Object.Destroy(target);
        // Destroying the target takes the follower's whole object with it within 0.05 s.
        Host.Wait(0.05f);
        Assert.True(follow.gameObject == null);
    }

    [Fact]
    public void DelaysHoldAComponentOrObject()
    {
        var spin = Make().AddComponent<EPSpin>();
        var delay = spin.gameObject.AddComponent<EPDelayComponent>();
        // Holds spin disabled for 0.5 s: at 0.4 s it has not turned, and at 0.6 s it is enabled
        // and turning, with the delay component gone.
        delay.Delay(spin, 0.5f);
        var obj = Make();
        obj.AddComponent<EPManual>();
        var hide = Make().AddComponent<EPDelayGameObject>();
        // Deactivates obj at once, reactivates it after 0.5 s, then removes itself.
        hide.Delay(obj, 0.5f);
        Assert.False(obj.activeSelf);
        Host.Wait(0.4f);
        Assert.Equal(0, spin.transform.localEulerAngles.z);
        Host.Wait(0.2f);
        Assert.True(spin.enabled && spin.transform.localEulerAngles.z < 0);
        Assert.True(obj.activeSelf);
        Assert.True(delay == null && hide == null);
        hide = Make().AddComponent<EPDelayGameObject>();
        hide.Delay(obj, 0.5f);
        // obj's EPManual is destroyed during this second delay. The test expects obj still
        // inactive after 0.6 s, while the delay component still goes.
        Object.Destroy(obj.GetComponent<EPManual>());
        Host.Wait(0.6f);
        Assert.False(obj.activeSelf);
        Assert.True(hide == null);
    }

    [Fact]
    public void DestroyersWaitForTimeOrTarget()
    {
        var timed = Make().AddComponent<EPDestroy>();
        // Destroys itself after 0.5 s: present at 0.4 s, gone at 0.55 s.
        timed.time = 0.5f;
        var target = Make();
        target.AddComponent<EPManual>();
        target.AddComponent<EPBobble>();
        var watch = Make().AddComponent<EPDestroy>();
        watch.target = target;
        // The watched object is never destroyed. The watcher survives 0.4 s after EPManual goes
        // and is gone within 0.15 s of EPBobble going.
        Object.Destroy(target.GetComponent<EPManual>());
        Host.Wait(0.4f);
        Assert.True(timed != null && watch != null);
        Object.Destroy(target.GetComponent<EPBobble>());
        Host.Wait(0.15f);
        Assert.True(timed == null && watch == null);
    }

    [Fact]
    public void ParticleEffectsGoWhenAllEnd()
    {
        var root = Make();
        var system = root.AddComponent<ParticleSystem>();
        Make(0, 0, root.transform).AddComponent<ParticleSystem>();
        var auto = root.AddComponent<EPAutoDestroyPeff>();
        // Stopping only the root's system is not enough while the child's still runs.
        system.Stop();
        Host.Wait(0.5f);
        Assert.True(root != null);
        // StopAll stops the child too, and the root goes within 0.25 s.
        auto.StopAll();
        Host.Wait(0.25f);
        Assert.True(root == null);
        var bare = Make();
        Make(0, 0, bare.transform).AddComponent<ParticleSystem>();
        // A root with no system of its own goes within 0.25 s of its child's being stopped.
        bare.AddComponent<EPAutoDestroyPeff>().StopAll();
        Host.Wait(0.25f);
        Assert.True(bare == null);
        // The Ring4 effect lasts past 0.9 s and is gone by 1.3 s.
        var peff = EPAudio.instance.CreateExplodePeff("peffs/Ring4");
        Host.Wait(0.9f);
        Assert.True(peff != null);
        Host.Wait(0.4f);
        Assert.True(peff == null);
    }

    [Fact]
    public void AudioPlaysOnFreeChannelsThrottled()
    {
        var audio = EPAudio.instance;
        Host.Wait(1);
        var win = audio.Play(audio.win, 0.5f, bus: EPAudio.Bus.SFX);
        // The 0.5 asked for is scaled by masterSoundVolume.
        Assert.Equal(0.5f * audio.masterSoundVolume, win.volume);
        // Asking for the same clip again in the same frame gets null, meaning no channel.
        Assert.Null(audio.Play(audio.win));
        audio.Play("nope");
        Assert.Contains("warn: AudioClip not found nope", log);
        // The forced pitch of 1.5 sticks to this channel, while the plain Play of type 0.1 s later
        // gets a pitch under 1.1.
        audio.PlayForcedPitch("type", 1, 1.5f);
        Assert.Equal(1.5f, Playing("type").Single().pitch);
        // Registering the bubbles set under a name lets Play(string) pick from it. Exactly one
        // bubble clip sounds, and a direct Play of the set in the same frame gets nothing.
        audio.namedClips["bubbles"] = audio.bubbles;
        audio.Play("bubbles");
        Assert.Null(audio.Play(audio.bubbles));
        Assert.Single(audio.bubbles, c => Playing(c.name).Length == 1);
        Host.Wait(0.1f);
        audio.Play("type");
        Assert.Contains(Playing("type"), a => a.pitch < 1.1f);
        // 0.1 s later, win plays again, but not on the first win's channel.
        Assert.NotSame(win, audio.Play(audio.win));
        // Five sources are counted as already sounding: two win, two type and one bubbles. Of the
        // 40 fireworks, 27 find a channel, so the total stops at 32.
        int channels = 5;
        // firework has no throttle but still plays once a frame.
        for (int i = 0; i < 40; i++, Host.Frame()) channels += audio.Play(audio.firework) != null ? 1 : 0;
        Assert.Equal(32, channels);
        Host.Wait(1.1f);
        // With time stopped, a sound still starts and plays.
        Time.timeScale = 0;
        Assert.True(audio.Play(audio.button1).isPlaying);
        Time.timeScale = 1;
    }

    [Fact]
    public void AudioLoopsVolumesAndTracks()
    {
        var audio = EPAudio.instance;
        PlayerPrefs.SetInt("soundVolume3", 2);
        PlayerPrefs.SetInt("musicVolume3", 7);
        // CheckVolumes reads the two settings back from PlayerPrefs.
        audio.CheckVolumes();
        var loop = audio.Play(audio.metal, 0.5f, loop: true);
        // 1/7 is the 0.5 asked for times 2/7, with soundVolume3 at 2.
        Assert.Equal(1 / 7f, loop.volume);
        Host.Wait(2);
        Assert.True(loop.isPlaying);
        // The loop keeps playing through 2 s until StopLoops.
        audio.StopLoops();
        Assert.False(loop.isPlaying);
        var track1 = Playing("track1").Single();
        Assert.Equal(1, track1.volume);
        audio.PlayTrack(audio.track2);
        // Asked for twice, track2 still gets a single source, which starts silent for a crossfade.
        audio.PlayTrack(audio.track2);
        var track2 = Playing("track2").Single();
        Assert.Equal(0, track2.volume);
        Host.Wait(1);
        // Halfway through the crossfade each track is at about 0.5. By 2.1 s track1 is silent but
        // still playing.
        Near(0.5f, track1.volume);
        Near(0.5f, track2.volume);
        Host.Wait(1.1f);
        Assert.True(track1.isPlaying && track1.volume == 0 && track2.volume == 1);
        // With false there is no crossfade: track2 stops and track1 is back at full volume at
        // once.
        audio.PlayTrack(audio.track1, false);
        Assert.False(track2.isPlaying);
        Assert.Equal(1, Playing("track1").Single().volume);
        // After music is toggled off and on, track2 is asked for twice, and one source plays it.
        audio.ToggleMusic(false);
        audio.PlayTrack(audio.track2, false);
        audio.ToggleMusic(true);
        audio.PlayTrack(audio.track2, false);
        Assert.Single(Playing("track2"));
    }

    [Fact]
    public void ButtonTapsOncePerAllowedTouch()
    {
        // The parent puts the button at world (5000, 5000), with a 100 × 100 collider around the
        // touch point used below.
        var parent = Make(5000, 5000);
        var obj = Make(0, 0, parent.transform);
        obj.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
        var art = Make(0, 0, obj.transform).AddComponent<Image>();
        // Setting a component's name renames its object, so the child object is named Button.
        art.name = "Button";
        var button = obj.AddComponent<EPButton>();
        int taps = 0, touches = 0;
        button.onTap.AddListener(() => taps++);
        button.onTouch.AddListener(() => touches++);
        var at = new Vector2(5000, 5000);
        // The new game's hand tip allows only the level buttons.
        Hold(at, TouchPhase.Began);
        Assert.Equal(0, taps);
        Puzzle.instance.allowedTouchObjects.Add(obj);
        // Allowed now, this touch begins on the button.
        Input.touches = new[] { new Touch { position = at, phase = TouchPhase.Began } };
        Host.Frame();
        // A second finger beginning elsewhere while one holds the button does not tap again.
        Input.touches = new[] { new Touch { position = at, phase = TouchPhase.Stationary }, new Touch { position = at * 2, phase = TouchPhase.Began } };
        Host.Frame();
        Hold(at, TouchPhase.Ended);
        // Over these frames onTouch fired three times but onTap only once, and the tap also added
        // an EPAnim and started the button1 sound.
        Assert.Equal(1, taps);
        Assert.Equal(3, touches);
        Assert.NotNull(obj.GetComponent<EPAnim>());
        Assert.NotEmpty(Playing("button1"));
        // A touch that only moves still counts as a touch but never taps.
        Hold(at, TouchPhase.Moved);
        Assert.Equal(1, taps);
        Assert.Equal(4, touches);
        // Between these two holds, with focus first on an unrelated object and then on the
        // button's parent, one tap is added.
        Puzzle.instance.focusObjectForTouch = Make();
        Hold(at, TouchPhase.Began);
        Puzzle.instance.focusObjectForTouch = parent;
        Hold(at, TouchPhase.Began);
        Assert.Equal(2, taps);
        // Mouse down, held and released over three frames gives one more tap.
        Input.mousePosition = at;
        Input.mouseHeld = Input.mouseDown = true;
        Host.Frame();
        Input.mouseDown = false;
        Host.Frame();
        Input.mouseHeld = false;
        Host.Frame();
        Assert.Equal(3, taps);
        // Disabled, the button ignores touches and grays its art with a material named GrayTint;
        // enabling it again clears the material to null.
        button.Toggle(false);
        Hold(at, TouchPhase.Began);
        Assert.Equal(3, taps);
        Assert.Equal("GrayTint", art.material.name);
        button.Toggle(true);
        Assert.Null(art.material);
        // A second SetDigits reuses the digit text rather than adding one, so a single Text child
        // shows 12.
        button.SetDigits(5);
        button.SetDigits(12);
        Assert.Equal("12", obj.transform.Cast<Transform>().Select(t => t.GetComponent<Text>()).Single(t => t != null).text);
    }

    [Fact]
    public void RectHelpersCenterChildrenAndMeasureInPlace()
    {
        var parent = Make();
        var left = Make(-10, 0, parent.transform).AddComponent<RectTransform>();
        var right = Make(30, 4, parent.transform).AddComponent<RectTransform>();
        // This child keeps a plain Transform, and its (500, 500) does not move the centre.
        Make(500, 500, parent.transform);
        // The two rect children span −10 to 30 in x and 0 to 4 in y, so the middle is (10, 2) and
        // each moves by (−10, −2).
        parent.CenterAllChildren();
        Assert.Equal(new Vector2(-20, -2), left.anchoredPosition);
        Assert.Equal(new Vector2(20, 2), right.anchoredPosition);
        left.transform.position = new Vector3(-20, -2, 5);
        // The call gives (20, 2), equal to right's anchored position, and leaves left's world
        // position, z included, as it was.
        Assert.Equal(new Vector2(20, 2), left.AnchoredPosition(right));
        Assert.Equal(new Vector3(-20, -2, 5), left.transform.position);
    }

    [Fact]
    public void ScreenFadeBlocksTapsOnTheWayOut()
    {
        int done = 0;
        var fade = ScreenFade.FadeIn(() => done++);
        var image = fade.GetComponent<Image>();
        // The fade is put under the front canvas.
        Assert.Same(Puzzle.instance.canvasFront.transform, fade.transform.parent);
        Host.Wait(0.5f);
        Near(0.216f, image.color.a);
        // Taps still work while fading in; at 0.5 s the alpha is 0.216, still short of 1.
        Assert.True(ScreenFade.CanTapScreen());
        Host.Wait(0.4f);
        Assert.Equal(1, image.color.a);
        Assert.Equal(1, done);
        // Fading out blocks taps from its first frame until it has ended, reached alpha 0 and
        // deactivated its object; done counts each finished fade.
        ScreenFade.FadeOut(() => done++);
        Host.Frame();
        Assert.False(ScreenFade.CanTapScreen());
        Host.Wait(0.9f);
        Assert.Equal(2, done);
        Assert.Equal(0, image.color.a);
        Assert.False(fade.gameObject.activeSelf);
        Assert.True(ScreenFade.CanTapScreen());
    }

    [Fact]
    public void SelectionsRiseBobAndAloneTakeTouchesUntilRestored()
    {
        // Runs a fade-out first and waits for it to end before the selections are made.
        ScreenFadeWithSelections.FadeOut();
        Host.Wait(0.5f);
        var row = Make();
        Make(0, 0, row.transform);
        // obj is the middle of three children, at index 1 and position (7, 8).
        var obj = Make(7, 8, row.transform);
        Make(0, 0, row.transform);
        var fade = ScreenFadeWithSelections.FadeIn();
        // The selection moves to the front canvas, becomes the only object allowed touches, and
        // bobs with amplitude 3.2.
        fade.AppendSelection(obj);
        Assert.Same(Puzzle.instance.canvasFront.transform, obj.transform.parent);
        Assert.Equal(new[] { obj }, Puzzle.instance.allowedTouchObjects);
        Assert.Equal(3.2f, obj.GetComponent<EPBobble>().amp);
        Host.Wait(0.3f);
        Assert.Equal(0.6f, fade.GetComponent<Image>().color.a);
        Assert.NotEqual(new Vector3(7, 8), obj.transform.localPosition);
        // Fading out puts obj back under row at index 1 at once and clears the allowed list. By
        // 0.3 s the bobble is gone and (7, 8) is restored.
        ScreenFadeWithSelections.FadeOut();
        Assert.False(ScreenFadeWithSelections.CanTapScreen());
        Assert.Same(row.transform, obj.transform.parent);
        Assert.Equal(1, obj.transform.GetSiblingIndex());
        Assert.Null(Puzzle.instance.allowedTouchObjects);
        Host.Wait(0.3f);
        Assert.Null(obj.GetComponent<EPBobble>());
        Assert.Equal(new Vector3(7, 8), obj.transform.localPosition);
        Assert.False(fade.gameObject.activeSelf);
        Assert.True(ScreenFadeWithSelections.CanTapScreen());
    }

    [Fact]
    public void StageBannerSlidesInAndOut()
    {
        // Sets stage 4 before the banner reads it.
        SaveData.instance.setnumber = 4;
        Host.Wait(1);
        // Created from the Resources layout, the banner sets its own text, parent and scale and
        // starts its sound without further calls.
        var banner = (GameObject)Object.Instantiate(Resources.Load("SetAnnounce"));
        var rect = (RectTransform)banner.transform;
        Assert.Equal("STAGE  4", banner.GetComponent<Text>().text);
        Assert.Same(Puzzle.instance.canvasFront.transform, rect.parent);
        Assert.Equal(new Vector3(0.4f, 0.4f, 1), rect.localScale);
        Assert.NotEmpty(Playing("nextstage"));
        Host.Wait(0.3f);
        // The banner is still at x 2500 after 0.3 s. By 1.9 s it has slid to 0, at 2.1 s it is
        // leaving toward negative x, and by 2.4 s it is destroyed.
        Assert.Equal(new Vector2(2500, 400), rect.anchoredPosition);
        Host.Wait(1.6f);
        Assert.Equal(new Vector2(0, 400), rect.anchoredPosition);
        Host.Wait(0.2f);
        Assert.InRange(rect.anchoredPosition.x, -2499, -1);
        Host.Wait(0.3f);
        Assert.True(banner == null);
    }
}
