/*
 * At start, gives the mesh a top-down UV projection: each vertex's x and z become its u and v.
 */
using UnityEngine;
public class uvInfo : MonoBehaviour {
    void Start() {
        Mesh Gh = GetComponent<MeshFilter>().mesh;
Vector3[] Ghv= Gh.vertices;
        Vector2[] Ghuv = new Vector2[Ghv.Length];
for (int i = 0; i < Ghuv.Length; i++) {
Ghuv[i] = new Vector2(Ghv[i].x, Ghv[i].z);
}
Gh.uv = Ghuv;    }
}
