using UnityEngine;

//moves the player from its current place to a specific one when it gets into 
//contact with the teleporter.
public class Teleporter : MonoBehaviour {

    //where to where
    public Vector3 GoalPosition;
    //do the horizontal camera reset;
    public Reseter teleportReseter;
    //the angle that the camera should be rotated horizontally
    public float cameradegree;
    /// <summary>
    /// Has no effect in this file.
    /// </summary>
    public bool keepGoalPositionWhenCloned;

    //determines autoplayer commands
    public string[] autoControl = new string[] { "0;0;0;0;0;0;0;0", "20;end" };


    public Vector3 playerrotation;
    public bool changePlayerRotation;
    private Quaternion playerrotationQ, playerotation;

    //initialize rotation
    private void Start()
    { 
        // Euler angles are converted once, in Start, so later changes to playerrotation are
        // ignored.
        playerrotationQ = Quaternion.Euler(playerrotation);
    }


    // Update is called once per frame
    void Update()
    {
        // No teleport while the pause menu is open.
        if(GameManager.instance.pauseMenuSwitch)
        {
            return;
        }

        if (
            GetComponent<CollisionObject>().
                collisionDetection(CollisionProvider.instance.GetComponent<CollisionObject>())
            )
        {
            //do the reset
            if(teleportReseter)
            {
                teleportReseter.notify();
            }

            //move player and camera
            UserPlayer.instance.transform.position = GoalPosition;
            // The camera and player are notified after the move so they can jump instead of
            // following smoothly.
            CameraScript.instance.TeleportJump(cameradegree);
            UserPlayer.instance.cameraJump();
            UserPlayer.instance.calmdown();

            if(changePlayerRotation)
            {
                UserPlayer.instance.transform.rotation = playerrotationQ;
                // Also sets the stored viewing direction, so the player does not turn back to its
                // old heading.
                UserPlayer.instance.lastViewingdirection = playerrotationQ;
            }

            //activate auto control, if wanted
            if (autoControl.Length > 0)
            {
                // Default script is a zero command then "20;end"; an empty array skips auto
                // control.
                UserPlayer.instance.initMovementScript(autoControl);
            }
        }
    }
}
