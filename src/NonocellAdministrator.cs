/*
 * Runs an active nonogram on a fixed 20×20 pool of cells, with the puzzle centred in the pool.
 * initPuzzle copies the presets into the cells, shows only the puzzle area, takes over camera,
 * music and pausing, and enables this component. LateUpdate then moves a wrapping cursor and ticks
 * or marks cells. After each tick or correction it compares every puzzle cell with the solution.
 * On success, terminatePuzzle shows a checkmark for 60 frames, then hides the cells, restores the
 * game and unlocks the starter's key.
 */
using UnityEngine;

public class NonocellAdministrator : MonoBehaviour
{
	private const int griddimensionX = 20;
	private const int griddimensionY = 20;
	public static NonocellAdministrator instance;
	public Nonocell[] cells;
	public Material untickedMaterial;
	public Material rememberNotToTickMaterial;
	public Material tickedMaterial;
	public Material tickedMaterialImmutable;
	public GameObject marker;
	public AudioSource nonogrammMusic;
	public AudioSource placeNonoSound;

	private Renderer renderer;
	private int x;
	private int y;
	private int markerx;
	private int markery;
	private bool[,] puzzleData;
	private CinematicCamera cinematicCamera;
	private int referencecellx;
	private int referencecelly;
	private int referencepuzzlex;
	private int referencepuzzley;
	private bool skip;
	private NonoPuzzleStarter starter;
	/// <summary>
	/// A value of 60 means no completion is in progress. Any lower value means the completion
	/// countdown is running.
	/// </summary>
	private int finishedTimer=60;
	public Renderer checkmark;

	// Use this for initialization
	void Start () {
		instance=this;
		// The component stays disabled until initPuzzle, so LateUpdate reads no input before a
		// puzzle exists.
		enabled=false;
		renderer = GetComponent<Renderer>();
		cinematicCamera=GetComponent<CinematicCamera>();
	}
	
	public void initPuzzle (NonoPuzzleStarter starter) {
		puzzleData=starter.puzzleData;
		this.starter=starter;
		TimeBar.instance.uninform();
		starter.enabled = false;
		renderer.material=starter.backgroundImage;
		x=puzzleData.GetLength(0);
		y=puzzleData.GetLength(1);
		// These reference points put the puzzle's centre on the pool's centre. For a 5×5 puzzle,
		// cell (2,2) maps to index 20*10+10 = 210, which is pool cell (10,10).
		referencecellx=griddimensionX/2;
		referencecelly=griddimensionY/2;
		referencepuzzlex=x/2;
		referencepuzzley=y/2;
		// Each puzzle starts with the marker on its first cell, as the first one does.
		markerx=markery=0;
		// Every cell is cleared first, so cells from an earlier, larger puzzle stay hidden.
		for (int i=0;i<cells.Length;i++) {
			cells[i].visible=cells[i].rememberNotToTick=cells[i].immutable=false;
		}
		for (int i=0;i<x;i++) {
			for (int j=0;j<y;j++) {
				Debug.Log (""+i+","+j+"->"+getIndexOfCell(i,j));
				cells[getIndexOfCell(i,j)].value = cells[getIndexOfCell(i,j)].immutable = starter.presets[i,j];
				cells[getIndexOfCell(i,j)].visible=true;
			}
		}
		for (int i=0;i<cells.Length;i++) {
			cells[i].updateMaterial ();
		}
		enabled= true;
		cinematicCamera.startCinematic ();
		cinematicCamera.remainInPosition=true;
		PauseMenu.instance.disableGUIElements ();
		// skip makes the first LateUpdate return before reading input, so nothing pressed in the
		// frame the puzzle opened reaches the board.
		skip=true;
		GameManager.instance.noPause = true;
		GameManager.instance.music.Pause ();
		nonogrammMusic.Play ();
		finishedTimer = 60;
		checkmark.enabled=false;

	}

	private void terminatePuzzle () {
		// The solve check calls this first, with the timer at 60. After that, LateUpdate calls it
		// every frame while the timer is below 60. The game is restored only on the call that
		// brings the timer from 1 to 0, 60 calls in all.
		if (finishedTimer>0) {
			if (finishedTimer==60) {
				checkmark.enabled=true;
				SoundeffectManager.instance.keySound.Play ();
			}
			finishedTimer--;
			if (finishedTimer==0) {
				checkmark.enabled=false;
			} else {
				return;
			}
		}
		cinematicCamera.remainInPosition=false;
		for (int i=0;i<cells.Length;i++) {
			cells[i].visible=false;
			cells[i].updateMaterial ();
		}
		starter.enabled = true;
		PauseMenu.instance.enableGUIElements ();
		GameManager.instance.noPause = false;
		GameManager.instance.music.Play ();
		nonogrammMusic.Stop ();
		enabled=false;
		starter.levelkey.unlock ();
	}

	/// <summary>
	/// This is a row-major index into the 20-wide pool, and it assumes the puzzle fits within
	/// 20×20.
	/// </summary>
	int getIndexOfCell (int i, int j) {
		return griddimensionX*(referencecelly-referencepuzzley+j)+referencecellx-referencepuzzlex+i;
	}

	bool checkCompletion () {
		for (int i=0;i<x;i++) {
			for (int j=0;j<y;j++) {
				if (cells[getIndexOfCell(i,j)].value!=puzzleData[i,j]) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Unticks every wrongly ticked cell and leaves missing ticks alone. The following check
	/// therefore succeeds only if the correct ticks were already complete.
	/// </summary>
	void correction () {
		for (int i=0;i<x;i++) {
			for (int j=0;j<y;j++) {
				if (cells[getIndexOfCell(i,j)].value && !puzzleData[i,j]) {
					cells[getIndexOfCell(i,j)].flipValue ();
				}
			}
		}
	}

	// because of flipping screen is turned on after update, so riddle solving has to be at LateUpdate
	void LateUpdate () {
		if (skip) {
			skip=false;
			return;
		}
		if (finishedTimer!=60) {
			terminatePuzzle ();
			return;
		}
		// The cursor wraps at the puzzle edges: moving left from column 0 goes to column x-1.
		if (GamePadScript.instance.menuLeft) {
			if (--markerx<0) {
				markerx=x-1;
			}
		}
		if (GamePadScript.instance.menuRight) {
			if (++markerx>=x) {
				markerx=0;
			}
		}
		if (GamePadScript.instance.menuUp) {
			if (--markery<0) {
				markery=y-1;
			}
		}
		if (GamePadScript.instance.menuDown) {
			if (++markery>=y) {
				markery=0;
			}
		}
		marker.transform.position=cells[getIndexOfCell (markerx,markery)].transform.position;
		// Completion is checked only after a tick, not after a not-to-tick mark.
		if (GamePadScript.instance.jumpButton()) {
			cells[getIndexOfCell (markerx,markery)].flipValue ();
			placeNonoSound.Play ();
			if (checkCompletion ()) {
				terminatePuzzle ();
			}
		}
		if (GamePadScript.instance.runButton()) {
			cells[getIndexOfCell (markerx,markery)].flipRememberNotToTick ();
		}
		if (GamePadScript.instance.onOffButton()) {
			correction ();
			if (checkCompletion ()) {
				terminatePuzzle ();
			}
		}
	}
}
