// Stand-in for UnityEngine.Time: time advances by a fixed step each frame.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameStep = 1f / 60f;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad => time - s_LevelLoadTime;
        public static double timeAsDouble => time;
        public static double unscaledTimeAsDouble => unscaledTime;
        public static double timeSinceLevelLoadAsDouble => timeSinceLevelLoad;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => (float)System.Math.Floor(time / fixedDeltaTime) * fixedDeltaTime;
        public static int frameCount { get; private set; }

        static float s_LevelLoadTime;

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = FrameStep;
            deltaTime = FrameStep * timeScale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
            // Real time since startup grows by the fixed step each frame, not by the wall clock as
            // in Unity.
            realtimeSinceStartup += unscaledDeltaTime;
        }

        internal static void LevelLoaded() => s_LevelLoadTime = time;

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = s_LevelLoadTime = 0f;
            frameCount = 0;
        }
    }
}
