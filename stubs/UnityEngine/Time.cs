// Stand-in for Unity's engine (UnityEngine), part: Time (a fixed 1/60 s frame clock; while captureFramerate is above 0, a frame is 1/captureFramerate of game time) and Random (fixed seed).
namespace UnityEngine
{
    public sealed class Time
    {
        internal const float Step = 1f / 60f;
        internal static double m_Time, m_FixedTime, m_Unscaled, m_LevelLoad;
        internal static float m_TimeScale = 1f, m_Delta = Step;
        internal static int m_Frame;
        internal static bool inFixed;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : m_Delta; } }
        public static float smoothDeltaTime { get { return m_Delta; } }
        public static float unscaledDeltaTime { get { return Step; } }
        public static float time { get { return (float)(inFixed ? m_FixedTime : m_Time); } }
        public static float unscaledTime { get { return (float)m_Unscaled; } }
        /// <summary>
        /// Returns simulated unscaled time, not the wall-clock time since startup that Unity gives.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)m_Unscaled; } }
        public static float timeSinceLevelLoad { get { return (float)(m_Time - m_LevelLoad); } }
        public static float timeScale { get { return m_TimeScale; } set { m_TimeScale = value < 0f ? 0f : value; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get { return m_Frame; } }
        public static int captureFramerate { get; set; }

        internal static void Reset()
        {
            m_Time = m_FixedTime = m_Unscaled = m_LevelLoad = 0;
            m_TimeScale = 1f;
            m_Delta = Step;
            m_Frame = 0;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 0.3333333f;
            captureFramerate = 0;
        }
    }

    public sealed class Random
    {
        internal const int Seed = 12345;
        /// <summary>
        /// The seed is fixed and Reset restores it, so every run draws the same sequence, unlike
        /// Unity's per-start seed.
        /// </summary>
        static System.Random rng = new System.Random(Seed);
        internal static void Reset() { rng = new System.Random(Seed); }
        public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
    }
}
