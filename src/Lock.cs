/*
 * Holds a set of key slots and, once the last slot is filled, runs one configured unlock
 * behaviour. That behaviour can hide or show the object, move it, toggle its tile, check key
 * order, or start another component. Keys report in through ActivateKey and DeactivateKey, which
 * keep filled slots packed at the front, and Update treats the lock as full only when the final
 * slot is non-null. Activation can wait on a cinematic camera, and timed locks count Update frames
 * up to timerLimit before deactivate undoes the behaviour and re-arms the keys. Start must run
 * before any key calls in, because it sizes the slot array.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lock : MonoBehaviour {

	/// <summary>
	/// Slots for the keys currently inserted, sized to requiredKeys in Start; filled slots stay
	/// contiguous from index 0.
	/// </summary>
	public Key[] activeKeys;
	public int requiredKeys;
	public bool timed;
	/// <summary>
	/// Counted in Update frames, not seconds, since timer is incremented once per unpaused Update
	/// while full.
	/// </summary>
	public int timerLimit = 60;
	public bool resetOnGrind;
	public bool resetOnSafepoint = true;
	/// <summary>
	/// When set, deactivate calls activate on every key still in a slot before clearing that slot.
	/// </summary>
	public bool reactivateKey;
	public bool noTimerBar;
	/// <summary>
	/// A one-time lock disables this component on deactivate instead of clearing its slots, so it
	/// never re-arms.
	/// </summary>
	public bool oneTimeLock;
   public bool carriesPlayer;
	public enum UnlockBehaviour {Appear, Vanish, MoveUp, TurnActive, TurnInactive, MoveToResetPosition, OrderedKeys, SequencedKeyManager, activateKeyReseter, turnActiveForTime};
	public UnlockBehaviour unlockBehaviour = UnlockBehaviour.Vanish;

	public Vector3 resetPosition;
	private int timer;

	public bool activated;
	public bool turnOffCollisionOnActivate;
    public CinematicCamera cinematicCamera;
    public bool cinematicCameraOnActivate;
    public bool cinematicCameraOnDeactivate;

   /// <summary>
   /// Shared by every lock: when set, activation skips the cinematic wait.
   /// </summary>
   public static bool ignoreCinematic;
	
	private Tile tile;
	private CollisionObject collisionObject;
	private new Renderer renderer;

	public SequencedKeyManager sequencedKeyManager;

   /// <summary>
   /// Frames added to the tile's activeCounter each time a key arrives in turnActiveForTime mode.
   /// </summary>
   public int activeframes = 0;
	public Key[] keyOrder;
	public Key keyToActivate;
	public GameObject[] visualRepresentationOfKeyOrder;
	/// <summary>
	/// World positions of the order markers captured in Start, one per slot, so a marker can be
	/// moved to the slot its key landed in.
	/// </summary>
	private Vector3[] visualRepresentationOfKeyOrdersPositions;

	private KeyReseter keyReseter;



	private Transform trans;
	
	private bool movingUp;
	private bool movingDown;
	public Vector3 UpPosition = Vector3.zero;
	public Vector3 DownPosition = Vector3.zero;
	public bool relativeUpDownPositions = false;
	public float movingSpeed = 0.3f;

	/// <summary>
	/// Keys that get activate called on every non-one-time deactivate; copied once into keyArray on
	/// the first unpaused Update.
	/// </summary>
	[HideInInspector]
	public List<Key> myKeys;
	private Key[] keyArray;
	private bool initialised = false;


	/// <summary>
	/// Frame countdowns: resetcounter runs reset 20 frames after a wrong key order, and the other
	/// hides the order markers 20 frames after a correct one.
	/// </summary>
	private int resetcounter = 0;
	private int keyrepresentativeresetcounter = 0;
	
	// Use this for initialization
	void Start () {
		trans = transform;
		// In ordered mode the slot count comes from keyOrder, overwriting the inspector value, and
		// visualRepresentationOfKeyOrder needs at least that many entries.
		if (unlockBehaviour == UnlockBehaviour.OrderedKeys) {
			requiredKeys = keyOrder.Length;
			visualRepresentationOfKeyOrdersPositions = new Vector3[requiredKeys];
			for (int i = 0; i < requiredKeys; ++i) {
				visualRepresentationOfKeyOrdersPositions[i] = visualRepresentationOfKeyOrder[i].transform.position;
				visualRepresentationOfKeyOrder[i].SetActive(false);
			}
		}
		activeKeys = new Key[requiredKeys];
		keyReseter = (KeyReseter)GetComponent(typeof(KeyReseter));

		for (int i = 0; i < requiredKeys; ++i) {
			activeKeys[i] = null;
		}
		tile = GetComponent<Tile>();
		collisionObject = GetComponent<CollisionObject>();
      renderer = GetComponent<Renderer>();

		// Relative offsets become world positions once, from the position at Start; moveUp and
		// moveDown then use them as absolute targets.
		if (relativeUpDownPositions) {
			UpPosition += transform.position;
			DownPosition += transform.position;
		}

	}
	
	/// <summary>
	/// Succeeds only if every slot holds exactly the key at the same index of keyOrder.
	/// </summary>
	private bool checkKeyOrder() {
		for (int i = 0; i < requiredKeys; ++i)
			if (keyOrder[i] != activeKeys[i]) { 
				Debug.Log("wrong key order: " + i);
				return false;
			}
		Debug.Log("correct key order");
		return true;
	}
	
	/// <summary>
	/// A key not found in keyOrder gets index 0, so it shows the first marker.
	/// </summary>
	private int getIndexOfKey(Key key) {
		for (int i = 0; i < requiredKeys; ++i) {
			if (keyOrder[i] == key) return i;
		}
		return 0;
	}
	
	/// <summary>
	/// Returns false when every slot is already taken. Then the ordered branch below shows no
	/// marker, and the timed one only adds its time to the full lock.
	/// </summary>
	public bool ActivateKey(Key key) {
		int i = 0;
		// Finds the first empty slot; i equals requiredKeys when every slot is taken.
		for (; i < requiredKeys && activeKeys[i] != null; ++i);
		if (i < requiredKeys)
    		activeKeys[i] = key;
		if (unlockBehaviour == UnlockBehaviour.OrderedKeys && i < requiredKeys) {
			// The key's own marker moves to the captured position of the slot it filled: with
			// keyOrder A, B, C and A inserted second, A's marker shows at marker 1's position.
			int index = getIndexOfKey(activeKeys[i]);
			visualRepresentationOfKeyOrder[index].SetActive(true);
			visualRepresentationOfKeyOrder[index].transform.position = visualRepresentationOfKeyOrdersPositions[i];
		}
		if (unlockBehaviour == UnlockBehaviour.turnActiveForTime && tile) {
			tile.activeCounter += activeframes;
			activated = false;
			// Swapping the new key into the last slot makes the lock read as full in the next
			// Update even with one key, and clearing activated lets the activation branch set
			// tile.active again.
			if (i < requiredKeys) {
				activeKeys[i] = activeKeys[requiredKeys - 1];
				activeKeys[requiredKeys - 1] = key;
			}
		}
		return i < requiredKeys;
   }
   
   public void DeactivateKey(Key key) {
		if (activeKeys == null || activeKeys.Length == 0) return;
		int i = 0;
		// Shifts every slot after the removed key down by one to keep the filled slots packed; if
		// the key is absent, i ends at requiredKeys and only the last slot is cleared.
		for (; i < requiredKeys && activeKeys[i] != key; ++i); //find the key
		for (; i < requiredKeys - 1; ++i) {
			activeKeys[i] = activeKeys[i + 1];
		}
		activeKeys[requiredKeys - 1] = null;
      if (activated) deactivate();
   }
	
	public void reset() {
		// Stops at the first empty slot, relying on slots being packed from the front.
		for (int i = 0; i < activeKeys.Length && activeKeys[i] != null; ++i) {
			activeKeys[i].deactivate();
		}
		if (unlockBehaviour == UnlockBehaviour.OrderedKeys) {
			for (int i = 0; i < requiredKeys; ++i) {
				visualRepresentationOfKeyOrder[i].SetActive(false);
			}
		}
		deactivate();
		if (sequencedKeyManager) {
			sequencedKeyManager.resetSequence();
		}
	}
	
	private void moveUp() {
		Vector3 oldPosition = transform.position;
		// Steps movingSpeed units per frame toward the target and snaps once closer than one step;
		// from 1.0 away at 0.3 that is 0.7, 0.4, 0.1, then the snap.
		if ((UpPosition - transform.position).magnitude < movingSpeed) {
			transform.position = UpPosition;
			movingUp = false;
		} else {
			transform.position += (UpPosition - transform.position ).normalized * movingSpeed;
		}
		// A carried player overlapping the block is pushed by the same displacement the block just
		// made, so it rides along.
		if (carriesPlayer && collisionObject.collisionDetection(CollisionProvider.instance.collisionObject)) {
			UserPlayer.instance.pushByVector(transform.position - oldPosition, false, null);
		}
	}
	
	private void moveDown() {
		Vector3 oldPosition = transform.position;
		if ((DownPosition - transform.position).magnitude < movingSpeed) {
			transform.position = DownPosition;
			movingDown = false;
		} else {
			transform.position += (DownPosition - transform.position).normalized * movingSpeed;
		}
		if (carriesPlayer && collisionObject.collisionDetection(CollisionProvider.instance.collisionObject)) {
			UserPlayer.instance.pushByVector(transform.position - oldPosition, false, null);
		}
	}
	
	/// <summary>
	/// Deferred to the first unpaused Update rather than Start, so myKeys is read as it stands at
	/// that point.
	/// </summary>
	private void init() {
	   initialised = true;
		keyArray = myKeys.ToArray();
	}
	
	/// <summary>
	/// Restarts the countdown and, for a timed lock that shows a bar, resets the bar to the full
	/// limit.
	/// </summary>
	public void resetTimer() {
		timer = 0;
	   if (timed && !noTimerBar) {
	      TimeBar.instance.inform(timerLimit);
	   }
	}
	
	// Update is called once per frame
	void Update () {
	   if (GameManager.instance.pauseMenuSwitch || GameManager.instance.textbox) {
	   	return;
	   }
	   
		if (!initialised) init();
		
		if (resetcounter != 0) {
			if (--resetcounter == 0) {
				reset();
			}
		}
		
		if (keyrepresentativeresetcounter != 0) {
			if (--keyrepresentativeresetcounter == 0) {
				for (int i = 0; i < requiredKeys; ++i) {
					visualRepresentationOfKeyOrder[i].SetActive(false);
				}
			}
		}
		
		// Movement runs before the fullness check, so the block keeps gliding after the lock
		// empties.
		if (movingUp) moveUp();
		if (movingDown) moveDown();
		
		// Full means the last slot is filled; until then an Appear lock keeps its renderer hidden
		// and nothing below runs, including the timer.
		if (activeKeys[requiredKeys - 1] == null) {
		   
     	   if (unlockBehaviour == UnlockBehaviour.Appear && renderer.enabled) {
     		    renderer.enabled = false;
     		}
		   
		   return;
		}
		
		
           
         if (!activated) {
            // The first frame starts the cinematic and returns; later frames return until the
            // camera reports it is in position, and only then does activation proceed.
            if (cinematicCameraOnActivate && !ignoreCinematic) {
               if (!cinematicCamera.enabled) {
                  if (unlockBehaviour != UnlockBehaviour.turnActiveForTime && activeKeys[0].timed) TimeBar.instance.uninform();
                  cinematicCamera.startCinematic();
                  return;
               } else if (!cinematicCamera.inPositionFlag) {
                  return;
               }
            }
         	activated = true;
         	timer = 0;
         	// Closes the bar of a timed key once the lock opens, then opens this lock's own bar in
         	// its place.
         	if (unlockBehaviour != UnlockBehaviour.turnActiveForTime && activeKeys[0].timed) TimeBar.instance.uninform();
        	    if (timed && !noTimerBar) {
	        	      TimeBar.instance.inform(timerLimit);
	        	  }
         	 if (turnOffCollisionOnActivate) {
         	 	collisionObject.enabled = false;
         	 }
         	 
	   				switch (unlockBehaviour) {
	      	      case UnlockBehaviour.Vanish:
			   			collisionObject.isActive = false;
			   			renderer.enabled = false;
			   			if (tile != null)
			   				tile.enabled = false;
	      	         break;
	      	      case UnlockBehaviour.Appear:
			   			collisionObject.isActive = true;
			   			renderer.enabled = true;
			   			if (tile != null)
			   				tile.enabled = true;
	      	         break;
	      	      case UnlockBehaviour.MoveUp:
	      	         movingUp = true;
	      	         movingDown = false;
	      	         break;
	      	      case UnlockBehaviour.TurnActive:
			   			tile.active = true;
	      	         break;
                case UnlockBehaviour.turnActiveForTime:
                    tile.active = true;
	      	         break;
	      	      case UnlockBehaviour.TurnInactive:
			   			tile.active = false;
	      	         break;
	      	      case UnlockBehaviour.MoveToResetPosition:
	      	      		if (tile) {
			   				// Keeps the object's offset from its tile's rotation centre while
			   				// moving that centre to resetPosition.
			   				transform.position = (transform.position - tile.rotationMidPoint) + resetPosition;
			   				tile.rotationMidPoint = resetPosition;
			   			}
			   			else {
			   				transform.position = resetPosition;
			   			}
			   			// The timer starts at the limit and timed is forced on, so later in this
			   			// same Update the timer exceeds the limit and deactivate runs, unless a
			   			// deactivation cinematic holds it.
			   			timer = timerLimit;
			   			timed = true;
	      	         break;
	      	      // Either outcome waits 20 frames: a correct order unlocks keyToActivate and
	      	      // later hides the markers, while a wrong one later runs reset and frees the
	      	      // keys.
	      	      case UnlockBehaviour.OrderedKeys:
	      	      		if (checkKeyOrder()) {
	      	      			keyToActivate.unlock();
	      	      			keyrepresentativeresetcounter = 20;
	      	      		}
	      	      		else {
	      	      			resetcounter = 20;
	      	      		}
	      	         break;
	      	      case UnlockBehaviour.SequencedKeyManager:
	      	      	sequencedKeyManager.startSequence();
	      	      	break;
                case UnlockBehaviour.activateKeyReseter:
                    keyReseter.inform();
                    break;
	         }
         } 
		if (timed) {
			++timer;
      		// Reaching a safepoint or grinding cancels the lock: the tile and slots are reset and
      		// the timer is pushed to the limit, so the expiry branch below also runs this frame.
      		if ((UserPlayer.instance.tosafepointtimer > 0 && resetOnSafepoint) || (UserPlayer.instance.grinding && resetOnGrind)) {
      			if (tile) {
      				tile.reset();
      			}
				timer = timerLimit;
				reset();
				TimeBar.instance.uninform();
			}
			// Expiry can also wait on a cinematic, returning each frame until the camera is in
			// position.
			if (timer >= timerLimit) {
            if (cinematicCameraOnDeactivate) {
               if (!cinematicCamera.enabled) {
                  cinematicCamera.startCinematic();
                  return;
               } else if (!cinematicCamera.inPositionFlag) {
                  return;
               }
            }
				deactivate();
			}
		}
	}
	
	/// <summary>
	/// Undoes the unlock behaviour; behaviours without a case here (ordered, sequenced, reset
	/// position, timed activity) only get the slot and timer handling.
	/// </summary>
	private void deactivate() {
		// Re-arms the lock by emptying the slots, optionally reactivating their keys, and
		// reactivating every key copied from myKeys.
		if (!oneTimeLock) {
			timer = 0;
	        activated = false;
	        for (int i = 0; i < requiredKeys; ++i) {
		      	if (reactivateKey && activeKeys[i]) {
		      		activeKeys[i].activate();
		  		}
		  		activeKeys[i] = null;
		    }
			if (keyArray != null)
				for (int i = 0; i < keyArray.Length; ++i) {
					if (keyArray[i] != null) {
						keyArray[i].activate();
					}
				}
		} else {
			// A one-time lock keeps its slots and stops updating, but the switch below still
			// reverses its visuals.
			enabled = false;
		}
	        switch (unlockBehaviour) {
		         case UnlockBehaviour.Vanish:
		         	collisionObject.isActive = true;
		         	renderer.enabled = true;
		         break;
		         case UnlockBehaviour.Appear:
		         	collisionObject.isActive = false;
		         	renderer.enabled = false;
		         break;
		         case UnlockBehaviour.MoveUp:
		         	movingUp = false;
		         	movingDown = true;
		         break;
		         case UnlockBehaviour.TurnActive:
		         	tile.active = false;
		         break;
		         case UnlockBehaviour.TurnInactive:
		         	tile.active = true;
		         break;
     	         case UnlockBehaviour.activateKeyReseter:
     	         	keyReseter.enabled = false;
		         	renderer.enabled = false;
		         break;
             }
	}
}
