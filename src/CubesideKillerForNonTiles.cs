/*
 * Cuts chosen faces out of the attached mesh by removing six index entries (two triangles) per
 * face from the triangle list. The faces sit at offsets 0, 6, 12, 18, 24 and 30. Vertices, UVs and
 * normals are kept, so only the faces that get drawn change. Start calls killNow once, and the
 * component then disables itself.
 */
using UnityEngine;

public class CubesideKillerForNonTiles : MonoBehaviour {
	public bool killUndersideOfCube;
	public bool killUppersideOfCube;
	public bool killLeftsideOfCube;
	public bool killRightsideOfCube;
	public bool killFrontsideOfCube;
	public bool killBacksideOfCube;


	// Use this for initialization
	void Start () {
		killNow ();
	}

	public void killNow(){
		// Faces are removed in descending offset order, 30 down to 0. Each removal shifts later
		// entries down by 6, so going upward would make a later call cut a different face.
		if (killRightsideOfCube) {
			killRightside ();
		}
		if (killLeftsideOfCube) {
			killLeftside ();
		}
		if (killUndersideOfCube) {
			killUnderside ();
		}
		if (killFrontsideOfCube) {
			killFrontside ();
		}
		if (killUppersideOfCube) {
			killTopside ();
		}
		if (killBacksideOfCube) {
			killBackside ();
		}

		// Clearing the flags stops a second public call to killNow from cutting more faces from
		// the already shortened list.
		killRightsideOfCube = killLeftsideOfCube = killUndersideOfCube = killFrontsideOfCube = killUppersideOfCube = killBacksideOfCube = false;
		enabled = false;
	}

	void killBackside(){
		killCubeside (0);
	}

	void killTopside(){
		killCubeside (6);
	}
	
	void killFrontside(){
		killCubeside (12);
	}
	
	void killUnderside(){
		killCubeside (18);
	}
	
	void killLeftside(){
		killCubeside (24);
	}
	
	void killRightside(){
		killCubeside (30);
	}

	/// <summary>
	/// lower is an index into the triangle array, not a triangle count. With 36 entries and lower
	/// 12, entries 0 to 11 are copied as they are and 18 to 35 move to 12 to 29, leaving 30.
	/// </summary>
	void killCubeside(int lower){
		MeshFilter meshFilter = GetComponent<MeshFilter>();

		Mesh mesh = meshFilter.mesh;
		Vector3[] vertices = mesh.vertices;
		Vector2[] uvs = mesh.uv;
		Vector3[] normals = mesh.normals;

		int length = vertices.Length;

		Vector3[] newNormals = new Vector3[length];

		for (int i = 0; i < length; i++){
			newNormals[i] = normals[i];
		}
		

		int[] triangles = mesh.triangles;
		// The list must hold at least lower+6 entries, or the copy loops index out of range.
		int[] newTriangles = new int[triangles.Length-6];



		for (int i = 0; i < lower; i=i+3) {
			newTriangles [i] = triangles [i];
			newTriangles [i + 1] = triangles [i + 1];
			newTriangles [i + 2] = triangles [i + 2];
		}

		for (int i = lower+6; i < triangles.Length; i=i+3) {
			newTriangles [i-6] = triangles [i];
			newTriangles [i +1-6] = triangles [i + 1];
			newTriangles [i + 2-6] = triangles [i + 2];
		}

		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.normals = newNormals;
		mesh.triangles = newTriangles;
		
		meshFilter.mesh = mesh;
	}
}
