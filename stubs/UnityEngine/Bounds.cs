// Plain stand-in for the Unity engine: Bounds, an axis-aligned box (the type only: no script reads one).
namespace UnityEngine
{
    public struct Bounds
    {
    }
}
