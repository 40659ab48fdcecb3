// Plain stand-in for the Unity engine: MeshFilter, the mesh of an object.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        private Mesh sharedMeshField;

        // First read gives this filter its own copy of the shared mesh, as in Unity.
        public Mesh mesh
        {
            get
            {
                if (sharedMeshField == null || !ReferenceEquals(sharedMeshField.owner, this))
                {
                    Mesh copy = sharedMeshField != null ? sharedMeshField.Copy() : new Mesh();
                    copy.owner = this;
                    sharedMeshField = copy;
                }
                return sharedMeshField;
            }
            set { sharedMeshField = value; }
        }
    }
}
