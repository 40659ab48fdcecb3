// Plain stand-in for the Unity engine: Texture, an image (no pixels here).
namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture() { }
    }
}
