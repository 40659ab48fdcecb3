/*
 * Watches the Floppy on this object. Once it is collected, the ending starts a single time: player
 * and camera control are switched off, the player is raised 5 units, the camera is placed, the
 * music is replaced by the victory sound, and the save is marked. After the sound ends, the level
 * transfer starts and the component disables itself.
 */
using UnityEngine;
//Perfect End Sequence is initied.

public class FinalFloppy : MonoBehaviour {
	Floppy floppy;

	bool activated;
	Camera cam;

	public AudioSource victorySound;

	public handscript rightHand;

	public Renderer loadingScreen;

	public LevelLoader levelLoader;

	// Use this for initialization
	void Start () {
		floppy = GetComponent<Floppy> ();
		activated = false;
		cam = Camera.main;
	}

	void initSequence(){
		UserPlayer.instance.enabled = false;
		CameraScript.instance.enabled = false;

		UserPlayer.instance.transform.position += new Vector3 (0,5,0);
		// The camera aims at the player from 2 forward and 1 right. The move that follows does not
		// re-aim, so it keeps this view direction.
		cam.transform.position = UserPlayer.instance.transform.position + UserPlayer.instance.transform.forward*2 + UserPlayer.instance.transform.right;
		cam.transform.LookAt (UserPlayer.instance.transform.position);

		cam.transform.position += new Vector3 (0,2.5f,0) + UserPlayer.instance.transform.forward*2.5f + UserPlayer.instance.transform.right;
		
		GameManager.instance.music.Stop ();

		activated = true;

		// Places the hand in the player's local space, half a unit above its resting position.
		rightHand.transform.position = UserPlayer.instance.transform.TransformPoint (rightHand.restingPosition + new Vector3 (0, 0.5f, 0));

		victorySound.Play ();
		GameManager.instance.setU64FloppyInSave (true);
	}

	// Update is called once per frame
	void Update () {
		if (!activated) {
			if (floppy.collected) {
				initSequence();
			}
		} else {
			// The transfer starts once, when the sound has stopped.
			if (!victorySound.isPlaying) {
				levelLoader.initiateTransferUser ();
				enabled = false;
			}
		}
	}
}
