// Stand-in for UnityEngine.Time (Unity engine): frame times advanced by Engine by a fixed frame time.
namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.s_time;

        public static float deltaTime => Engine.s_deltaTime;

        public static float unscaledDeltaTime => Engine.FrameTime;

        public static float realtimeSinceStartup => (float)Engine.s_realtime;

        public static int frameCount => Engine.FrameCount;

        public static float timeScale { get; set; } = 1f;
    }
}
