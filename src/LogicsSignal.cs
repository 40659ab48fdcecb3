/*
 * A boolean signal that colours its own renderer and shows or hides an attached object to match
 * its value. A signal with a synchroSignal registers itself as that signal's follower in Start,
 * and uUpdate walks the follower tree, copying values and recolouring. Update handles the attached
 * object, resetting its position and playing the key sound when it turns on.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogicsSignal : MonoBehaviour {
	
	public bool value = true;
	public Color activeColor = Color.green;
	public Color passiveColor = Color.grey;
	public LogicsSignal synchroSignal;
	
	public GameObject attachedGameObject;
	public bool resetAttachedGameObjectOnActivation;
	public Vector3 resetPointForAttachedGameObject;
	private Tile attachedTile;
	
	private List<LogicsSignal> synchrosignals;
	[HideInInspector]
	public Renderer renderer;
	private Renderer attachedGameObjectRenderer;
	private NonoBlock attachedGameObjectNono;
	
	public void addSynchrosignal(LogicsSignal l) {
		// Created lazily because another signal's Start may register here before this signal's own
		// Start runs.
		if (synchrosignals == null) synchrosignals = new List<LogicsSignal>();
		synchrosignals.Add(l);
	}
	
	// Use this for initialization
	void Start () {
		
		renderer = (Renderer)GetComponent(typeof(Renderer));
		if (renderer) {
			if (value && renderer.material.color != activeColor) {
   				renderer.material.color = activeColor;
  			}
  			if (!value && renderer.material.color != passiveColor) {
   				renderer.material.color = passiveColor;
  			}
		}
		
		if (attachedGameObject) {
			attachedTile = attachedGameObject.GetComponent<Tile>();
			attachedGameObjectRenderer = attachedGameObject.GetComponent<Renderer>();
			attachedGameObjectNono = attachedGameObject.GetComponent<NonoBlock>();
		}
		
		
		// Registering with the leader is what lets the leader's uUpdate reach this signal.
		if (synchroSignal != null) synchroSignal.addSynchrosignal(this);
		if (synchrosignals == null) synchrosignals = new List<LogicsSignal>();
	}
	
	public void uUpdate() {
		// This signal copies its own synchro value before its followers are refreshed, so a chain
		// passes the new value on to its end.
		if (synchroSignal) value = synchroSignal.value;
		for (int i = 0; i < synchrosignals.Count; ++i) {
			synchrosignals[i].uUpdate();
		}
		
		if (renderer) {
			if (value && renderer.material.color != activeColor) {
   				renderer.material.color = activeColor;
  			}
  			if (!value && renderer.material.color != passiveColor) {
   				renderer.material.color = passiveColor;
  			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	    // Without an attached object, this disables itself and stops.
	    if (!attachedGameObject){
			    enabled = false;
			    return;
		 }
		// The reset point is applied while the object is still inactive, so it reappears there
		// when SetActive follows below.
		if (resetAttachedGameObjectOnActivation && value && !attachedGameObject.active) {
			if (attachedTile) {
				attachedTile.rotationMidPoint = resetPointForAttachedGameObject;
			}
			attachedGameObject.transform.position = resetPointForAttachedGameObject;
		}
		if (attachedGameObject !=null && attachedGameObject.activeSelf != value) {
			attachedGameObject.SetActive(value);
			if (value) SoundeffectManager.instance.keySound.Play();
			// For a NonoBlock, the renderer follows the signal only while the block is
			// uncollected; a collected one stays hidden.
			if(attachedGameObjectNono!=null){
			    if(!attachedGameObjectNono.isCollected()){
			        attachedGameObjectRenderer.enabled = value;
			    }else{
                    attachedGameObjectRenderer.enabled = false;
			    }
			}
		}
	}
}
