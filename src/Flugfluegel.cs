/*
 * Flaps a wing while the player flies, and swaps to the resting wing mesh otherwise. Angle steps
 * by 1 per frame between -10 and 10, and by 2 when flyingCloseToMaxDist. The rotation is applied
 * on top of the current orientation each frame, about an axis mirrored by invert.
 */
using UnityEngine;

public class Flugfluegel : MonoBehaviour
{
	public bool invert;
	public MeshRenderer restingFluegel;

	new private Renderer renderer;
	private float angle = 5;
	private float maxangle = 10;
	private bool direction = true;

	// Use this for initialization
	void Start ()
	{
		this.renderer = this.GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(GameManager.instance.pauseMenuSwitch)
			return;
		if(UserPlayer.instance.flying){
			if(!this.renderer.enabled)
				this.renderer.enabled = true;
			this.restingFluegel.enabled = false;
		}else{
			// The swap runs only on the frame flight ends, so the resting wing is not re-enabled
			// every frame.
			if(this.renderer.enabled){
				this.renderer.enabled = false;
				this.restingFluegel.enabled = true;
			}
			return;
		}
		if(direction){
			angle++;
			if(angle >= maxangle)
				direction = false;
		}else{
			angle--;
			if(angle <= -maxangle)
				direction = true;
		}
		if(UserPlayer.instance.flyingCloseToMaxDist){
			if(direction){
				angle++;
				if(angle >= maxangle)
					direction = false;
			}else{
				angle--;
				if(angle <= -maxangle)
					direction = true;
			}
		}
		this.transform.Rotate((this.invert ? Vector3.down : Vector3.up) * 2 + Vector3.forward, angle);
	}
}
