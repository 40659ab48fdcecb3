using UnityEngine;

/// <summary>
/// A switch that unlocks its Lock when touched, stomped, synchronised, driven by on/off plates or
/// by any input; active means not yet unlocked, and unlocking sets active to false.
/// </summary>
public class Key : MonoBehaviour {

	/*
	   Sufficient SETTINGS

	   downKey:          no requiredFloppies, 
					vanishOnUnlock manually in Editor

	   stampKey:         mostly fix settings
					heightlock, minheight, maxheight 
					vanishOnUnlock = false during gameplay
	   stampKey_DoorHolder	
								-> Requires a SwingDoor but settings not fixed, settings are as follows
		- canOpen or rather locking.activate, settings
		- locking.requireKeyCollectionNeeded				= true
		- locking.cinematicCameraOnActivate					= true
		- locking.reactivateNotAvailableAnymore 			=  false
		- locking.storeInSaveFileAndCheckForAtStart = true				
		
	   stampKey_ButtonHolder, requiredFloppies 
				
	 */

	/*
		As much as possible doors should be handled via these keys and locking scripts
		rather than using individual scripts


		timer: level 4 and level 7
		resetOnSafepoint: should be true un general, otherwise the time limit is too hard, especially on xbox
		resetTimerOnTouch: level 4 and level 7
	 */
	public bool timed;
	public bool resetTimerOnSafepointLV2OverworldSpecial;
	public int timer;
	public bool resetOnSafepoint = true;
	public bool resetTimerOnTouch;
	public bool noTimerBar;
	public int timerLimit = 60;
	public Lock locking;									//If this key is locked up in a locking script rather than it standing all by itself
	public bool vanishOnUnlock = true;						//If set to false it is assumed that any gameobjects
	public bool vanishOnIndividualUnlock;					//that are connected to this key are strictly used for interactive visual cues
	public bool active = true;
	public bool keySound = true;
	public KeyActivationMethod activationMethod;
	public OnOffPlate[] onOffPlates; 
	public int index;
	public int requiredFloppies;
	public Texture2D[] firstTouchText;
	public Texture2D[] notEnoughFloppiesText; 
	public Texture2D[] enoughFloppiesText;
	public Vector3 u64Position;
	public Vector3 u64orientation;
	public bool u64PositionRelative;
	public bool heightLock;
	public float minheight;
	public float maxheight;
	public int keySequenceFrame;
	public bool jinjoSound;
	[HideInInspector] public GameObject shadow;
	public Key synchroKey;
	public bool specialPyramidAbortKey;
	public bool killLock;
	public bool deactivateOnForeignUnlock;
	CollisionObject collisionObject;
	protected Renderer renderer;
	public bool collectInfoFromSave;
	protected bool initialised;

	bool floppiesflag;
	bool notEnoughTextAlreadyShown;
	bool firstTouch;
	bool touching;


	bool saveflag;

	/// <summary>
	/// Unlike activate, this turns the shadow back on, because activate hides it and the shadow is
	/// re-enabled here afterwards.
	/// </summary>
	public virtual void reset() {
		activate ();
		if (renderer != null) {
			renderer.enabled = true;
		}
		if (shadow) {
			shadow.SetActive (true);			
		}
	}

	public virtual void activate() {
		active = true;

		if (renderer != null) {
			renderer.enabled = true;
		}
		if (shadow) {
			shadow.SetActive (false);			
		}
		// Withdraws this key from the lock, so the lock's count of unlocked keys drops again.
		locking.DeactivateKey (this);
		timer = 0;
	}




	public void deactivate() {
		active = false;


		if (vanishOnUnlock ) {
			if (renderer != null) {
				renderer.enabled = false;
			}
			if (shadow) {
				shadow.SetActive (false);			
			}
		}	

		timer = 0;
	}




	// Use this for initialization
	void Start () {
		if (u64PositionRelative) {
			u64Position += transform.position;
		}
		collisionObject = GetComponent<CollisionObject>();
		if(activationMethod != KeyActivationMethod.onoffplates){
			renderer = GetComponent<Renderer> ();
		}
		if(locking.myKeys == null){
			locking.myKeys = new System.Collections.Generic.List<Key>();
		}
		locking.myKeys.Add (this);
		if (index == 0) {
			// Index 0 keys are marked initialised so Update never reads them from the save; only
			// nonzero indices are remembered.
			initialised = true; 		//we do not want these keys reading info from save because they are reset on every safepoint
		}
		// Indices 1 to 5 play the jinjo sound in place of the normal key sound.
		jinjoSound = index > 0 && index < 6;
		if (jinjoSound) {
			keySound = false;
		}
		// Keys stored in the save must stay unlocked across safepoints, so they and their lock opt
		// out of safepoint resets.
		if(index != 0){											//if not standard keys it can happen that safepoints are not set, indices are only != 0 when they always want to be
			resetOnSafepoint = false;							//active during a safepoint 
			locking.resetOnSafepoint = false;					
			Debug.Log("Index: " + index);
		}
	}

