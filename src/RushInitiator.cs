/*
 * While the player's collision overlaps this zone and the sidestep move is unlocked, the player is
 * turned to camOrientation and rushInitiator is called each frame. Overlapping resets a
 * rushtimer-frame countdown. The static rushcount counts zones whose countdown is running, and the
 * rush is stopped only when the last one expires.
 */
using UnityEngine;

public class RushInitiator : MonoBehaviour {

	public int rushtimer = 600;
	private bool active = false;
	private int rushCounter = 0;
	private static short rushcount = 0;

	public Quaternion camOrientation = Quaternion.identity;
	private CollisionObject myCollision;
	private static CollisionObject userCollision=null;
	private static UserPlayer userPlayer=null;
	private bool initiated = false;
	public bool centering;

	void Start () {
		init ();
	}
	private void init() {
		if (initiated) {
			return;
		}
		myCollision = GetComponent<CollisionObject> ();
		if(CollisionProvider.instance != null)userCollision = CollisionProvider.instance.GetComponent<CollisionObject> ();
		// A new player means a new scene: the rushes counted in the last one are over.
		if (userPlayer != UserPlayer.instance) rushcount = 0;
		userPlayer = UserPlayer.instance;
		// A non-identity rotation on the zone's own transform overrides the orientation set in the
		// inspector.
		if (transform.rotation != Quaternion.identity) {
			camOrientation = transform.rotation;
		}
		// If any reference is missing, Update retries init on every frame.
		initiated = (myCollision != null && userCollision != null && userPlayer != null);
	}
	void Update () {
		if (GameManager.instance.pauseMenuSwitch || !UserPlayer.instance.moveset.sidestep) {
			return;
		}
		if (!initiated) {
			init ();
			if(!initiated) {
				return;
			}
		}

		if (userCollision.collisionDetection (myCollision)) {
			// The countdown restarts on every overlapping frame, so rushtimer counts from the last
			// contact.
			rushCounter = 0;
			if (!active) {
				if (centering) {
					userPlayer.transform.position = new Vector3 (transform.position.x, userPlayer.transform.position.y,
						transform.position.z);
				}
				// This increments only on the inactive-to-active change, so each zone is counted
				// once per rush.
				rushcount++;

			}
			active = true;
			userPlayer.transform.rotation = camOrientation;

			userPlayer.rushInitiator ();
		}

		if (active) {
			rushCounter++;
			if (rushCounter >= rushtimer) {
				rushcount--;
				if (rushcount == 0) {
					if (userPlayer.rushing)
						userPlayer.rushStopper(false);
				}
                active = false;
			}
		}
	}
}
