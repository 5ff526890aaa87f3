// Stand-in for Unity's Time: the start advances it one fixed step a frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            unscaledDeltaTime = fixedDeltaTime;
            deltaTime = fixedDeltaTime * timeScale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
            // This counts fixed steps, not wall-clock time as in Unity, and ResetClock sets it
            // back to 0.
            realtimeSinceStartup += unscaledDeltaTime;
            frameCount++;
        }

        internal static void ResetClock()
        {
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
