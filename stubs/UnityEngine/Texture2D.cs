// Plain stand-in for the Unity engine: Texture2D, a 2D image of a given size (no pixels here).
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }
}
