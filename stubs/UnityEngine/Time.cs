// Stand-in for Unity: Time. Each frame lasts 1/60 s of real time, times timeScale.
namespace UnityEngine {
    public static class Time {
        public const float FrameSeconds = 1f / 60f;
        internal static double s_time, s_realtime;
        internal static bool s_inFixedUpdate;
        static float s_timeScale = 1f;

        public static float timeScale { get { return s_timeScale; } set { s_timeScale = Mathf.Max(0f, value); } }
        public static float deltaTime { get { return s_inFixedUpdate ? fixedDeltaTime : FrameSeconds * s_timeScale; } }
        /// <summary>
        /// Always a fixed 1/60 s in this stub; Unity measures the real duration of the last frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return FrameSeconds; } }
        public static float fixedDeltaTime { get; set; } = FrameSeconds;
        public static float time { get { return (float)s_time; } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame() {
            frameCount++;
            s_time += FrameSeconds * s_timeScale;
            s_realtime += FrameSeconds;
        }
        internal static void ResetClock() {
            s_time = s_realtime = 0;
            s_timeScale = 1f;
            frameCount = 0;
            fixedDeltaTime = FrameSeconds;
        }
    }
}
