/*
 * Drives the third-person camera. It orbits the player's camera base at angle alpha and a set
 * distance, aiming at the player's viewpoint; in escape mode it instead follows the player along z
 * at a fixed offset. Update eases alpha toward alphagoal and re-centers behind the player when
 * focus is lost, the "lt" trigger is held, or the player flies, rushes or grinds; otherwise it
 * turns and zooms from the right stick, read through left, right, up and down. ResetPosition picks
 * the goal angle and ResetPosition2 applies it, with cameraPositionOffset and grindingCounter
 * blending between the grind view and the orbit. Start publishes the static instance and loads the
 * saved inversion flags.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {

	// distance, minimal distance, speed, deadzone for right stick
	private float deadzone = 0.05f;
	/// <summary>
	/// With extraCameraRange set, Start widens this range to 1..15.
	/// </summary>
	private float maxdistance = 14f;
	private float mindistance = 1.5f;
	private float movestep = 0.5f;
	private float tiltAngle = 0.1f;
    public bool xInverted = false;
    public bool yInverted = false;
    public bool xconfigblock = false;
    public bool yconfigblock = false;
    public bool firstUpdate = true;
    public bool escapeCam;
    /// <summary>
    /// Z gap between camera and player kept by the escape cam; zero means not yet measured.
    /// </summary>
    private float escapeCamDistance;
    public float escapeCamMaxZ;
    public bool escapeCamStatic = true;
    public Transform trans;
    public bool doubleDistance;
    public bool extraCameraRange;
    /// <summary>
    /// Distance multiplier eased between 1 and 2 by doubleDistance at 0.05 per frame, so a full
    /// change takes 20 frames.
    /// </summary>
    private float extradistance = 1f;
    public CollisionObject collisionObject;
    public float alphagoal;          //the camera should go to the position with the angle alpha around the y-axis of the character
    public static bool initiateRotationFromFront;
    private float oldHeight;
    public float distance = 3f;		//distance from the camera to the characters coordinate system
    /// <summary>
    /// Rises by one per ResetPosition2 call while grinding, up to 7, and falls by one per
    /// cameraPositionOffset call afterwards; grindingCounter/7 sets the grind blend and grind
    /// distance.
    /// </summary>
    public int grindingCounter = 0;
    private float maxGrindingCounter = 7f;

    private Vector3 positionGoal;
    private Vector3 oldPosition;

    private Vector3 lastUserPosition;
    public static CameraScript instance;
    private Quaternion savedRotation;
    /// <summary>
    /// savedRotation is the blended rotation last applied during a grind; goalRotation is the
    /// target it eases toward.
    /// </summary>
    private Quaternion goalRotation;
    private bool focused;
    public float alpha;              //rotation of the camera around the player as seen from above. Between -pi and +pi 
    private float oldCamHeight;
    /// <summary>
    /// Forces one extra ResetPosition2 in Update; set while alpha is still easing toward alphagoal.
    /// </summary>
    public bool resetflag;

    /// <summary>
    /// Indexes into GameManager's saved config flags, shared with CameraConfigurator.
    /// </summary>
    public const int FLAG_FIRST_CAMERA_CONFIGURATION = 0;
    public const int FLAG_X_INVERT = 1;
    public const int FLAG_Y_INVERT = 2;

    /// <summary>
    /// Returns turning strength 0..1: 0 while X is blocked, and the opposite stick direction is
    /// read when inverted. Below 0.05 gives 0 and above 0.95 snaps to 1, e.g. 0.5 stays 0.5 and
    /// 0.97 becomes 1; right, up and down follow the same rules.
    /// </summary>
    private float left() {
        if (xconfigblock)
            return 0f;
        float x = !xInverted ? GamePadScript.instance.cleft() : GamePadScript.instance.cright();
        // Under auto movement the stick is ignored. Only the size of a negative autoCX is passed on.
        if (UserPlayer.instance.autoMovement)
            return UserPlayer.instance.autoCX < 0f ? -UserPlayer.instance.autoCX : 0f;
        else if (x < deadzone)
            return 0f;
        else if (x > 1f - deadzone)
            return 1f;
        else return x;
    }

    private float right() {
        if (xconfigblock)
            return 0f;
        float x = !xInverted ? GamePadScript.instance.cright() : GamePadScript.instance.cleft();
        if (UserPlayer.instance.autoMovement)
            return UserPlayer.instance.autoCX > 0f ? UserPlayer.instance.autoCX : 0f;
        else if (x < deadzone)
            return 0f;
        else if (x > 1f - deadzone)
            return 1f;
        else return x;
    }

    /// <summary>
    /// Uses yconfigblock and yInverted; under auto movement, a positive autoCY feeds up and a
    /// negative one feeds down.
    /// </summary>
    private float up() {
        if (yconfigblock)
            return 0f;
        float x = !yInverted ? GamePadScript.instance.cup() : GamePadScript.instance.cdown();
        if (UserPlayer.instance.autoMovement)
            return UserPlayer.instance.autoCY > 0f ? UserPlayer.instance.autoCY : 0f;
        else if (x < deadzone)
            return 0f;
        else if (x > 1f - deadzone)
            return 1f;
        else return x;
    }

    private float down() {
        if (yconfigblock)
            return 0f;
        float x = !yInverted ? GamePadScript.instance.cdown() : GamePadScript.instance.cup();
        if (UserPlayer.instance.autoMovement)
            return UserPlayer.instance.autoCY < 0f ? -UserPlayer.instance.autoCY : 0f;
        else if (x < deadzone)
            return 0f;
        else if (x > 1f - deadzone)
            return 1f;
        else return x;
    }

    private bool camerafocuspressed()
    {
        return Input.GetAxis("lt") > 0.3f;
    }

    private bool cstickpressed() {
        // A blocked axis contributes nothing, so during configuration only the unblocked axis can
        // count as pressed.
        return down() > 0f || up() > 0f || right() > 0f || left() > 0f;
    }

    private void Awake() {
        trans = transform;
    }

    // Use this for initialization
    void Start () {
        trans = transform;
        // Other scripts reach the camera through this static instance, which is set only here in
        // Start.
        instance = this;
        if (extraCameraRange) {
            maxdistance = 15f;
            mindistance = 1f;
        }
        // Without a GameManager, both inversion flags keep their field values.
        if (GameManager.instance) {
            xInverted = GameManager.instance.getConfigFlagFromSave(FLAG_X_INVERT);
            yInverted = GameManager.instance.getConfigFlagFromSave(FLAG_Y_INVERT);
        }
        if (escapeCam && UserPlayer.instance != null) {
            // The z gap is measured once; the LookAt is then overridden by the fixed Euler(10,
            // 180, 0) rotation.
            escapeCamDistance = transform.position.z - UserPlayer.instance.transform.position.z;
            transform.LookAt(UserPlayer.instance.camerabaseViewpoint());
            transform.rotation = Quaternion.Euler(10f, 180f, 0f);
            
        }     
        collisionObject = GetComponent<CollisionObject>();
        // Unity's per-layer cull distances: 0 leaves a layer at the far clip plane, so only layer
        // 1 is culled earlier, beyond 40 units.
        GetComponent<Camera>().layerCullDistances = new float[] { 0f, 40f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f };
    }

    private float min(float x, float y) {
        return x < y ? x : y;
    }

    private void ResetPosition() {
        if (escapeCam)
            return;
        // Yaw in radians, plus pi when initiateRotationFromFront is set, so the value lies in
        // 0..3pi rather than alpha's -pi..pi. The static flag is cleared, so it applies to one
        // reset only.
        alphagoal = (UserPlayer.instance.transform.rotation.eulerAngles.y + (!initiateRotationFromFront ? 0 : 180)) * Mathf.PI / 180;
        initiateRotationFromFront = false;
        focused = true;
    }

    public void TeleportJump(float orientation) {
        if (escapeCam)
            return;
        // Setting both angles leaves nothing for Update to ease; the camera is repositioned at
        // once.
        alpha = alphagoal = orientation;
        // An orientation of exactly 0 falls back to the player's current yaw, as the goal too.
        if (alpha == 0f)
            alpha = alphagoal = UserPlayer.instance.transform.rotation.eulerAngles.y * Mathf.PI / 180;
        focused = true;
        ResetPosition2();
    }

    private Vector3 cameraPositionOffset() {
        // Shifts positionGoal and oldPosition by the player's motion since the last call, so a
        // blend in progress travels with the player.
        Vector3 vec = UserPlayer.instance.transform.position - lastUserPosition;
        lastUserPosition = UserPlayer.instance.transform.position;
        positionGoal += vec;
        oldPosition += vec;
        if (!UserPlayer.instance.grinding && grindingCounter > 0)
            --grindingCounter;
        if (!UserPlayer.instance.grinding) {
            // With distance 3 and extradistance 1 the horizontal radius is (0.2 + 2.4 * 11/12.5) *
            // 3 = 6.936 and the height above the camera base is 3 + 0.8 * 1.5/14, about 3.09.
            positionGoal = UserPlayer.instance.camerabasePosition() +
            new Vector3(-(0.2f + 2.4f * ((maxdistance - distance) / (maxdistance - mindistance))) * distance * extradistance * Mathf.Sin(alpha),
                distance * extradistance + 0.8f * ((distance * extradistance - mindistance * extradistance) / (maxdistance) * extradistance),
                -(0.2f + 2.4f * ((maxdistance * extradistance - distance * extradistance) / (maxdistance * extradistance - mindistance * extradistance))) * distance * extradistance * Mathf.Cos(alpha));
        }
        // At zero the goal is returned directly and remembered as oldPosition. While fading, the
        // weight on positionGoal is grindingCounter/7, e.g. 4 gives 4/7.
        if (grindingCounter <= 0) {
            oldPosition = positionGoal;
            return positionGoal;   
        }
        else if (grindingCounter == maxGrindingCounter)
            return positionGoal;
        return Vector3.Lerp(oldPosition, positionGoal, grindingCounter / maxGrindingCounter);
    }

    private void ResetPosition2() {
        if (escapeCam) {
            transform.rotation = Quaternion.Euler(10f, 180f, 0f);
            return;
        }
        // The orbit placement comes first; while grinding it is replaced by a spot 7 units behind
        // the last grind direction and 2 along the player's up.
        transform.position = cameraPositionOffset();
        transform.LookAt(UserPlayer.instance.camerabaseViewpoint());
        if (UserPlayer.instance.grinding) {
            goalRotation = UserPlayer.instance.transform.rotation;
            // The previous grind spot becomes oldPosition, which is where cameraPositionOffset's
            // blend starts once the grind ends.
            oldPosition = positionGoal;
            transform.position = positionGoal = UserPlayer.instance.transform.position + UserPlayer.instance.getLastGrindForward() * -7f + UserPlayer.instance.transform.up * 2f;
            if (grindingCounter < maxGrindingCounter)
                ++grindingCounter;
            // With grind controls locked, the rotation eases grindingCounter/7 of the way to the
            // player's rotation per call (1/7, then 2/7, ...). At 7, or unlocked, it snaps.
            transform.rotation = grindingCounter < maxGrindingCounter && UserPlayer.instance.lockGrindControls > 0 ? savedRotation = Quaternion.Slerp(savedRotation, goalRotation, grindingCounter / maxGrindingCounter) : savedRotation = goalRotation;
        }
        // Do the camera jumps after a grind
        if (!UserPlayer.instance.grinding && grindingCounter > 1) {
            // Runs on each call while the counter is above 1 after a grind, so several times as it
            // falls; once savedRotation has reached goalRotation, the goal switches to the
            // player's post-grind direction.
            UserPlayer.instance.cameraJump();
            if (savedRotation == goalRotation)
                goalRotation = UserPlayer.instance.postGrindDirection();
            Quaternion.Lerp(savedRotation, goalRotation, 1f - grindingCounter / maxGrindingCounter);
            transform.LookAt(UserPlayer.instance.camerabaseViewpoint());
        }
        // Remembered so Update can reposition when the player's jump base height changes.
        oldHeight = UserPlayer.instance.jumpBaseHeight;
    }

    public void updatePosition(Vector3 translation) {
        if (escapeCam) {
            transform.rotation = Quaternion.Euler(10f, 180f, 0f);
            return;
        }
        // Only the horizontal part of translation moves the camera; its height stays and it
        // re-aims at the player.
        Vector3 vec = new Vector3(translation.x, 0, translation.z);
        transform.position = transform.position + vec;
        transform.LookAt(UserPlayer.instance.camerabaseViewpoint());
    }

    private void debugCameraHeight() {
        if (escapeCam)
            return;
        oldCamHeight = transform.position.y;
    }

    /// <summary>
    /// True when the short way from angle1 to angle2 decreases the angle: (0, 1) gives false, while
    /// (-3, 1) gives true because the direct gap of 4 is at least pi.
    /// </summary>
    private bool AngleGoLeft(float angle1, float angle2) {
        if (angle2 > angle1)
            return angle2 - angle1 >= Mathf.PI ? true : false;
        else
            return angle1 - angle2 >= Mathf.PI ? false : true;
    }

    /// <summary>
    /// Moves angle1 by factor toward angle2 along the shorter arc, adding 2pi where that arc
    /// crosses ±pi; e.g. (3.0, -3.0, 0.4) lerps 3.0 toward 3.283, giving about 3.113. Gaps under
    /// 0.2 rad, or within 0.2 of a full turn, snap to angle2 so easing ends.
    /// </summary>
    private float correctAngleLerp(float angle1, float angle2, float factor) {
        if (Mathf.Abs(angle1 - angle2) < 0.2f)
            return angle2;
        if (Mathf.Abs(angle1 - angle2) > (Mathf.PI * 2 - 0.2f))
            return angle2;
        if (AngleGoLeft(angle1, angle2)) {
            if (angle1 >= angle2)
                return radbound(Mathf.Lerp(angle1, angle2, factor));
            else
                return radbound(Mathf.Lerp(Mathf.PI * 2 + angle1, angle2, factor));
        } else {
            if (angle2 >= angle1)
                return radbound(Mathf.Lerp(angle1, angle2, factor));
            else
                return radbound(Mathf.Lerp(angle1, angle2 + Mathf.PI * 2, factor));
        }
    }

    /// <summary>
    /// Wraps into (-pi, pi]: the first loop lifts x to at least pi, the second takes off full
    /// turns, e.g. -4 becomes about 2.283.
    /// </summary>
    private float radbound(float x) {
        while (x < Mathf.PI)
            x += Mathf.PI * 2;
        while (x > Mathf.PI)
            x -= Mathf.PI * 2;
        return x;
    }

    private void updateEscapeCam() {
        // A zero gap counts as unmeasured, so it is taken on the first update that has a player,
        // covering a Start that ran without one.
        if (escapeCamDistance == 0f && UserPlayer.instance != null) {
            escapeCamDistance = transform.position.z - UserPlayer.instance.transform.position.z;
            transform.LookAt(UserPlayer.instance.camerabaseViewpoint());
        }
        // Keeps the camera's height and the z gap; x follows the player unless escapeCamStatic is
        // set.
        transform.position = new Vector3(escapeCamStatic ? transform.position.x : UserPlayer.instance.transform.position.x, transform.position.y, UserPlayer.instance.transform.position.z + escapeCamDistance);
    }

    void Update() {
        
        if (escapeCam) {
            updateEscapeCam();
            return;
        }
        if (doubleDistance && extradistance < 2f)
            extradistance += 0.05f;
        if (!doubleDistance && extradistance > 1f)
            extradistance -= 0.05f;
        debugCameraHeight();
        // The first frame snaps alpha to the goal with no easing.
        if (firstUpdate) {
            ResetPosition();
            alpha = alphagoal;
            ResetPosition2();
            firstUpdate = false;
            return;
        }
        if (alpha != alphagoal) {
            // Eases 40% per frame toward the goal; resetflag makes the reposition below run.
            alpha = correctAngleLerp(alpha, alphagoal, 0.4f);
            resetflag = true;
        }
        // Re-centering resets extradistance to 1 and fixes distance: 3 when rushing, 4.5 when
        // flying, 3 + 1.5 * grindingCounter/7 when grinding. Flying overrides rushing by order.
        if (!focused || camerafocuspressed() || UserPlayer.instance.flying || UserPlayer.instance.rushing || UserPlayer.instance.grinding) {
            ResetPosition();
            extradistance = 1f;
            if (UserPlayer.instance.rushing)
                distance = 3f;
            if (UserPlayer.instance.flying)
                distance = 4.5f;
            if (UserPlayer.instance.grinding)
                distance = 3f + 1.5f * (grindingCounter / maxGrindingCounter);
            ResetPosition2();
        }
        else if (grindingCounter > 0) {
            // After a grind the distance shrinks with the counter, e.g. counter 2 gives 3 + 1.5 *
            // 2/7, about 3.43.
            distance = 3f + 1.5f * (grindingCounter / maxGrindingCounter);
            ResetPosition2();
        }
        // ResetPosition2 can run up to three times in one frame, and each call can step
        // grindingCounter, so the grind blend may advance more than one step per frame.
        if (oldHeight != UserPlayer.instance.jumpBaseHeight || resetflag)
        {
            ResetPosition2();
            resetflag = false;
        }
        if (!UserPlayer.instance.grinding && !UserPlayer.instance.flying && !UserPlayer.instance.rushing && cstickpressed()) {
            // Change the angle by angle radians and change the distance between the character and the camera by steps of movestep
            alpha += -left() * tiltAngle + right() * tiltAngle;
            if (alpha > Mathf.PI)
            {
                alpha -= Mathf.PI * 2f;
            }
            if (alpha < -Mathf.PI)
            {
                alpha += Mathf.PI * 2f;
            }
            alphagoal = alpha; 
            // down() zooms out and up() zooms in by up to movestep/2 = 0.25 per frame, clamped to
            // mindistance..maxdistance.
            if(distance <= maxdistance)
                distance = min(maxdistance, distance + movestep*down()/2f);
            if(distance >= mindistance - movestep/2f)
                distance = max(distance - movestep*up()/2f, mindistance);
            ResetPosition2();
        }
    }
    private float max(float x, float y) {
        return x > y ? x : y;
    }
}
