// Stand-in for the engine's Time: simulated game time advancing a fixed 1/60 s per frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Frame = 1f / 60f;
        internal static double gameTime, realtime, levelLoad;

        public static float time => (float)gameTime;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime => (float)realtime;
        public static float realtimeSinceStartup => (float)realtime;
        public static float timeSinceLevelLoad => (float)(gameTime - levelLoad);
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Frame;
            deltaTime = Frame * timeScale;
            realtime += Frame;
            gameTime += deltaTime;
        }

        internal static void Reset()
        {
            gameTime = realtime = levelLoad = 0;
            deltaTime = unscaledDeltaTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
