using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unlocks a chain of keys in order; each key must be used within timerBetweenKeys frames of the
/// previous one, or the chain restarts from the first key.
/// </summary>
public class KeyAdministrator : MonoBehaviour {

	//Keys will activate sequentially with a specified time span in between
	//upon getting all the keys activate a door somewhere in the level 
	public List<Key> keylist;
	public int timerBetweenKeys = 120; //time in between keyactivation or resetting
	short currentKeyIndex;			   //index position of key to be activated next
	int timerBetweenKeysCounter;
	Renderer renderer;
	public bool preview = true;		   //on/off switch for renderer visibility, created to help level design

	void Start() {
		// Only the first key starts usable; the rest stay inactive until their turn.
		foreach (Key key in keylist) {
			if (key.enabled) {
				key.deactivate ();
			}
		}
		keylist [0].activate ();
		keylist [0].enabled = true;
		renderer = GetComponent<Renderer> ();
		if (renderer == null) {
			Debug.Log ("HUH");
		} else {
			Debug.Log ("GOOD");
		}
		if (preview) {
			renderer.enabled = true;
			if (keylist.Count > 1) {
				// With preview on, this object marks the position of the next key to come.
				transform.position = keylist [1].transform.position;
			}
		}
	}


	void Update() {

		if (GameManager.instance.pauseMenuSwitch) {		//paused, do nothing
			return;
		}

		//Upon safepoint reset
		if (UserPlayer.instance.tosafepointtimer > 0) {
			TimeBar.instance.uninform ();
			timerBetweenKeysCounter = timerBetweenKeys; 
		}
		// Past the end of the list: a reactivated last key restarts the timing from index 1,
		// otherwise the chain is complete and nothing more happens.
		if (currentKeyIndex >= keylist.Count) {
			if (keylist [keylist.Count - 1].active) {
				currentKeyIndex = 1;											//value was previously 0 but todestination.tourritrack can use the index 0 key upon the safepoint
				timerBetweenKeysCounter = timerBetweenKeys;									//upon landing causing instant reset of the activation at the love the player bought and not at the
				TimeBar.instance.uninform ();									//point where the player activated the key
			} else {
				return;

			}

		}
		// The timeout only runs after the first key has been used.
		if (currentKeyIndex != 0) {					// have an uncosumed key, time on
			++timerBetweenKeysCounter;
		}

		// Timeout: every key is withdrawn and reset, and only the first key becomes usable again.
		if (timerBetweenKeysCounter > timerBetweenKeys) {
			timerBetweenKeysCounter = 0;
			foreach (Key key in keylist) {
				key.locking.DeactivateKey (key);		//I need this to avoid trouble with volltraum, otherwise the key will not correctly deactivate
				key.deactivate ();
			}


			keylist [0].enabled = true;
			keylist [0].activate ();
			currentKeyIndex = 0;
			if (preview) {
				renderer.enabled = true;
				if (keylist.Count > 1) {
					transform.position = keylist [1].transform.position;
				}
			}
			TimeBar.instance.uninform ();
		}


		// The current key was used, so the next one is enabled and the timer bar restarts for it.
		if (!keylist [currentKeyIndex].active) {
			++currentKeyIndex;
			if (currentKeyIndex < keylist.Count) {
				keylist [currentKeyIndex].activate ();
				keylist[currentKeyIndex].enabled = true;
				if (preview) {//Last element for the rotating trajectory of the half ring on the map
					Debug.Log ("currentkeyindex: " + currentKeyIndex + "keylistcount: " + keylist.Count);

					//Current alignment position the next key will activate
					if (currentKeyIndex < keylist.Count - 1) {
						transform.position = keylist [currentKeyIndex + 1].transform.position;
					}
					//We are at the beginning of the half rink rather than the end of it, turn off the renderer,
					//the percantage needs to be adapted to the experimental closest distance that should be used for placing the half ring, it is different for every pyramid
				
					else {
						renderer.enabled = false;
					}
				}
				TimeBar.instance.inform (timerBetweenKeys);
			}
			//Last key activated
			else {
				TimeBar.instance.uninform ();
			}
			timerBetweenKeysCounter = 0;
		}
	}
}
