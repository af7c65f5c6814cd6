// Stand-in for Unity's UnityEngine.Time: simulated time advanced by Host.Frame (0.02 s a frame);
// deltaTime/time follow timeScale, unscaledDeltaTime/realtimeSinceStartup do not.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, realtimeD;
        static float scale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get { return (float)timeD; } }
        /// <summary>
        /// Advances only by simulated frame time in Advance, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)realtimeD; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance()
        {
            deltaTime = Host.FrameTime * scale;
            unscaledDeltaTime = Host.FrameTime;
            timeD += deltaTime;
            realtimeD += Host.FrameTime;
            frameCount++;
        }

        internal static void Reset()
        {
            timeD = realtimeD = 0;
            scale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
