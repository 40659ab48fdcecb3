/*
 * Starts a Tile driving when the player stands on it. Once the player strays beyond resetdistance
 * on x or z, it stops the Tile, stops the timer sound and moves the Tile back to its driving
 * start.
 */
using UnityEngine;

public class ForwardDrivingManager : MonoBehaviour
{
	private Tile tile;
	public float resetdistance;
	private float negativeresetdistance;
	private CollisionObject collisionObject;
	private bool firstUpdate = true;

	// Use this for initialization
	void Start ()
	{
		this.tile = this.GetComponent<Tile>();
		this.negativeresetdistance = -this.resetdistance;
		this.collisionObject = this.GetComponent<CollisionObject>();
	}

	// Update is called once per frame
	void Update ()
	{
		if(GameManager.instance.pauseMenuSwitch)
			return;
		// The Tile is switched off on the first Update, so driving begins only once the player is
		// detected.
		if(this.firstUpdate){
			this.tile.enabled = false;
			this.firstUpdate = false;
		}
		if(this.tile.enabled){
			Vector3 playerpos = UserPlayer.instance.transform.position;
			Vector3 pos = this.transform.position;
			float px = playerpos.x - pos.x;
			float py = playerpos.y - pos.y;
			float pz = playerpos.z - pos.z;
			// Height is not checked. With resetdistance 30, a player 31 units away on x triggers
			// the reset.
			if(px > this.resetdistance || px < this.negativeresetdistance || pz > this.resetdistance || pz < this.negativeresetdistance){
				this.tile.enabled = false;
				SoundeffectManager.instance.timerSound.Stop();
				// The Tile is shifted by drivingStart minus rotationMidPoint, which puts its
				// midpoint back at the start.
				this.transform.position = this.transform.position - this.tile.rotationMidPoint + this.tile.drivingStart;
				this.tile.rotationMidPoint = this.tile.drivingStart;
			}
		} else {
			Vector3 oldpos = this.transform.position;
			// The 0.7 lift lets the collision test catch a player standing on top, and the old
			// position is restored right after.
			this.transform.position += new Vector3(0, 0.7f, 0);
			if(this.collisionObject.collisionDetection(CollisionProvider.instance.collisionObject)){
				this.tile.enabled = true;
				SoundeffectManager.instance.timerSound.Play();
			}
			this.transform.position = oldpos;
		}
	}
}
