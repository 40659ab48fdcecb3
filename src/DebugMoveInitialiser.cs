/*
 * On its first Update, sets each move whose checkbox is ticked to true in the player's moveset and
 * then disables itself. Unticked moves are left as they are. The static mute disables every
 * instance without unlocking anything.
 */
using UnityEngine;

public class DebugMoveInitialiser : MonoBehaviour {

	public static bool mute;


	public bool stomp;
	public bool run;
	public bool jumpingpad;
	public bool fly;
	public bool runOnUnevenSurface;
	public bool sidestep;
	public bool platformOnOff;
	public bool grind;
	public bool walljump;


	// Update is called once per frame
	void Update () {
		if (mute) {
			this.enabled = false;
			return;
		}
		if (stomp) {
			UserPlayer.instance.moveset.stomp = true;
		}if (run) {
			UserPlayer.instance.moveset.run = true;
		}if (jumpingpad) {
			UserPlayer.instance.moveset.jumpingpad = true;
		}if (fly) {
			UserPlayer.instance.moveset.fly = true;
		}if (runOnUnevenSurface) {
			// The runOnUnevenSurface checkbox maps to the moveset's runOnWalls.
			UserPlayer.instance.moveset.runOnWalls = true;
		}if (sidestep) {
			UserPlayer.instance.moveset.sidestep = true;
		}if (platformOnOff) {
			UserPlayer.instance.moveset.switchplatformonoff = true;
		}if (grind) {
			UserPlayer.instance.moveset.grind = true;
		}if (walljump) {
			UserPlayer.instance.moveset.walljump = true;
		}

		this.enabled = false;
	}
}
