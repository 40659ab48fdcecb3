/*
 * Resets the Lock on this object once, when the player stomps on it. It stays disabled and hidden
 * until inform() is called, and it disables itself again after each reset.
 */
using UnityEngine;

public class KeyReseter : MonoBehaviour {

	CollisionObject collisionObject;
	Renderer renderer;
	Lock mylock;

	void Start(){
		collisionObject = GetComponent<CollisionObject> ();
		enabled = false;
		renderer = GetComponent<Renderer> ();
		renderer.enabled = false;
		Debug.Log ("ResterStart");
		mylock = GetComponent<Lock> ();
	}

	public void inform(){
		Debug.Log ("INFORMED");
		enabled = true;
	}

	void Update(){
		if (!renderer.enabled) {
			Debug.Log ("renderer not enabled");
			// The button is shown only once the player is no longer stomping, so a stomp already
			// under way cannot trigger the reset.
			if (!UserPlayer.instance.stomping) {
				renderer.enabled = true;
			}
			return;
		}
		if (UserPlayer.instance.stomping && collisionObject.collisionDetection (CollisionProvider.instance.collisionObject)) {
			Debug.Log ("Doing my work");
			renderer.enabled = false;
			enabled = false;
			UserPlayer.instance.stomping = false;
			UserPlayer.instance.tosafepointtimer = 2; //thus it is not repeated every frame
			mylock.reset();
		}
	}
}
