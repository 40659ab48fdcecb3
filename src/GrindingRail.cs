using UnityEngine;

/// <summary>
/// A straight rail the player grinds along. The rail is its own transform: a bar stretched along its
/// local z, whose forward points from end to start. start and end lie on its top face (where the
/// player's feet run), at the forward and the back end. Successors are linked in the inspector at each
/// end, left and right as seen by a player arriving at that end.
/// </summary>
public class GrindingRail : MonoBehaviour {

	[HideInInspector]
	public Vector3 start;
	[HideInInspector]
	public Vector3 end;
	[HideInInspector]
	public Vector3 direction;
	[HideInInspector]
	public float distance;

	public bool fullControl;
	public float propellingSpeed = 0.4f;
	// Rails joined at end
	public GrindingRail leftSuccessor;
	public GrindingRail rightSuccessor;
	// Rails joined at start, for a grind that runs from end to start
	public GrindingRail leftSuccessorAtStart;
	public GrindingRail rightSuccessorAtStart;

	private CollisionObject collisionObject;
	// True while the player grinds and on the frame after, when the player still stands on the
	// rail's end it has just left.
	private bool playerWasGrinding;

	private void Awake () {
		Vector3 halfLength = transform.forward * (transform.lossyScale.z / 2f);
		Vector3 top = transform.position + transform.up * (transform.lossyScale.y / 2f);
		start = top + halfLength;
		end = top - halfLength;
		direction = (end - start).normalized;
		distance = (end - start).magnitude;
		collisionObject = GetComponent<CollisionObject> ();
	}

	private void Update () {
		UserPlayer player = UserPlayer.instance;
		if (player.grinding) {
			playerWasGrinding = true;
			return;
		}
		if (playerWasGrinding) {
			playerWasGrinding = false;
			return;
		}
		if (player.moveset.grind && collisionObject.collisionDetection (CollisionProvider.instance.collisionObject)) {
			// The grind starts at the end the player is nearer to.
			Vector3 position = player.transform.position;
			player.initGrind (this, (position - start).sqrMagnitude <= (position - end).sqrMagnitude);
		}
	}

	/// <summary>
	/// The rail that follows at the end the player has reached (end when grindingDirection is true).
	/// With two, the stick picks: right when it is pushed right, left otherwise. grindingDirection
	/// becomes false when the next rail is entered at its end. Null when nothing follows.
	/// </summary>
	public GrindingRail decideSuccessor (ref bool grindingDirection) {
		Vector3 point = grindingDirection ? end : start;
		GrindingRail left = grindingDirection ? leftSuccessor : leftSuccessorAtStart;
		GrindingRail right = grindingDirection ? rightSuccessor : rightSuccessorAtStart;
		GrindingRail next = left;
		if (right != null && (left == null || UserPlayer.instance.right () > UserPlayer.instance.left ())) {
			next = right;
		}
		if (next != null) {
			grindingDirection = (point - next.start).sqrMagnitude <= (point - next.end).sqrMagnitude;
		}
		return next;
	}

	public GrindingRail LeftOrOnlySuccessorRail {
		get {
			return leftSuccessor != null ? leftSuccessor : rightSuccessor;
		}
	}

	public float getPropellingSpeed () {
		return propellingSpeed;
	}
}
