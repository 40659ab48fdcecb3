/*
 * Resets the listed tiles, locks, keys and touch sensors in a single frame after notify is called.
 * The component disables itself in Start, notify enables it, and Update runs one pass in that
 * order and then switches itself off again.
 */
using UnityEngine;

public class Reseter : MonoBehaviour {

	public Tile[] tilesToReset;
	public Key[] keysToReset;
	public Lock[] locksToReset;
	public OneTimeTouchSensor[] touchSensorsToReset;

	private void Start () {
		enabled = false;
	
	}
	public void notify() {
		enabled = true;
	}
	private void Update () {
		for (int i = 0; i < tilesToReset.Length; i++) {
			// Unity's overloaded null check skips unassigned or destroyed entries.
			if(tilesToReset[i]) {
				tilesToReset [i].reset ();
			}
		}
		for (int i = 0; i < locksToReset.Length; i++) {
			if(locksToReset[i]) {
				locksToReset[i].reset ();
			}
		}
		for (int i = 0; i < keysToReset.Length; i++) {
			if(keysToReset[i]) {
				keysToReset[i].reset ();
			}
		}
		for (int i = 0; i < touchSensorsToReset.Length; i++) {
			if(touchSensorsToReset[i]) {
				touchSensorsToReset[i].reset ();
			}
		}
		enabled = false;
	
	}
}
