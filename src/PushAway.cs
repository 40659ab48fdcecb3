using UnityEngine;

/// <summary>
/// While the player touches this object, it pushes them by a fixed world-space vector every frame.
/// </summary>
public class PushAway : MonoBehaviour {
	private CollisionObject collider;
	public Vector3 pushVector;

	// Use this for initialization
	void Start () {
		collider = GetComponent<CollisionObject>();
	}
	
	// Update is called once per frame
	void Update () {
		if (collider.collisionDetection(CollisionProvider.instance.collisionObject)) {
			UserPlayer.instance.pushByVector(pushVector,false);
		}
	}
}
