/*
 * Lets the player flip the save's easy flag by standing, not jumping or falling, inside a box of
 * ±activationDistance around this object's start position. The first time, if the blue flag is not
 * in the save, explanation text is shown once per load. After that, entering the box freezes the
 * player and shows the prompt for the current mode. Jump, stomp or run cancels. The on/off button
 * flips easy, sets blue, saves and enables the LevelLoader.
 */
using UnityEngine;

//Allows the user to switch the easyMode-Flag from the main menu at a specified position

public class EasyModeToggle : MonoBehaviour {

	Vector3 myPosition;

	Vector3 topleftfront, bottomrightback;

	public Vector3 activationDistance;

	public Renderer toEasyModeText,toNormaleModeText;
	bool touched;

	bool informed;

	bool swapCheckFlag;

	public Texture2D[] explanationText;

	// Use this for initialization
	void Start () {
		myPosition = transform.position;
		// For example, a position of (0,0,0) and activationDistance (1,2,1) give a box from
		// (-1,-2,-1) to (1,2,1).
		topleftfront = myPosition - activationDistance;
		bottomrightback = myPosition + activationDistance;
		touched = false;
	}
	
	/// <summary>
	/// The bounds are strict, so a point exactly on the edge counts as outside.
	/// </summary>
	bool insideCoordinates(float x,float min,float max){
		return min < x && x < max;
	}
	
	// Update is called once per frame
	void Update () {
		// Everything pauses while a text box or the pause menu is open. This keeps the explanation
		// from firing again underneath itself.
		if (GameManager.instance.textbox || GameManager.instance.pauseMenuSwitch) {
			return;
		}

		Vector3 oldPosition = UserPlayer.instance.transform.position;

		bool touching = insideCoordinates (oldPosition.x, topleftfront.x, bottomrightback.x) &&
			insideCoordinates (oldPosition.y, topleftfront.y, bottomrightback.y) &&
			insideCoordinates (oldPosition.z, topleftfront.z, bottomrightback.z);

		if (touching) {
			// Being airborne inside the box returns early without resetting touched, so a jump in
			// place does not re-arm the prompt.
			if (UserPlayer.instance.jumping || UserPlayer.instance.falling) {
				return;
			}
		} 
		if (!UserPlayer.instance.jumping && !UserPlayer.instance.falling && touching!=false) {
			if (!touched) {
				// After the explanation has been shown, informed is set, so the next grounded
				// frame in the box goes straight to the prompt.
				if (!informed && !GameManager.instance.getBlueInSave ()) {
					informed = true;
					GameManager.instance.displayText (explanationText);
				}else {
					touched = true;
					swapCheckFlag = true;
					UserPlayer.instance.enabled = false;

					if (GameManager.instance.getEasyInSave ()) {
						toNormaleModeText.enabled = true;
					} else {
						toEasyModeText.enabled = true;
					}
				}
			}  else {
				// After a choice, touched stays true, so nothing more happens until the player
				// leaves the box and comes back.
				if (swapCheckFlag) {
					if (GamePadScript.instance.jumpButton () || GamePadScript.instance.stompButton () || GamePadScript.instance.runButton ()) {
						swapCheckFlag = false;
						UserPlayer.instance.enabled = true;
						toNormaleModeText.enabled = false;
						toEasyModeText.enabled = false;
					} else if (GamePadScript.instance.onOffButton ()) {
						swapCheckFlag = false;
						UserPlayer.instance.enabled = true;

						toNormaleModeText.enabled = false;
						toEasyModeText.enabled = false;

						GameManager.instance.setEasyInSave (!GameManager.instance.getEasyInSave());
						GameManager.instance.setBlueInSave (true);
						GameManager.instance.saveGame ();
						GetComponent<LevelLoader>().enabled = true;
					}
				}
			}
		} else {
			touched = false;
		}
	}
}
