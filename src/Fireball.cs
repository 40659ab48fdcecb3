/*
 * A fireball that stays hidden and harmless until the player is between distanceToActivate and
 * distanceToActivate+2 units ahead of it in z. It then moves by movement every frame, optionally
 * bouncing in x between minx and maxx. Once it passes more than 1 unit beyond the camera in z, it
 * hides and returns to its start. Its renderer and DamageInducer are always switched together.
 */
using UnityEngine;

//Fireball that shouts out in the distance. moveLeftRight might be non functional at the moment.

public class Fireball : MonoBehaviour {

	Renderer renderer;

	public float distanceToActivate;

	public Vector3 movement = new Vector3(0,0,0.7f);

	Vector3 originalPosition;

	public bool moveLeftRight;

	public float xspeed;

	public float minx;

	public float maxx;

	DamageInducer damageInducer;
	
	// Use this for initialization
	void Start () {
		renderer = GetComponent<Renderer> ();
		damageInducer = GetComponent<DamageInducer> ();

		renderer.enabled = damageInducer.enabled = false;
		originalPosition = transform.position;
	}

	float abs(float x){
		if (x < 0) {
			return -x;
		}
		return x;
	}

	float max(float x,float y){
		if (x > y) {
			return x;
		}
		return y;
	}
	float dist(Vector3 x,Vector3 y){
		return max ((x.x - y.x), (y.z-y.z));
	}
	// Update is called once per frame
	void Update () {
		// While the pause menu is open, the fireball freezes in place.
		if (GameManager.instance.pauseMenuSwitch) {
			return;
		}

		float camZ = CameraScript.instance.transform.position.z;

		if (!renderer.enabled) {
			// For example, a fireball at z 10 with distanceToActivate 5 activates only while the
			// player's z is strictly between 15 and 17.
			float distanceToCam = UserPlayer.instance.transform.position.z - transform.position.z;
			if (distanceToCam > distanceToActivate && distanceToCam < distanceToActivate + 2f) {
				renderer.enabled = damageInducer.enabled = true;
			}
		} else {
			Vector3 newPos = transform.position + movement;
			if (moveLeftRight) {
				transform.position = new Vector3 (newPos.x + xspeed, newPos.y, newPos.z);
				// The direction flips after the step that crosses a bound, so the fireball can sit
				// one step outside minx or maxx.
				if (newPos.x + xspeed > maxx || newPos.x + xspeed < minx) {
					xspeed *= -1;
				}
			} else {
				transform.position = newPos;
			}

			// With the camera at z 20, the reset happens once the fireball's z exceeds 21.
			if (camZ < transform.position.z -1f) {
				renderer.enabled = damageInducer.enabled = false;
				transform.position = originalPosition;
			}
		}
	}
}
