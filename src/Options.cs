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
		
		if(PlayerPrefs.HasKey("musicVolume3"))
		{
			slideMusic.value = PlayerPrefs.GetInt("musicVolume3");
		}
		else
		{
			// Integer maths: 3 * 7 / 4 gives 5, not 5.25.
			slideMusic.value = 3* maxslider /4;
		}
		if(PlayerPrefs.HasKey("soundVolume3"))
		{
			slideAudio.value = PlayerPrefs.GetInt("soundVolume3");
		}
		else
		{
			slideAudio.value = maxslider;
		}

		slideMusic.onValueChanged.AddListener(delegate { ValueChangeCheck(); });
		slideAudio.onValueChanged.AddListener(delegate { ValueChangeCheck(); });
		
		// Writing straight away puts the defaults into PlayerPrefs, so later reads by key find a
		// value.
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
		// The casts cut off any fraction, so slider values are stored as whole steps from 0 to
		// maxslider.
		PlayerPrefs.SetInt("musicVolume3", (int)(slideMusic.value));
		PlayerPrefs.SetInt("soundVolume3", (int)(slideAudio.value));
	}
}
