using UnityEngine;

/// <summary>
/// Switches itself off at start, so the faces are removed only when killNow is called from outside.
/// </summary>
public class DelayedCubeSideDeletion : CubesideKillerForNonTiles {
	
	//Script for other scripts to init the destruction

	public static bool startDeletion;

	void Start(){
		startDeletion = false;
		this.enabled = false ;
	}




}
