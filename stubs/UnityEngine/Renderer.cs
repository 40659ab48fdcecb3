// Plain stand-in for the Unity engine: Renderer, the drawing state of an object (nothing is drawn).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool enabledField = true;
        private bool visibleField = true;
        private Material[] sharedMaterialsField = new Material[0];

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public bool enabled
        {
            get { return enabledField; }
            set { enabledField = value; }
        }

        // Settable in the stand-in (no camera draws anything here); true by default.
        public bool isVisible
        {
            get { return visibleField; }
            set { visibleField = value; }
        }

        public Material sharedMaterial
        {
            get { return sharedMaterialsField.Length > 0 ? sharedMaterialsField[0] : null; }
            set
            {
                if (sharedMaterialsField.Length == 0) sharedMaterialsField = new Material[1];
                sharedMaterialsField[0] = value;
            }
        }

        // First read gives this renderer its own copy of the shared material, as in Unity.
        public Material material
        {
            get
            {
                if (sharedMaterialsField.Length == 0) sharedMaterialsField = new Material[1];
                sharedMaterialsField[0] = OwnCopy(sharedMaterialsField[0]);
                return sharedMaterialsField[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])sharedMaterialsField.Clone(); }
            set { sharedMaterialsField = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < sharedMaterialsField.Length; i++)
                    sharedMaterialsField[i] = OwnCopy(sharedMaterialsField[i]);
                return (Material[])sharedMaterialsField.Clone();
            }
            set { sharedMaterials = value; }
        }

        private Material OwnCopy(Material m)
        {
            if (m != null && ReferenceEquals(m.owner, this)) return m;
            // A renderer without a material gets a blank one instead of null.
            Material copy = m != null ? new Material(m) : new Material((Shader)null);
            copy.name = (m != null ? m.name : "Default-Material") + " (Instance)";
            copy.owner = this;
            return copy;
        }
    }
}
