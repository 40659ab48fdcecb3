/*
 * Gives each of the cube's 24 vertices a UV inside one of six cells, each about a third of the
 * texture wide, so the faces map to the two lower rows of a 3x3 atlas. A mesh with fewer than 24
 * vertices throws, and any extra vertices keep (0,0).
 */
using UnityEngine;

public class CubeWithDifferentFaces : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		// MeshFilter.mesh gives this object its own mesh instance, so other objects that share the
		// mesh keep their UVs.
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Vector2[] uvm;
		uvm = new Vector2[mesh.vertices.Length];
		
		uvm [0] = new Vector2(0.000f, 0.000f);
		uvm [1] = new Vector2(0.333f, 0.000f);
		uvm [2] = new Vector2(0.000f, 0.333f);
		uvm [3] = new Vector2(0.333f, 0.333f);
		uvm [4] = new Vector2(0.334f, 0.333f);
		uvm [5] = new Vector2(0.666f, 0.333f);
		
		uvm [8] = new Vector2(0.334f, 0.000f);
		uvm [9] = new Vector2(0.666f, 0.000f);
		
		// Neighbouring cells are 0.001 apart, as in 0.333 and 0.334. This face's U order runs from
		// 1.0 down to 0.667.
		uvm [6] = new Vector2(1.000f, 0.000f);
		uvm [7] = new Vector2(0.667f, 0.000f);
		uvm [10] = new Vector2(1.000f, 0.333f);
		uvm [11] = new Vector2(0.667f, 0.333f);
		
		uvm [12] = new Vector2(0.000f, 0.334f);
		uvm [13] = new Vector2(0.000f, 0.666f);
		uvm [14] = new Vector2(0.333f, 0.666f);
		uvm [15] = new Vector2(0.333f, 0.334f);
		
		uvm [16] = new Vector2(0.334f, 0.334f);
		uvm [17] = new Vector2(0.334f, 0.666f);
		uvm [18] = new Vector2(0.666f, 0.666f);
		uvm [19] = new Vector2(0.666f, 0.334f);
		
		uvm [20] = new Vector2(0.667f, 0.334f);
		uvm [21] = new Vector2(0.667f, 0.666f);
		uvm [22] = new Vector2(1.000f, 0.666f);
		uvm [23] = new Vector2(1.000f, 0.334f);
		
		mesh.uv = uvm;
	}
}
