/*
 * Chains two iTween fades over two splash panels. The first panel fades out over three seconds,
 * then the second fades in over three seconds, and then the loading text shows and the "Game"
 * scene loads. Each step starts the next through a named completion callback sent to this object.
 */
using UnityEngine;

public class SplashScreenManager : MonoBehaviour {

	public GameObject SplashSceenObj1;
	public GameObject SplashSceenObj2;

	CanvasGroup Cg;
	CanvasGroup Cg2;

	public GameObject LoadingText;

	// Use this for initialization
	void Start ()
	{	
		Cg = SplashSceenObj1.GetComponent<CanvasGroup>();
		Cg2 = SplashSceenObj2.GetComponent<CanvasGroup>();

		FadeOut ();
	}

	void FadeOut()
	{
		iTween.ValueTo(SplashSceenObj1,iTween.Hash("from",Cg.alpha,"to",0,"time",3.0f,"onupdate",(System.Action<object>)((newVal) =>{
			Cg.alpha = (float)newVal;
		}),"oncomplete","FadeOut1","oncompletetarget",gameObject));
	}	

	void FadeOut1()
	{
		// Forces full transparency so the fade-in starts from zero whatever the panel's alpha was.
		Cg2.alpha = 0f;

		iTween.ValueTo(SplashSceenObj2,iTween.Hash("from",Cg2.alpha,"to",1f,"time",3.0f,"onupdate",(System.Action<object>)((newVal) =>{
			Cg2.alpha = (float)newVal;
		}),"oncomplete","LoadScene","oncompletetarget",gameObject));

	}

	void LoadScene()
	{
		LoadingText.SetActive(true);
		Application.LoadLevel("Game");
	}
}
