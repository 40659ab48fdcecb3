// Plain stand-in for the Unity engine: Mesh, vertex data without any drawing.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] verticesField = new Vector3[0];
        private Vector3[] normalsField = new Vector3[0];
        private Vector2[] uvField = new Vector2[0];
        private int[] trianglesField = new int[0];
        // The MeshFilter that made this copy (MeshFilter.mesh).
        internal MeshFilter owner;

        // The arrays are copies both ways, as in Unity.
        public Vector3[] vertices
        {
            get { return (Vector3[])verticesField.Clone(); }
            set { verticesField = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])normalsField.Clone(); }
            set { normalsField = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvField.Clone(); }
            set { uvField = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])trianglesField.Clone(); }
            // Any indices are kept here; Unity rejects a triangle array, with a logged error, when
            // its length is not a multiple of 3 or its indices point past the vertices.
            set { trianglesField = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public int vertexCount { get { return verticesField.Length; } }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.name = name;
            m.verticesField = (Vector3[])verticesField.Clone();
            m.normalsField = (Vector3[])normalsField.Clone();
            m.uvField = (Vector2[])uvField.Clone();
            m.trianglesField = (int[])trianglesField.Clone();
            return m;
        }
    }
}
