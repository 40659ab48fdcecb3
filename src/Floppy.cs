/*
 * Runs a collectible pickup that spins in place until the player's collision object touches it, or
 * until the save marks it as already taken. On pickup it orbits the player for a countdown, then
 * hides and spawns a collection effect. init waits for save data before reading this floppy's
 * saved state, and nonManaged floppies skip the save entirely. Synchronised floppies share
 * collection with their synchroFloppy partner and hide while their synchroObject is inactive.
 */
using UnityEngine;

public class Floppy : MonoBehaviour
{
	private MoveSynchronisator synchronisator;
	public bool nonManaged;
	public bool mute;
	private bool initialised;
	private bool collectInfoFromSave;
	public int maxTimer = 200;
	private int timer;
	public static short collectedFloppies;
	public int rotationSpeed = 12;
	public bool collected;
	private float rotationDegree;
	public short index;
	public float distanceForRotation = 1.5f;
	public Vector3 extraHeightWhenCollected;
	public bool synchronised;
	public Floppy synchroFloppy;
	public GameObject synchroObject;
	public Color collectionEffectColor = Color.yellow;

	private CollisionObject collisionObject;

	[HideInInspector]
	public GameObject shadow;

	public MeshRenderer[] meshes = new MeshRenderer[5];
	private bool meshflag = true;

	// Use this for initialization
	void Start ()
	{
		Debug.Log("Floppy Index: "+this.index);
		this.collisionObject = this.GetComponent<CollisionObject>();
		this.init();
		this.synchronisator = this.GetComponent<MoveSynchronisator>();
	}
	
	private void init(){
		// Returning before initialised is set makes Update call init again each frame until save
		// data exists.
		if(GameManager.savedata == null)
			return;
		this.initialised = true;
		if(nonManaged){ //process every frame
			this.collectInfoFromSave = false;
		}else if(GameManager.instance.getFloppyFromSave(GameManager.instance.levelIndex, index)){ //process only once
			this.collectInfoFromSave = true;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!this.initialised){
			init();
		}
		// The pickup radius follows the x scale every frame, so scaling the object also scales its
		// reach.
		this.collisionObject.radius = this.transform.localScale.x;
		if(this.synchronised){
			if(this.synchroObject != null && !this.synchroObject.active){
					// meshflag keeps the hide step from repeating each frame, and the early return
					// freezes spin and pickup while the linked object is inactive.
					if(this.meshflag){
						foreach(MeshRenderer x in this.meshes){
							x.enabled = false;
						}
						this.meshflag = false;
						if(this.shadow)
							this.shadow.SetActive(false);
					}
				return;
			} else {
				// synchroFloppy is dereferenced here, so a synchronised floppy needs a partner
				// assigned.
				if(!this.synchroFloppy.collected && !this.meshflag){
					foreach(MeshRenderer x in this.meshes){
						x.enabled = true;
					}
					this.meshflag = true;
					if(this.shadow)
						this.shadow.SetActive(true);
				}
			}
			// A partner's pickup marks this one collected with timer still 0, so it vanishes
			// without orbiting.
			if(!this.collected && this.synchroFloppy.collected){
				this.collected = true;
				foreach(MeshRenderer x in meshes){
					x.enabled = false;
				}
				if(this.shadow)
					this.shadow.SetActive(false);
			}
		}
		if(!collected){
			this.transform.Rotate(Vector3.up, 2f);
			if(this.collectInfoFromSave || this.collisionObject.collisionDetection(CollisionProvider.instance.collisionObject)){
				this.timer = this.maxTimer;
				if(this.collectInfoFromSave){
					// With timer 0 the collected branch does nothing, so a floppy taken in an
					// earlier save shows no orbit and no effect.
					this.timer = 0;
					foreach(MeshRenderer x in meshes){
						x.enabled = false;
					}
					if(this.shadow)
						this.shadow.SetActive(false);
				}else{
					// nonManaged floppies still animate and play sound, but leave the save and the
					// static counter untouched.
					if((!this.nonManaged)){
						GameManager.instance.setFloppyInSave(GameManager.instance.levelIndex, index, true);
						GameManager.instance.saveGame();
						Floppy.collectedFloppies++;
					}
					if(!this.mute && SoundeffectManager.instance != null)
						SoundeffectManager.instance.floppySound.Play();
					
					if(this.shadow)
						this.shadow.SetActive(false);
					if(this.synchronisator != null)
						this.synchronisator.enabled = false;
				}
				collected = true;
				if(this.synchronised){
					synchroFloppy.collected = true;
					if(synchroFloppy.shadow)
						synchroFloppy.shadow.SetActive(false);

					foreach(MeshRenderer x in synchroFloppy.meshes){
						x.enabled = false;
					}
				}
			}
		}else{
			if(timer > 0){
				this.timer--;
				this.transform.Rotate(Vector3.up, this.rotationSpeed);
				this.rotationDegree += 0.09f;
				// The orbit radius is distanceForRotation, and the orbit sits that same distance
				// above the player plus extraHeightWhenCollected. With maxTimer 200 it runs 200
				// frames, and the angle reaches 18 radians, about 2.9 turns.
				this.transform.position = UserPlayer.instance.transform.position + this.extraHeightWhenCollected + new Vector3(Mathf.Sin(this.rotationDegree), 1, Mathf.Cos(this.rotationDegree)) * this.distanceForRotation;
				if(this.timer == 0){
					foreach(MeshRenderer x in this.meshes){
						x.enabled = false;
					}
					ItemCollectionEffect.collect(this.transform.position, this.collectionEffectColor, 0);
					if(this.shadow)
						this.shadow.SetActive(false);
				}
			}
		}
	}
}
