/*
 * A box around a sphere acts as a teleport zone. The original instance clones itself once for each
 * RotationClonerForSpaceLevel on clonerParent and links the copies into a ring. A player whose
 * collision point enters the box is pulled to the centre in 0.1-unit steps and then held. After
 * 120 frames they are moved to the successor, which becomes Active with the player still disabled.
 * Any input switches to CastingOut, which re-enables the player and returns to Idle once they
 * leave the box.
 */
using UnityEngine;

public class RotationCloneTeleporter : MonoBehaviour {

	private float minx, maxx, miny, maxy, minz, maxz;
	private const int transferTimerMax = 120;
	private int transferTimer = 0;
	private bool firstUpdate = true;
	private Teleporterstate state;
	public bool original = false;
	public GameObject clonerParent;
	private RotationClonerForSpaceLevel[] cloners;
	public GameObject objectToClone;
	private short numberOfDrawingInSteps;
	private const float drawInSpeed = 0.1f;
	private RotationCloneTeleporter successor;
	private Vector3 drawInDirection;
	private Vector3 transferposition;
	private short drawInSteps;

	private RotationCloneTeleporter clone(RotationClonerForSpaceLevel cloner,RotationCloneTeleporter successor) {
		GameObject clonedTeleporterObj = (GameObject)Instantiate (objectToClone);
		clonedTeleporterObj.transform.position = cloner.copyPointOfReference + cloner.vectorRotation (clonedTeleporterObj.transform.position - cloner.originalPointOfReference);
		// The first RotationCloneTeleporter found in the copy's hierarchy is taken as the clone's
		// component.
		RotationCloneTeleporter teleporter = clonedTeleporterObj.GetComponentsInChildren<RotationCloneTeleporter> ()[0];
		teleporter.successor = successor;
		return teleporter;
	}

	void Start () {
		if (original) {
			cloners = clonerParent.GetComponents<RotationClonerForSpaceLevel> ();
			// Instantiate copies the public original flag, so it is cleared first. Otherwise each
			// clone's Start would clone again.
			original = false;
			RotationCloneTeleporter rct = this;
			for (int i=0; i < cloners.Length; i++) {
				// Each clone points back to the previous one, and the original then points to the
				// last. With three cloners the ring is original → t3 → t2 → t1 → original.
				rct = clone (cloners [i], rct);
			}
			successor = rct;
			original = true;
		}
		Vector3 position = transform.position;//it's a sphere so "rotated boundaries" by x,y and z work just as good. Thus, we can use minx... Without performing any rotation. Btw. no rotation in this class.
		Vector3 boundaries = transform.localScale / 2f; 
		minx = position.x - boundaries.x;
		maxx = position.x + boundaries.x;
		miny = position.y - boundaries.y;
		maxy = position.y + boundaries.y;
		minz = position.z - boundaries.z;
		maxz = position.z + boundaries.z;
	}

	private void receiveTransfer() {
		state = Teleporterstate.Active;
		UserPlayer.instance.transform.position = transferposition;
		UserPlayer.instance.cameraJump ();
		CameraScript.instance.resetflag = true;
		transferTimer = 0;
	}

	void Update () {
		
		if (GameManager.instance.pauseMenuSwitch)
			return;
		Vector3 independentPosition = CollisionProvider.instance.transform.position;
		if (firstUpdate) {
			// The player transform and the collision point are offset from each other. Adding that
			// offset to the centre makes a transferred player's collision point land at this
			// centre.
			transferposition = transform.position + UserPlayer.instance.transform.position - independentPosition;
			firstUpdate = false;
		}

		switch (state) {
		case Teleporterstate.Idle:
			if (minx < independentPosition.x && maxx > independentPosition.x && miny < independentPosition.y && maxy > independentPosition.y && minz < independentPosition.z && maxz > independentPosition.z) {
				state = Teleporterstate.DrawingIn;
				UserPlayer.instance.enabled = false;
				TransparencyForCamera.ignoreUserInactive = true;
				drawInDirection = transform.position - CollisionProvider.instance.transform.position;
				// The step count is the distance divided by 0.1, truncated. For example, 0.75
				// gives 7 steps of direction/7 each. The clamp to 1 prevents a division by zero
				// when the player is already at the centre.
				numberOfDrawingInSteps = (short)(Mathf.Sqrt (drawInDirection.x * drawInDirection.x + drawInDirection.y * drawInDirection.y + drawInDirection.z * drawInDirection.z) / drawInSpeed);
				if (numberOfDrawingInSteps == 0) {
					numberOfDrawingInSteps = 1;
				}
				drawInDirection /= numberOfDrawingInSteps;
				UserPlayer.instance.jumping = UserPlayer.instance.falling = false;
				UserPlayer.instance.speedz = UserPlayer.instance.speedy = UserPlayer.instance.speedx = 0;
				drawInSteps = 0;
			}
			break;
		case Teleporterstate.DrawingIn:
			UserPlayer.instance.pushByVector (drawInDirection, true, null);
			if (++drawInSteps == numberOfDrawingInSteps) {
				state = Teleporterstate.Active;
				transferTimer = 0;
			}
			break;
		case Teleporterstate.Active:
			// The input check and the timer are independent. If the timer expires in the same
			// frame, the state ends as Idle and the transfer still happens.
			if (UserPlayer.instance.left () > 0f || UserPlayer.instance.right() > 0f || UserPlayer.instance.up() > 0f || UserPlayer.instance.down()>0f || UserPlayer.instance.jump () || UserPlayer.instance.stomp () || UserPlayer.instance.run(true)) {
				state = Teleporterstate.CastingOut;
			}
			if (++transferTimer == transferTimerMax) {
				state = Teleporterstate.Idle;
				successor.receiveTransfer();
			}
			break;
		case Teleporterstate.CastingOut:
			UserPlayer.instance.enabled = true;
			TransparencyForCamera.ignoreUserInactive = false;
			if (minx < independentPosition.x && maxx > independentPosition.x && miny < independentPosition.y && maxy > independentPosition.y && minz < independentPosition.z && maxz > independentPosition.z) {
				//still in our zone after transfer
				break;
			}
			state = Teleporterstate.Idle;
			break;
		default:break;
		}
	}
}
