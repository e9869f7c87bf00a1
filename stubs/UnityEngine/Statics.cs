// Stand-in for UnityEngine's static services (Time, Screen, Input, Application, Debug, Gizmos, GUILayout).
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        static float s_DeltaTime, s_TimeScale = 1f;

        /// <summary>Scaled seconds since the start (0 until the first frame).</summary>
        public static float time { get { return (float)s_Time; } }

        public static float deltaTime { get { return s_DeltaTime; } }

        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }

        internal static void Advance(float unscaledDeltaTime)
        {
            s_DeltaTime = unscaledDeltaTime * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_DeltaTime = 0f;
            s_TimeScale = 1f;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    /// <summary>Input state that the host or a test sets; nothing reads a real device.</summary>
    public static class Input
    {
        static int s_PendingButtons, s_FrameButtons;
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host/tests: GetMouseButtonDown(button) is true during the next frame only.</summary>
        public static void SetMouseButtonDown(int button) { s_PendingButtons |= 1 << button; }

        public static bool GetMouseButtonDown(int button) { return (s_FrameButtons & (1 << button)) != 0; }

        /// <summary>Tests: the fingers on the screen until the next call (none lifts them).</summary>
        public static void SetTouches(params Touch[] touches) { s_Touches = touches; }

        public static Touch[] touches { get { return s_Touches; } }

        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }

        internal static void BeginFrame()
        {
            s_FrameButtons = s_PendingButtons;
            s_PendingButtons = 0;
        }

        internal static void EndFrame() { s_FrameButtons = 0; }

        internal static void Reset()
        {
            s_PendingButtons = s_FrameButtons = 0;
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static bool runInBackground { get; set; }

        public static string bundleIdentifier { get { return "com.example.makingmoney"; } }

        /// <summary>Always reachable (the servers' stand-ins are on loopback).</summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>Loads the scene the host registered under that name, at the end of the current frame.</summary>
        public static void LoadLevel(string name) { Runtime.s_PendingLoad = name; }
    }

    /// <summary>Writes to standard error (standard output belongs to the host); safe from any thread.</summary>
    public static class Debug
    {
        static readonly object s_Lock = new object();

        public static void Log(object message) { Write(null, message); }

        public static void Log(object message, Object context) { Write(null, message); }

        public static void LogWarning(object message) { Write("Warning: ", message); }

        public static void LogError(object message) { Write("Error: ", message); }

        static void Write(string prefix, object message)
        {
            string text = prefix + (message == null ? "Null" : message.ToString());
            lock (s_Lock) Console.Error.WriteLine(text);
        }
    }

    /// <summary>Editor drawing; nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to) { }

        public static void DrawWireSphere(Vector3 center, float radius) { }

        public static void DrawSphere(Vector3 center, float radius) { }
    }

    /// <summary>Immediate-mode GUI layout; nothing is drawn here.</summary>
    public static class GUILayout
    {
        public static void Space(float pixels) { }
    }
}
