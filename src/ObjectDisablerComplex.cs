using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Script has two vertices, e.g. gameobjects with non zero scaling for easy editing. 
/// vertex2 must be strictly bigger than vertex1.
/// 
/// The objects in array of gameobjects insideObjects are activated, the ones in outsideObjects get disabled when the player is within these vertices,
/// no other object in the scene gets disabled or anything. So be sure that the inside and the outside set are exhaustive.
/// </summary>
public class ObjectDisablerComplex : MonoBehaviour {
	/// <summary>
	/// info important for buffer areas: dynamic disabling of more or less performance taxing objects
	/// </summary>
	public Vector3[] bufferareaVertices1;
	public Vector3[] bufferareaVertices2;
	public GameObject[] managedObjects;
	public int[] managedObjectsStartingIndex;
	public bool[] bufferareaInside;
	
	public List<GameObject> insideObjects;
	public List<GameObject> outsideObjects;
	public Vector3 vertex1;
	public Vector3 vertex2;
	public InsideStatus inside;

	private bool initialised;
	
	private void init () {
		foreach (GameObject insideobject in insideObjects) {
			insideobject.SetActive(false);
		}
		initialised=true;
	}
	
	/// <summary>
	/// Activation happens only on entry. The flag is cleared again each frame the player is outside
	/// that area.
	/// </summary>
	private void inBufferArea (int bufferAreaIndex) {
		if (bufferareaInside[bufferAreaIndex]) {
			return;
		}
		bufferareaInside [bufferAreaIndex] = true;
		
		foreach (GameObject outsideobject in outsideObjects) {
			outsideobject.SetActive(false);
		}

		foreach (GameObject insideobject in insideObjects) {
			insideobject.SetActive(true);
		}

		// Area i owns managedObjects from its starting index up to the next area's start, and the
		// last area runs to the end. Example: starts {0,3} with 5 objects gives area 0 objects 0-2
		// and area 1 objects 3-4.
		for (int i=managedObjectsStartingIndex[bufferAreaIndex];i<(bufferAreaIndex>=bufferareaVertices1.Length-1?managedObjects.Length:managedObjectsStartingIndex[bufferAreaIndex+1]);i++) {
			managedObjects[i].SetActive(true);
		}
	}
	
	private bool pointinside (Vector3 point, Vector3 vertex1, Vector3 vertex2) {
		// Bounds are inclusive, and each axis needs vertex1 at or below vertex2.
		return point.x >= vertex1.x && point.x <= vertex2.x
			&& point.y >= vertex1.y && point.y <= vertex2.y
				&& point.z >= vertex1.z && point.z <= vertex2.z;
	}
	
	private void Update () {
		if (!initialised) {
			init ();
		}
		// Buffer areas take precedence over the main box. The first matching area returns early,
		// so later areas' flags aren't cleared that frame.
		for (int i=0;i<bufferareaVertices1.Length;i++) {
			if (pointinside(UserPlayer.instance.transform.position,bufferareaVertices1[i],bufferareaVertices2[i])) {
				inBufferArea(i);
				// Because inside is neither inside nor outside now, the next main-box test
				// switches the sets again whichever side the player is on.
				inside=InsideStatus.inBufferArea;
				ObjectDisablerForPerformance.mute=true;
				return;
			} else {
				bufferareaInside[i]=false;
			}
		}
		bool ins=pointinside (UserPlayer.instance.transform.position,vertex1,vertex2);
		if (ins&&inside!=InsideStatus.inside) {
			foreach (GameObject insideobject in insideObjects) {
				insideobject.SetActive(true);
			}
			foreach (GameObject outsideobject in outsideObjects) {
				outsideobject.SetActive(false);
			}
			inside=InsideStatus.inside;
			ObjectDisablerForPerformance.mute=true;
		}
		if (!ins&&inside!=InsideStatus.outside) {
			foreach (GameObject insideobject in insideObjects) {
				insideobject.SetActive(false);
			}
			foreach (GameObject outsideobject in outsideObjects) {
				outsideobject.SetActive(true);
			}
			
			inside=InsideStatus.outside;
			// mute is cleared only on the switch to outside.
			ObjectDisablerForPerformance.mute=false;
		}
	}
}
