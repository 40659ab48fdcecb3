// Plain stand-in for the Unity engine: Time, a fixed 60 frames per second.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return 1f / 60f; } }
        public static float unscaledDeltaTime { get { return 1f / 60f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return StandIn.FrameCount / 60f; } }
        public static int frameCount { get { return StandIn.FrameCount; } }
    }
}
