/*
 * Invisible trigger that, while the player's collider overlaps it, pushes the player horizontally
 * away from the trigger's starting position with a fixed strength of 0.6.
 */
using UnityEngine;

public class PushAwayFromEdge : MonoBehaviour {
	private Vector3 position;
	private CollisionObject collider;
	private CollisionObject userCollider;

	// Use this for initialization
	void Start () {
		position = transform.position;
		collider = GetComponent<CollisionObject>();
		GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Drops the vertical component so the normalised push is purely horizontal.
	/// </summary>
	private Vector3 killY(Vector3 x) {
		return new Vector3(x.x, 0, x.z);
	}

	// Update is called once per frame
	void Update () {
		if (userCollider == null) {
			userCollider = CollisionProvider.instance.GetComponent<CollisionObject>();
		}
		if (collider.collisionDetection(userCollider)) {
			UserPlayer.instance.pushByVector((killY(UserPlayer.instance.transform.position - position)).normalized*0.6f);
		}
	}
}
