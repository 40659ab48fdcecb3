/*
 * Floor plates that toggle on or off each time the player steps onto them, sharing static state
 * across all plates. A noBackForth plate becomes dangerous once the player steps off it. Touching
 * a dangerous plate kills the player and resets every plate. When the shared flag shows no touched
 * plate, plates fall back to their starting state.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnOffPlate : MonoBehaviour
{
	public bool on;
	public Material onMaterial;
	public Material offMaterial;
	public Material dangerousMaterial;
	public bool noBackForth;

	private static AudioSource ticksoundstatic;
	public AudioSource ticksound;

	private Renderer renderer;
	private static List<OnOffPlate> allPlates;
	private bool administrator;
	private static OnOffPlate currentlyDangerousPlate;
	private bool startOn;
	private bool touched;
	/// <summary>
	/// The touch flags are double-buffered. Plates OR their touch into the write flag, and the
	/// administrator plate copies it to the read flag and clears it. The read flag therefore holds
	/// the touches gathered since the administrator's last Update.
	/// </summary>
	private static bool somethingTouchedRead;
	private static bool somethingTouchedWrite;

	public bool currentlyDangerous;

	// Use this for initialization
	void Start ()
	{
		if (ticksound) {
			ticksoundstatic=ticksound;
		}
		renderer = GetComponent<Renderer> ();
		// A list left from an earlier scene holds destroyed plates and no administrator: start anew.
		if (allPlates==null || (allPlates.Count > 0 && !allPlates[0])) {
			allPlates=new List<OnOffPlate> ();
			administrator = true;
		}
		allPlates.Add (this);
		startOn=on;
		reset ();
	}

	void reset () {
		currentlyDangerous=false;
		on = startOn;
		if (on) {
			renderer.material=onMaterial;
		} else {
			renderer.material=offMaterial;
		}
		touched=false;
	}

	/// <summary>
	/// This checks the plate's x and z footprint, with 5 units of slack above and below its height.
	/// </summary>
	bool senseTouched ()
	{
		Vector3 vec = UserPlayer.instance.transform.position;
		Vector3 position = transform.position;
		Vector3 scale = transform.localScale;
		if (vec.x < position.x - scale.x / 2f) {
			return false;
		}
		if (vec.x > position.x + scale.x / 2f) {
			return false;
		}
		if (vec.z < position.z - scale.z / 2f) {
			return false;
		}
		if (vec.z > position.z + scale.z / 2f) {
			return false;
		}
		if (vec.y < position.y - scale.y / 2f - 5f) {
			return false;
		}
		if (vec.y > position.y + scale.y / 2f + 5f) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// With checkAndKillIfNecessary set, the player is killed if standing on this plate when its
	/// danger is lifted.
	/// </summary>
	public void informNoDangerAnymore (bool checkAndKillIfNecessary=false) {
		if (currentlyDangerous) {
			if(checkAndKillIfNecessary&&senseTouched()) {
				kill ();
			}
			currentlyDangerous=false;
			if (on) {
				renderer.material=onMaterial;
			} else {
				renderer.material=offMaterial;
			}
			currentlyDangerousPlate=null;
		}
	}

	void kill () {
		currentlyDangerous=false;
		currentlyDangerousPlate=null;
		for (int i=0;i<allPlates.Count;i++) {
			allPlates[i].reset ();
		}
		UserPlayer.instance.die ();
	}
	
	void Update ()
	{
		if (GameManager.instance.pauseMenuSwitch) {
			return;
		}
		bool touchedlastFrame = touched;
		touched = senseTouched ();
		somethingTouchedWrite = somethingTouchedWrite || touched;
		if (administrator) {
			somethingTouchedRead = somethingTouchedWrite;
			somethingTouchedWrite = false;
		}
		if (!somethingTouchedRead) {
			reset ();
		}
		if (currentlyDangerous&&!somethingTouchedRead) {
			informNoDangerAnymore ();
		}
		// The plate toggles only on the first frame of a touch, so standing still does not flip it
		// every frame.
		if (touched) {
			somethingTouchedWrite = true;
			if (currentlyDangerous) {
				kill ();
			} else if(!touchedlastFrame) {
				on = !on;
				ticksoundstatic.Play ();
				if (on) {
					renderer.material=onMaterial;
				} else {
					renderer.material=offMaterial;
				}
			}
		} else {
			// On stepping off, the previous dangerous plate is cleared, which can kill a player
			// standing on it. A noBackForth plate then becomes the single dangerous plate, so
			// stepping straight back onto it kills.
			if (touchedlastFrame) {
				if (currentlyDangerousPlate!=null) {
					currentlyDangerousPlate.informNoDangerAnymore (true);
				}
				if (noBackForth) {
					currentlyDangerousPlate = this;
					renderer.material=dangerousMaterial;
					currentlyDangerous=true;
				} else {
					currentlyDangerousPlate = null;
				}
			}
		}
	}
}
