using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Once the player enters its box, saves, fades the loading screen and then loads the level at
/// levelNumberToLoad.
/// </summary>
public class LevelLoader : MonoBehaviour {

	public Vector3 leveltransferDistance; //use to provide "safe space" around each gate it, in case boulders or something else might push the player into the transfer zone
	Vector3 myPosition, topleftfront, bottomrightback;
	string sceneToLoad;
	public int levelNumberToLoad;	
	public Renderer loadingScreen;
	public bool useNonStandardStartingPoint; //as of now this is set to false, but the code might be necessary for holiday level in case it is used as an supplementary overworld level
	public Vector3 nonStandardStartingPosition;
	public Vector3 nonStandardStartingRotation;
	public bool showUserFromFront;			//rotation is set to UserPlayer.forward (camera angle) which is left for side view and back for the standard 3rd person angle
	public bool emergeFlying;				//user emerges by flying instead of just being spawned on the overworld
	public Vector3 initialSafePosition;		//needed for being thrown from space level to overworld, but also useful in other level scenarios

	FadeOut fader;
	bool transferUserInitiated;
	public static string[] sceneToLoadStrings = {"Lab (Overworld)", "Swamp (Level 1)", "Iceblocks (Level 2)", "Island (Level 3)" , "Mountain (Level 4)", "Castle (Level 5)", 
										  "Desert (Level 6)", "Electrocity (Level 7)", "Factory (Level 8)", "Space (Level 9)", "FinalLevel", "Bosslevel", "ControlConfig", "Credits"};

	bool firstUpdate = true;
	void Start () {
		// levelNumberToLoad indexes sceneToLoadStrings and must be between 0 and 13.
		sceneToLoad = sceneToLoadStrings [levelNumberToLoad];
		myPosition = transform.position;
		if (leveltransferDistance == Vector3.zero) {
			// A zero distance makes the trigger box the object's scale, e.g. scale (4,2,4) gives
			// half-extents (2,1,2).
			leveltransferDistance = transform.localScale / 2;
		}
		topleftfront = myPosition - leveltransferDistance;
		bottomrightback = myPosition + leveltransferDistance;
		if (loadingScreen != null) {
			loadingScreen.enabled = false;		//was using my hidematerial.color script.
			fader = loadingScreen.GetComponent<FadeOut> ();
		}
	}

	bool insideCoordinates(float x, float y, float z) {
		// Inclusive range test of x between y and z.
		if ((x >= y) & (x <= z)) {
			return true;
		}
		return false;
	}

	void transferUser () {
		CameraScript.initiateRotationFromFront = showUserFromFront;
		if (emergeFlying) {
			FlyingPad.initFlightOnStart = true;
			UserPlayer.initialSafePositionFromExternal = true;
			UserPlayer.initialSafePositionExternal = initialSafePosition;
		}
		SceneManager.LoadScene(sceneToLoad);
	}

	public void initiateTransferUser(){
		transferUserInitiated = true;
		if (loadingScreen != null)
			loadingScreen.enabled = true;
		// The save is written before levelIndex changes, so it is filed under the level being
		// left.
		GameManager.instance.saveGameImmediately ();
		//Perform Cleanup before leaving the level
		GameManager.instance.levelIndex = levelNumberToLoad;   
		OnOffMoveAdministrator.killAllContents ();
		GrindingObstacle.killAllContents ();
		if (useNonStandardStartingPoint) {
			GameManager.specialStartpoint = nonStandardStartingPosition;
			GameManager.specialStartpointX = nonStandardStartingPosition.x;
			GameManager.specialStartpointY = nonStandardStartingPosition.y;
			GameManager.specialStartpointZ = nonStandardStartingPosition.z;
			GameManager.useSpecialStartpoint = true;
			GameManager.specialStartRotation = nonStandardStartingRotation;
			GameManager.specialStartRotationX = nonStandardStartingRotation.x;
			GameManager.specialStartRotationY = nonStandardStartingRotation.y;
			GameManager.specialStartRotationZ = nonStandardStartingRotation.z;
		}
		// Player, camera and manager stop updating so nothing moves during the fade.
		UserPlayer.instance.enabled = false;
		CameraScript.instance.enabled = false;
		GameManager.instance.enabled = false;
		if (SoundeffectManager.instance) {
			SoundeffectManager.instance.gameObject.SetActive (false);
		}
		if (fader != null) {
			fader.fade ();		
		}
	}

	void Update() {
		if (firstUpdate) {
			if (levelNumberToLoad == 0) {	//overworld string included
				firstUpdate = false;
				PauseMenu.instance.loadingScreenOverworld = loadingScreen;
			}
		}
		Vector3 pos = UserPlayer.instance.transform.position;

		if (transferUserInitiated) {
			// Loads the scene once the fader has disabled itself, or immediately when there is
			// none.
			if (fader == null || !fader.enabled) {
				transferUser ();
				return;
			}
		}
		if (!transferUserInitiated && insideCoordinates (pos.x, topleftfront.x, bottomrightback.x) && insideCoordinates (pos.y, topleftfront.y, bottomrightback.y) 
			&& insideCoordinates (pos.z, topleftfront.z, bottomrightback.z)) {
			initiateTransferUser ();
		}
	}
}
