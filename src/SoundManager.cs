/*
 * A single audio object that persists across scene loads plays one looping background clip and
 * short effect clips loaded from Resources under "Sound/". Start finds the BackGround child and
 * six Sfx children by path, writes default "SFX" and "MUSIC" volumes to PlayerPrefs on first run,
 * then starts the theme. Each named effect method starts PlayMusicSfx, which hands the clip to the
 * first idle Sfx source. The volume setters update PlayerPrefs and any source that is playing.
 * StartBGSound and StopBGSound fade the separately assigned bgSource instead. The child fields
 * stay null until Start has run.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and kept for the rest of the run.
	/// </summary>
	public static SoundManager instance;

	GameObject BackGroundSound;
	GameObject Sfx1;
	GameObject Sfx2;
	GameObject Sfx3;
	GameObject Sfx4;
	GameObject Sfx5;
	GameObject Sfx6;

	/// <summary>
	/// Found by the name "SoundManager" in Awake and read by soundManagerObject.
	/// </summary>
	static GameObject SoundManagerObj;
	public AudioSource bgSource;

	/// <summary>
	/// A second copy destroys itself and stops there, leaving instance and the found object to the
	/// first.
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);

		SoundManagerObj = GameObject.Find ("SoundManager");
	}

	/// <summary>
	/// Returns the component on the object that was found by name, not the instance field.
	/// </summary>
	public static SoundManager soundManagerObject
	{
		get
		{
			return SoundManagerObj.GetComponent<SoundManager>();
		}
	}

	// Use this for initialization
	void Start ()
	{
		// The path form matches a child named BackGround directly under an object named
		// SoundManager.
		BackGroundSound = GameObject.Find("SoundManager/BackGround");
		Sfx1 = GameObject.Find("SoundManager/Sfx1");
		Sfx2 = GameObject.Find("SoundManager/Sfx2");
		Sfx3 = GameObject.Find("SoundManager/Sfx3");
		Sfx4 = GameObject.Find("SoundManager/Sfx4");
		Sfx5 = GameObject.Find("SoundManager/Sfx5");
		Sfx6 = GameObject.Find("SoundManager/Sfx6");

		// On first run the default 1 is stored. SFXVolume then changes only sources already
		// playing, so here it mainly saves the value.
		if(!PlayerPrefs.HasKey("SFX"))
		{
			PlayerPrefs.SetFloat("SFX", 1);			
			SFXVolume(1f);
		}
		else
		{
			Debug.Log("SFX new=>" + PlayerPrefs.GetFloat("SFX"));
		}

		// Same first-run seeding as "SFX", applied to the background source through MusicVolume.
		if(!PlayerPrefs.HasKey("MUSIC"))
		{
			PlayerPrefs.SetFloat("MUSIC", 1);
			MusicVolume(1f);			
		}
		else
		{	
			float v = PlayerPrefs.GetFloat("MUSIC");
			Debug.Log("Musicvol=>"+PlayerPrefs.GetFloat("MUSIC"));
		}

		// After Awake, instance is this component, so the theme starts on this object.
		instance.GameSetupMusic();
	}

	public IEnumerator playBackGroundSfX(string SoundName, bool loop)
	{
		// Waits until the end of the current frame before loading the clip.
		yield return new WaitForEndOfFrame();

		// The as-cast yields null if the asset is missing or is not an AudioClip.
		var Clip = Resources.Load("Sound/" + SoundName) as AudioClip;
		// Yielding an ordinary object only delays the coroutine by one frame.
		yield return Clip;

		BackGroundSound.GetComponent<AudioSource>().loop = loop;
		BackGroundSound.GetComponent<AudioSource>().clip = Clip;
		BackGroundSound.GetComponent<AudioSource>().GetComponent<AudioSource>().Play();
		// Volume is read from the "MUSIC" preference each time a clip starts.
		BackGroundSound.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("MUSIC");
	}

	/// <summary>
	/// PlayerPrefs.GetFloat returns 0 if the key has never been written.
	/// </summary>
	public float GetSfxVolume()
	{
		float volume = PlayerPrefs.GetFloat("SFX");
		return volume;
	}

	public float GetMusicVolume()
	{
		float volume = PlayerPrefs.GetFloat("MUSIC");
		return volume;
	}

	public IEnumerator PlayMusicSfx(string SoundName, bool loop)
	{
		var Clip = Resources.Load("Sound/" + SoundName) as AudioClip;
		yield return Clip;

		// Sources are tried in order from Sfx1 to Sfx6. If Sfx1 and Sfx2 are playing, Sfx3 takes
		// the clip. If all six are playing, nothing plays and the clip is dropped.
		if (!Sfx1.GetComponent<AudioSource>().GetComponent<AudioSource>().isPlaying)
		{
			Sfx1.GetComponent<AudioSource>().loop = loop;
			Sfx1.GetComponent<AudioSource>().clip = Clip;
			Sfx1.GetComponent<AudioSource>().GetComponent<AudioSource>().Play();
			Sfx1.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SFX");
		}
		else if (!Sfx2.GetComponent<AudioSource>().GetComponent<AudioSource>().isPlaying)
		{
			Sfx2.GetComponent<AudioSource>().loop = loop;
			Sfx2.GetComponent<AudioSource>().clip = Clip;
			Sfx2.GetComponent<AudioSource>().GetComponent<AudioSource>().Play();
			Sfx2.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SFX");
		}
		else if (!Sfx3.GetComponent<AudioSource>().GetComponent<AudioSource>().isPlaying)
		{
			Sfx3.GetComponent<AudioSource>().loop = loop;
			Sfx3.GetComponent<AudioSource>().clip = Clip;
			Sfx3.GetComponent<AudioSource>().GetComponent<AudioSource>().Play();
			Sfx3.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SFX");
		}
		else if (!Sfx4.GetComponent<AudioSource>().GetComponent<AudioSource>().isPlaying)
		{
			Sfx4.GetComponent<AudioSource>().loop = loop;
			Sfx4.GetComponent<AudioSource>().clip = Clip;
			Sfx4.GetComponent<AudioSource>().GetComponent<AudioSource>().Play();
			Sfx4.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SFX");
		}
		else if (!Sfx5.GetComponent<AudioSource>().GetComponent<AudioSource>().isPlaying)
		{
			Sfx5.GetComponent<AudioSource>().loop = loop;
			Sfx5.GetComponent<AudioSource>().clip = Clip;
			Sfx5.GetComponent<AudioSource>().GetComponent<AudioSource>().Play();
			Sfx5.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SFX");
		}
		else if (!Sfx6.GetComponent<AudioSource>().GetComponent<AudioSource>().isPlaying)
		{
			Sfx6.GetComponent<AudioSource>().loop = loop;
			Sfx6.GetComponent<AudioSource>().clip = Clip;
			Sfx6.GetComponent<AudioSource>().GetComponent<AudioSource>().Play();
			Sfx6.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SFX");
		}
	}

	/// <summary>
	/// Only playing sources change now. Idle ones pick up the stored "SFX" value when PlayMusicSfx
	/// next uses them.
	/// </summary>
	public void SFXVolume(float vol)
	{
		if(Sfx1.GetComponent<AudioSource>().isPlaying)
		{
			Sfx1.GetComponent<AudioSource>().volume = vol;
		}
		if(Sfx2.GetComponent<AudioSource>().isPlaying)
		{
			Sfx2.GetComponent<AudioSource>().volume = vol;
		}
		if(Sfx3.GetComponent<AudioSource>().isPlaying)
		{	
			Sfx3.GetComponent<AudioSource>().volume = vol;
		}
		if(Sfx4.GetComponent<AudioSource>().isPlaying)
		{
			Sfx4.GetComponent<AudioSource>().volume = vol;
		}
		if(Sfx5.GetComponent<AudioSource>().isPlaying)
		{
			Sfx5.GetComponent<AudioSource>().volume = vol;
		}
		if(Sfx6.GetComponent<AudioSource>().isPlaying)
		{	
			Sfx6.GetComponent<AudioSource>().volume = vol;
		}

		Debug.Log("sfxVol=>"+vol);

		PlayerPrefs.SetFloat("SFX", vol);
	}

	/// <summary>
	/// Changes the BackGround child only while it plays, then stores the value for the next
	/// playBackGroundSfX.
	/// </summary>
	public void MusicVolume(float vol)
	{
		if(BackGroundSound.GetComponent<AudioSource>().isPlaying)
		{
			BackGroundSound.GetComponent<AudioSource>().volume = vol;
		}
		PlayerPrefs.SetFloat("MUSIC", vol);
	}

	/// <summary>
	/// Sets every source that has a clip to full volume without touching PlayerPrefs. The next
	/// PlayMusicSfx on a source restores the stored "SFX" level.
	/// </summary>
	public void PlaySound()
	{
		if(BackGroundSound.GetComponent<AudioSource>().clip != null)
		{
			BackGroundSound.GetComponent<AudioSource>().volume = 1.0f;
		}
		if(Sfx1.GetComponent<AudioSource>().clip != null)
		{
			Sfx1.GetComponent<AudioSource>().volume = 1.0f;
		}
		if(Sfx2.GetComponent<AudioSource>().clip != null)
		{
			Sfx2.GetComponent<AudioSource>().volume = 1.0f;
		}
		if(Sfx3.GetComponent<AudioSource>().clip != null)
		{
			Sfx3.GetComponent<AudioSource>().volume = 1.0f;
		}
		if(Sfx4.GetComponent<AudioSource>().clip != null)
		{
			Sfx4.GetComponent<AudioSource>().volume = 1.0f;
		}
		if(Sfx5.GetComponent<AudioSource>().clip != null)
		{
			Sfx5.GetComponent<AudioSource>().volume = 1.0f;
		}
		if(Sfx6.GetComponent<AudioSource>().clip != null)
		{	
			Sfx6.GetComponent<AudioSource>().volume = 1.0f;
		}
	}

	/// <summary>
	/// Holds the running fade so a later start or stop can halt it.
	/// </summary>
	IEnumerator bgFade;

	public void StartBGSound()
	{
		// Stopping the old fade keeps two coroutines from writing bgSource.volume at the same
		// time.
		if (bgFade != null) StopCoroutine(bgFade);
		bgFade = fadeVolumeTo(1.0f);
		StartCoroutine(bgFade);
	}

	public void StopBGSound()
	{
		if (bgFade != null) StopCoroutine(bgFade);
		bgFade = fadeVolumeTo(0.0f);
		StartCoroutine(bgFade);
	}

	/// <summary>
	/// Fades bgSource, not the BackGround child, over about one second; a new fade stops the one
	/// still running.
	/// </summary>
	IEnumerator fadeVolumeTo(float v)
	{
		// A fade up first resumes a paused source so the rise can be heard.
		if ( v > 0.8)
		bgSource.UnPause();
		float startVolume = bgSource.volume;
		float timer = 0.0f;
		while(timer<1.0){
			// timer grows by frame time until it reaches 1. For example, a fade from 0.2 toward 1
			// at timer 0.5 gives 0.6.
			bgSource.volume = Mathf.Lerp(startVolume, v, timer);
			timer += Time.deltaTime;
			yield return 0;
		}
		// A fade down ends in a pause, so StartBGSound later resumes from that point.
		if ( v < 0.1)
		bgSource.Pause();
	}

	/// <summary>
	/// Each effect method below starts PlayMusicSfx on this component with one fixed clip name and
	/// no looping.
	/// </summary>
	public void PopupOpenSound()
	{
		StartCoroutine(PlayMusicSfx("OpenDialogue",false));
	}

	public void PopupCloseSound()
	{
		StartCoroutine(PlayMusicSfx("CloseDialogue",false));
	}

	public void ButtonSound()
	{
		StartCoroutine(PlayMusicSfx("Button1",false));
	}

	public void ButtonSound2()
	{
		StartCoroutine(PlayMusicSfx("Button2",false));
	}

	public void ToggleSetSound()
	{
		StartCoroutine(PlayMusicSfx("ToggleOnOff",false));
	}

	public void DropDownSound()
	{
		StartCoroutine(PlayMusicSfx("DropDownlist",false));
	}
	/// <summary>
	/// When user roll the dice
	/// </summary>
	public void DiceRollSound()
	{
		StartCoroutine(PlayMusicSfx("DiceRoll",false));
	}

	public void ForexRateChangeSound()
	{
		StartCoroutine(PlayMusicSfx("ForexChange",false));
	}

	public void MarketMaxSound()
	{
		StartCoroutine(PlayMusicSfx("MarketMax",false));
	}

	public void ProductCardSound()
	{
		StartCoroutine(PlayMusicSfx("ProductCard",false));
	}

	public void ReceiveMoneySound()
	{
		StartCoroutine(PlayMusicSfx("ReceivesMoney",false));
	}

	public void BusinessProcpectCardSound()
	{
		StartCoroutine(PlayMusicSfx("BusinessProcpectCard",false));
	}

	public void DebitMoneySound()
	{
		StartCoroutine(PlayMusicSfx("DebitMoney",false));
	}

	public void ProductSelectionSound()
	{
		StartCoroutine(PlayMusicSfx("ProductSelection",false));
	}

	public void TokenMoveSound()
	{
		StartCoroutine(PlayMusicSfx("TokenMove",false));
	}

	public void GameStartSound()
	{
		StartCoroutine(PlayMusicSfx("GameStart",false));
	}

	public void GameEndSound()
	{
		StartCoroutine(PlayMusicSfx("GameEnd",false));
	}

	public void PlayeroutSound()
	{
		StartCoroutine(PlayMusicSfx("Playerout",false));
	}

	public void VolumeControlSound()
	{
		StartCoroutine(PlayMusicSfx("VolumeControll",false));
	}

	public void ZoneCrossSound()
	{
		StartCoroutine(PlayMusicSfx("ZoneCross",false));
	}

	public void SellProductSound()
	{
		StartCoroutine(PlayMusicSfx("SaleProduct",false));
	}

	public void BigDealSound()
	{
		StartCoroutine(PlayMusicSfx("BigDeal",false));
	}

	public void BusinessProspectDecisionSound()
	{
		StartCoroutine(PlayMusicSfx("BusinessProspectDecision",false));
	}

	public void PlayerTurnBeep()
	{
		StartCoroutine(PlayMusicSfx("PlayerTurnBeep",false));
	}

	/// <summary>
	/// Loops "ThemeSound" on the BackGround child, with volume taken from the "MUSIC" preference.
	/// </summary>
	public void GameSetupMusic()
	{
		StartCoroutine(playBackGroundSfX("ThemeSound",true));
	}
}
