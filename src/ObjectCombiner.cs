/*
 * Merges the meshes of the listed objects into this object's MeshFilter, baking each object's
 * scale, rotation and position into the vertices. It then shows either the merged mesh or the
 * separate renderers. The merge runs in the first Update. With onlyCombine set, it shows the
 * merged mesh once and disables itself. Otherwise it shows the originals while the player is
 * inside the box between position1 and position2, and the merged mesh outside it.
 */
using UnityEngine;

public class ObjectCombiner : MonoBehaviour {

	public GameObject[] objects;
	public Renderer[] onlyDeactivate;
	public Material replacementMaterial;

	private Renderer[] renderers;
	private Renderer renderer;
	private bool initialised=false;
	public Vector3 position1;
	public Vector3 position2;
	public bool onlyCombine;

	// Use this for initialization
	void Start () {
		renderer = gameObject.GetComponent<Renderer>();
		initialised = false;
	}

	void init () {
		renderers = new Renderer[objects.Length];
		for (int i = 0; i < renderers.Length; i++) {
			renderers[i]=objects[i].GetComponent<Renderer>();
			if (objects[i].GetComponent<Tile>()!=null) {
				objects[i].GetComponent<Tile>().alwaysInvisible = true;
			}
		}
		if (replacementMaterial==null) {
			// Without replacementMaterial, the merged mesh uses the first object's material, so
			// all parts render with a single material.
			renderer.material=renderers[0].material;
		} else {
			renderer.material=replacementMaterial;
		}
		renderer.receiveShadows=false;
		renderer.shadowCastingMode=UnityEngine.Rendering.ShadowCastingMode.Off;
		
		MeshFilter meshFilter = (MeshFilter)gameObject.GetComponent (typeof(MeshFilter));
		Mesh[] meshes = new Mesh[renderers.Length];
		for (int i=0; i<renderers.Length; i++) {
			meshes[i] = ((MeshFilter)renderers[i].GetComponent (typeof (MeshFilter))).mesh;
		}
		// The totals are summed first so that each output array is allocated once at full size.
		int triFaces = 0;
		int uvs = 0;
		int normals = 0;
		int vertices = 0;
		for (int i=0; i<renderers.Length; i++) {
			triFaces += meshes[i].triangles.Length;
			uvs += meshes[i].uv.Length;
			normals += meshes[i].normals.Length;
			vertices += meshes[i].vertices.Length;
		}
		int uvindex=0;
		Mesh mesh = new Mesh();
		Vector3[] meshVertices = new Vector3[vertices];
		Vector2[] meshUVs = new Vector2[uvs];
		Vector3[] meshNormals = new Vector3[normals];
		int[] meshTriangles = new int[triFaces];

		//add all UVs in right order
		for(int i=0;i<renderers.Length;i++)
		{
			// UVs, vertices and normals are all appended in object order. Index n therefore refers
			// to the same vertex in each array, provided every mesh has one UV and one normal per
			// vertex.
			for(int j=0;j<meshes[i].uv.Length;j++)
			{
				meshUVs[uvindex++] = meshes[i].uv[j];
			}
		}
		uvindex = 0;
		for (int i=0; i<renderers.Length; i++) {
			for (int j=0; j<meshes[i].vertices.Length; j++) {
				// Scale is applied, then rotation, then position. For example, local (1,0,0) with
				// scale 2 and a 90° turn about y becomes (0,0,-2), which is then shifted by the
				// object's position.
				Vector3 v = objects[i].transform.rotation * new Vector3 (meshes[i].vertices[j].x * objects[i].transform.localScale.x, meshes[i].vertices[j].y  * objects[i].transform.localScale.y, meshes[i].vertices[j].z  * objects[i].transform.localScale.z);
				meshVertices[uvindex++] = new Vector3 (v.x + objects[i].transform.position.x, v.y + objects[i].transform.position.y, v.z + objects[i].transform.position.z);
			}
		}
		uvindex = 0;
		for (int i=0; i<renderers.Length; i++) {
			for (int j=0; j<meshes[i].normals.Length; j++) {
				// Normals turn with their object, as its vertices do.
				meshNormals[uvindex++] = objects[i].transform.rotation * meshes[i].normals[j];
			}
		}
		uvindex = 0;
		{
			// Each mesh's triangle indices are offset by the number of vertices before it. If the
			// first mesh has 24 vertices, index 0 of the second mesh becomes 24.
			int tri = 0;
			uvindex=0;
			for (int i=0; i<renderers.Length; i++) {
				for (int k=0; k<meshes[i].triangles.Length; k++) {
					meshTriangles[uvindex++] = (meshes[i].triangles[k] + tri);
				}
				tri += meshes[i].vertices.Length;
			}
		}
		// Vertices are assigned before triangles because Unity checks triangle indices against the
		// current vertex count.
		mesh.vertices = meshVertices;
		mesh.uv = meshUVs;
		mesh.triangles = meshTriangles;
		mesh.normals=meshNormals;
		meshFilter.mesh = mesh;
		initialised = true;
		if (onlyCombine) {
			showCombined();
			enabled=false;
		}
	}

	void showCombined () {
		for (int i = 0; i < renderers.Length; i++) {
			renderers[i].enabled=false;
		}
		if (onlyDeactivate!=null) {
			for (int i = 0; i < onlyDeactivate.Length; i++) {
				onlyDeactivate[i].enabled=false;
			}
		} 
		renderer.enabled=true;
	}
	
	// Update is called once per frame
	void Update () {
		if (!initialised) {
			init ();
			return;
		}
		Vector3 pos = UserPlayer.instance.transform.position;
		// Only the first object's active state is consulted, and it decides for the whole group.
		if (!objects[0].active) {
			renderer.enabled=false;
			return;
		}
		// The comparisons are strict, so a player exactly on a face counts as outside. position1
		// must be the lower corner on every axis.
		if ( pos.x > position1.x &&  pos.x < position2.x 
			&& pos.y > position1.y &&  pos.y < position2.y 
			&& pos.z > position1.z &&  pos.z < position2.z
		   )
		{
			for (int i = 0; i < renderers.Length; i++) {
				renderers[i].enabled=true;
			}
			for (int i = 0; i < onlyDeactivate.Length; i++) {
				onlyDeactivate[i].enabled=true;
			}
			renderer.enabled=false;
		} else {
			showCombined ();
		}
	}

}
