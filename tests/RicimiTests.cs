/*
 * Builds Ricimi UI components on bare GameObjects and checks their timing and effects. Each test
 * advances the clock with Host.Wait or Host.Frame, then reads animator flags, colors, volumes,
 * transforms, PlayerPrefs or the loaded scene.
 */
using System.Linq;
using Ricimi;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class RicimiTests : GameTest
{
    static GameObject Make(string name = "x") => new GameObject(name);

    [Fact]
    public void AnimatedButtonClicksATenthAfterPressed()
    {
        var obj = Make();
        var animator = obj.AddComponent<Animator>();
        var button = obj.AddComponent<AnimatedButton>();
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        // One frame lets Unity run Start on the new components before any pointer event arrives.
        Host.Frame();
        // Neither a right-button press nor a press while not interactable sets Pressed.
        button.OnPointerDown(new PointerEventData { button = PointerEventData.InputButton.Right });
        button.interactable = false;
        button.OnPointerDown(new PointerEventData());
        Assert.False(animator.GetBool("Pressed"));
        button.interactable = true;
        button.OnPointerDown(new PointerEventData());
        Assert.True(animator.GetBool("Pressed"));
        // The click fires between 0.05 and 0.11 seconds after the press, not at the press.
        Host.Wait(0.05f);
        Assert.Equal(0, clicks);
        Host.Wait(0.06f);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void ColorSwapperDisablesFirst()
    {
        var image = Make().AddComponent<Image>();
        var swapper = image.gameObject.AddComponent<ColorSwapper>();
        swapper.enabledColor = new Color(0, 1, 0);
        swapper.disabledColor = new Color(0.5f, 0.5f, 0.5f);
        // The first swap applies disabledColor, and the next one applies enabledColor.
        swapper.SwapColor();
        Assert.Equal(swapper.disabledColor, image.color);
        swapper.SwapColor();
        Assert.Equal(swapper.enabledColor, image.color);
    }

    [Fact]
    public void PrefsDefaultOnAndMusicSliderShowsThem()
    {
        // sound_on is set to 0 beforehand and stays 0, while music_on reads 1 once
        // InitialPlayerPrefs is added.
        PlayerPrefs.SetInt("sound_on", 0);
        Make().AddComponent<InitialPlayerPrefs>();
        Assert.Equal(1, PlayerPrefs.GetInt("music_on"));
        Assert.Equal(0, PlayerPrefs.GetInt("sound_on"));
        var slider = Make().AddComponent<Slider>();
        slider.gameObject.AddComponent<MusicManager>();
        // After one frame the slider on the MusicManager's object reads 1.
        Host.Frame();
        Assert.Equal(1, slider.value);
    }

    [Fact]
    public void MuteBackgroundMusicWhileAlive()
    {
        var music = Make("BackgroundMusic");
        var source = music.AddComponent<AudioSource>();
        music.AddComponent<BackgroundMusic>();
        var mute = Make().AddComponent<MuteBackgroundMusic>();
        // The volume falls to about half by 0.5 seconds and to 0 by 1.1 seconds. After the muting
        // object is destroyed, it is back at 1 within 1.1 seconds.
        Host.Wait(0.5f);
        Assert.InRange(source.volume, 0.49f, 0.51f);
        Host.Wait(0.6f);
        Assert.Equal(0, source.volume);
        Object.Destroy(mute.gameObject);
        Host.Wait(1.1f);
        Assert.Equal(1, source.volume);
    }

    [Fact]
    public void PopupOpenersOpenOnTheCanvas()
    {
        var canvas = Find("Canvas").transform;
        var prefab = Make();
        prefab.AddComponent<Popup>();
        prefab.SetActive(false);
        var playPrefab = Make();
        playPrefab.AddComponent<PlayPopup>();
        for (int i = 1; i <= 3; i++) Make("Star" + i).transform.SetParent(playPrefab.transform);
        playPrefab.SetActive(false);
        var opener = Make().AddComponent<PopupOpener>();
        opener.popupPrefab = prefab;
        var playOpener = Make().AddComponent<PlayPopupOpener>();
        playOpener.popupPrefab = playPrefab;
        playOpener.starsObtained = 2;
        Host.Frame();
        // The popup goes into a new container under Canvas at (20, 200) with scale 1.3, is made
        // active, and keeps unit scale. A second open creates another container.
        var popup = opener.OpenPopup().transform;
        var container = popup.parent;
        Assert.Same(canvas, container.parent);
        Assert.Equal(new Vector3(20, 200), container.localPosition);
        Assert.Equal(new Vector3(1.3f, 1.3f, 0), container.localScale);
        Assert.True(popup.gameObject.activeInHierarchy);
        Assert.Equal(Vector3.one, popup.localScale);
        Assert.NotSame(container, opener.OpenPopup().transform.parent);
        // PlayPopup is placed straight under Canvas. With starsObtained 2, only the first two of
        // its three Star children are active.
        var play = playOpener.OpenPopup().transform;
        Assert.Same(canvas, play.parent);
        Assert.Equal(new[] { true, true, false }, play.Cast<Transform>().Select(t => t.gameObject.activeSelf));
    }

    [Fact]
    public void SceneTransitionFadesThenLoads()
    {
        var transition = Make().AddComponent<SceneTransition>();
        transition.scene = "Main";
        transition.duration = 0.5f;
        transition.color = new Color(1, 0, 0);
        var puzzle = Puzzle.instance;
        transition.PerformTransition();
        Host.Wait(0.25f);
        var cover = Find("Transition").GetComponent<Image>().color;
        // A quarter of a second into the 0.5-second duration, the red cover is at about half
        // alpha.
        Assert.InRange(cover.a, 0.49f, 0.51f);
        Assert.Equal(1, cover.r);
        Host.Wait(0.3f);
        // By 0.55 seconds the new scene has loaded. The old Puzzle compares equal to null through
        // Unity's destroyed-object equality, and a new instance exists.
        Assert.True(puzzle == null);
        Assert.True(Puzzle.instance != null);
    }

    [Fact]
    public void SpinWheelTurns270Once()
    {
        var wheel = Make().AddComponent<SpinWheel>();
        wheel.AnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        wheel.transform.eulerAngles = new Vector3(0, 0, 10);
        wheel.Spin();
        // With a linear curve, the wheel is near 145 degrees after 1.5 seconds, which is halfway
        // through a 270-degree turn starting from 10.
        Host.Wait(1.5f);
        Assert.InRange(wheel.transform.eulerAngles.z, 143, 147);
        // A Spin call made mid-turn adds nothing, so the wheel stops at 10 + 270 = 280.
        wheel.Spin();
        Host.Wait(1.6f);
        Assert.Equal(280, wheel.transform.eulerAngles.z);
    }
}
