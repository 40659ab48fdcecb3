/*
 * Spins the object by rotationSpeed degrees about rotateAround each frame, using up when the axis
 * is zero. It only spins while its renderer is enabled, unless ignoreRenderer is set. Until a
 * renderer is found, initialisation is retried every frame.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
		
	public int rotationSpeed = 2;
	public Vector3 rotateAround;
	private Renderer renderer ;
	private bool initialised = false;
	public bool ignoreRenderer;

	private void init () {
		renderer = GetComponent<Renderer>();
		initialised = renderer != null || ignoreRenderer;
		if (rotateAround.x == 0f && rotateAround.y == 0f && rotateAround.z == 0f) {
			rotateAround = Vector3.up;
		}
	}
	void Update () {
		if (!initialised) {
			init ();
			if (!initialised) {
				return;		
			}
		}
		if (ignoreRenderer || renderer.enabled) {
			transform.Rotate (rotateAround, rotationSpeed);
		}
	}
}
