/*
 * Plays a scripted camera shot. startCinematic stores the camera pose, disables CameraScript and
 * the player, and enables this component. Update then steps a frame counter: it moves to the goal
 * pose over transitionframes, holds it for timespan, and moves back over returntransitionframes.
 * endCinematic then restores the stored pose and control. A nonzero delay defers the start through
 * repeated startCinematic calls from Update.
 */
using UnityEngine;

public class CinematicCamera : MonoBehaviour {

    private Camera cam;
    private CameraScript cameraScript;

    private bool performing = false;
    private int counter;
    public int transitionframes;
    public int timespan;
    public int returntransitionframes;
    public Vector3 goalPosition;
    public Vector3 goalRotationEuler;
    [HideInInspector]
    public bool remainInPosition = false;

    private Quaternion goalRotation;
    private Vector3 oldCameraPosition;
    private Quaternion oldCameraRotation;

    //true when initial translation done:
    public bool inPositionFlag = false;
    public bool useBlackscreen;

    //Delay in frames:
    public short delay = 0;
    private short delaycounter = 0;

    public bool autoAdjustToGameManagerPos;

    public void startCinematic()
    {

        if (GameManager.instance.blackscreen)
        {
            GameManager.instance.blackscreen.SetActive(false);
        }

        // The first call loads the delay and each later call counts it down; the shot starts on
        // the call that finds 1. With delay 3, it starts on the third call.
        if (delaycounter == 0)
        {
            delaycounter = delay;
        }

        if (delay == 0 || delaycounter == 1)
        {
            delaycounter = 0;

            if (cam == null)
            {
                cam = CameraScript.instance.GetComponent<Camera>();
            }
            oldCameraPosition = cam.transform.position;
            oldCameraRotation = cam.transform.rotation;
            cameraScript.enabled = false;
            counter = 0;
            performing = true;
            inPositionFlag = false;
            UserPlayer.instance.enabled = false;
            enabled = true;
        } else
        {
            delaycounter--;
        }

        
    }

    public void endCinematic()
    {
        cam.transform.position = oldCameraPosition;
        cam.transform.rotation = oldCameraRotation;
        counter = 0;
        performing = false;
        cameraScript.enabled = true;
        UserPlayer.instance.enabled = true;
        enabled = false;
        inPositionFlag = false;

        if (useBlackscreen)
        {
            if (GameManager.instance.blackscreen != null) {
                GameManager.instance.blackscreen.SetActive(true);
            }
        }
    }
    
    // Use this for initialization
    void Start () {
        cam = Camera.main;
        goalRotation = Quaternion.Euler(goalRotationEuler);
    }

    void moveCamera(bool forwardMovement)
    {
        Vector3 oldpos = oldCameraPosition;
        Vector3 goalpos = goalPosition;
        Quaternion oldrot = oldCameraRotation;
        Quaternion goalrot = goalRotation;

        // Fraction of the way in: counter 5 of 10 transition frames gives 0.5.
        float lerp = (float)counter / (float)transitionframes;

        if (!forwardMovement)
        {
            oldpos = goalPosition;
            goalpos = oldCameraPosition;
            oldrot = goalRotation;
            goalrot = oldCameraRotation;

            // Counts from the end of the hold: with 10, 20 and 10 frames, counter 35 gives 0.5
            // back toward the stored pose.
            lerp = (float)(counter - transitionframes - timespan) / (float)returntransitionframes;
        }

        cam.transform.position = oldpos * (1.0f - lerp) + goalpos * lerp;
        cam.transform.rotation = Quaternion.Lerp(oldrot, goalrot, lerp);
    }

    // Update is called once per frame
    void Update () {
        // On the first frame that finds CameraScript, the component switches itself off until
        // startCinematic. When set, it also offsets the goal by the GameManager position, then
        // skips animating.
        if (cameraScript == null) {
            cameraScript = CameraScript.instance;
            if (cameraScript != null)
            {
                enabled = false;
            }
            if (autoAdjustToGameManagerPos)
            {
                goalPosition += GameManager.instance.transform.position;
            }
            return;
        }
        if (delaycounter > 0)
        {
            startCinematic();
        }
        else if ((++counter) < transitionframes)
        {
            moveCamera(true);
        }
        else if (counter < (timespan + transitionframes))
        {

            if (remainInPosition)
            {
                // Undoing the increment freezes the shot in its hold phase for as long as
                // remainInPosition stays true.
                counter--;
            }

            inPositionFlag = true;
            cam.transform.position = goalPosition;
            cam.transform.rotation = goalRotation;
        }
        else if (counter < (timespan + transitionframes + returntransitionframes))
        {
            moveCamera(false);
        }
        else
        {
            endCinematic();
        }

        if (!enabled)
        {
            // Once the shot has ended, a stomp whose effect already played is cleared.
            if (UserPlayer.instance.hasPlayedStompEffect)
            {
                UserPlayer.instance.stomping = false;
            }
        }

    }
}
