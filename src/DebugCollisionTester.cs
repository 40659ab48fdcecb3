/*
 * Debug aid that tints the renderer cyan while this object's CollisionObject overlaps the
 * provider's, and white otherwise.
 */
using UnityEngine;

public class DebugCollisionTester : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Reruns the shape setup every frame before the test, for cylinder and capsule types only.
		if (GetComponent<CollisionObject> ().type == CollisionType.Cylinder) {
			GetComponent<CollisionObject> ().initialiseCylinder();
		}
		if (GetComponent<CollisionObject> ().type == CollisionType.Capsule) {
			GetComponent<CollisionObject> ().initialiseCapsule();
		}
		if (GetComponent<CollisionObject> ().collisionDetection (CollisionProvider.instance.GetComponent<CollisionObject>())) {
			GetComponent<Renderer>().material.color = Color.cyan;
		} else {
			GetComponent<Renderer>().material.color = Color.white;
		}
	}
}
