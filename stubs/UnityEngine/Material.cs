// Plain stand-in for the Unity engine: Material, a shader with its colours and textures (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        // The Renderer that made this copy (Renderer.material).
        internal Renderer owner;

        public Shader shader { get; set; }

        public Color color { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            color = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            textures = new Dictionary<string, Texture>(source.textures);
            textureScales = new Dictionary<string, Vector2>(source.textureScales);
            textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
        }

        // The scripts set the main texture under the name "_MainTex"; mainTexture and mainTextureScale are that slot.
        private const string mainSlot = "_MainTex";

        /// <summary>
        /// Only read here; Unity's mainTexture can also be set.
        /// </summary>
        public Texture mainTexture
        {
            get { return GetTexture(mainSlot); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale(mainSlot); }
            set { SetTextureScale(mainSlot, value); }
        }

        public void SetTexture(string name, Texture value) { textures[name] = value; }

        public Texture GetTexture(string name)
        {
            Texture t;
            return textures.TryGetValue(name, out t) ? t : null;
        }

        public void SetTextureScale(string name, Vector2 value) { textureScales[name] = value; }

        public Vector2 GetTextureScale(string name)
        {
            Vector2 v;
            return textureScales.TryGetValue(name, out v) ? v : new Vector2(1f, 1f);
        }

        public void SetTextureOffset(string name, Vector2 value) { textureOffsets[name] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return textureOffsets.TryGetValue(name, out v) ? v : new Vector2(0f, 0f);
        }
    }
}
