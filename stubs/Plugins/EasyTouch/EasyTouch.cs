// Stand-in for EasyTouch: the gesture events Zoom listens to, raised by the host instead of touch input.
using UnityEngine;

public class Gesture
{
    public bool isOverGui;
    public GameObject pickedUIElement;
    public float deltaPinch;
    public Vector2 startPosition;
}

public static class EasyTouch
{
    public delegate void GestureHandler(Gesture gesture);

    public static event GestureHandler On_Pinch;
    public static event GestureHandler On_PinchIn;
    public static event GestureHandler On_PinchOut;
    public static event GestureHandler On_PinchEnd;
    public static event GestureHandler On_DoubleTap;

    // Host-facing: raise the events as a touch would.
    public static void FireDoubleTap(Gesture g) { if (On_DoubleTap != null) On_DoubleTap(g); }

    // One pinch step, spreading (out) or closing (in) the fingers, then the fingers lift.
    public static void FirePinch(Gesture g, bool spreading)
    {
        if (On_Pinch != null) On_Pinch(g);
        GestureHandler step = spreading ? On_PinchOut : On_PinchIn;
        if (step != null) step(g);
        if (On_PinchEnd != null) On_PinchEnd(g);
    }
}
