// Stand-in for Unity's Time: a virtual clock that the host advances by a fixed step each frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now, levelLoaded;
        static int frames;
        static float delta = 1f / 30f;

        public static float time => (float)now;
        public static float deltaTime => delta;
        public static float realtimeSinceStartup => (float)now;
        public static float timeSinceLevelLoad => (float)(now - levelLoaded);
        public static int frameCount => frames;

        internal static void Advance(float step)
        {
            now += step;
            delta = step;
            frames++;
        }

        internal static void Reset(float step)
        {
            now = levelLoaded = 0;
            frames = 0;
            delta = step;
        }
    }
}
