// Stand-in for UnityEngine.Time: follows the simulated frame loop (EngineLoop), not the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        static float s_Time, s_Unscaled, s_FixedTime, s_FixedDelta = 0.02f;
        static bool s_InFixed;

        public static float time => s_InFixed ? s_FixedTime : s_Time;
        public static float deltaTime => s_InFixed ? s_FixedDelta : EngineLoop.FrameTime * timeScale;
        public static float unscaledTime => s_Unscaled;
        public static float fixedTime => s_FixedTime;
        public static float fixedDeltaTime { get => s_FixedDelta; set => s_FixedDelta = Mathf.Max(value, 0.0001f); }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            s_Time += frame * timeScale;
            s_Unscaled += frame;
            frameCount++;
        }

        internal static void BeginFixed() { s_FixedTime += s_FixedDelta; s_InFixed = true; }
        internal static void EndFixed() { s_InFixed = false; }

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_FixedTime = 0f;
            s_FixedDelta = 0.02f;
            s_InFixed = false;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
