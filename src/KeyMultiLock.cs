using UnityEngine;

/// <summary>
/// A key shared by several locks; unlocking it counts toward every lock in lockings and disables
/// the keys in keysToBlock until it is reactivated.
/// </summary>
public class KeyMultiLock : Key {			//Use this, this allows multiple keys to be used for a locking mechamism 
	//keys get inactive whenever no lock requests the key, the key can then be take as input to
	public Lock[] lockings;							// which includes the key(with all its settings patsking though the script to the and lockings)
	public KeyMultiLock[] keysToBlock;				// and turn off keysToBlockIndividually.

	void Start(){									//3 Entirely different lockings can use the same keys (restoredTerrain and level1upefront Lock, Key locking script)
		// The first lock takes the base class's single locking slot, which the base class code and
		// the vanish check use.
		locking = lockings [0];
		renderer = GetComponent<Renderer> ();
		for (int i = 0; i < lockings.Length; ++i) {
			// Assumes each lock's myKeys already exists, since Key.Start would create it but this
			// Start replaces that one.
			lockings [i].myKeys.Add (this);
		}
	}

	public override void unlock ()
	{
		active = false;
		for (int i = 0; i < lockings.Length; ++i) {
			lockings [i].ActivateKey (this);
		}

		if (!active && vanishOnUnlock ) {
			if (renderer != null) {
				renderer.enabled = false;
			}
		}			

		checkSaveActivation ();

		if (keysToBlock != null) {
			for (int i = 0; i < keysToBlock.Length; ++i) {
				keysToBlock [i].enabled = false;
			}
		}
	}



	public override void reset() {
		activate ();

	}

	/// <summary>
	/// Overrides Key.activate, so a call through a Key reference also withdraws the key from every
	/// lock in lockings.
	/// </summary>
	public override void activate() {
		active = true;

		if (renderer != null) {
			renderer.enabled = true;
		}

		for (int i = 0; i < lockings.Length; ++i) {
			lockings [i].DeactivateKey (this);
		}
		timer = 0;
		if (keysToBlock != null) {
			for (int i = 0; i < keysToBlock.Length; ++i) {
				keysToBlock [i].enabled = true;
			}
		}
	}
	
	
	
	void Update () {
		if (!initialised && GameManager.instance.getSwitchFromSave (GameManager.instance.levelIndex, index)) {
			init ();
		}		


		// Here the saved state is replayed before the pause check, and the sounds are not muted.
		if (active && collectInfoFromSave) {		//Load active key from save data, if key is inactive, do nothing
			unlock ();
			if (vanishOnUnlock && renderer != null) {
				renderer.enabled = false;	
			}
			collectInfoFromSave = false;
		}


		if (GameManager.instance.pauseMenuSwitch) {		//paused, do nothing
			return;
		}	


		if (vanishOnUnlock && lockings[0].activated) {//	needed to solve killdooower lv6 bug 	
			if (renderer != null) {
				renderer.enabled = false;				
			}
			active = false; 
			return;		//this return was needed to get the volrighta2 working correctly
		}	


		if (active && keysToBlock != null) {		//necessary if something like on off plate gets's activated
			for (int i = 0; i < keysToBlock.Length; ++i) {
				keysToBlock [i].enabled = true;
			}
		}

		if (!active && timed) {
			if (timer < timerLimit) {
				timer++;
			} else {
				activate ();
			}
		}

		if (!active) {
			return;
		}	

		if (activationMethod == KeyActivationMethod.touch && GetComponent<CollisionObject>().collisionDetection (CollisionProvider.instance.GetComponent<CollisionObject>())) {	//complied to c#4.0
			unlock ();
		}
		if (activationMethod == KeyActivationMethod.stomp && UserPlayer.instance.stomping 		//complied to c#4.0
			&& GetComponent<CollisionObject>().collisionDetection (CollisionProvider.instance.GetComponent<CollisionObject>())) { //complied to c#4.0
			unlock ();
		} 



		if (!active && vanishOnUnlock) {
			if (renderer != null) {
				renderer.enabled = false;
			}				
		}

		checkSaveActivation ();
	}

}
