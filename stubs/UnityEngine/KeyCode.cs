// Plain stand-in for the Unity engine: KeyCode, the keyboard keys that the game reads.
namespace UnityEngine
{
    public enum KeyCode
    {
        C,
        J,
        K,
        O,
        P,
        R,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        LeftShift
    }
}
