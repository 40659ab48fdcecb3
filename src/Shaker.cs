/*
 * While shaking is set, the object is bumped up or down by 0.1 in a cycle of 4 × step frames. The
 * step is 5 for Medium and 2 for any other intensity. Each applied offset is undone on the next
 * even tick, so no drift builds up. With step 2, the object is raised at ticks 2 and 3 and lowered
 * at 6 and 7, and then the cycle wraps at 8. Stopping removes any remaining offset.
 */
using UnityEngine;

public class Shaker : MonoBehaviour {
	
	public ShakingIntensity intensity;
	public bool shaking;
	private short shakeTimer;

	private Vector3 positionalOffset = new Vector3(0, 0.1f, 0);
	private Vector3 currentOffset = Vector3.zero;
	private short mediumShakeTimerStep=5;
	private short highShakeTimerStep=2;

	void Start () {
	
	}

	void Update () {
		if(GameManager.instance.pauseMenuSwitch) {
			return;
		}
		if (shaking) {
			short step = (intensity == ShakingIntensity.Medium) ? mediumShakeTimerStep : highShakeTimerStep;
			if (++shakeTimer >= 4 * step) {
				shakeTimer = 0;
			}
			if (shakeTimer % 2 == 0) {
				transform.position -= currentOffset;
				currentOffset = Vector3.zero;
			}
			if (shakeTimer == step) {
				transform.position += positionalOffset;
				currentOffset = positionalOffset;
			}
			if (shakeTimer == step * 3) {
				transform.position -= positionalOffset;
				currentOffset = -positionalOffset;	
			}
		} else {
			if(currentOffset != Vector3.zero) {
				transform.position -= currentOffset;
				currentOffset = Vector3.zero;
				shakeTimer = 0;
			}
		}
	}
}
