// Stand-in for the engine's Time: simulated game time advancing a fixed 1/60 s per frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Frame = 1f / 60f;
        internal static double gameTime, realtime, levelLoad, fixedTime;
        internal static bool inFixedStep;
        static float frameDelta;

        public static float time => (float)gameTime;
        // Inside FixedUpdate deltaTime is the fixed step, as in the engine.
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledTime => (float)realtime;
        public static float realtimeSinceStartup => (float)realtime;
        public static float timeSinceLevelLoad => (float)(gameTime - levelLoad);
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Advance()
        {
            frameCount++;
            frameDelta = Frame * timeScale;
            realtime += Frame;
            gameTime += frameDelta;
        }

        internal static void Reset()
        {
            gameTime = realtime = levelLoad = fixedTime = 0;
            frameDelta = 0;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
