/*
 * Places a foot relative to the player each frame: at restingPosition when the animation state is
 * 0, and along a 17-step table of angles while walking. initialdirection shifts the step index by
 * 8, so two feet with different directions run about half a cycle apart.
 */
using UnityEngine;

public class footscript : MonoBehaviour
{
	/// <summary>
	/// The table holds angles in radians for one stride, and the comments give the degrees.
	/// </summary>
	float[] alpha = {
		0.0f,
		0.5235988f,		//30**
		0.7853982f,		//45**
		1.0471976f,		//60***
		1.1780972f,		//67**
		1.0471976f,		//60***
		0.7853982f,		//45**
		0.5235988f,		//30**
		0.0f,
		-0.5235988f,		//-30***
		-1.0471976f,		//-60***
		-1.3089969f,		//-75**
		-1.4398967f,		//-82**
		-1.3089969f,		//-75***
		-1.0471976f,		//-60***
		-0.5235988f,		//-30***
		0.0f
		
	};
	public Vector3 restingPosition;
	public int initialdirection;
	public Vector3 standardrotation;

	// Use this for initialization
	void Start ()
	{
		// The saved rotation is reapplied at the start of each Update, so the walking tilt does
		// not build up over frames.
		this.standardrotation = this.transform.localEulerAngles;
		this.GetComponent<Renderer>().material.color = Color.black;
	}

	float min(float x, float y){
		if(x<y)
			return x;
		return y;
	}
	
	float max(float x, float y){
		if(x<y)
			return y;
		return x;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(GameManager.instance.pauseMenuSwitch)
			return;
		transform.localEulerAngles = this.standardrotation;
		if((int) UserAnimationStateMachine.instance.animstate == 0){
			transform.position = UserPlayer.instance.transform.TransformPoint(restingPosition);
		}
		if(UserAnimationStateMachine.instance.animstate == AnimationState.Walking){
			// For example, initialdirection 1 with cycle 3 gives (17+8+3)%17 = 11.
			int index = (int)((17+(this.initialdirection*8) + UserAnimationStateMachine.instance.animationcycle)%17);
			// For indices 4 to 11 the height is 0.3-0.3·cos, so index 8 (angle 0) sits at 0. Other
			// indices use 0.3+0.3·cos, so index 0 is raised to 0.6.
			if(index > 3 && index < 12)
				transform.position = UserPlayer.instance.transform.TransformPoint(new Vector3(restingPosition.x, -Mathf.Cos(alpha[index])*0.3f + 0.3f, Mathf.Sin(alpha[index])*0.3f));
			else
				transform.position = UserPlayer.instance.transform.TransformPoint(new Vector3(restingPosition.x, Mathf.Cos(alpha[index])*0.3f + 0.3f, Mathf.Sin(alpha[index])*0.3f));
			// This converts the angle to degrees and adds 180, so an angle of 0 tilts the foot 180
			// degrees.
			transform.Rotate(Vector3.right*(alpha[index]+ Mathf.PI)/(2*Mathf.PI)*360);
		}
	}
}	
