/*
 * Applies easy-mode changes to a tile and related components once, based on the easy flag in the
 * save. Without easy mode, only onlyExistInEasyMode objects are touched: they are deactivated.
 * With easy mode, vanishInEasyMode objects are deactivated. Otherwise each nonzero field overrides
 * or scales the matching value on Tile, Lock or KeyAdministrator, and a zero means that value is
 * left alone.
 */
using UnityEngine;

public class EasyModeTileModifier : MonoBehaviour {

	public float drivingSpeed;
	public float rotationSpeed;

	public float drivingSpeedFactor;
	public float rotationSpeedFactor;
	public float swingSpeedFactor;

	public bool turnOffRotation;

	public bool drivingOnlyForward;
	public int stopAtStartFrames;
	public int stopAtEndFrames;

	public short timeBeforeDrop;
	public float timeBeforeDropFactor;

	public Vector3 platformSize;

	bool applied;

	public bool onlyExistInEasyMode;
	public bool vanishInEasyMode;
	public Material easyModeMaterial;

	public float lockTimerFactor;
	public float timerfactorRings;

	void Start(){
		apply ();
	}

	public bool slippery = true;

	public void apply(){
		// The applied guard makes every call after the first do nothing.
		if (applied) {
			return;
		}
		applied = true;

		if (!GameManager.instance.getEasyInSave ()) {
			if (onlyExistInEasyMode) {
				gameObject.SetActive (false);
				CollisionObject c = gameObject.GetComponent<CollisionObject> ();
				if (c) {
					c.enabled = false;
				}
			}
			return;
		}
			
		// tile may be null. The vanish path checks for that, but every step after it needs a Tile
		// component.
		Tile tile = GetComponent<Tile> ();

		if (vanishInEasyMode) {
			gameObject.SetActive (false);
			CollisionObject c = gameObject.GetComponent<CollisionObject> ();
			if (c) {
				c.enabled = false;
			}
			Renderer r = GetComponent<Renderer> ();
			if (r) {
				r.enabled = false;
			}
			if (tile) {
				tile.enabled = false;
			}
			return;
		}
		// Absolute values are set before factors, so drivingSpeed 2 with drivingSpeedFactor 0.5
		// ends at 1.
		if (drivingSpeed != 0f) {
			tile.drivingSpeed = drivingSpeed;
		}
		if (rotationSpeed != 0f) {
			tile.rotationspeed = rotationSpeed;
		}
		if (drivingSpeedFactor != 0f) {
			tile.drivingSpeed *= drivingSpeedFactor;
		}
		if (rotationSpeedFactor != 0f) {
			tile.rotationspeed *= rotationSpeedFactor;
		}
		if (swingSpeedFactor != 0f) {
			tile.swingspeed *= swingSpeedFactor;
		}
		if (turnOffRotation) {
			tile.rotatingAroundX = tile.rotatingAroundY = tile.rotatingAroundZ = false;
		}
		if (drivingOnlyForward) {
			tile.drivingOnlyForward = true;
		}
		if (stopAtEndFrames != 0) {
			tile.stopAtEndFrames = stopAtEndFrames;
		}
		if (stopAtStartFrames != 0) {
			tile.stopAtStartFrames = stopAtStartFrames;
		}
		// slippery defaults to true, so only an explicit false changes the tile.
		if (!slippery) {
			tile.slippery = false;
		}
		if (timeBeforeDrop != 0) {
			tile.timeBeforeDrop = timeBeforeDrop;
		}
		if (timeBeforeDropFactor != 0f) {
			// The cast to short truncates: 45 times 0.5 gives 22.
			tile.timeBeforeDrop = (short)(tile.timeBeforeDrop * timeBeforeDropFactor);
		}
		if (platformSize != Vector3.zero) {
			tile.transform.localScale = platformSize;
		}
		if (easyModeMaterial != null) {
			tile.GetComponent<Renderer> ().material = easyModeMaterial;
			// A replacement material also clears all six of the tile's face-removal flags.
			tile.killRightsideOfCube = tile.killLeftsideOfCube = tile.killUndersideOfCube = tile.killFrontsideOfCube = tile.killUppersideOfCube = tile.killBacksideOfCube = false;
		}
		if (lockTimerFactor != 0f) {
			// A nonzero lockTimerFactor requires a Lock component, and timerfactorRings requires a
			// KeyAdministrator. Both results are truncated to int.
			GetComponent<Lock> ().timerLimit =(int)( GetComponent<Lock> ().timerLimit * lockTimerFactor);
		}
		if (timerfactorRings != 0f) {
			GetComponent<KeyAdministrator> ().timerBetweenKeys =(int)( GetComponent<KeyAdministrator> ().timerBetweenKeys * timerfactorRings);
		}

	}
}
