/*
 * Animates a tutorial pointer image in one of three ways chosen by AnimType. ArrowAnim shows the
 * image and either tweens its anchored x or y back and forth over 30 units with an iTween
 * ping-pong loop, or, for Click, starts a coroutine that blinks the image. StopAnim ends whichever
 * is running and hides the image.
 */
using UnityEngine;
using System.Collections;

public class TutorialAnim : MonoBehaviour {

    public bool IsPlaying;
    public TutorialAnimationType AnimType;
    /// <summary>
    /// The inspector limits Animtimer to 0.1 through 1 seconds; it sets the length of each tween
    /// leg and of each blink phase.
    /// </summary>
    [Range(0.1f,1f)]
    public float Animtimer = 0.3f;
    void Start () {
	
	}
	
	void Update () {
	
	}
    public void ArrowAnim(float XYpos)
    {
        if(AnimType == TutorialAnimationType.ArrowPointerX)
        {
            GetComponent<UnityEngine.UI.Image>().enabled = true;
            // The X variant starts from the passed XYpos, not the current x: with XYpos 100 and
            // Animtimer 0.3, x runs from 100 to 130 in 0.3 seconds, then back, repeating.
            iTween.ValueTo(gameObject, iTween.Hash("from", XYpos, "to", XYpos + 30f, "time", Animtimer, "onupdate", (System.Action<object>)((object newVal) => {
                gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2((float)newVal, gameObject.GetComponent<RectTransform>().anchoredPosition.y);
           }), "oncomplete", "AnimComplete", "oncompletetarget", gameObject, "loopType", iTween.LoopType.pingPong));
        }
        if (AnimType == TutorialAnimationType.ArrowPointerY)
        {
            GetComponent<UnityEngine.UI.Image>().enabled = true;
            // The Y variant ignores XYpos and starts from the current anchored y.
            iTween.ValueTo(gameObject, iTween.Hash("from", GetComponent<RectTransform>().anchoredPosition.y, "to", GetComponent<RectTransform>().anchoredPosition.y+ 30f, "time", Animtimer, "onupdate", (System.Action<object>)((object newVal) => {
                gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(gameObject.GetComponent<RectTransform>().anchoredPosition.x, (float)newVal);
            }), "oncomplete", "AnimComplete", "oncompletetarget", gameObject, "loopType", iTween.LoopType.pingPong));
        }
    
        if (AnimType == TutorialAnimationType.Click)
        {
            ClickAnimation();
        }
    }
    void AnimComplete()
    {

    }
    public enum TutorialAnimationType
    {
        ArrowPointerX,
        ArrowPointerY,
        Click
    }

    void ClickAnimation()
    {
        StartCoroutine("ClickAnimPlay");
    }
    IEnumerator ClickAnimPlay()
    {
        GetComponent<UnityEngine.UI.Image>().enabled = true;

        // One cycle shows the image for Animtimer and hides it for Animtimer, 0.6 seconds at the
        // default; restarting by name lets StopCoroutine with the same name halt the running copy.
        yield return new WaitForSeconds(Animtimer);
        GetComponent<UnityEngine.UI.Image>().enabled = false;
        yield return new WaitForSeconds(Animtimer);
        StartCoroutine("ClickAnimPlay");

    }
    void StopClickAnim()
    {
        StopCoroutine("ClickAnimPlay");
    }
    public void StopAnim()
    {
        if (AnimType == TutorialAnimationType.Click)
        {
            StopClickAnim();
        }
        else
        {
            // iTween.Stop on the GameObject halts every tween running on it.
            iTween.Stop(gameObject);
        }
        GetComponent<UnityEngine.UI.Image>().enabled = false;
    }
}
