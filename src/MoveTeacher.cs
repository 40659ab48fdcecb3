/*
 * Teaches one move when the player stands near and presses the interaction button. If the move is
 * new, it shows the learning text, sets the moveset flag and saves; if already learnt, it shows
 * the other text. The exclamation mark shows from afar while the move is unlearnt, and the y
 * marker replaces it once the player is in talking range.
 */
using UnityEngine;

public class MoveTeacher : MonoBehaviour {

	
	public ToughtMove move;
	public Texture2D[] learningtext;
	public Texture2D[] alreadylearnttext;
	public GameObject exclamationmark;
	public GameObject ymarker;
	
    private float talkdistance = 3f;
    
    private bool firstUpdate = true;
    
    // Use this for initialization
    void Start () {
        
    }
    
    /// <summary>
    /// Maps the enum to its moveset flag; any value without a case counts as not learnt.
    /// </summary>
    private bool alreadyLearnt() {
    	switch(move) {
	   		case ToughtMove.fly: return UserPlayer.instance.moveset.fly;
	   		case ToughtMove.jumpingpad: return UserPlayer.instance.moveset.jumpingpad;
	   		case ToughtMove.run: return UserPlayer.instance.moveset.run;
	   		case ToughtMove.runOnUnevenSurface: return UserPlayer.instance.moveset.runOnWalls;
	   		case ToughtMove.sidestep: return UserPlayer.instance.moveset.sidestep;
	   		case ToughtMove.grind: return UserPlayer.instance.moveset.grind;
	   		case ToughtMove.stomp: return UserPlayer.instance.moveset.stomp;
	   		case ToughtMove.onoffplatform: return UserPlayer.instance.moveset.switchplatformonoff;
	   		case ToughtMove.walljump: return UserPlayer.instance.moveset.walljump;
	   	}
		return false;
   	}
    
    // Update is called once per frame
    void Update () {
        if (GameManager.instance.pauseMenuSwitch) return;
        if (GameManager.instance.textbox) return;
		// Runs on the first frame that is unpaused and has no text box, so the moveset is read
		// then and not at scene start.
		if (firstUpdate) {
			firstUpdate = false;
	   		if (alreadyLearnt()) {
	   			exclamationmark.SetActive(false);
	   		}
		}
   
	   	Vector3 diff = UserPlayer.instance.transform.position - transform.position;
	   	
        // Talking range is a box: within 3 units on x and z, and within 1 unit (talkdistance / 3)
        // vertically.
        if (diff.x < talkdistance && diff.x > - talkdistance && diff.z < talkdistance && diff.z > - talkdistance && diff.z < talkdistance && diff.z > - talkdistance && 
			diff.y > - talkdistance/3 && diff.y < talkdistance/3)
        {
            if(UserPlayer.instance.interactionButton())
            {
            
					if (alreadyLearnt()) {
						GameManager.instance.displayText(alreadylearnttext);
					} else {
						GameManager.instance.displayText(learningtext);
						switch(move) {
							case ToughtMove.fly: UserPlayer.instance.moveset.fly = true; break;
							case ToughtMove.jumpingpad: UserPlayer.instance.moveset.jumpingpad = true; break;
							case ToughtMove.run: UserPlayer.instance.moveset.run = true; break;
							case ToughtMove.runOnUnevenSurface: UserPlayer.instance.moveset.runOnWalls = true; break;
							case ToughtMove.stomp: UserPlayer.instance.moveset.stomp = true; break;
							case ToughtMove.grind: UserPlayer.instance.moveset.grind = true; break;
							case ToughtMove.onoffplatform: UserPlayer.instance.moveset.switchplatformonoff = true; break;
							case ToughtMove.sidestep: UserPlayer.instance.moveset.sidestep = true; break;
							case ToughtMove.walljump: UserPlayer.instance.moveset.walljump = true; break;
						}
						UserPlayer.instance.moveset.saveMoves();
					}
				ymarker.SetActive(false);
				exclamationmark.SetActive(false);
            

            }
            else
            {
            	if (!alreadyLearnt())
            		ymarker.SetActive(true);
			exclamationmark.SetActive(false);
            }
            
            
        }
        else
        {
        	// A learnt move never gets a marker back, though both markers are still switched off
        	// by the surrounding lines.
        	if (!alreadyLearnt())
				exclamationmark.SetActive(true);
			ymarker.SetActive(false);
            
        }
    
    }
}