	protected void init() {
		initialised = true;
		collectInfoFromSave = true;
	}




	/// <summary>
	/// Marks the key used, tells the lock, hides the visuals, starts the timer bar if timed,
	/// optionally disables the whole lock, then records the switch in the save.
	/// </summary>
	public virtual void unlock() {
		if (jinjoSound && SoundeffectManager.instance) {
			SoundeffectManager.instance.jinjoSound.Play ();
		}
		if (keySound && SoundeffectManager.instance) {
			SoundeffectManager.instance.keySound.Play ();
		}
		active = false;



		locking.ActivateKey (this);

		// Operator precedence makes this (!active && vanishOnUnlock) || vanishOnIndividualUnlock;
		// active is already false here, so either flag hides the key.
		if (!active && (vanishOnUnlock ) || vanishOnIndividualUnlock) {
			if (renderer != null) {
				renderer.enabled = false;
			}
			if (shadow) {
				shadow.SetActive (false);			
			}
		}	

		if (timed && !noTimerBar) {
			TimeBar.instance.inform (timerLimit);
		}
		if (killLock) {
			locking.enabled = false;
			Tile myTile = locking.GetComponent<Tile> ();
			if (myTile) {
				myTile.enabled = false;
			}
			CollisionObject myCollisionObject = locking.GetComponent<CollisionObject> ();
			locking.enabled = false;
			locking.gameObject.SetActive (false);
			myCollisionObject.isActive = false;
			myCollisionObject.enabled = false;
			if (TimeBar.instance) {		//sometimes false in space level 4 when on/off plates are deactivated
				TimeBar.instance.uninform ();
			}
		}
		// Runs last so the collectInfoFromSave check sees the state after this unlock.
		checkSaveActivation ();
	}


