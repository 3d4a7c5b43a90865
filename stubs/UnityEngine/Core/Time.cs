// Stand-in for the Unity engine: Time. Plain replacement, not Unity's code.
// Every frame (Engine.Step) advances a fixed 1/60 s, so a run is the same every time.
namespace UnityEngine
{
    public static partial class Time
    {
        internal const float FrameSeconds = 1f / 60f, FixedStep = 0.02f;
        internal static double s_Time, s_Real;
        internal static bool s_InFixed;
        static float s_TimeScale = 1f;

        /// <summary>Scaled seconds of this frame (the fixed step inside FixedUpdate).</summary>
        public static float deltaTime => s_InFixed ? FixedStep : FrameSeconds * s_TimeScale;
        public static float time => (float)s_Time;
        public static float realtimeSinceStartup => (float)s_Real;
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        internal static void Advance()
        {
            frameCount++;
            s_Time += FrameSeconds * s_TimeScale;
            s_Real += FrameSeconds;
        }

        internal static void Reset()
        {
            frameCount = 0;
            s_Time = s_Real = 0;
            s_TimeScale = 1f;
            s_InFixed = false;
        }
    }
}
