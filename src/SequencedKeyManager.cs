/*
 * After startSequence, keys are unlocked in array order on scheduled frames. In each frame that is
 * not paused or showing a text box, every key whose keySequenceFrame equals the counter is
 * unlocked, and then the counter advances. Keys must be sorted by ascending keySequenceFrame: with
 * frames 0, 0 and 5, two unlock at count 0 and one at 5. A key whose frame has already passed
 * blocks all later keys.
 */
using UnityEngine;

public class SequencedKeyManager : MonoBehaviour {
	
	public Key[] keys;
	private bool sequenceStarted=false;
	private int framecounter;
	private int currentKeyIndex = 0;

	void Start () {
	}
	public void startSequence() {
		sequenceStarted = true;
		framecounter = 0;
		this.enabled = true;
		currentKeyIndex = 0;
	}
	public void resetSequence() {
		for (int i=0; i < keys.Length; i++) {
			keys [i].activate ();
		}
		framecounter = 0;
		sequenceStarted = false;
		this.enabled = false;
		currentKeyIndex = 0;
	}
	void Update () {
		if (GameManager.instance.pauseMenuSwitch || GameManager.instance.textbox) {
			return;
		}
		if (sequenceStarted) {
			while (currentKeyIndex < keys.Length && framecounter == keys[currentKeyIndex].keySequenceFrame) {
				keys [currentKeyIndex++].unlock();
			}
			if (currentKeyIndex == keys.Length) {
				this.enabled = false;
			}
			framecounter++;
		} else {
			this.enabled = false;
		}
	}
}
