/*
 * Deactivates the target object whenever the player is at least the configured distance away along
 * any single axis, and reactivates it otherwise. With disableFromDistanceX = 50, a player 60 units
 * away on x deactivates it.
 */
using UnityEngine;

public class RadicalDisablerForPerformance : MonoBehaviour {
	public GameObject toDisableRadically;
	public float disableFromDistanceX;
	public float disableFromDistanceZ;
	public float disableFromDistanceY;
	
	// Update is called once per frame
	private void Update () {
		Vector3 userposition = CollisionProvider.instance.transform.position;
		Vector3 platformposition = toDisableRadically.transform.position;
		float x = platformposition.x - userposition.x;
		float y = platformposition.y - userposition.y;
		float z = platformposition.z - userposition.z;
		if ((x >= disableFromDistanceX) || (-x >= disableFromDistanceX) || (y >= disableFromDistanceY) || (-y >= disableFromDistanceY) || (z >= disableFromDistanceZ) || (-z >= disableFromDistanceZ)) {
			toDisableRadically.SetActive(false);
		} else {
			toDisableRadically.SetActive(true);
		}
	}
}
