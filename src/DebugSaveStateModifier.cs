/*
 * On its first Update, when resetLevelKeys is set, writes false to switch 0 in the save for levels
 * 6 to 15, then disables itself.
 */
using UnityEngine;

public class DebugSaveStateModifier : MonoBehaviour {

	public bool resetLevelKeys = true;


	// Update is called once per frame
	void Update () {
		if (resetLevelKeys) {
			for (int level = 6; level < 16; level++) {
				GameManager.instance.setSwitchInSave (0, level, false);
			}
		}
		this.enabled = false;
	}
}
