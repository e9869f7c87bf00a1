// Stand-in for UI Extensions' VRInputModule: records what the VR cursor reported.
namespace UnityEngine.UI.Extensions
{
    public static class VRInputModule
    {
        public static Vector3 cursorPosition;

        // Host/test-facing: the object under the cursor, and the last one submitted.
        public static GameObject hovered;
        public static GameObject submitted;

        public static void PointerSubmit(GameObject obj)
        {
            submitted = obj;
        }

        public static void PointerEnter(GameObject obj)
        {
            hovered = obj;
        }

        public static void PointerExit(GameObject obj)
        {
            if (hovered == obj)
                hovered = null;
        }
    }
}
