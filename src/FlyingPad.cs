/*
 * Waits five frames, then optionally starts a flight once, then lets the jump button start a
 * flight while the player touches the pad.
 */
using UnityEngine;

public class FlyingPad : MonoBehaviour
{
	public float maxdistance = 20;
	private short delayStart = 5;

	public static bool initFlightOnStart;
	
	// Update is called once per frame
	void Update ()
	{
		if(delayStart > 0){
			delayStart--;
			return;
		}

		if(GameManager.instance.pauseMenuSwitch)
			return;


		// delayStart is exactly 0 only on the first frame after the countdown, because it is set
		// to -1 below.
		if(initFlightOnStart && delayStart == 0){
			UserPlayer.instance.initFly(this);
			initFlightOnStart = false;
		}


		delayStart = -1;

		 
		if(GamePadScript.instance.jumpButton() && this.GetComponent<CollisionObject>().collisionDetection(CollisionProvider.instance.GetComponent<CollisionObject>())){
			UserPlayer.instance.initFly(this);
		}
	}
}
