/*
 * Toggles a ScrollRect's content between a zoomed-out scale of 1 and a zoomed-in scale of 2,
 * triggered by a two-finger pinch in Update or by a double click routed to clicked. zoomIn and
 * zoomOut record the start and target scale and position, then start an iTween value tween from 0
 * to 1 over 0.3 seconds. That tween calls zoom on each step and zoomComplete at the end, which
 * commits the target state. While the state is Zooming, new gestures and zoom requests are
 * ignored, and onceZoomDone limits each gesture to one zoom until every finger lifts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PinchZoom : MonoBehaviour
{
    public enum BoardZoomStat
    {
        Zooming,
        ZoomedIn,
        ZoomedOut
    }

    ScrollRect currScroll;
    float lastTimeClicked = 0;
    float totalOffset = 0;
    Vector3 startScale,targetScale;
    Vector2 startPos, targetPos;
    BoardZoomStat targetState;
    /// <summary>
    /// Starts at Zooming, the enum's default value, so no pinch or double click zooms until
    /// directZoomOut sets ZoomedOut.
    /// </summary>
    BoardZoomStat currBoardZoomStat;
    bool onceZoomDone = false;

    void Start(){
        currScroll = transform.GetComponent<ScrollRect> ();
        lastTimeClicked = Time.time;
        totalOffset = 0;
    }

    void Update(){
        if (Input.touchCount == 2 && !onceZoomDone && currBoardZoomStat != BoardZoomStat.Zooming){
            if (currScroll) {
                // Scrolling is switched off during the pinch so the two fingers do not also drag
                // the content.
                currScroll.enabled = false;
            }

            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            totalOffset += deltaMagnitudeDiff;
            // A positive total means the fingers are closing. When zoomed in, only closing counts,
            // capped at 1000; when zoomed out, only spreading counts, capped at -1000.
            if (currBoardZoomStat == BoardZoomStat.ZoomedIn) {
                totalOffset = Mathf.Clamp (totalOffset, 0, 1000);
            } else if (currBoardZoomStat == BoardZoomStat.ZoomedOut) {
                totalOffset = Mathf.Clamp (totalOffset, -1000, 0);
            }
            // Example: fingers closing by 20 pixels a frame for three frames give 60, which passes
            // 50, so zoomOut runs; spreading gives a negative total and zoomIn at the midpoint of
            // both touches.
            if (Mathf.Abs(totalOffset)>50) {
                onceZoomDone = true;
                if (totalOffset > 0) {
                    zoomOut ();
                } else {
                    zoomIn ((Input.touches [0].position + Input.touches [1].position)/2);
                }
            }

        } else if (currBoardZoomStat != BoardZoomStat.Zooming && Input.touchCount==0) {
            // Resets only once no finger touches and no tween runs, which also re-enables the
            // scrolling switched off during the pinch.
            onceZoomDone = false;
            totalOffset = 0;
            currScroll.enabled = true;
        }
    }

    public void clicked(){
        if (onceZoomDone) {
            return;
        }
        // The gap must be under half a second and above zero, so a second call in the same frame
        // is skipped. Example: clicks at 3.0 and 3.4 zoom, while clicks at 3.0 and 3.6 only
        // restart the timing.
        if (Time.time - lastTimeClicked<.5f && Time.time - lastTimeClicked >0) {

            onceZoomDone = true;
            if (currBoardZoomStat == BoardZoomStat.ZoomedIn) {
                zoomOut ();
            } else {
                zoomIn (Input.mousePosition);
            }
            lastTimeClicked = Time.time;
        } else {
            lastTimeClicked = Time.time;
        }
    }

    public void zoomIn(Vector3 pos){
        if (currBoardZoomStat != BoardZoomStat.ZoomedOut) {
            return;
        }
        // Maps the point to 0..1 across the middle band of the screen; InverseLerp clamps, so x
        // below 20% of the width gives 0, and half the width gives 0.5.
        float relativeX = Mathf.InverseLerp (Screen.width * .2f, Screen.width * .8f, pos.x);
        float relativeY = Mathf.InverseLerp (Screen.height * .25f, Screen.height * .8f, pos.y);
        startScale = currScroll.content.localScale;
        startPos = currScroll.normalizedPosition;
        targetScale = Vector3.one * 2f;
        targetPos = new Vector2 (relativeX, relativeY);
        // Scaling happens about the chosen point through the pivot; the normalized position is
        // reset here and only set to targetPos when the tween completes.
        currScroll.content.pivot = new Vector2 (relativeX, relativeY);
        currScroll.normalizedPosition = Vector2.zero;

        iTween.ValueTo (gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 0.3f, "onupdate", "zoom", "oncomplete", "zoomComplete"));
        currBoardZoomStat = BoardZoomStat.Zooming;
        targetState = BoardZoomStat.ZoomedIn;
    }

    /// <summary>
    /// iTween passes the tween value from 0 to 1; only scale is interpolated, while the position
    /// jumps in zoomComplete.
    /// </summary>
    public void zoom(float value){
        currScroll.content.localScale = Vector3.Lerp (startScale, targetScale, value);
    }

    public void zoomComplete(){
        // The pivot returns to the centre only after zooming out, so the zoomed-in view keeps the
        // pivot that zoomIn chose.
        if (targetState == BoardZoomStat.ZoomedOut) {
            currScroll.content.pivot = new Vector2 (.5f, .5f);
        }
        currScroll.content.localScale = targetScale;
        currScroll.normalizedPosition = targetPos;
        currBoardZoomStat = targetState;
    }

    public void zoomOut(){
        if (currBoardZoomStat != BoardZoomStat.ZoomedIn) {
            return;
        }
        startScale = currScroll.content.localScale;
        startPos = currScroll.normalizedPosition;
        targetScale = Vector3.one;
        targetPos = new Vector2 (0f, 0f);

        iTween.ValueTo (gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 0.3f, "onupdate", "zoom", "oncomplete", "zoomComplete"));
        currBoardZoomStat = BoardZoomStat.Zooming;
        targetState = BoardZoomStat.ZoomedOut;
    }

    public void directZoomOut(){
        // Resets instantly without a tween and also clears the content's anchored position, which
        // the tweened zoomOut leaves as it is.
        currScroll.content.pivot = new Vector2 (.5f, .5f);
        currScroll.content.localScale = Vector3.one;
        currScroll.normalizedPosition = new Vector2 (0f, 0f);
        currScroll.content.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
        currBoardZoomStat = BoardZoomStat.ZoomedOut;
    }
}
