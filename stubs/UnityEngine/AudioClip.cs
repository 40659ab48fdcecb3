// Plain stand-in for the Unity engine: AudioClip, a sound (no samples here).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
