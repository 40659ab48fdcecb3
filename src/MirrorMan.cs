/*
 * Places this object at the player's mirror image across the plane x = referencePointX while the
 * player is inside the active box, and hides its renderer otherwise; with referencePointX 10 and
 * the player at x 12, it sits at x 8.
 */
using UnityEngine;

public class MirrorMan : MonoBehaviour {
	
	public float referencePointX;
	public Vector3 activeAreaLowerXYZ;
	public Vector3 activeAreaUpperXYZ;
	public Renderer renderer;
	
	// Update is called once per frame
	void LateUpdate () {
		Vector3 userpos = UserPlayer.instance.transform.position;
		if (userpos.x < activeAreaLowerXYZ.x ||
		    userpos.x > activeAreaUpperXYZ.x ||
		    userpos.y < activeAreaLowerXYZ.y ||
		    userpos.y > activeAreaUpperXYZ.y ||
		    userpos.z < activeAreaLowerXYZ.z ||
		    userpos.z > activeAreaUpperXYZ.z) {
		    renderer.enabled = false;
		    return;
		}
		renderer.enabled = true;
		float x = 2 * referencePointX - userpos.x;
		transform.position = new Vector3(x, userpos.y, userpos.z);
	}
}
