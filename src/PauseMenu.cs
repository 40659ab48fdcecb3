/*
 * Drives a paged pause screen. Page 0 is a menu for camera inversion, respawning, returning to the
 * overworld and quitting to the title scene; pages 1 to 10 show the saved collectibles of levels 0
 * to 9; page 11 shows totals across all levels. initPauseScreen opens the screen and
 * terminatePauseScreen hides it and restores the in-game GUI; Start records the single instance
 * and closes the screen. While the screen is open, other code must call the lowercase update each
 * frame; it pages on left and right input and runs menu input on page 0. Each page is drawn by
 * toggling renderers and swapping digit textures.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour {
	public static PauseMenu instance;
	private static string maintexstring = "_MainTex";
	private int currentPage;
	/// <summary>
	/// Index of the last page; pages wrap between 0 and 11, matching the twelve header renderers
	/// that updateHeader toggles.
	/// </summary>
	private int maxPage = 11;
	private int maxSelection = 3;
	public Renderer[] guiElements;
	public Renderer[] pauseBackgroundElements;
	public Renderer[] pauseMenuFloppysCollected;
	public Renderer[] pauseMenuFloppysNotCollected;
	public Renderer pauseMenuNonos;
	public Renderer[] pauseMenuFloppyDigits;
	public Renderer[] pauseMenuNonoDigits;
	public Renderer[] pauseMenuJinjosCollected;
	public Renderer[] pauseMenuJinjosNotCollected;
	public Renderer pointer;
	public Renderer pauseMenuBackground;
	public Renderer pauseMenuConfirm;
	public Renderer xCheckboxUncheck, xCheckboxCheck, yCheckboxUncheck, yCheckboxCheck;
	public Texture2D[] digits;
	public Renderer[] header;
	private Vector3[] pointerPositions;
	private int pointerPosition;
	public Renderer loadingScreenOverworld;

	private bool requestConfirmation;

	float left;
	float right;
	float up;
	float down;
	bool stickflag;
	bool confirmflag;

	// Use this for initialization
	private void Start () {
		if (instance != null) {
			Debug.Log("INSTANCE DOUBLE");
		}
		instance = this;
		// Five pointer slots, each 0.13 below the one before, starting from the pointer's placed
		// position; slots 0 to 4 are x inversion, y inversion, respawn, overworld and title.
		pointerPositions = new Vector3[5];
		pointerPositions[0] = pointer.transform.localPosition;
		Vector3 entryDistance = new Vector3(0, 0.13f, 0);
		for (int i = 1; i < 5; i++) {
			pointerPositions[i] = pointerPositions[i-1] - entryDistance;
		}

		terminatePauseScreen();
	}

	public void initPauseScreen() {
		currentPage = 0;
		pointerPosition = 0;
		disableGUIElements();
		for (int i = 0; i < pauseBackgroundElements.Length; i++) {
			pauseBackgroundElements[i].enabled = true;
		}
		enabled = true;
		pauseMenuConfirm.enabled = false;
		requestConfirmation = false;
		updateHeader();
		updateScreen();
	}

	public void disableGUIElements() {
		for (int i = 0; i < guiElements.Length; i++) {
			guiElements[i].enabled = false;
		}
	}

	public void enableGUIElements() {
		for (int i = 0; i < guiElements.Length; i++) {
			guiElements[i].enabled = true;
		}
	}

	/// <summary>
	/// Writes the lowest digit first: 47 with numdigits = 3 sets renderers[0] to 7, renderers[1] to
	/// 4 and renderers[2] to 0, and digits beyond numdigits are dropped.
	/// </summary>
	private void displayNumber(int number, int numdigits, Renderer[] renderers) {
		int iterator = 0;
		while (iterator < numdigits) {
			renderers[iterator++].material.SetTexture(maintexstring, digits[number % 10]);
			number /= 10;
		}
	}

	private void showStatisticsScreen(int level) {
		disableStatisticsElements();
		disableMenuElements();
		pauseMenuNonos.enabled = true;
		for (int i = 0; i < 10; i++) {
			if (GameManager.instance.getFloppyFromSave(level, i)) {
				// Collected and uncollected floppies share the slot of their index.
				pauseMenuFloppysCollected[i].enabled = true;
			} else {
				pauseMenuFloppysNotCollected[i].enabled = true;
			}
		}
		for (int i = 0; i < 3; i++) {
			pauseMenuNonoDigits[i].enabled = true;
		}
		displayNumber(GameManager.instance.getNonoNumberFromSave(level), 3, pauseMenuNonoDigits);
		for (int i = 0; i < 5; i++) {
			// Jinjos are numbered 1 to 5 in the save but shown in slots 0 to 4.
			if (GameManager.instance.getJinjoFromSave(level, i + 1)) {
				pauseMenuJinjosCollected[i].enabled = true;
			} else {
				pauseMenuJinjosNotCollected[i].enabled = true;
			}
		}
	}

	private void showMenuScreen() {
		// While a confirmation is pending, jump, stomp or run cancels it, and the on/off button
		// carries out the action under the pointer.
		if (requestConfirmation) {
			pauseMenuConfirm.enabled = true;
			if (GamePadScript.instance.jumpButton() || GamePadScript.instance.stompButton() || GamePadScript.instance.runButton()) {
				requestConfirmation = false;
				pauseMenuConfirm.enabled = false;
			} else if (GamePadScript.instance.onOffButton()) {
				pauseMenuConfirm.enabled = false;
				requestConfirmation = false;
				GameManager.instance.pauseMenuSwitch = false;
				terminatePauseScreen();
				// The pointer is set back to 0 here, so the following checks for positions 3 and 4
				// do not also fire.
				if (pointerPosition == 2) {
					UserPlayer.instance.toSafePoint();
					UserPlayer.instance.hit(false, false);
					pointerPosition = 0;
				} if (pointerPosition == 3) {
					loadingScreenOverworld.enabled = true;
					// Both scene changes first call killAllContents on OnOffMoveAdministrator and
					// GrindingObstacle and save the game immediately.
					OnOffMoveAdministrator.killAllContents();
					GrindingObstacle.killAllContents();
					GameManager.instance.saveGameImmediately();
					GameManager.instance.levelIndex = 0;
					SceneManager.LoadScene(LevelLoader.sceneToLoadStrings[0]);
				} if (pointerPosition == 4)
				{
					OnOffMoveAdministrator.killAllContents();
					GrindingObstacle.killAllContents();
					GameManager.instance.saveGameImmediately();
					SceneManager.LoadScene("TitleScene");
				}
			}
		} else {
			disableStatisticsElements();
			pointer.enabled = true;
			if (GamePadScript.instance.menuUp) {
				pointerPosition--;
				// Pointer movement wraps: up from slot 0 goes to slot 4, and down from slot 4 goes
				// to slot 0.
				if (pointerPosition < 0) {
					pointerPosition = pointerPositions.Length - 1;
				}
			}
			if (GamePadScript.instance.menuDown) {
				pointerPosition++;
				if (pointerPosition >= pointerPositions.Length) {
					pointerPosition = 0;
				}
			}
			pointer.transform.localPosition = pointerPositions[pointerPosition];

			if (GamePadScript.instance.jumpButton() || GamePadScript.instance.stompButton()) {
				if (pointerPosition == 0) {
					CameraScript.instance.xInverted = !CameraScript.instance.xInverted;
					// Inversion toggles take effect at once and are stored as config flags 1 for x
					// and 2 for y; the other three entries only arm the confirmation.
					GameManager.instance.setConfigFlagSave(1, CameraScript.instance.xInverted);
				} else if (pointerPosition == 1) {
					CameraScript.instance.yInverted = !CameraScript.instance.yInverted;
					GameManager.instance.setConfigFlagSave(2, CameraScript.instance.yInverted);
				} else {
					requestConfirmation = true;
				}
			}
			pauseMenuBackground.enabled = true;
			pauseMenuConfirm.enabled = false;
			// Each axis shows exactly one of its checked or unchecked boxes.
			xCheckboxUncheck.enabled = !CameraScript.instance.xInverted;
			xCheckboxCheck.enabled = CameraScript.instance.xInverted;
			yCheckboxUncheck.enabled = !CameraScript.instance.yInverted;
			yCheckboxCheck.enabled = CameraScript.instance.yInverted;
		}
	}

	private void showOverallStatisticsScreen() {
		disableStatisticsElements();
		disableMenuElements();
		pauseMenuNonos.enabled = true;
		for (int i = 0; i < 4; i++) {
			pauseMenuNonoDigits[i].enabled = true;
		}
		int numberOfNonos = 0;
		for (int i = 0; i < 10; i++) {
			// Totals span levels 0 to 9, and nonos get four digits here against three on a level
			// page.
			numberOfNonos += GameManager.instance.getNonoNumberFromSave(i);
		}
		displayNumber(numberOfNonos, 4, pauseMenuNonoDigits);
		for (int i = 0; i < 3; i++) {
			pauseMenuFloppyDigits[i].enabled = true;
		}
		int numberOfFloppies = 0;
		for (int i = 0; i < 10; i++) {
			numberOfFloppies += GameManager.instance.getFloppyNumberFromSave(i);
		}
		// One more floppy is counted when the save holds the U64 floppy.
		if (GameManager.instance.getU64FloppyInSave()) {
			numberOfFloppies++;
		}

		displayNumber(numberOfFloppies, 3, pauseMenuFloppyDigits);
		// Slot 0 of the collected floppy icons is shown beside the total.
		pauseMenuFloppysCollected[0].enabled = true;
	}

	private void disableStatisticsElements() {
		for (int i = 0; i < pauseMenuFloppysCollected.Length; i++) {
			pauseMenuFloppysCollected[i].enabled = false;
		}
		for (int i = 0; i < pauseMenuFloppysNotCollected.Length; i++) {
			pauseMenuFloppysNotCollected[i].enabled = false;
		}
		for (int i = 0; i < pauseMenuFloppyDigits.Length; i++) {
			pauseMenuFloppyDigits[i].enabled = false;
		}
		for (int i = 0; i < pauseMenuNonoDigits.Length; i++) {
			pauseMenuNonoDigits[i].enabled = false;
		}
		for (int i = 0; i < pauseMenuJinjosCollected.Length; i++) {
			pauseMenuJinjosCollected[i].enabled = false;
		}
		for (int i = 0; i < pauseMenuJinjosNotCollected.Length; i++) {
			pauseMenuJinjosNotCollected[i].enabled = false;
		}
		pauseMenuNonos.enabled = false;
	}

	private void updateHeader() {
		for (int i = 0; i < 12; i++) {
			if (i == currentPage) {
				header[i].enabled = true;
			} else {
				header[i].enabled = false;
			}
		}
	}

	public void disableMenuElements() {
		pointer.enabled = false;
		pauseMenuBackground.enabled = false;
		pauseMenuConfirm.enabled = false;
		xCheckboxUncheck.enabled = false;
		xCheckboxCheck.enabled = false;
		yCheckboxUncheck.enabled = false;
		yCheckboxCheck.enabled = false;
	}

	public void terminatePauseScreen() {
		for (int i = 0; i < pauseBackgroundElements.Length; i++) {
			pauseBackgroundElements[i].enabled = false;
		}
		disableStatisticsElements();
		disableMenuElements();
		pauseMenuNonos.enabled = false;
		for (int i = 0; i < guiElements.Length; i++) {
			guiElements[i].enabled = true;
		}
		// Only the current page's header needs hiding, since updateHeader keeps the others
		// disabled.
		header[currentPage].enabled = false;
		enabled = false;
	}

	private void pageLeft() {
		currentPage--;
		// Returning to page 0 from page 1 puts the pointer back on the first menu entry, and
		// moving left from page 0 wraps to page 11.
		if (currentPage == 0) {
			pointerPosition = 0;
		}
		if (currentPage < 0) {
			currentPage = maxPage;
		}
		updateScreen();
	}

	private void pageRight() {
		currentPage++;
		// Wrapping from page 11 to page 0 also resets the pointer.
		if (currentPage > maxPage) {
			currentPage = 0;
			pointerPosition = 0;
		}
		updateScreen();
	}

	private void updateScreen() {
		if (currentPage == 0) {
			showMenuScreen();
		} else if (currentPage < 11) {
			// Page numbers 1 to 10 map to save levels 0 to 9.
			showStatisticsScreen(currentPage - 1);
		} else {
			showOverallStatisticsScreen();
		}
		updateHeader();
	}
	
	/// <summary>
	/// Menu update driven externally; lowercase, so Unity does not call it. Paging is blocked while
	/// requestConfirmation is set.
	/// </summary>
	public void update () {
		if ((GamePadScript.instance.menuRight) && (!requestConfirmation)){
			pageRight ();
		}
		if ((GamePadScript.instance.menuLeft) && (!requestConfirmation)){
			pageLeft ();
		}
		// Off the menu page the pointer is held at 0, so the menu reopens on its first entry.
		if (currentPage == 0)
			showMenuScreen();
		else
			pointerPosition = 0;
	}
}
