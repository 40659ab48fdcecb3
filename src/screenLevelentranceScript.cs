/*
 * After the teleporter base reports initiation, the player slides along direction over 20 frames,
 * and then teleport is called.
 */
using UnityEngine;

public class screenLevelentranceScript : SpecialLevelTeleporter {
	void Start () {
		init ();
	}

	void Update () {
		if (checkInitiated ()) {
			if (++counter < 21) {
				UserPlayer.instance.transform.position += direction / 20f;
			} else {
				teleport();
			}
		}
	}
}
