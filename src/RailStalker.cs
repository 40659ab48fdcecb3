/*
 * While the player grinds, this object waits at the start of a fixed rail, appears there once the
 * player is far enough away, and then follows the rail chain frame by frame. It moves faster when
 * the player is far ahead. When grinding stops, it hides and resets to its starting rail.
 */
using UnityEngine;

public class RailStalker : MonoBehaviour {

	private const float maxDist = 36f;
	private const float normalSpeed = 0.4f;
	private const float maxDistSpeed = 0.6f;
	private const float startDist = 9f;

	private GrindingRail myRail;
	public GrindingRail startingRail;
	private Renderer renderer;
	private bool active;

	private void Start() {
		renderer = GetComponent<Renderer> ();
		active = false;
		myRail = startingRail;
	}

	private void moveForward(float speed) {
		// The squared distance to the rail end is compared directly with the step size. Once it is
		// within that, the stalker moves onto the left or only successor rail and carries the
		// remainder past that rail's start.
		float distSqr = (transform.position - myRail.end).sqrMagnitude;
		if (distSqr > speed) {
			transform.position += myRail.direction * speed;
		} else {
			myRail = myRail.LeftOrOnlySuccessorRail;
			transform.position = myRail.start + myRail.direction * (speed - distSqr);
		}
	}
	private float userDistance(Vector3 position) {
		return (UserPlayer.instance.transform.position - position).sqrMagnitude;
	}
	private void Update () {
		if ((!active && !UserPlayer.instance.grinding) || GameManager.instance.pauseMenuSwitch) {
			return;
		}
		if (active && !UserPlayer.instance.grinding) {
			active = false;
			renderer.enabled = false;
			myRail = startingRail;
		} else if (!active && UserPlayer.instance.grinding) {
			// userDistance returns a squared distance, so 9 means the player must be at least 3
			// units from the rail start before the stalker appears.
			if (userDistance (startingRail.start) >= startDist) {
				active = true;
				renderer.enabled = true;
				transform.position = startingRail.start;
			}
		} else {
			// Also squared: within 6 units it steps 0.4 per frame, and farther away 0.6, so it
			// closes the gap.
			if (userDistance (transform.position) < maxDist) {
				moveForward (normalSpeed);
			} else {
				moveForward (maxDistSpeed);
			}
		}
	}
}
