// Plain stand-in for the Unity engine: Texture, an image (no pixels here).
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int widthField;
        internal int heightField;

        protected Texture() { }

        public virtual int width { get { return widthField; } set { widthField = value; } }
        public virtual int height { get { return heightField; } set { heightField = value; } }
    }
}
