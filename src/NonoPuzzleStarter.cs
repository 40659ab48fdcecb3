/*
 * Turns rows of characters, where any character other than '0' marks a filled cell, into the
 * solution and preset grids of a nonogram, and counts how many cells the player must still fill.
 * Each frame, while the level key is active and the game is neither paused nor showing a textbox,
 * it checks whether the player is near. There, a run press shows either the not-enough text or the
 * intro text. Once that textbox closes, the puzzle is handed to NonocellAdministrator.initPuzzle.
 */
using UnityEngine;

public class NonoPuzzleStarter : MonoBehaviour
{
	public bool[,] puzzleData;
	public bool[,] presets; 
	
	public string[]	puzzleDataStrings;
	public string[] presetsStrings;
	
	public Material backgroundImage;
	public float maxAxisDist;
	public Key levelkey;
	public int requiredNonos;
	public int index;
	public Texture2D[] introtext;
	public Texture2D[] notEnoughNonosText;
	public GameObject YMarker;

	private bool waitForIntroText;
	private bool ymarkerhere;

	// Use this for initialization
	void Start () {
		requiredNonos = 0;
		// Grids are indexed [column,row]. Width comes from the first string and height from the
		// number of strings, so every row must be at least as long as the first.
		puzzleData = new bool[puzzleDataStrings[0].Length,puzzleDataStrings.Length];
		char[] data;

		for (int j=0;j<puzzleDataStrings.Length;j++) {
			data=puzzleDataStrings[j].ToCharArray();
			for (int i=0;i<puzzleDataStrings[0].Length;i++) {
				puzzleData[i,j] = data[i]!='0';
				if (puzzleData[i,j]) {
					requiredNonos++;
				}
			}
		}
		// The administrator reads presets using the solution's dimensions, so this grid must be at
		// least that large.
		presets = new bool[presetsStrings[0].Length,presetsStrings.Length];
		for (int j=0;j<presetsStrings.Length;j++) {
			data=presetsStrings[j].ToCharArray();
			for (int i=0;i<presetsStrings[0].Length;i++) {
				presets[i,j] = data[i]!='0';
				if (presets[i,j]) {
					// Preset cells are already filled, so they are subtracted: 10 solution cells
					// with 3 presets give requiredNonos 7.
					requiredNonos--;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// An inactive key means the puzzle is spent. Its cost is taken from the shared pool once,
		// because the component disables itself here.
		if (!levelkey.active) {
			enabled = false;
			GameManager.instance.availableNonos -= requiredNonos;
			requiredNonos = 0;
			if (ymarkerhere) {
				YMarker.SetActive (false);
				ymarkerhere = false;
			}
			return;
		}
		if (GameManager.instance.pauseMenuSwitch||GameManager.instance.textbox) {
			return;
		}
		Vector3 distance = transform.position - UserPlayer.instance.transform.position;
		// This is a box test: the player must be closer than maxAxisDist along x, y and z
		// separately, not by straight-line distance.
		if (distance.x<maxAxisDist && -distance.x<maxAxisDist
			&& distance.y<maxAxisDist && -distance.y<maxAxisDist
			&& distance.z<maxAxisDist && -distance.z<maxAxisDist)
		{
			if (GamePadScript.instance.runButton()) {
				if (GameManager.instance.availableNonos<requiredNonos) {
					if (notEnoughNonosText!=null) {
						GameManager.instance.displayText (notEnoughNonosText);
					}
					return;
				}
				// The puzzle is not started here. The flag defers the start to the first frame
				// with no textbox open, after the intro text has been dismissed.
				waitForIntroText=true;
				if (introtext!=null) {
					GameManager.instance.displayText (introtext);
				}
			} else {
				if (!waitForIntroText) {
					AvailableNonosUI.instance.inform();
				}
				YMarker.transform.position=transform.position+new Vector3(0f,4f,0f);
				// The marker above the starter appears only when the player can afford the puzzle.
				if (!ymarkerhere&&GameManager.instance.availableNonos>=requiredNonos) {
					YMarker.SetActive (true);
					ymarkerhere=true;
				}
				Billboard.instance.inform (false,requiredNonos);
			}
		} else {
			if (ymarkerhere) {
				YMarker.SetActive (false);
				ymarkerhere=false;
			}
		}
		if (waitForIntroText&&!GameManager.instance.textbox) {
			NonocellAdministrator.instance.initPuzzle (this);
			waitForIntroText=false;
		}
	}
}