	void Update () {

		// Polled every frame until the save reports this switch as set; init then makes the next
		// frames replay the unlock silently.
		if (!initialised && GameManager.instance.getSwitchFromSave (GameManager.instance.levelIndex, index)) {
			init ();
		}		

		if (GameManager.instance.pauseMenuSwitch) {		//paused, do nothing
			return;
		}	

		// A synchro key mirrors synchroKey: it unlocks once that key is unlocked, then stops
		// updating.
		if (activationMethod == KeyActivationMethod.synchro) {
			if (!synchroKey.active) {
				unlock ();
				enabled = false;
			}
			return;
		}	

		if (deactivateOnForeignUnlock && locking.activated) {
			deactivate ();
		}

		// Replays a saved unlock with both sounds muted so loading a level makes no noise.
		if (active && collectInfoFromSave) {		//Load active key from save data, if key is inactive, do nothing
			jinjoSound = false;
			keySound = false;
			unlock ();
			if (vanishOnUnlock && renderer != null) {
				renderer.enabled = false;	
				if (shadow) {
					shadow.SetActive (false);			
				}
			}
			collectInfoFromSave = false;
		}

		if (active && activationMethod == KeyActivationMethod.anyinput && GamePadScript.instance.anyInput()) {
			enabled = false;
			unlock ();
			return;
		}	

		// Once the lock is open, a vanishing key just stays hidden and inactive and skips all
		// later handling.
		if (vanishOnUnlock && locking.activated) {//	needed to solve killdooower lv6 bug 	
			// In this special case a safepoint return closes the lock again and fully restores the
			// key.
			if (resetTimerOnSafepointLV2OverworldSpecial && UserPlayer.instance.tosafepointtimer > 0) {
				locking.reset (); 
				timer = timerLimit;
				TimeBar.instance.uninform ();
				reset ();
				active = true;
				return;
			}
			if (renderer != null) {
				if (renderer.enabled) {
					renderer.enabled = false;
					if (shadow) {
						shadow.SetActive (false);			
					}				
				}
			}
			active = false; 
			return;		//this return was needed to get the volrighta2 working correctly
		}	

		// Timed keys count frames after unlocking; at timerLimit the key reactivates, e.g. the
		// default 60 frames is one second at 60 fps.
		if (!active && timed) {
			if (timer < timerLimit) {
				timer++;
				if (UserPlayer.instance.tosafepointtimer > 0 && resetOnSafepoint) {
					// Jumping the timer to the limit and resetting also removes the timer bar when
					// the player returns to a safepoint.
					timer = timerLimit;
					TimeBar.instance.uninform ();
					reset ();
				}
			} else {
				activate ();
			}
			if (resetTimerOnTouch) {
				if (collisionObject.collisionDetection (CollisionProvider.instance.collisionObject)) {
					timer = 0;
					TimeBar.instance.inform (timerLimit);							
				}
			}
		}


		if (!active && locking.timed && resetTimerOnTouch) {
			if (collisionObject.collisionDetection (CollisionProvider.instance.collisionObject)) {
				locking.resetTimer ();
			}
		}

		//Special case for on/off plates which don't have their own Keys assigned



		if (activationMethod == KeyActivationMethod.onoffplates) {
			// True only if every plate is on; an empty plate array counts as all on.
			bool switchall = true;
			for (int i = 0; i < onOffPlates.Length; i++) {
				if (!onOffPlates [i].on) {
					switchall = false;
				}
			}
			// Acts only on a change: all plates on while active unlocks, any plate off while
			// inactive relocks.
			if (active == switchall) {
				if (active) {
					deactivate ();
					locking.ActivateKey (this);
					if(SoundeffectManager.instance){
						SoundeffectManager.instance.keySound.Play (); //level 7 onoffplatey key
					}

					if (vanishOnUnlock) {
						for (int i = 0; i < onOffPlates.Length; i++) {
							onOffPlates [i].informNoDangerAnymore (false);	//xbox safety
							onOffPlates [i].enabled = false;
						}
						enabled = false;

					}
				} else {
					activate ();
				}

			}
		}



		// Everything below only applies to keys that can still be unlocked.
		if (!active) {
			return;
		}	


		if (activationMethod == KeyActivationMethod.touch) {
			if (collisionObject.collisionDetection (CollisionProvider.instance.collisionObject)) {
				// The first touch with a first-touch text only shows the text; the unlock needs a
				// later frame.
				if (!firstTouch && firstTouchText != null && firstTouchText.Length > 0) {
					firstTouch = true;
					if (U64.instance != null) {
						U64.instance.callU64 (u64Position, u64orientation);
					}
					GameManager.instance.displayText (firstTouchText);
					touching = true;
				}
				if (requiredFloppies > 0 && GameManager.instance.totalFloppy < requiredFloppies) {
					Billboard.instance.inform (true, requiredFloppies);
					// touching is set by the first-touch text, so the not-enough text waits until
					// the player steps off and touches again, and shows only once.
					if (!touching && !notEnoughTextAlreadyShown && notEnoughFloppiesText != null && notEnoughFloppiesText.Length > 0) {
						if (U64.instance != null) {
							U64.instance.callU64 (u64Position, u64orientation);
						}
						GameManager.instance.displayText (notEnoughFloppiesText);
						touching = true;
						notEnoughTextAlreadyShown = true;
					}

				} else if (requiredFloppies > 0 && !floppiesflag && enoughFloppiesText != null && enoughFloppiesText.Length > 0) {
					floppiesflag = true;
					if (U64.instance != null) {
						U64.instance.callU64 (u64Position, u64orientation);
					}
					GameManager.instance.displayText (enoughFloppiesText);
				} else {
					unlock ();
				}
			} else {
				touching = false;
			}
		}

		if (activationMethod == KeyActivationMethod.stomp && 
			UserPlayer.instance.stomping && collisionObject.collisionDetection (CollisionProvider.instance.collisionObject)) {
			//Special case for IceLevel3 lock, which needs to be activeated at a specific height
			//No state transition just plain and dirty comparison, works because I don't have to handle all that many cases
			if (heightLock) {
				// The key's own height, not the player's, must lie strictly between minheight and
				// maxheight.
				if ((transform.position.y > minheight) && (transform.position.y < maxheight)) {
					unlock ();
					if (locking.cinematicCameraOnActivate) {
						UserPlayer.instance.playStompSoundEffect ();
					}
				}
			} else {
				unlock ();
				if (locking.cinematicCameraOnActivate) {
					UserPlayer.instance.playStompSoundEffect ();
				}
			}
		}

		if (activationMethod == KeyActivationMethod.onetimetouchsensors) {
			// Unlocks when the shared one-time touch sensor counter reaches zero.
			if (OneTimeTouchSensor.counter == 0) {
				unlock ();
			} 
		}

	}

	/// <summary>
	/// Writes the switch to the save at most once and never for index 0 or while a saved state is
	/// still being replayed.
	/// </summary>
	protected void checkSaveActivation(){
		if (!active && !collectInfoFromSave && !saveflag) {
			if (index != 0) {
				saveflag = true;
				GameManager.instance.setSwitchInSave (GameManager.instance.levelIndex, index, true);
			}
		}
	}

}
