// Plain stand-in for the Unity engine: KeyCode, the keys of a keyboard (Unity's values).
namespace UnityEngine
{
    public enum KeyCode
    {
        C = 99,
        J = 106,
        K = 107,
        O = 111,
        P = 112,
        R = 114,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304
    }
}
