// Plain stand-in for the Unity engine: Renderer, the drawing state of an object (nothing is drawn).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool enabledField = true;
        private Material sharedMaterialField;

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public bool enabled
        {
            get { return enabledField; }
            set { enabledField = value; }
        }

        // No camera draws anything here: always true.
        public bool isVisible { get { return true; } }

        public Material sharedMaterial { get { return sharedMaterialField; } }

        // First read gives this renderer its own copy of the shared material, as in Unity.
        public Material material
        {
            get
            {
                if (sharedMaterialField == null || !ReferenceEquals(sharedMaterialField.owner, this))
                {
                    // A renderer without a material gets a blank one instead of null.
                    Material copy = sharedMaterialField != null ? new Material(sharedMaterialField) : new Material((Shader)null);
                    copy.owner = this;
                    sharedMaterialField = copy;
                }
                return sharedMaterialField;
            }
            set { sharedMaterialField = value; }
        }
    }
}
