/*
 * A save-slot pad. When the player is inside the box reaching leveltransferDistance each way from
 * it, a normal pad loads its save and enables the LevelLoader. A deleter pad instead toggles the
 * delete mode shared by all pads. A normal pad touched in delete mode freezes the player and asks
 * for confirmation. The onOff button then deletes the file and zeroes the overlays, while jump,
 * stomp or run cancels. The touched flag makes each entry trigger only once until the player
 * leaves.
 */
using UnityEngine;

public class SavestateLoader : MonoBehaviour {
	private LevelLoader levelLoader;
	public Texture2D[] startEmitText;
	public int saveFileNumber;
	public Vector3 leveltransferDistance;
	private static bool deleteMode = false;
	public bool deleter;
	public Renderer bombRender;
	public Renderer deleteText;
	public overlay[] overlays;
	private bool touched=false, deleteCheckFlag=false;

	void Start () {
		levelLoader = GetComponent<LevelLoader> ();
		// deleteMode is static, so each pad's Start clears it for the whole scene.
		deleteMode = false;
	}
	private void loadSave() {
		GameManager.saveFileNumber = saveFileNumber;
		GameManager.instance.loadGame ();

		// Config flag 0 of the loaded save selects level 0; otherwise, level 12 is selected.
		levelLoader.levelNumberToLoad = GameManager.instance.getConfigFlagFromSave(0) ? 0 : 12;

		levelLoader.enabled = true;

		GameManager.instance.enabled = false;// will be activated again in -update- by levelloader after loading complete
		// The start text is set only when heading to level 0 with no nono count and none of jinjos
		// 1 to 5 collected there.
		if (levelLoader.levelNumberToLoad == 0 && GameManager.instance.getNonoNumberFromSave (0) <= 0 && !GameManager.instance.getJinjoFromSave(0, 5) && !GameManager.instance.getJinjoFromSave(0, 1) && !GameManager.instance.getJinjoFromSave(0, 2) && !GameManager.instance.getJinjoFromSave(0, 3) && !GameManager.instance.getJinjoFromSave(0, 4)) {
			GameManager.startEmitText = startEmitText;
		}
	}
	/// <summary>
	/// Both ends are inclusive. For example, with the range 2 to 4, the values 2, 3 and 4 all pass.
	/// </summary>
	private bool insideCoordinates(float x, float orig, float xnew) {
		return x >= orig && x <= xnew;
	}

	void Update () {
		Vector3 position = transform.position;
		Vector3 playerPosition = UserPlayer.instance.transform.position;
		Vector3 minPosition = position - leveltransferDistance;
		Vector3 maxPosition = position + leveltransferDistance;

		if (deleteCheckFlag) {
			if(GamePadScript.instance.jumpButton() || GamePadScript.instance.stompButton() || GamePadScript.instance.runButton()) {
				bombRender.enabled = false;
				deleteCheckFlag = false;
				UserPlayer.instance.enabled = true;
				deleteText.enabled = false;
			}
			// This check is independent of the cancel check above, so pressing onOff in the same
			// frame as a cancel button still deletes the file.
			if(GamePadScript.instance.onOffButton()) {
				GameManager.instance.deleteFile(saveFileNumber);
				for(int i = 0; i < overlays.Length; i++) {
					overlays[i].setToZero();
				}
				bombRender.enabled = false;
				deleteCheckFlag = false;
				UserPlayer.instance.enabled = true;
				deleteText.enabled = false;
			}
		}
		if(insideCoordinates(playerPosition.x, minPosition.x, maxPosition.x) && insideCoordinates(playerPosition.y, minPosition.y, maxPosition.y) && insideCoordinates(playerPosition.z, minPosition.z, maxPosition.z)) {
			if(!touched) {
				touched = true;
				if(deleter) {
					deleteMode = !deleteMode;
					bombRender.enabled = deleteMode;
				} else {
					if(deleteMode) {
						deleteMode = false;
						deleteCheckFlag = true;
						UserPlayer.instance.enabled = false;
						deleteText.enabled = true;
					} else {
						loadSave();
					}
				}
			}
		} else {
			touched = false;
		}
	}
}
