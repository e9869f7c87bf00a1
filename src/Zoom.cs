/*
 * Lets the player zoom a board-like UI element between scale 1 and 2, either gradually by pinching
 * or in one step by double tapping. Pinches change the scale directly. A double tap tweens the
 * scale and position with iTween, and SetZoomStatus then runs when each tween completes. The
 * shared zoomstate decides which way the next double tap goes. Zooming in turns on the parent
 * ScrollRect and the card texts and dims the player token. Everything is reset when the component
 * is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Zoom : MonoBehaviour
{
    private const string _Alpha = "_Alpha";
    /// <summary>
    /// ZoomOut means scale 1 and centred, and ZoomIn means any larger scale. On_DoubleTap reads
    /// this value to choose between zooming to 2 or back to 1.
    /// </summary>
    public ZoomState zoomstate;
    public RectTransform rect;
    public GameObject cardtexts;
    private ScrollRect scrollrect;

    public enum ZoomState
    {
        ZoomIn,
        ZoomOut
    }

    private void Start()
    {
    }

    public void OnEnable()
    {
        zoomstate = ZoomState.ZoomOut;
        // The parent must carry a ScrollRect. Panning is off while zoomed out, so the board stays
        // centred at scale 1.
        scrollrect = transform.parent.GetComponent<ScrollRect>();
        scrollrect.enabled = false;
        CardTextObjStatus(false);
        EasyTouch.On_Pinch += On_Pinch;
        EasyTouch.On_DoubleTap += On_DoubleTap;
        EasyTouch.On_PinchEnd += On_PinchEnd;
        EasyTouch.On_PinchIn += EasyTouch_On_PinchIn;
        EasyTouch.On_PinchOut += EasyTouch_On_PinchOut;
    }

    /// <summary>
    /// Grows the scale frame by frame, clamped to 1..2. For example, a scale of 1.9 with deltaPinch
    /// 20 and deltaTime 0.01 gives 2.1, which is clamped to 2. Only the pinch end fixes the zoom
    /// state.
    /// </summary>
    private void EasyTouch_On_PinchOut(Gesture gesture)
    {
        scrollrect.enabled = false;
        if (gesture.isOverGui)
        {
            // Reacts only when the pinch is over this object or one of its children, so pinches
            // elsewhere on the UI leave the zoom alone.
            if (gesture.pickedUIElement == this.gameObject || gesture.pickedUIElement.transform.IsChildOf(transform))
            {
                transform.localScale = new Vector3(Mathf.Clamp(transform.localScale.x + gesture.deltaPinch * Time.deltaTime, 1f, 2f), Mathf.Clamp(transform.localScale.y + gesture.deltaPinch * Time.deltaTime, 1f, 2f), transform.localScale.z);
            }
        }
    }

    /// <summary>
    /// Mirror of the pinch-out handler. Because of the clamp, a full pinch in lands exactly on 1f,
    /// which the exact equality checks in On_PinchEnd and SetZoomStatus depend on.
    /// </summary>
    private void EasyTouch_On_PinchIn(Gesture gesture)
    {
        scrollrect.enabled = false;
        if (gesture.isOverGui)
        {
            if (gesture.pickedUIElement == this.gameObject || gesture.pickedUIElement.transform.IsChildOf(transform))
            {
                transform.localScale = new Vector3(Mathf.Clamp(transform.localScale.x - gesture.deltaPinch * Time.deltaTime, 1f, 2f), Mathf.Clamp(transform.localScale.y - gesture.deltaPinch * Time.deltaTime, 1f, 2f), transform.localScale.z);
            }
        }
    }

    public void OnDisable()
    {
        EasyTouch.On_Pinch -= On_Pinch;
        EasyTouch.On_DoubleTap -= On_DoubleTap;
        EasyTouch.On_PinchEnd -= On_PinchEnd;
        EasyTouch.On_PinchIn -= EasyTouch_On_PinchIn;
        EasyTouch.On_PinchOut -= EasyTouch_On_PinchOut;
        // Restores scale, position and token alpha, so the next OnEnable starts zoomed out.
        ResetZoom();
    }

    private void CardTextObjStatus(bool Set)
    {
        cardtexts.SetActive(Set);
    }

    public void OnDestroy()
    {
        EasyTouch.On_Pinch -= On_Pinch;
        EasyTouch.On_DoubleTap -= On_DoubleTap;
    }

    /// <summary>
    /// A scale of exactly 1 snaps the board back to the centre and hides the texts. Any other scale
    /// counts as zoomed in and allows scrolling.
    /// </summary>
    private void On_PinchEnd(Gesture gesture)
    {
        if (transform.localScale.x == 1 && transform.localScale.y == 1)
        {
            zoomstate = ZoomState.ZoomOut;
            scrollrect.enabled = false;
            transform.localPosition = Vector3.zero;
            CardTextObjStatus(false);
        }
        else
        {
            zoomstate = ZoomState.ZoomIn;
            scrollrect.enabled = true;
            CardTextObjStatus(true);
        }
    }

    private void On_Pinch(Gesture gesture)
    {
        // Scrolling is switched off during the pinch, so the ScrollRect does not fight the scale
        // change. It comes back through SetZoomStatus or On_PinchEnd.
        scrollrect.enabled = false;
        if (gesture.isOverGui)
        {
            if (gesture.pickedUIElement == this.gameObject || gesture.pickedUIElement.transform.IsChildOf(transform))
            {
                SetZoomStatus();
            }
        }
    }

    /// <summary>
    /// Also sets the token material's _Alpha: 1 at scale 1, and 0.3 when zoomed, so the token fades
    /// while the board is enlarged.
    /// </summary>
    private void SetZoomStatus()
    {
        if (transform.localScale.x == 1 && transform.localScale.y == 1)
        {
            PlayerCounterMovement.instance.playerTokenMat.SetFloat(_Alpha, 1);
            zoomstate = ZoomState.ZoomOut;
            scrollrect.enabled = false;
            CardTextObjStatus(false);
        }
        else
        {
            PlayerCounterMovement.instance.playerTokenMat.SetFloat(_Alpha, 0.3f);
            zoomstate = ZoomState.ZoomIn;
            scrollrect.enabled = true;
            CardTextObjStatus(true);
        }
    }

    public void On_DoubleTap(Gesture gesture)
    {
        // A null gesture is turned into a synthetic tap on the first child at screen position
        // (0,0). This lets the method be called in code without a real touch.
        if (gesture == null)
        {
            gesture = new Gesture();
            gesture.startPosition = Vector2.zero;
            gesture.pickedUIElement = transform.GetChild(0).gameObject;
            Debug.Log(gesture.pickedUIElement.name);
            gesture.isOverGui = true;
        }
        if (gesture.isOverGui)
        {
            Debug.Log("name==>" + gesture.pickedUIElement);
            if (gesture.pickedUIElement == this.gameObject || gesture.pickedUIElement.transform.IsChildOf(transform))
            {
                // Taps on Buttons are ignored, so pressing a button does not also zoom.
                if (!gesture.pickedUIElement.GetComponent<Button>())
                {
                    iTween.ValueTo(transform.gameObject, iTween.Hash("from", transform.localScale, "to", zoomstate == ZoomState.ZoomOut ? new Vector3(2, 2, transform.localScale.z) : new Vector3(1, 1, transform.localScale.z),
                        "time", 0.4f,
                        "onupdate", new Action<object>((object newVal) =>
                        {
                            transform.localScale = (Vector3)newVal;
                        }),
                        "oncomplete", "DoubleTapComplete",
                        "oncompletetarget", gameObject
                        , "easetype", iTween.EaseType.linear
                        ));

                    // Turns the screen tap into an offset in rect units measured from the centre,
                    // then multiplies it by -2 to match the doubled scale. A tap at the screen
                    // centre gives 0. The synthetic tap at (0,0) gives (-w/2,-h/2)·-2 = (w,h).
                    Vector3 offset = (Vector3)gesture.startPosition;
                    offset.x /= Screen.width;
                    offset.y /= Screen.height;
                    offset.x *= rect.sizeDelta.x;
                    offset.y *= rect.sizeDelta.y;
                    offset -= new Vector3((rect.sizeDelta.x * 0.5f), (rect.sizeDelta.y * 0.5f));
                    offset *= -2;

                    iTween.ValueTo(transform.gameObject, iTween.Hash("from", transform.localPosition, "to", zoomstate == ZoomState.ZoomOut ? offset : new Vector3(0, 0, transform.localPosition.z),
                        "time", 0.4f,
                        "onupdate", new Action<object>((object newVal) =>
                        {
                            Vector3 newPosition = (Vector3)newVal;
                            transform.localPosition = newPosition;
                        }),
                        "oncomplete", "DoubleTapComplete",
                        "oncompletetarget", gameObject
                        , "easetype", iTween.EaseType.linear
                        ));
                }
            }
        }
    }

    /// <summary>
    /// Run on disable so the board always reopens at scale 1 and centred, with the token shown.
    /// </summary>
    private void ResetZoom()
    {
        PlayerCounterMovement.instance.playerTokenMat.SetFloat(_Alpha, 1);
        transform.localScale = new Vector3(1, 1, transform.localScale.z);
        transform.localPosition = Vector2.zero;
        zoomstate = ZoomState.ZoomOut;
    }

    /// <summary>
    /// Called by iTween when each of the two tweens finishes. It sets the state, ScrollRect, texts
    /// and alpha from the scale the tween reached.
    /// </summary>
    private void DoubleTapComplete()
    {
        SetZoomStatus();
    }
}
