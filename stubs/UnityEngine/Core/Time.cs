// Stand-in for Unity's UnityEngine.Time (not the real engine): the clock that Host.Step advances.
namespace UnityEngine
{
    public static class Time
    {
        internal static double hostTime;
        internal static double hostUnscaledTime;
        internal static float hostDeltaTime;
        internal static float hostUnscaledDeltaTime;
        internal static bool hostInFixedStep;

        /// <summary>Scaled seconds since the start (or the last Host.Reset).</summary>
        public static float time
        {
            get { return (float)hostTime; }
        }

        /// <summary>The frame's scaled time; fixedDeltaTime during FixedUpdate.</summary>
        public static float deltaTime
        {
            get { return hostInFixedStep ? fixedDeltaTime : hostDeltaTime; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static float unscaledDeltaTime
        {
            get { return hostUnscaledDeltaTime; }
        }

        public static float unscaledTime
        {
            get { return (float)hostUnscaledTime; }
        }
    }
}
