using UnityEngine;

/// <summary>
/// Sets the key and its sibling Key components back to unlocked when touched or stomped, hiding
/// them for maxLockCount frames so the same contact cannot trigger them again at once.
/// </summary>
public class KeyDeactivator : MonoBehaviour {  //button that is assigned to a lift which requests it to go up, once the lift has approached the player, it sues the deactivator to put the button back down

	//To allow for multiple assignments two updates are required, one set of vars for deactivation within the editor
	//another one for activation of the object
	public Key key;
	public bool vanishOnUnlock = true;
	public bool lockGameObjects = true;						//Safety measures, such that it does not get reactivated by the same ball that triggers it to get deactivated
	Key[] keys;
	public bool active;
	public KeyActivationMethod activationMethod;
	CollisionObject collisionObject;
	int maxLockCount = 60;
	int lockCount;					//See comment lockGameObjectss
	int activeCooldown;

	void Start() {
		if (vanishOnUnlock) {
			GetComponent<Renderer> ().enabled = !key.active;	//inverting because if the key is inactive, the button should exist
		}
		// This button is active exactly while the key is unlocked.
		active = !key.active;									//has to be after the collectinformation from save
		keys = key.GetComponents<Key>	(); 
		if (keys.Length > 1) {
			Debug.Log ("Keys: " + keys.Length);
		}
		collisionObject = GetComponent<CollisionObject> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (GameManager.instance.pauseMenuSwitch) {		//paused, do nothing
			return;
		}
		// Equal values mean the key changed state; resync and, on becoming active, wait
		// maxLockCount frames before accepting input.
		if (active == key.active) {	//sync with key
			if (vanishOnUnlock) {
				GetComponent<Renderer> ().enabled = !key.active;
			}
			active = !key.active;
			if (active) {					//Activatable button progress reset
				activeCooldown = maxLockCount;
			}

		}

		if (activeCooldown > 0) {
			--activeCooldown;
		}
		if (active && activeCooldown == 0) {
			if (activationMethod == KeyActivationMethod.touch && collisionObject.collisionDetection (CollisionProvider.instance.collisionObject)) {
				for (int i = 0; i < keys.Length; ++i) {
					keys [i].activate ();
					keys[i].gameObject.SetActive (false);
				}
				lockCount = maxLockCount;
			}

			if (activationMethod == KeyActivationMethod.stomp && collisionObject.collisionDetection (CollisionProvider.instance.collisionObject) && UserPlayer.instance.stomping) {
				for (int i = 0; i < keys.Length; ++i) {
					keys [i].activate ();
					keys[i].gameObject.SetActive (false);
					SoundeffectManager.instance.keySound.Play();
				}
				lockCount = maxLockCount;
			}
		}
		// Restores the key objects once the lock-out frames have run out.
		if (lockCount > 0) {
			if ((--lockCount) == 0) {
				for (int i = 0; i < keys.Length; ++i) {
					keys [i].gameObject.SetActive (true);
				}
			}
		}
	}
}
