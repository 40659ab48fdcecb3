// Plain stand-in for the Unity engine: Time, a fixed 60 frames per second.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return 1f / 60f; } }
    }
}
