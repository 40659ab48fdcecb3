/*
 * Plays a rocket entrance once the teleporter base reports initiation, then teleports. For 20
 * frames the player slides in while the door rises. Until frame 100, the player and father tile
 * climb 0.6 per frame. After that, teleport is called.
 */
using UnityEngine;

public class RocketLevelEntranceScript : SpecialLevelTeleporter {

	public Tile fatherTile;
	public Tile door;
	private Vector3 upVector;

	void Start () {
		init ();
		upVector = new Vector3 (0f, 0.6f, 0f);
	}

	void Update () {
		if (GameManager.instance.pauseMenuSwitch) {
			return;
		}
		if (checkInitiated ()) {
			// Twenty steps of direction / 20 cover the whole direction vector.
			if (++counter < 21) {
				UserPlayer.instance.transform.position += direction / 20f;
				door.transform.position += upVector / 2f;
			}else if(counter < 100){
				UserPlayer.instance.transform.position += upVector;
				fatherTile.transform.position += upVector;
				UserPlayer.instance.cameraJump ();
			} else {
				teleport ();
			}
		}
	}
}
