/*
 * Drives the player character once per LateUpdate: it reads stick and button input (or a scripted
 * list of input lines), then runs flying, rail grinding, or ground and air movement with jumping,
 * rushing, sidestepping and slope sliding. Candidate positions are tested by moving the collision
 * checker transform and asking GameManager.movementAllowed for reactions; most moves of the
 * character transform happen only after such a probe passes, after which the checker is re-placed
 * 0.57 above the character. Vertical motion is kept in speedz, horizontal carry-over in a 30-slot
 * momentum ring buffer, and a smoothed camera height in jumpBaseHeight, exposed through
 * camerabasePosition and camerabaseViewpoint. Damage, death and respawn go through hit, die and
 * toSafePoint, which use calmdown to clear motion and freeze LateUpdate for a number of frames.
 * Awake caches the transform and Start sets instance, the checker and the respawn points before
 * LateUpdate does any work.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserPlayer : MonoBehaviour {

    UnityEngine.Vector3 charactersize = new UnityEngine.Vector3(0.6f, 0.6f, 1.2f);
    /// <summary>
    /// Starts at 6 and is raised to 12 in Start when the save has the easy flag; die refills energy
    /// to this value.
    /// </summary>
    [HideInInspector]
    public short maxEnergy = 6;

    /// <summary>
    /// Invincibility frames set by hit. LateUpdate counts hittimer down at two points in a frame
    /// that gets that far, so 120 lasts about 60 frames of play; frames that return early do not
    /// count it down.
    /// </summary>
    short maxhittimer = 120;
    /// <summary>
    /// Stun frames set by hit with stun true; while stuntimer is above zero movementVector returns
    /// zero and the running momentum is wiped.
    /// </summary>
    short maxstuntimer = 10;

    /// <summary>
    /// Ability flags that gate flying, grinding, stomping, running, sidestepping, on/off platforms,
    /// wall running and jump pads; loaded from the save in Start when a GameManager exists.
    /// </summary>
    public AvailableMoveSet moveset = new AvailableMoveSet();

    /// <summary>
    /// Sidestep length in frames. Setting a side counter to this makes LateUpdate shift the
    /// character one unit sideways per frame until the counter reaches zero, so one sidestep moves
    /// up to five units, each unit probed on its own.
    /// </summary>
    short sidestepcounter = 5;

    /// <summary>
    /// When set, the next LateUpdate only does its pause check, stomp flag and script bookkeeping,
    /// then clears this flag and returns; die and the pause/textbox check set it.
    /// </summary>
    [HideInInspector]
    public bool ignoreOneFrame;

    /// <summary>
    /// Respawn point used by toSafePoint; it starts at the spawn position or at the externally
    /// handed-over one.
    /// </summary>
    public UnityEngine.Vector3 lastSafePosition = UnityEngine.Vector3.zero;
    /// <summary>
    /// Respawn point used by die, initialised the same way as lastSafePosition.
    /// </summary>
    public UnityEngine.Vector3 lastCheckpointPosition = UnityEngine.Vector3.zero;

    /// <summary>
    /// Resolved lazily from CameraScript.instance in LateUpdate and die.
    /// </summary>
    CameraScript camera;

    /// <summary>
    /// Set in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static UserPlayer instance;

    /// <summary>
    /// Base horizontal step per frame in world units. speedlimit allows 1x walking, 2x running and
    /// 3x rushing per axis, and the slope slide vector is scaled to this length.
    /// </summary>
    public float maxspeed = 0.3f;
    /// <summary>
    /// Falling gravity is multiplicative: a rising speedz is multiplied by 0.8 and a sinking one by
    /// 1.2 each frame, so a fall starting at -0.05 reaches the -0.6 cap on its 14th frame.
    /// </summary>
    float standardgravity = 0.2f;
    /// <summary>
    /// While jumping speedz is multiplied by 0.9 each frame; a first jump launched at 0.4 drops
    /// below 0.05 on the 20th frame after launch and turns into a fall.
    /// </summary>
    float jumpgravity = 0.1f;
    /// <summary>
    /// Launch speeds of the first, second and third jump of a chain; jumpcounter picks one and a
    /// ground jump multiplier may scale it.
    /// </summary>
    public float jumpInitialspeed = 0.4f;
    float doublejumpInitialspeed = 0.45f;
    float triplejumpInitialspeed = 0.5f;
    /// <summary>
    /// Stick values under this read as 0 and values over 1 minus this read as 1.
    /// </summary>
    float deadzone = 0.01f;
    /// <summary>
    /// Start takes this from CollisionProvider.instance; its collisionObject is what the probes
    /// hand to GameManager.
    /// </summary>
    public CollisionProvider collisionProvider;
    public CollisionObject collisionObject;

    float friction = 0.25f;
    /// <summary>
    /// Cap for downward speedz; stomping dives at 1.5 times this, 0.9 per frame.
    /// </summary>
    float maximumFallspeed = 0.6f;

    /// <summary>
    /// Notified by die when set; safePositionReseter below is notified by toSafePoint.
    /// </summary>
    public Reseter gameOverReseter;
    public Reseter safePositionReseter;

    /// <summary>
    /// Mean of the 30 momentumcollector slots, recomputed in each walking frame and decayed by 5%
    /// in movementVector, which blends it into the input while runningcounter is above zero.
    /// </summary>
    UnityEngine.Vector3 runningmomentum = new UnityEngine.Vector3(0f, 0f, 0f);
    /// <summary>
    /// Facing kept between frames. In the walking part of LateUpdate it is taken from the step only
    /// when speedx or speedy is nonzero and is then copied into the rotation; rushStopper and
    /// stopGrinding also set it.
    /// </summary>
    public UnityEngine.Quaternion lastViewingdirection = UnityEngine.Quaternion.Euler(0f, 0f, 0f);

    /// <summary>
    /// adjustCameraHeight keeps jumpBaseHeightGoal no more than 5 below and 2 above the checker
    /// height while not flying.
    /// </summary>
    float cameraBaseMaxOffsetDown = 5f;
    float cameraBaseMaxOffsetUp = 2f;

    /// <summary>
    /// slidingMomentumCounter climbs by one per sliding frame up to this value; the ratio counter /
    /// 30 weights how much of slidingVector goes into the step.
    /// </summary>
    float maximumSlidingmomentumCounter = 30f;
    UnityEngine.Vector3 slidingMomentum = UnityEngine.Vector3.zero;
    UnityEngine.Vector3 slidingVector = UnityEngine.Vector3.zero;

    /// <summary>
    /// Upper clamp for maximumRushSpeedCounter in rushingControls.
    /// </summary>
    float maximumRushSpeedHoldUp = 240f;

    /// <summary>
    /// Set by initFly from the pad; the flight ends once the distance from flyingStartpoint reaches
    /// maxFlightDistance.
    /// </summary>
    float maxFlightDistance;
    UnityEngine.Vector3 flyingStartpoint;

    /// <summary>
    /// While set, horizontal translation is cut to length 0.1; LateUpdate clears it whenever the
    /// character is neither jumping nor falling.
    /// </summary>
    [HideInInspector]
    public bool walljumpLimiter;

    /// <summary>
    /// Static hand-over read by the next Start: when true, initialSafePositionExternal replaces
    /// both respawn points, and Start clears the flag so it applies once.
    /// </summary>
    [HideInInspector]
    public static bool initialSafePositionFromExternal;
    [HideInInspector]
    public static UnityEngine.Vector3 initialSafePositionExternal;

    public UnityEngine.Transform trans; //Localtransformation

    /// <summary>
    /// Health, lowered by one per accepted hit and refilled by die.
    /// </summary>
    public short energy;
    short hittimer;
    short stuntimer;
    /// <summary>
    /// While above zero LateUpdate decrements it and returns without moving anything; Start sets 5,
    /// die and toSafePoint set 20.
    /// </summary>
    public short tosafepointtimer;

    /// <summary>
    /// Grounded frames with an open jump chain after which jumpcounter is reset to 0.
    /// </summary>
    int maxjumptimer = 20;

    /// <summary>
    /// Edge flags for the LeftShift and O keys, so a held key counts as a single press.
    /// </summary>
    bool debugjumpflag;
    bool debugOnOffDelay;

    /// <summary>
    /// Degrees of roll per frame at full stick while grinding, and distance along the rail per
    /// GrindingControls call.
    /// </summary>
    float grindingRotationspeed = 6f;
    float grindingspeed = 0.3f;

    /// <summary>
    /// Last runningspeedmultiplicator read from the ground; kept when no ground is found and
    /// applied to the step in every walking frame, in the air too.
    /// </summary>
    float runningspeedEffect = 1f;

    /// <summary>
    /// Frames left of the take-off lift; each raises the character 0.6 and flying starts when it
    /// reaches zero, so take-off rises 3 units.
    /// </summary>
    short initialisingFly;

    FlyingPad flyingpad;

    /// <summary>
    /// True once the flight has covered 90% of maxFlightDistance.
    /// </summary>
    public bool flyingCloseToMaxDist;
    public bool stomping;
    bool leftsidestepflag;
    bool rightsidestepflag;


    float accelerationx;
    float accelerationy;
    /// <summary>
    /// speedx and speedy are stick-space horizontal speeds, speedxWorld and speedyWorld the world x
    /// and z of the resulting step, and speedz the vertical speed added to the height each frame.
    /// </summary>
    public float speedx;
    public float speedy;
    public float speedxWorld;
    public float speedyWorld;
    public float speedz;

    /// <summary>
    /// Position in the jump chain; the third jump sets it back to 0. jumptimer counts grounded
    /// frames toward the chain reset.
    /// </summary>
    int jumpcounter;
    int jumptimer;

    /// <summary>
    /// jumping is the rising phase, where gravity is 0.9x per frame and releasing the button ends
    /// it; falling is every airborne state after that, including walking off ledges and bounces.
    /// </summary>
    public bool jumping;
    public bool falling;

    /// <summary>
    /// Smoothed height the camera base follows and the target it moves toward; adjustCameraHeight
    /// moves both.
    /// </summary>
    public float jumpBaseHeight;
    public float jumpBaseHeightGoal;

    /// <summary>
    /// Probe transform: it is moved to candidate positions, tested with GameManager, then restored
    /// or re-placed 0.57 above the character. Start sets it to the CollisionProvider's transform
    /// when one exists.
    /// </summary>
    public UnityEngine.Transform collisionChecker;

    /// <summary>
    /// Frames of momentum carry-over: at least 30 per active factor (running, slippery ground) and
    /// 60 after a fast rush step; its size also sets how often a momentum slot is written.
    /// </summary>
    short runningcounter;
    short leftsidestepcounter;
    short rightsidestepcounter;
    short camadjustcounter;

    public bool fallground;

    /// <summary>
    /// Checker movement since the previous walking frame, measured before any probing; used by the
    /// soft stuck correction and the wall-running check.
    /// </summary>
    [HideInInspector]
    public UnityEngine.Vector3 lastTranslation;
    UnityEngine.Vector3 lastPosition;

    /// <summary>
    /// sliding comes from steep ground. slidingjump and slidingjumpflag mark a jump started while
    /// sliding, during which slidingMomentum is added each frame and jump() returns false.
    /// </summary>
    public bool sliding;
    public bool slidingjump;
    public bool slidingjumpflag;
    float slidingMomentumCounter;

    public bool flying;
    /// <summary>
    /// Set by rushInitiator and cleared by rushStopper, calmdown, or by rushingControls when
    /// sliding.
    /// </summary>
    public bool rushing;
    float flyingAngleUD;
    float flyingAngleLR;
    float maximumRushSpeedCounter;

    /// <summary>
    /// Set when an uneven ground effect is treated as flat for one frame; the end of LateUpdate
    /// sets ge.uneven back.
    /// </summary>
    bool resetUneven;

    /// <summary>
    /// Freeze frames after crush; LateUpdate returns early while it is above zero.
    /// </summary>
    short crushcounter;

    /// <summary>
    /// grindingDirection true means travelling from rail.start to rail.end; grindcounter counts
    /// steps toward maxgrindcounter and grindEnd is the point where the rail is left.
    /// </summary>
    GrindingRail rail;
    bool grindingDirection;
    int grindcounter;
    int maxgrindcounter;
    UnityEngine.Vector3 grindEnd;

    public bool grinding;
    UnityEngine.Vector3 grindVector;
    /// <summary>
    /// Frames before the grinding roll input takes effect: 16 per rail, 0 on rails with
    /// fullControl.
    /// </summary>
    [HideInInspector]
    public int lockGrindControls;
    short momentumcollectorindex;
    /// <summary>
    /// Ring buffer of recent steps; momentumcollectorindex wraps at 30 and runningmomentum is the
    /// mean of all slots.
    /// </summary>
    UnityEngine.Vector3[] momentumcollector = new UnityEngine.Vector3[30];
    /// <summary>
    /// Last non-sliding ground; its jumpheightmultiplicator scales jumps, also during the grace
    /// frames after leaving it.
    /// </summary>
    GroundEffect lastGroundEffect;

    /// <summary>
    /// Renderers hidden while grinding and shown again afterwards; null entries are skipped.
    /// </summary>
    public UnityEngine.Renderer[] visualRepresentation;

    /// <summary>
    /// The camera base sits one unit below the smoothed height and, on foot, the viewpoint 2.5
    /// units above it.
    /// </summary>
    UnityEngine.Vector3 cameraoffset = new UnityEngine.Vector3(0f, 1f, 0f);

    int debugcounter;
    /// <summary>
    /// Jump grace: reset to 5 on non-sliding ground and counted down while falling, so a jump is
    /// still accepted in the first falling frames after leaving ground; a jump sets it to 0.
    /// </summary>
    short inputdelaycompensation = 5;

    /// <summary>
    /// Quarter turns about x and z; allowedSteepness rejects slope rotations within 0.1 degrees of
    /// either or 180 degrees away from either.
    /// </summary>
    UnityEngine.Quaternion xextreme;
    UnityEngine.Quaternion zextreme;
    bool debugOutput;

    [HideInInspector]
    public bool hasPlayedStompEffect;

    /// <summary>
    /// upvector is the plane normal used to flatten the camera direction; updirection is a 90
    /// degree yaw that turns that forward into the sideways axis.
    /// </summary>
    UnityEngine.Vector3 upvector;
    UnityEngine.Quaternion updirection;

    bool debugtestbehaviourflag = true;

    /// <summary>
    /// Lowest allowed checker height; checkGround, stabilise and the fall code lift the character
    /// back up to it.
    /// </summary>
    public float absoluteZero;

    /// <summary>
    /// Set on rotating ground tilted more than 55 degrees; when a blocked move hits a wall it is
    /// cleared together with slidingMomentumCounter.
    /// </summary>
    public bool hardblockslidingcontrol;

    /// <summary>
    /// Slide frames left; computeSlidingEffect sets 10 on each steep frame and the slide block in
    /// LateUpdate uses one per frame.
    /// </summary>
    int slidingcounter;

    /// <summary>
    /// Lines consumed from the front by updateAutoMovement; while autoMovement is set the input
    /// methods return autoX, autoZ, autoJump, autoStomp and autoRun instead of pad values. autoCX
    /// and autoCY are set from the script but not read in this class.
    /// </summary>
    public List<string> autoMovementScript;
    [HideInInspector]
    public bool autoMovement;
    int autoMovementCounter;
    float autoX;
    float autoZ;
    bool autoJump;
    bool autoStomp;
    bool autoRun;
    [HideInInspector]
    public float autoCX;
    [HideInInspector]
    public float autoCY;


    private void Awake()
    {
        // Cached in Awake so trans exists before this and other components' Start methods, which
        // Unity runs after Awake.
        trans = transform;
    }

    // Use this for initialization
    void Start()
    {
        // A one-shot start point stored on GameManager; the flag is cleared so a later Start does
        // not reuse it.
        if (GameManager.useSpecialStartpoint)
        {
            GameManager.useSpecialStartpoint = false;
            trans.localPosition = new UnityEngine.Vector3(GameManager.specialStartpointX, GameManager.specialStartpointY, GameManager.specialStartpointZ);
            trans.rotation = UnityEngine.Quaternion.Euler(GameManager.specialStartRotationX, GameManager.specialStartRotationY, GameManager.specialStartRotationZ);
        }

        // Save-driven settings apply only when a GameManager exists; the easy flag doubles the
        // energy capacity to 12.
        if (GameManager.instance != null)
        {
            moveset.initFromSave();
            if (GameManager.instance.getBlueInSave())
            {
                EasyModeMaterialChanger.inform();
            }
            if (GameManager.instance.getEasyInSave())
            {
                maxEnergy = energy = 12;
            }
        }

        upvector = new UnityEngine.Vector3(0f, 1f, 0f);
        updirection = UnityEngine.Quaternion.Euler(0f, 90f, 0f);

        xextreme = UnityEngine.Quaternion.Euler(90, 0, 0);
        zextreme = UnityEngine.Quaternion.Euler(0, 0, 90);

        // Both respawn points default to the spawn position unless an external safe position was
        // handed over.
        lastSafePosition =
        lastCheckpointPosition = trans.localPosition;
        if (initialSafePositionFromExternal)
        {
            lastSafePosition =
            lastCheckpointPosition = initialSafePositionExternal;
        }
        initialSafePositionFromExternal = false;

        collisionObject = GetComponent<CollisionObject>();
        instance = this;

        // Energy is filled after the easy branch, so it starts at whatever maxEnergy ended up
        // being.
        energy = maxEnergy;

        // The camera height starts at the spawn height, so the first frames need no smoothing.
        jumpBaseHeightGoal =
        jumpBaseHeight = trans.localPosition.y;

        // Without a CollisionProvider the inspector-assigned provider and checker stay in place.
        if (CollisionProvider.instance != null)
        {
            collisionProvider = CollisionProvider.instance;
            collisionChecker = collisionProvider.transform;
        }
        lastViewingdirection = trans.localRotation;
        // Freezes the first five LateUpdate calls.
        tosafepointtimer = 5;
    }

    /// <summary>
    /// Clears motion and momentum state without moving the character; flying, grinding, jumpcounter
    /// and the hit, stun and crush timers are left alone, so callers change those themselves.
    /// </summary>
    public void calmdown()
    {
        stomping = false;
        jumping = false;
        falling = false;
        sliding = false;
        slidingMomentum = UnityEngine.Vector3.zero;
        lastTranslation = UnityEngine.Vector3.zero;
        rushing = false;
        // The whole buffer is zeroed and the index reset, so the next write starts at slot 0.
        for(int i=0; i<momentumcollector.Length;  i++)
        {
            momentumcollector[i] = UnityEngine.Vector3.zero;
        }
        momentumcollectorindex = 0;

        eliminateRunningMomentum();
        slidingMomentum = UnityEngine.Vector3.zero;
        slidingVector = UnityEngine.Vector3.zero;
        slidingMomentumCounter = 0;
        speedx = speedy = speedz = 0;
        hardblockslidingcontrol = false;
        lastGroundEffect = null;
    }

    /// <summary>
    /// Drops carried momentum. The buffer is only wiped when runningcounter is nonzero; with a zero
    /// counter its slots stay and are averaged into runningmomentum again in the next walking
    /// frame.
    /// </summary>
    void eliminateRunningMomentum()
    {
        if(runningcounter!=0)
        {
            for (int i = 0; i < momentumcollector.Length; i++)
            {
                momentumcollector[i] = UnityEngine.Vector3.zero;
            }
        }
        runningcounter = 0;
        runningmomentum = UnityEngine.Vector3.zero;

    }

    /// <summary>
    /// Grinding is stopped first because stopGrinding reads rail and shows the normal renderers
    /// again; calmdown afterwards undoes the fall that stopGrinding starts.
    /// </summary>
    public void toSafePoint()
    {
        if (grinding)
        {
            stopGrinding();
        }
        trans.localPosition = lastSafePosition;
        flying = false;
        calmdown();
        // firstUpdate and cameraJump make the camera and its smoothed height jump to the new spot
        // instead of gliding there.
        camera.firstUpdate = true;
        cameraJump();
        // Movement stays frozen for 20 frames after the teleport.
        tosafepointtimer = 20;
        if (safePositionReseter)
        {
            safePositionReseter.notify();
        }
        // Turns the component back on in case it had been disabled.
        enabled = true;
    }

    /// <summary>
    /// Costs one energy. While hittimer is running a hit with invincibility true is ignored; a hit
    /// with invincibility false always costs energy and starts no invincibility window. Example:
    /// energy 1 and hit(true) leaves 0, so die runs and refills energy.
    /// </summary>
    public void hit(bool stun, bool invincibility = true)
    {
        if (hittimer > 0)
        {
            if (invincibility)
            {
                return;
            }
        }
        if (SoundeffectManager.instance)
        {
            SoundeffectManager.instance.demageSound.Play();
        }
        energy--;
        if (invincibility)
        {
            hittimer = maxhittimer;
        }
        // A stun zeroes movement for 10 frames through movementVector.
        if (stun)
        {
            stuntimer = maxstuntimer;
        }

        if (energy <= 0)
        {
            die();
        }
    }

    /// <summary>
    /// Respawns at the checkpoint with full energy and cleared hit and stun timers. The order is
    /// position, camera reset, stop grinding, notify resetters, calmdown, camera height snap;
    /// LateUpdate then skips one frame for ignoreOneFrame and 20 more for tosafepointtimer.
    /// </summary>
    public void die()
    {
        energy = maxEnergy;
        hittimer = 0;
        stuntimer = 0;
        UnityEngine.Debug.Log("KILL");
        trans.localPosition = lastCheckpointPosition;
        // The camera field is only filled in LateUpdate, so it is fetched here when die comes
        // first.
        if (camera == null)
        {
            camera = CameraScript.instance;
        }
        camera.firstUpdate = true;
        if (grinding)
        {
            stopGrinding();
        }
        if (gameOverReseter)
        {
            gameOverReseter.notify();
        }
        OpacityManager.notifyOfDeath();
        calmdown();
        cameraJump();
        tosafepointtimer = 20;
        if (SoundeffectManager.instance)
        {
            SoundeffectManager.instance.demageSound.Play();
        }
        ignoreOneFrame = true;
        enabled = true;
    }

    /// <summary>
    /// Stick value from 0 to 1, with values under 0.01 read as 0 and over 0.99 as 1. In scripted
    /// mode the size of a negative autoX is returned.
    /// </summary>
    public float left()
    {
        if (autoMovement)
        {
            if(autoX >= 0)
            {
                return 0f;
            }
            return -autoX;
        }

        float ret = GamePadScript.instance.left();
        if (ret < deadzone)
        {
            return 0f;
        }
        else if (ret > 1 - deadzone)
        {
            return 1f;
        }
        return ret;
    }

    /// <summary>
    /// Same clamping as left; in scripted mode only a positive autoX counts.
    /// </summary>
    public float right()
    {
        if (autoMovement)
        {
            if (autoX <= 0)
            {
                return 0f;
            }
            return autoX;
        }
        float ret = GamePadScript.instance.right();
        if (ret < deadzone)
        {
            return 0f;
        }
        else if (ret > 1 - deadzone)
        {
            return 1f;
        }
        return ret;
    }

    /// <summary>
    /// Same clamping as left; in scripted mode a positive autoZ is forward.
    /// </summary>
    public float up()
    {
        if (autoMovement)
        {
            if (autoZ <= 0)
            {
                return 0f;
            }
            return autoZ;
        }
        float ret = GamePadScript.instance.up();
        if (ret < deadzone)
        {
            return 0f;
        }
        else if (ret > 1 - deadzone)
        {
            return 1f;
        }
        return ret;
    }
    /// <summary>
    /// Same clamping as left; in scripted mode a negative autoZ is returned as its size.
    /// </summary>
    public float down()
    {
        if (autoMovement)
        {
            if (autoZ >= 0)
            {
                return 0f;
            }
            return -autoZ;
        }
        float ret = GamePadScript.instance.down();
        if (ret < deadzone)
        {
            return 0f;
        }
        else if (ret > 1 - deadzone)
        {
            return 1f;
        }
        return ret;
    }

    /// <summary>
    /// Jump button state. A sliding jump in progress refuses it. LeftShift gives one true per press
    /// and is checked before scripted input, so it also works in scripted mode; the flag that
    /// re-arms it is only cleared outside scripted mode once the key is up.
    /// </summary>
    public bool jump()
    {
        if (this.slidingjumpflag)
        {
            return false;
        }

        if (!debugjumpflag && Input.GetKey(KeyCode.LeftShift))
        {
            debugjumpflag = true;
            return true;
        }

        if (autoMovement)
        {
            return autoJump;
        }
        if(!Input.GetKey(KeyCode.LeftShift))
        {
            debugjumpflag = false;
        }
        return GamePadScript.instance.jumpButton();
    }


    /// <summary>
    /// The O key counts once per press through debugOnOffDelay; otherwise the pad's on/off button
    /// is returned as is.
    /// </summary>
    public bool onOffButton()
    {
        if (Input.GetKey(KeyCode.O))
        {
            if (debugOnOffDelay)
            {
                return false;
            }
            debugOnOffDelay = true;
            return true;
        }
        debugOnOffDelay = false;
        return GamePadScript.instance.onOffButton();
    }

    /// <summary>
    /// Starts the take-off; nothing changes without the fly ability. Flying begins five LateUpdate
    /// frames later, pitch starts level, and range is measured from the pad's position.
    /// </summary>
    public void initFly(FlyingPad flyingpad)
    {
        UnityEngine.Debug.Log("STARTFLY");
        if (!moveset.fly)
        {
            return;
        }
        initialisingFly = 5;
        this.flyingpad = flyingpad;
        flyingAngleUD = 0;
        flyingCloseToMaxDist = false;
        flyingAngleLR = CameraScript.instance.alpha; ;
        maxFlightDistance = flyingpad.maxdistance;
        flyingStartpoint = flyingpad.transform.position;
    }

    /// <summary>
    /// True while R is held or the pad's run button reports true.
    /// </summary>
    public bool interactionButton()
    {
        if (Input.GetKey(KeyCode.R))
        {
            return true;
        }
        return GamePadScript.instance.runButton();
    }

    /// <summary>
    /// Offered only in the air (jumping, falling or flying) and with the stomp ability; the C key
    /// is ignored in scripted mode.
    /// </summary>
    public bool stomp()
    {
        if (!moveset.stomp)
        {
            return false;
        }
        if (jumping == false && falling == false && flying == false)
        {
            return false;
        }
        if (autoMovement)
        {
            return autoStomp;
        }
        if (Input.GetKey(KeyCode.C))
        {
            return true;
        }
        return GamePadScript.instance.stompButton();
    }

    /// <summary>
    /// Release of the "a" button, which ends a rising jump early.
    /// </summary>
    bool jumpStop()
    {
        return Input.GetButtonUp("a");
    }

    /// <summary>
    /// Refused while sliding unless ignoreSliding is set, which the slide code uses to still read
    /// the run button.
    /// </summary>
    public bool run(bool ignoreSliding = false)
    {
        if (!moveset.run || (!ignoreSliding && sliding))
        {
            
            return false;
        }
        if (autoMovement)
        {
            return autoRun;
        }
        return GamePadScript.instance.runButtonPressed();
    }

    /// <summary>
    /// Counts the cooldown down first, then allows a sidestep only while running or rushing, not
    /// sliding or airborne, and with the sidestep ability. The J key triggers once per press and lb
    /// on its press frame; both set the counter to sidestepcounter and play the dash sound.
    /// LateUpdate only calls this on the ground, so the counter does not count down in the air.
    /// </summary>
    bool leftSidestep()
    {
        if (leftsidestepcounter > 0)
        {
            leftsidestepcounter--;
        }
        if ( (!rushing && !run()) || sliding || !moveset.sidestep || jumping || falling || leftsidestepcounter > 0)
        {
            return false;
        }

        if (!leftsidestepflag && Input.GetKey(KeyCode.J))
        {
            leftsidestepflag = true;
            leftsidestepcounter = sidestepcounter;
            if (SoundeffectManager.instance)
            {
                SoundeffectManager.instance.dashSound.Play();
            }
            return true;
        }
        if (!Input.GetKey(KeyCode.J))
        {
            leftsidestepflag = false;
        }

        if (Input.GetButtonDown("lb"))
        {
            leftsidestepcounter = sidestepcounter;
            if (SoundeffectManager.instance)
            {
                SoundeffectManager.instance.dashSound.Play();
            }
        }
        return Input.GetButtonDown("lb");
    }

    /// <summary>
    /// Mirror of leftSidestep using the K key and the rb button.
    /// </summary>
    bool rightSidestep()
    {
        if (rightsidestepcounter > 0)
        {
            rightsidestepcounter--;
        }
        if ((!rushing && !run()) || sliding || !moveset.sidestep || jumping || falling || rightsidestepcounter > 0)
        {
            return false;
        }

        if (!rightsidestepflag && Input.GetKey(KeyCode.K))
        {
            rightsidestepflag = true;
            rightsidestepcounter = sidestepcounter;
            if (SoundeffectManager.instance)
            {
                SoundeffectManager.instance.dashSound.Play();
            }
            return true;
        }
        if (!Input.GetKey(KeyCode.K))
        {
            rightsidestepflag = false;
        }

        if (Input.GetButtonDown("rb"))
        {
            rightsidestepcounter = sidestepcounter;
            if (SoundeffectManager.instance)
            {
                SoundeffectManager.instance.dashSound.Play();
            }
        }
        return Input.GetButtonDown("rb");
    }

    /// <summary>
    /// Tries to undo part of last frame's move. Returns false when nothing moved; true without
    /// change when GameManager reports no correction; otherwise tests stepping back by 0.2, 0.4 and
    /// so on of lastTranslation and moves back by the first fraction with no Stop reaction. Returns
    /// false when all fractions are blocked, which makes LateUpdate use characterStuckCorrection.
    /// </summary>
    bool characterStuckCorrectionSoft()
    {
        if(lastTranslation.x==0 && lastTranslation.y==0 && lastTranslation.z==0)
        {
            return false;
        }
        Vector3 correction = GameManager.instance.stuckCorrection(collisionProvider.collisionObject);
        if (correction.x == 0 && correction.y == 0 && correction.z == 0)
        {
            return true;
        }
        if (jumping)
        {
            jumping = false;
        }
        // Any needed correction ends a rise and restarts the jump chain.
        jumpcounter = 0;
        for (float i = 0.2f; i <= 1; i += 0.2f)
        {
            // Each fraction is measured from the current position, and the probe is put back
            // before the result is acted on; only Stop counts here, not StopDamage.
            collisionChecker.position -= lastTranslation * i;
            List<CollisionReaction> reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
            bool flagSoftCorrection = false;
            foreach (CollisionReaction reaction in reactions)
            {
                if (reaction == CollisionReaction.Stop)
                {
                    flagSoftCorrection = true;
                }
            }
            collisionChecker.position += lastTranslation * i;
            if(!flagSoftCorrection)
            {
                trans.localPosition -= lastTranslation * i;
                collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Applies GameManager's correction vector as is and returns whether it was nonzero, so
    /// LateUpdate's while loop repeats it until no correction is left. The camera follows only the
    /// horizontal part.
    /// </summary>
    bool characterStuckCorrection()
    {
        Vector3 correction = GameManager.instance.stuckCorrection(CollisionProvider.instance.collisionObject);
        if (correction.x == 0 && correction.y == 0 && correction.z == 0)
        {
            return false;
        }
        trans.localPosition += correction;
        collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
        CameraScript.instance.updatePosition(new UnityEngine.Vector3(
            correction.x,
            0,
            correction.z)
        );
        if (jumping)
        {
            jumping = false;
        }
        return true;
    }

    /// <summary>
    /// Finds ground within 0.6 below or above the feet and snaps onto it. Returns false without
    /// probing while jumping or while falling upward. Thirteen samples run from 0.6 below the
    /// checker to 0.6 above in 0.1 steps, so sample 6 is the current height; a sample is free when
    /// no Stop reaction is reported.
    /// </summary>
    public bool groundContact()
    {
        if (jumping || (falling && speedz > 0))
        {
            return false;
        }

        UnityEngine.Vector3 pos = collisionChecker.position;
        collisionChecker.position = new UnityEngine.Vector3(pos.x, pos.y-0.6f, pos.z);

        UnityEngine.Vector3 movement = new UnityEngine.Vector3(0f, 0.1f, 0f);

        bool[] tests = new bool[13];
        for(int i=0; i<13; i++)
        {
            tests[i] = true;
        }

        for(int i=0; i<13; i++)
        {
            List<CollisionReaction> reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
            foreach (CollisionReaction reaction in reactions)
            {
                if (reaction == CollisionReaction.Stop)
                {
                    tests[i] = false;
                }
            }
            collisionChecker.position += movement;
        }

        // Free at the current height: the scan walks down to the nearest blocked sample. If
        // nothing is blocked down to sample 0 there is no ground and falling starts.
        if (tests[6]) {

            //upwards
            int index = 6;
            while (index > 0 && tests[index])
            {
                index--;
            }
            if (tests[index])
            {
                collisionChecker.position = pos;
                falling = true;
                return false;
            }
            else
            {
                // Lowers the character onto the free sample just above the blocked one: blocked at
                // sample k makes sample k + 1, at 0.1 * (5 - k) below, the new height. Example: k
                // = 3 drops it by 0.2.
                trans.localPosition -= movement * (5 - index);
                collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
                falling = false;
                return true;
            }
        }
        else
        {
            //downwards
            int index = 6;
            // Embedded at the current height: the scan walks up to the first free sample, at most
            // sample 12.
            while (index < 12 && !tests[index])
            {
                index++;
            }
            if (tests[index])
            {
                // Raises by the distance to that sample: free at sample j lifts 0.1 * (j - 6), so
                // j = 8 lifts 0.2.
                trans.localPosition += movement * (index-6);
                collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
                falling = false;
                return true;
            }
            else
            {
                // Nothing free within 0.6 above: the probe is restored and falling is left as it
                // was.
                collisionChecker.position = pos;
                return false;

            }
        }
    }

    /// <summary>
    /// Settles the character after a hard stuck correction. Below absoluteZero it is lifted to it;
    /// otherwise the probe steps down 0.1 at a time, at most five steps, until a Stop reaction
    /// blocks, and the character is lowered by the distance found.
    /// </summary>
    public void stabilise()
    {
        UnityEngine.Vector3 stablePos = collisionChecker.position;
        if(stablePos.y==absoluteZero)
        {
            return;
        }
        if (collisionChecker.position.y < absoluteZero)
        {
            UnityEngine.Vector3 mov = new UnityEngine.Vector3(0, absoluteZero - collisionChecker.position.y, 0);
            trans.localPosition += mov;
            collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
            return;
        }

        UnityEngine.Vector3 lastPos = collisionChecker.position;
        UnityEngine.Vector3 startPos = collisionChecker.position;
        short tries = 0;
        do
        {
            collisionChecker.position = new UnityEngine.Vector3(
                lastPos.x,
                lastPos.y - 0.1f,
                lastPos.z);
            List<CollisionReaction> reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
            foreach (CollisionReaction reaction in reactions)
            {
                if (reaction == CollisionReaction.Stop)
                {
                    collisionChecker.position = lastPos;
                }
            }
            if (collisionChecker.position != lastPos)
            {
                lastPos = collisionChecker.position;
            }
            else
            {
                break;
            }
        } while (++tries < 5);
        transform.position += collisionChecker.position - startPos;
        collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
    }

    /// <summary>
    /// Camera height speed: the square of the gap over 8, kept between 0.06 and 1.2. A gap of 2
    /// gives 0.5, a gap of 0.5 gives 0.06, a gap of 4 gives 1.2.
    /// </summary>
    float camspeed()
    {
        float a = abs(jumpBaseHeight - jumpBaseHeightGoal);
        a *= a;
        a /= 8f;

        if (a > 1.2f) return 1.2f;
        if (a < 0.06f) return 0.06f;
        return a;
    }

    /// <summary>
    /// Moves jumpBaseHeightGoal toward the checker height, then jumpBaseHeight toward the goal.
    /// While flying only the second part runs, since FlyingControls sets the goal itself.
    /// </summary>
    public void adjustCameraHeight()
    {
        if(!flying)
        {
            if (jumpBaseHeightGoal > collisionChecker.position.y + cameraBaseMaxOffsetUp)
            {
                jumpBaseHeightGoal = collisionChecker.position.y + cameraBaseMaxOffsetUp;
            }
            if (jumpBaseHeightGoal < collisionChecker.position.y - cameraBaseMaxOffsetDown)
            {
                jumpBaseHeightGoal = collisionChecker.position.y - cameraBaseMaxOffsetDown;
            }

            // In the air the goal only moves through the clamp above; on the ground it walks 0.2
            // per frame toward the checker height and snaps to it once within 0.2.
            if (jumping || falling)
            {
                camadjustcounter = 0;
            }

            if (!jumping && !falling)
            {
                if (jumpBaseHeightGoal != collisionChecker.position.y)
                {
                    if ((++camadjustcounter) > 0)
                    {
                        if (abs(jumpBaseHeightGoal - collisionChecker.position.y) > 0.2f)
                        {
                            if (jumpBaseHeightGoal > collisionChecker.position.y)
                            {
                                jumpBaseHeightGoal -= 0.2f;
                            }
                            else
                            {
                                jumpBaseHeightGoal += 0.2f;
                            }
                        }
                        else
                        {
                            jumpBaseHeightGoal = collisionChecker.position.y;
                        }
                    }
                }
            }
        }

        // The smoothed height stops 0.2 short of the goal. Example: height 0 and goal 3 give
        // camspeed 9 / 8 = 1.125, below the remaining 2.8, so the height becomes 1.125.
        if (abs(jumpBaseHeightGoal - jumpBaseHeight) > 0.2f)
        {
            if (jumpBaseHeight < jumpBaseHeightGoal)
            {
                jumpBaseHeight += Mathf.Min(camspeed(), jumpBaseHeightGoal - jumpBaseHeight - 0.2f);
            }
            else
            {
                jumpBaseHeight -= Mathf.Min(camspeed(), jumpBaseHeight - jumpBaseHeightGoal - 0.2f);
            }
        }
    }

    /// <summary>
    /// True when the checker's current position gets a Stop or StopDamage reaction.
    /// </summary>
    public bool stuck()
    {
        List<CollisionReaction> reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
        foreach (CollisionReaction reaction in reactions)
        {
            if (reaction == CollisionReaction.Stop || reaction == CollisionReaction.StopDamage)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Toggles on/off platforms when that ability is unlocked and either on/off button is pressed.
    /// </summary>
    void checkOnOffMove()
    {
        if (moveset.switchplatformonoff)
        {
            if (onOffButton() || GamePadScript.instance.onOffButton2())
            {
                OnOffMoveAdministrator.onOff();
            }
        }
    }

    /// <summary>
    /// Fills the whole momentum buffer with the facing direction, so runningmomentum averages to a
    /// unit forward vector.
    /// </summary>
    public void rushInitiator()
    {
        rushing = true;
        if (SoundeffectManager.instance)
        {
            SoundeffectManager.instance.boostSound.Play();
        }
        for (int i = 0; i < momentumcollector.Length; i++)
        {
            momentumcollector[i] = trans.localRotation * UnityEngine.Vector3.forward;
        }
    }
    /// <summary>
    /// Ends a rush, either keeping a unit forward momentum or, with killMomentum, none; starting a
    /// stomp uses the latter.
    /// </summary>
    public void rushStopper(bool killMomentum = false)
    {
        for (int i = 0; i < momentumcollector.Length; i++)
        {
            momentumcollector[i] = killMomentum ? UnityEngine.Vector3.zero : trans.localRotation * UnityEngine.Vector3.forward;
        }
        lastViewingdirection = trans.localRotation;
        runningmomentum = killMomentum ? UnityEngine.Vector3.zero : trans.localRotation * UnityEngine.Vector3.forward;
        rushing = false;
    }

    /// <summary>
    /// Stick differences under 0.2 in size count as zero when steering a rush.
    /// </summary>
    float rushdeadzone(float x)
    {
        if(abs(x) < 0.2f)
        {
            return 0;
        }
        return x;
    }

    /// <summary>
    /// Rush step. Sliding cancels the rush and returns zero. Otherwise the stick turns the
    /// character up to 2 degrees per frame and the step is forward maxspeed * (3 - down) plus
    /// sideways maxspeed * (right - left). Example: no stick gives 0.9 forward; full back stick
    /// gives 0.6.
    /// </summary>
    UnityEngine.Vector3 rushingControls()
    {
        if (sliding)
        {
            eliminateRunningMomentum();
            rushing = false;
            return UnityEngine.Vector3.zero;
        }

        trans.Rotate(UnityEngine.Vector3.up, rushdeadzone(right() - left()) * 2);
        // maximumRushSpeedCounter resets with almost no forward stick, falls under 0.7, rises at
        // 0.7 or more, and is kept within 0 to 240.
        if(up() < 0.1)
        {
            maximumRushSpeedCounter = 0;
        }
        else if(up() < 0.7)
        {
            maximumRushSpeedCounter--;
        }
        else
        {
            maximumRushSpeedCounter++;
        }

        if(maximumRushSpeedCounter > maximumRushSpeedHoldUp)
        {
            maximumRushSpeedCounter = maximumRushSpeedHoldUp;
        }
        if (maximumRushSpeedCounter < 0)
        {
            maximumRushSpeedCounter = 0;
        }

        return trans.TransformVector(UnityEngine.Vector3.forward) * maxspeed * (3 - down()) + trans.TransformVector(UnityEngine.Vector3.right) * maxspeed * (right() - left());
    }

    /// <summary>
    /// hit(false, false) always costs energy; LateUpdate then freezes for 30 frames and further
    /// crushes are ignored until the freeze ends.
    /// </summary>
    public void crush()
    {
        if (crushcounter > 0)
        {
            return;
        }
        crushcounter = 30;
        UnityEngine.Debug.Log("CRUSHED");
        hit(false, false);
        UnityEngine.Debug.Log("Life: " + energy);
    }

    /// <summary>
    /// Puts the character on a rail: calmdown, flags, then placement at the entry end facing the
    /// exit end. maxgrindcounter is the truncated step count for the rail length: 3 units at 0.3
    /// per step gives 10. GrindingControls also calls this to move on to the next rail.
    /// </summary>
    public void initGrind(GrindingRail rail, bool grindingDirection)
    {
        if (!moveset.grind)
        {
            return;
        }
        calmdown();
        stomping = false;
        falling = false;
        jumping = false;
        this.rail = rail;
        grinding = true;
        lockGrindControls = 16;
        if (rail.fullControl)
        {
            lockGrindControls = 0;
        }
        this.grindingDirection = grindingDirection;
        if (SoundeffectManager.instance)
        {
            SoundeffectManager.instance.grindSound.Play();
        }
        if (grindingDirection)
        {
            trans.localPosition = rail.start;
            trans.LookAt(rail.end, trans.TransformVector(UnityEngine.Vector3.up));
            grindEnd = rail.end;
            grindVector = rail.direction;
        }
        else
        {
            trans.localPosition = rail.end;
            trans.LookAt(rail.start, trans.TransformVector(UnityEngine.Vector3.up));
            grindEnd = rail.start;
            grindVector = -rail.direction;
        }
        if (GrindingCharacterScript.instance)
        {
            GrindingCharacterScript.instance.showGrindRepresentation();
        }
        hideVisualRepresentation();
        grindcounter = 0;
        maxgrindcounter = (int)(rail.distance / grindingspeed);
    }
    /// <summary>
    /// Yaw used as facing after leaving a rail: 180 minus the rail's y angle.
    /// </summary>
    public UnityEngine.Quaternion postGrindDirection()
    {
        return UnityEngine.Quaternion.Euler(0, 180 - rail.transform.rotation.eulerAngles.y, 0);
    }

    /// <summary>
    /// Leaves the rail falling with the rail's propelling speed as speedz and shows the normal
    /// renderers again; does nothing when not grinding.
    /// </summary>
    void stopGrinding()
    {
        if (!grinding)
        {
            return;
        }
        lastViewingdirection = postGrindDirection();
        grinding = false;
        showVisualRepresentation();
        falling = true;
        speedz = rail.getPropellingSpeed();
        GrindingCharacterScript.instance.hideGrindRepresentation();
        if (SoundeffectManager.instance)
        {
            SoundeffectManager.instance.grindSound.Stop();
        }
    }
    /// <summary>
    /// The rail's forward, reversed when grindingDirection is true.
    /// </summary>
    public UnityEngine.Vector3 getLastGrindForward()
    {
        if (grindingDirection)
        {
            return -rail.transform.forward;
        }
        return rail.transform.forward;
    }

    /// <summary>
    /// One grind step: roll from the stick once the lock has run out, then 0.3 along the rail.
    /// After maxgrindcounter + 1 steps the character snaps to grindEnd and the rail's
    /// decideSuccessor picks the next rail and may flip grindingDirection; no successor ends the
    /// grind.
    /// </summary>
    void GrindingControls()
    {
        float sidestep = left() - right();

        if (lockGrindControls > 0)
        {
            lockGrindControls--;
        }
        else
        {
            trans.Rotate(UnityEngine.Vector3.forward * sidestep * grindingRotationspeed);
        }
        trans.localPosition += grindVector * grindingspeed;
        if ((++grindcounter) > maxgrindcounter)
        {
            trans.localPosition = grindEnd;
            GrindingRail next = rail.decideSuccessor(ref grindingDirection);
            if (next == rail)
            {
                UnityEngine.Debug.Log("WTF SAME RAIL");
            }
            if (!next)
            {
                stopGrinding();
            }
            else
            {
                initGrind(next, grindingDirection);
            }
        }
        // Obstacle contact uses hit with invincibility, so lasting contact costs energy once per
        // invincibility window.
        if(GrindingObstacle.collision(GrindingCharacterScript.instance.collisionObject))
        {
            hit(false);
            UnityEngine.Debug.Log("HIT");
        }
        adjustCameraHeight();
        GrindingCharacterScript.instance.updateGrindRepresentation();
    }

    /// <summary>
    /// flyingAngleUD is a pitch in radians: down minus up adds up to 0.05 per frame, held between
    /// -162 and 108 degrees. The step has an up part of 0.45 * |sin| signed by the angle and a
    /// forward part of 0.45 * |cos|, so it never goes backward. Example: angle 0 moves 0.45
    /// forward, angle pi / 2 moves 0.45 up.
    /// </summary>
    void FlyingControls()
    {
        flyingAngleUD += (down() - up()) * 0.05f;

        if (flyingAngleUD > 108f/180f * UnityEngine.Mathf.PI)
        {
            flyingAngleUD = 108f / 180f * UnityEngine.Mathf.PI;
        }
        if (flyingAngleUD < -162f/180f * UnityEngine.Mathf.PI)
        {
            flyingAngleUD = -162f / 180f * UnityEngine.Mathf.PI;
        }

        // Yaw of up to 2 degrees per frame from the stick.
        trans.Rotate(UnityEngine.Vector3.up, (right() - left()) * 2);

        collisionChecker.rotation = trans.rotation;
        UnityEngine.Vector3 flyingVector = trans.TransformVector(UnityEngine.Vector3.up) * abs(1.5f * maxspeed * UnityEngine.Mathf.Sin(flyingAngleUD)) * signum(flyingAngleUD) + trans.TransformVector(UnityEngine.Vector3.forward) * abs(1.5f * maxspeed * UnityEngine.Mathf.Cos(flyingAngleUD));

        // The step is probed and the probe moved back; any Stop or Pushback reaction ends the
        // flight and the step is not taken.
        collisionChecker.position += flyingVector;

        List<CollisionReaction> reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
        collisionChecker.position -= flyingVector;
        foreach (CollisionReaction reaction in reactions)
        {
            switch (reaction)
            {
                case CollisionReaction.Stop:
                case CollisionReaction.StopDamage:
                case CollisionReaction.Pushback:
                case CollisionReaction.PushbackDamage:
                    flying = false;
                    break;
                default:
                    break;
            }
        }

        // Distance is measured from the pad; at 90% the close flag is raised and at 100% the
        // flight ends.
        float distance = (trans.localPosition - flyingStartpoint).magnitude;
        flyingCloseToMaxDist = (distance >= 0.9f * maxFlightDistance);
        if (distance >= maxFlightDistance)
        {
            flying = false;
        }
        if (flying)
        {
            trans.localPosition += flyingVector;
        }

        if (FlightApple.instance != null)
        {
            // The FlightApple is placed ten steps ahead along the current flight direction.
            FlightApple.instance.transform.position = trans.localPosition + 10 * flyingVector;
        }

        // The camera height aims one unit below the flight height.
        jumpBaseHeightGoal = trans.localPosition.y - 1;
        adjustCameraHeight();
    }

    /// <summary>
    /// Launch from a bouncing object, ignored in the air; the character starts falling upward with
    /// speedz set to bouncestrength.
    /// </summary>
    public void bounce(float bouncestrength)
    {
        if (jumping || falling)
        {
            return;
        }
        speedz = bouncestrength;
        SoundeffectManager.instance.jump2Sound.Play();
        falling = true;
    }
    /// <summary>
    /// Caps a downward speed at -0.9, which is 1.5 * maximumFallspeed, the stomp speed.
    /// </summary>
    float strangeSpeedZCatcher(float x)
    {
        if (x < -maximumFallspeed * 1.5f)
        {
            return -maximumFallspeed * 1.5f;
        }
        return x;
    }
    /// <summary>
    /// True when the carried momentum is strong (any axis beyond 0.2 either way) or the new step
    /// points against it on any axis. Example: momentum (0.1, 0, 0) with step (-0.3, 0, 0) returns
    /// true.
    /// </summary>
    bool enforceSlide(UnityEngine.Vector3 translation, UnityEngine.Vector3 runningmomentum)
    {
        if ((runningmomentum.x > 0.2f
            || runningmomentum.x < -0.2f
            || runningmomentum.y > 0.2f
            || runningmomentum.y < -0.2f
            || runningmomentum.z > 0.2f
            || runningmomentum.z < -0.2f) || ((translation.x > 0 && runningmomentum.x < 0)
            || (translation.x < 0 && runningmomentum.x > 0)
            || (translation.y > 0 && runningmomentum.y < 0)
            || (translation.y < 0 && runningmomentum.y > 0)
            || (translation.z > 0 && runningmomentum.z < 0)
            || (translation.z < 0 && runningmomentum.z > 0)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clamps each axis on its own to maxspeed times 1 walking, 2 running or 3 rushing, so a
    /// diagonal can be longer than the limit. Example walking: (0.4, 0, -0.5) becomes (0.3, 0,
    /// -0.3).
    /// </summary>
    UnityEngine.Vector3 speedlimit(UnityEngine.Vector3 v)
    {
        float x = (v.x > 0 ? min(v.x, maxspeed * (!rushing ? !run() ? 1 : 2 : 3 )) : -min(-v.x, maxspeed * (!rushing ? !run() ? 1 : 2 : 3)));
        float y = (v.y > 0 ? min(v.y, maxspeed * (!rushing ? !run() ? 1 : 2 : 3)) : -min(-v.y, maxspeed * (!rushing ? !run() ? 1 : 2 : 3)));
        float z = (v.z > 0 ? min(v.z, maxspeed * (!rushing ? !run() ? 1 : 2 : 3)) : -min(-v.z, maxspeed * (!rushing ? !run() ? 1 : 2 : 3)));
        return new UnityEngine.Vector3(x, y, z);
    }

    /// <summary>
    /// True for angles within 0.1 degrees of 0 or 180.
    /// </summary>
    bool extremeAngle(float angle)
    {
        bool ret = (angle < (0.1f) || angle > 180f - (0.1f));
        return ret;
    }
    /// <summary>
    /// False for slope rotations matching a quarter turn about x or z; LateUpdate treats such
    /// uneven ground as flat.
    /// </summary>
    bool allowedSteepness(UnityEngine.Quaternion steepness)
    {
        return !(extremeAngle(UnityEngine.Quaternion.Angle(steepness, xextreme)) || extremeAngle(UnityEngine.Quaternion.Angle(steepness, zextreme)));
    }

    /// <summary>
    /// Hides the normal renderers during grinding; showVisualRepresentation below undoes it.
    /// </summary>
    void hideVisualRepresentation()
    {
        for(int i=0; i<visualRepresentation.Length; i++)
        {
            if(visualRepresentation[i])
            {
                visualRepresentation[i].enabled = false;
            }
        }
    }
    void showVisualRepresentation()
    {
        for (int i = 0; i < visualRepresentation.Length; i++)
        {
            if (visualRepresentation[i])
            {
                visualRepresentation[i].enabled = true;
            }
        }
    }

    void debugTestBehaviour()
    {
        if(!grinding && !debugtestbehaviourflag)
        {
            initGrind(null, true);
            debugtestbehaviourflag = true;
        }
        if(up() > 0)
        {
            stopGrinding();
        }
    }

    /// <summary>
    /// Plays the stomp sound and marks it played; LateUpdate clears the mark once stomping has
    /// ended.
    /// </summary>
    public void playStompSoundEffect()
    {
        if (SoundeffectManager.instance)
        {
            SoundeffectManager.instance.stompSound.Play();
        }
        hasPlayedStompEffect = true;
    }
    /// <summary>
    /// One frame of player control. Early-outs come first (pause, ignored frame, respawn freeze,
    /// crush freeze), then stomp handling, then flying or grinding, each of which ends the frame.
    /// Otherwise it snaps to ground, sidesteps, jumps and applies gravity, builds the step from
    /// input and momentum, bends it by ground effects and slides, and finally probes and commits it
    /// with fallbacks for steps and walls.
    /// </summary>
    void LateUpdate()
    {
        // Pause or a textbox rests the animation and also marks the first frame afterwards to be
        // skipped.
        if(GameManager.instance.textbox || GameManager.instance.pauseMenuSwitch)
        {
            UserAnimationStateMachine.instance.animstate = AnimationState.Resting;
            this.ignoreOneFrame = true;
            return;
        }

        if(!stomping && hasPlayedStompEffect)
        {
            hasPlayedStompEffect = false;
        }
        // Script input advances before the skip checks, so scripted timing keeps counting through
        // ignored and frozen frames, but not during pause.
        if (autoMovement)
        {
            updateAutoMovement();
        }

        if (ignoreOneFrame)
        {
            ignoreOneFrame = false;
            return;
        }


        if (tosafepointtimer > 0)
        {
            tosafepointtimer--;
            return;
        }

        // While crushed nothing further runs, including the hit timer countdown.
        if (crushcounter > 0)
        {
            crushcounter--;
            return;
        }

        if (hittimer > 0)
        {
            hittimer--;
        }

        if (GamePadScript.instance.selectButton())
        {
            if(UIHider.instance!=null)
            {
                UIHider.instance.inform();
            }
        }

        checkOnOffMove();

        // Take-off lift after initFly: 0.6 per frame without a collision probe, and flying starts
        // on the fifth lifted frame.
        if(initialisingFly > 0)
        {
            UnityEngine.Vector3 pos = trans.localPosition;
            trans.localPosition = new UnityEngine.Vector3(pos.x, pos.y + 0.6f, pos.z);
            if((--initialisingFly) == 0)
            {
                flying = true;
            }
        }

        if(stuntimer > 0)
        {
            stuntimer--;
        }
        if (hittimer > 0)
        {
            hittimer--;
        }
        // A stomp that has reached the ground plays its effect once and ends.
        if (stomping && !falling)
        {
            playStompSoundEffect();
            stomping = false;
        }
        // Starting a stomp ends flight and any rush with its momentum dropped, and restarts the
        // jump chain.
        if (stomp())
        {
            flying = false;
            stomping = true;
            falling = true;
            if (rushing)
            {
                rushStopper(true);
            }
            jumpcounter = 0;
        }
        // Flying replaces all ground movement for this frame.
        if (flying)
        {
            FlyingControls();
            return;
        }

        if (grinding)
        {
            GrindingControls();
            // Running grinds twice as fast by taking a second step, which is skipped if the first
            // step left the rail.
            if(run() && grinding)
            {
                GrindingControls();
            }
            return;
        }

        // No return follows this point, so the deactivateFilter call at the end of the method
        // pairs with this one.
        GameManager.instance.initFilter();

        lastTranslation = collisionChecker.position - lastPosition;
        lastPosition = collisionChecker.position;

        // speedz is capped before any probing: -0.9 when stomping, -0.6 otherwise.
        if (speedz < -maximumFallspeed)
        {
            if (stomping)
            {
                speedz = -1.5f * maximumFallspeed;
            }
            else
            {
                speedz = -maximumFallspeed;
            }
        }

        

        // With no ground found and the checker inside something, the soft correction goes first;
        // if it fails, the hard correction repeats until GameManager reports none, and stabilise
        // runs only if a hard correction moved the character.
        if (!groundContact())
        {
            if (stuck())
            {
                bool gotStuck = false;
                if (!this.characterStuckCorrectionSoft())
                {
                    while (this.characterStuckCorrection())
                    {
                        gotStuck = true;
                    }
                    if (gotStuck)
                    {
                        this.stabilise();
                    }
                }
                if (debugOutput)
                {
                    UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
                    if (comp.magnitude >= 2f)
                    {
                        UnityEngine.Debug.Log("ISSUE 1");
                    }
                }
            }
        }
        if (camera == null)
        {
            camera = CameraScript.instance;
        }
        adjustCameraHeight();

        GroundEffect ge = null;

        ge = checkGround();

        // The ground effect also sets the camera's doubleDistance.
        if (ge != null)
        {
            CameraScript.instance.doubleDistance = ge.increasedDistance;
        }

        // Only non-sliding ground refreshes the jump grace and the jump multiplier source.
        if (ge != null && !ge.sliding)
        {
            inputdelaycompensation = 5;
            lastGroundEffect = ge;
        }

        // && binds tighter than ||, so once a sidestep has started the shift repeats every frame
        // while leftsidestepcounter is above zero; in the air leftSidestep is not called, so the
        // counter does not fall but the shift still repeats. Each shift is one unit to the
        // character's left and is probed first; a blocked shift is dropped.
        if (!falling && !jumping && leftSidestep() || leftsidestepcounter > 0)
        {
            
            UnityEngine.Vector3 pos = collisionChecker.position;
            collisionChecker.position = collisionChecker.position + trans.TransformVector(UnityEngine.Vector3.left) * 1f;
            List<CollisionReaction> sidestepReactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
            bool b = true;
            foreach (CollisionReaction reaction in sidestepReactions)
            {
                switch (reaction)
                {
                    case CollisionReaction.Stop:
                    case CollisionReaction.StopDamage:
                    case CollisionReaction.Pushback:
                    case CollisionReaction.PushbackDamage:
                        b = false;
                        break;
                    default:
                        break;
                }
            }
            if (b)
            {
                trans.localPosition = trans.localPosition + trans.TransformVector(UnityEngine.Vector3.left) * 1f;
                collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
                camera.updatePosition(trans.TransformVector(UnityEngine.Vector3.left) * 1);
            }
            else
            {
                collisionChecker.position = pos;
            }
            
        }
        if (debugOutput)
        {
            UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
            if (comp.magnitude >= 2f)
            {
                UnityEngine.Debug.Log("ISSUE 2");
            }
        }

        // Same as the left sidestep, to the character's right.
        if (!falling && !jumping && rightSidestep() || rightsidestepcounter > 0)
        {
            UnityEngine.Vector3 pos = collisionChecker.position;
            collisionChecker.position = collisionChecker.position + trans.TransformVector(UnityEngine.Vector3.right) * 1f;
            List<CollisionReaction> sidestepReactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
            bool b = true;
            foreach (CollisionReaction reaction in sidestepReactions)
            {
                switch (reaction)
                {
                    case CollisionReaction.Stop:
                    case CollisionReaction.StopDamage:
                    case CollisionReaction.Pushback:
                    case CollisionReaction.PushbackDamage:
                        b = false;
                        break;
                    default:
                        break;
                }
            }
            if (b)
            {
                UnityEngine.Vector3 movement = trans.TransformVector(UnityEngine.Vector3.right);
                trans.localPosition = trans.localPosition + movement;
                collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
                camera.updatePosition(movement);
            }
            else
            {
                collisionChecker.position = pos;
            }

        }
        if (debugOutput)
        {
            UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
            if (comp.magnitude >= 2f)
            {
                UnityEngine.Debug.Log("ISSUE 3");
            }
        }

        // A jump needs ground or remaining grace frames and no rise already in progress; while
        // sliding after a sliding jump has been recorded it is refused.
        if (!falling || inputdelaycompensation > 0)
        {
            if (!jumping)
            {
                if (jump())
                {
                    if (!sliding || !slidingjump || this.slidingjumpflag)
                    {
                        // A ground multiplier m applies only when m < 1, or when m > 1 and the
                        // jump pad ability is unlocked; otherwise the factor is 1. Example: m = 2
                        // with the ability on a first jump gives 0.4 * 2 = 0.8.
                        speedz = jumpInitialspeed * ((lastGroundEffect == null || (lastGroundEffect.jumpheightmultiplicator >= 1 && (lastGroundEffect.jumpheightmultiplicator <= 1 || !moveset.jumpingpad))) ? 1 : lastGroundEffect.jumpheightmultiplicator);
                        inputdelaycompensation = 0;

                        // jumpcounter selects the jump: 1 keeps the first speed, 2 and 3 override
                        // it with the double and triple speeds, and the third also starts the
                        // triple jump animation and restarts the chain.
                        this.jumpcounter++;
                        switch (this.jumpcounter)
                        {
                            case 1:
                                if (SoundeffectManager.instance)
                                {
                                    SoundeffectManager.instance.jumpSound.Play();
                                }
                                break;
                            case 2:
                                if (SoundeffectManager.instance)
                                {
                                    SoundeffectManager.instance.jump2Sound.Play();
                                }
                                break;
                            case 3:
                                if (SoundeffectManager.instance)
                                {
                                    SoundeffectManager.instance.jump3Sound.Play();
                                }
                                break;
                        }
                        if (this.jumpcounter == 2)
                        {
                            speedz = doublejumpInitialspeed * ((lastGroundEffect == null || (lastGroundEffect.jumpheightmultiplicator >= 1 && (lastGroundEffect.jumpheightmultiplicator <= 1 || !moveset.jumpingpad))) ? 1 : lastGroundEffect.jumpheightmultiplicator);
                        }
                        if (this.jumpcounter == 3)
                        {
                            speedz = triplejumpInitialspeed * ((lastGroundEffect == null || (lastGroundEffect.jumpheightmultiplicator >= 1 && (lastGroundEffect.jumpheightmultiplicator <= 1 || !moveset.jumpingpad))) ? 1 : lastGroundEffect.jumpheightmultiplicator);
                            UserAnimationStateMachine.instance.inittriplejump();
                            this.jumpcounter = 0;
                        }
                        jumping = true;
                        // Skips gravity for this frame, so the launch speed is applied in full.
                        goto escape;
                    }
                }
                
            }
        }
        if (jumping)
        {
            speedz *= 1 - jumpgravity;

            // Once the rise slows below 0.05 it is flipped to -0.05, which ends the jump just
            // below.
            if (speedz < 0.05)
            {
                speedz = -0.05f;
            }

            // Releasing the jump button ends the rise early as well.
            if (jumpStop() || speedz < 0)
            {
                if (jumping)
                {
                    jumping = false;
                }
                falling = true;
            }
        }
        else if (falling)
        {
            // Grace frames run out only while falling.
            if (this.inputdelaycompensation > 0)
            {
                this.inputdelaycompensation--;
            }
            if (speedz > 0)
            {
                speedz *= 1 - standardgravity;
            }
            else
            {
                speedz *= 1 + standardgravity;
            }

            // Near the top of an arc speedz is forced to -0.05, so every fall starts by sinking.
            if (abs(speedz) < 0.05)
            {
                speedz = -0.05f;
            }
            if (speedz < -maximumFallspeed)
            {
                speedz = -maximumFallspeed;
            }

            
            // Reaching the floor height lands the character.
            if (collisionChecker.position.y < absoluteZero)
            {
                UnityEngine.Vector3 mov = new UnityEngine.Vector3(0, absoluteZero - collisionChecker.position.y, 0);
                trans.localPosition += mov;
                collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
                speedz = 0;
                falling = false;
            }
        }
        escape:
        if (debugOutput)
        {
            UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
            if (comp.magnitude >= 2f)
            {
                UnityEngine.Debug.Log("ISSUE 4");
            }
        }
        if (!falling && !jumping)
        {
            speedz = 0f;
        }

        UnityEngine.Vector3 translation;
        // Rushing, when not stomping, takes its step from rushingControls. A step longer than 1.5
        // * maxspeed sets runningcounter to 60; the post-decrement compare then stores that step
        // as runningmomentum on that frame only and leaves the counter at 59.
        if (this.rushing && !this.stomping)
        {
            translation = rushingControls();
            if(translation.magnitude > maxspeed * 1.5)
            {
                this.runningcounter = 60;
            }
            if ((this.runningcounter--) == 60)
            {
                this.runningmomentum = translation;
            }
            speedx = translation.x;
            speedy = translation.z;
        }
        else
        {
            // Walking. sum is the sum of the squared stick values and abs, a local that hides the
            // abs helper, the planar speed. Running sets the length to 2 * maxspeed. Otherwise,
            // when abs exceeds maxspeed * sum, the length becomes the larger of maxspeed * sum and
            // 0.75 * maxspeed * abs. Example: right at 0.5 gives 0.15 with sum 0.25 and ends at
            // 0.075; a full diagonal (0.3, 0.3) with sum 2 stays about 0.42.
            speedx = right() * maxspeed - left() * maxspeed;
            speedy = up() * maxspeed - down() * maxspeed;
            float sum = left() * left() + up() * up() + right() * right() + down() * down();
            float abs = UnityEngine.Mathf.Sqrt(speedx * speedx + speedy * speedy);
            if(abs != 0 && sum > 0)
            {
                if (run())
                {
                    speedx = speedx / abs * maxspeed * 2;
                    speedy = speedy / abs * maxspeed * 2;
                }
                else if (abs > maxspeed * sum)
                {
                    speedx = speedx * maxspeed * max(sum / abs, 0.75f);
                    speedy = speedy * maxspeed * max(sum / abs, 0.75f);
                }

            }
            

            UnityEngine.Vector3 cameraPos = camera.trans.InverseTransformPoint(trans.localPosition);

            // The jump chain resets after maxjumptimer grounded frames, or at once in the air when
            // the planar speed is under 0.85 * maxspeed (0.255), so chained jumps need near full
            // speed. jumptimer is only zeroed by these resets, so grounded frames from separate
            // landings add up.
            if (jumpcounter > 0)
            {
                if (!falling && !jumping)
                {
                    if ((++jumptimer) > maxjumptimer)
                    {
                        jumptimer = 0;
                        jumpcounter = 0;
                    }
                }
                else if (abs < 0.85f * maxspeed)
                {
                    jumptimer = 0;
                    jumpcounter = 0;
                }
            }


            if (debugOutput)
            {
                UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
                if (comp.magnitude >= 2f)
                {
                    UnityEngine.Debug.Log("ISSUE 5");
                }
            }

            // movementVector maps the stick to world directions relative to the camera and mixes
            // in carried momentum.
            translation = movementVector(speedx, speedy);
            speedxWorld = translation.x;
            speedyWorld = translation.z;
            short factor = 0;
            // With no carry-over the whole buffer is set to the current step while running. With
            // carry-over it is refilled the same way only when not sliding and enforceSlide is
            // false, that is, momentum is weak and not opposed.
            if (this.runningcounter == 0)
            {
                if (run())
                {
                    for(int i=0; i<30; i++)
                    {
                        this.momentumcollector[i] = translation;
                    }
                }
            }
            else
            {
                if (!sliding && !enforceSlide(translation, this.runningmomentum))
                {
                    if (run())
                    {
                        for (int i = 0; i < 30; i++)
                        {
                            this.momentumcollector[i] = translation;
                        }
                    }
                }
            }
            // Running and slippery ground each count as a factor while the stick is used, raising
            // runningcounter to at least 30 or 60.
            if (sum > 0)
            {
                if (run())
                {
                    factor++;
                }
                if (ge!=null && ge.slippery)
                {
                    factor++;
                }
            }
            if(factor > 0)
            {
                this.runningcounter = (short)max(runningcounter, 30 * factor);
            }

            // One slot is written per frame, but above 60 only when runningcounter is divisible by
            // 3 and between 31 and 60 only when it is even. The slot gets zero when not running,
            // not triple jumping and not on slippery ground, or with no stick off slippery ground;
            // otherwise it gets the current step.
            if (this.runningcounter > 60)
            {
                
                if (this.runningcounter % 3 == 0)
                {
                    this.momentumcollector[momentumcollectorindex++] = !run() && !UserAnimationStateMachine.instance.triplejump && (ge == null || !ge.slippery) || sum <= 0 && (ge == null || !ge.slippery) ? UnityEngine.Vector3.zero : translation;
                }
            }
            else if (this.runningcounter > 30)
            {
                
                if (this.runningcounter % 2 == 0)
                {
                    this.momentumcollector[momentumcollectorindex++] = !run() && !UserAnimationStateMachine.instance.triplejump && (ge == null || !ge.slippery) || sum <= 0 && (ge == null || !ge.slippery) ? UnityEngine.Vector3.zero : translation;
                }
            }
            else
            {
                this.momentumcollector[momentumcollectorindex++] = !run() && !UserAnimationStateMachine.instance.triplejump && (ge == null || !ge.slippery) || sum <= 0 && (ge == null || !ge.slippery) ? UnityEngine.Vector3.zero : translation;
            }
            
            if (this.momentumcollectorindex > 29)
            {
                this.momentumcollectorindex = 0;
            }
            // runningmomentum is the plain mean of all 30 slots. Example: 15 slots of (0.6, 0, 0)
            // and 15 zeros give (0.3, 0, 0).
            runningmomentum = UnityEngine.Vector3.zero;
            for(int i=0; i<30; i++)
            {
                runningmomentum += this.momentumcollector[i];
            }
            runningmomentum /= 30f;if (stuntimer > 0)
            {
                // A stun drops all carried momentum.
                runningmomentum = UnityEngine.Vector3.zero;
                this.runningcounter = 0;
            }

            // Facing follows the step only while there is stick input; otherwise the stored facing
            // is kept.
            if (speedx != 0 || speedy != 0)
            {
                this.lastViewingdirection = UnityEngine.Quaternion.LookRotation(translation);
            }
            trans.rotation = this.lastViewingdirection;
            if (UserAnimationStateMachine.instance.triplejump)
            {
                UserAnimationStateMachine.instance.triplejumpanim();
            }
        }

        // Stomping cancels horizontal movement and dives at 0.9 per frame.
        if (stomping)
        {
            translation = UnityEngine.Vector3.zero;
            speedz = -maximumFallspeed * 1.5f;
        }

        if (!jumping && !falling)
        {
            walljumpLimiter = false;
        }
        if (walljumpLimiter && translation.magnitude > 0.1f)
        {
            translation = translation.normalized * 0.1f;
        }

        if (debugOutput)
        {
            UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
            if (comp.magnitude >= 2f)
            {
                UnityEngine.Debug.Log("ISSUE 6");
            }
        }
        // Ground effects bend the step. On uneven ground the step is rotated by the slope and its
        // y becomes speedz; a slope with identity or vertical steepness is treated as flat for
        // this frame only.
        if (ge != null)
        {
            if (ge.uneven && !jumping && !falling)
            {

                if (ge.steepness == UnityEngine.Quaternion.identity || !allowedSteepness(ge.steepness))
                {
                    ge.uneven = false;
                    resetUneven = true;
                }
                else
                {
                    translation = ge.steepness * translation;
                    speedz = translation.y;
                }
                if(debugOutput && speedz <= -2f)
                {
                    UnityEngine.Debug.Log(" SPEEDZ ISSUE 1");
                }
            }

            // Moving ground adds its own motion: y to speedz, x and z to the step.
            if (ge.translating)
            {
                speedz += ge.translation.y;
                if (debugOutput && speedz <= -2f)
                {
                    UnityEngine.Debug.Log(" SPEEDZ ISSUE 2");
                }
                translation += new UnityEngine.Vector3(
                    ge.translation.x,
                    0,
                    ge.translation.z
                );
            }

            // On a sphere the moved foot point is pulled back onto the sphere: the new direction
            // from the center times the current radius, minus the current foot point, gives the
            // step, and its y becomes speedz.
            if (ge.sphere && !jumping)
            {
                UnityEngine.Vector3 sphereCenter = ge.sphereCenter;
                UnityEngine.Vector3 directionalvector = (collisionChecker.position + collisionProvider.footOffset() + translation - ge.sphereCenter).normalized;
                UnityEngine.Vector3 oldDistanceVector = collisionChecker.position + CollisionProvider.instance.footOffset() - ge.sphereCenter;
                translation = sphereCenter + directionalvector * oldDistanceVector.magnitude - collisionChecker.position - collisionProvider.footOffset();
                speedz = translation.y;
            }

            runningspeedEffect = ge.runningspeedmultiplicator;
        }
        // On uneven ground speedz equals the step's y, so the surface multiplier scales both to
        // keep them matched.
        translation *= runningspeedEffect;
        if (ge != null && ge.uneven && !jumping && !falling)
        {
            speedz *= runningspeedEffect;
        }
        if (debugOutput)
        {
            UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
            if (comp.magnitude >= 2f)
            {
                UnityEngine.Debug.Log("ISSUE 7");
            }
        }
        if (!jumping && !falling)
        {
            slidingjumpflag = false;
        }
        // Slide handling while slide frames remain. If a jump starts now, the slide's horizontal
        // part is stored as slidingMomentum for the whole sliding jump. Otherwise the character is
        // held on the slope: one slide frame is used and the rise, fall, jump chain and speedz are
        // reset.
        if (slidingcounter > 0 && this.slidingVector != UnityEngine.Vector3.zero)
        {
            if (!(this.slidingjumpflag && (jumping || falling)))
            {
                if (jumping && !this.slidingjump)
                {
                    this.slidingjumpflag = true;
                    this.slidingjump = true;
                    this.slidingMomentum = new UnityEngine.Vector3(this.slidingVector.x, 0, this.slidingVector.z);
                }
                else
                {
                    this.slidingcounter--;
                    jumping = false;
                    falling = false;
                    this.slidingjumpflag = false;
                    this.jumpcounter = 0;


                    speedz = 0f;

                    UnityEngine.Vector3 oldtranslation = translation;
                    // Running boosts input by 2 - ratio, where ratio is slidingMomentumCounter /
                    // 30; ratio 0.5 gives 1.5, and walking keeps factor 1.
                    translation *= !run(true) ? 1 : 2 - (this.slidingMomentumCounter / this.maximumSlidingmomentumCounter);
                    if (translation.sqrMagnitude != 0)
                    {
                        eliminateRunningMomentum();
                        // Any input drops running momentum and is split into the part along
                        // slidingVector and the rest. If that part plus slidingVector is longer
                        // than slidingVector, ratio * slidingVector is added. Otherwise the uphill
                        // part is scaled by 1.3 - ratio, which at ratio 1 keeps 0.3 of it.
                        UnityEngine.Vector3 extractedMovmentVector = UnityEngine.Vector3.Project(translation, this.slidingVector);
                        UnityEngine.Vector3 orthogonalMovmentVector = translation - extractedMovmentVector;
                        UnityEngine.Vector3 projected = extractedMovmentVector + this.slidingVector;
                        if (projected.sqrMagnitude > this.slidingVector.sqrMagnitude)
                        {
                            translation += (this.slidingMomentumCounter / this.maximumSlidingmomentumCounter) * this.slidingVector;
                        }
                        else
                        {
                            translation = orthogonalMovmentVector + (this.slidingMomentumCounter / this.maximumSlidingmomentumCounter) * this.slidingVector + (1f - this.slidingMomentumCounter / this.maximumSlidingmomentumCounter + 0.3f) * extractedMovmentVector;
                            UnityEngine.Debug.Log("Ignore Parallel Component");
                        }
                    }
                    else
                    {
                        // With no input the character drifts ratio * slidingVector.
                        translation = this.slidingMomentumCounter / this.maximumSlidingmomentumCounter * this.slidingVector;
                    }
                    // The result is capped at length maxspeed walking, or twice that running.
                    if (translation.sqrMagnitude > (!run(true) ? 1 : 4) * (maxspeed * maxspeed))
                    {
                        translation = translation.normalized * maxspeed * (!run(true) ? 1 : 2);
                    }


                    // A step that would climb is replaced by the pre-slide step; otherwise its y
                    // drives speedz, no faster than -0.9.
                    if (translation.y > 0)
                    {
                        translation = oldtranslation;
                    }
                    else
                    {
                        speedz = strangeSpeedZCatcher(translation.y);
                    }
                    if (debugOutput && speedz <= -2f)
                    {
                        UnityEngine.Debug.Log(" SPEEDZ ISSUE 2");
                    }
                }
            }
                
            
        }
        if (debugOutput)
        {
            UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
            if (comp.magnitude >= 2f)
            {
                UnityEngine.Debug.Log("ISSUE 7");
            }
        }

        // During a sliding jump the stored slide momentum is added every frame.
        if (this.slidingjumpflag)
        {
            translation += this.slidingMomentum;
        }
        // The slide ends only once its frames are used up and the character is on the ground.
        if (slidingcounter <= 0 || this.slidingVector == UnityEngine.Vector3.zero)
        {
            if (!jumping && !falling)
            {
                sliding = slidingjump = slidingjumpflag = false;
            }
        }

        if (!jumping && !falling)
        {
            slidingjumpflag = false;
        }
        // oldPosition is where the probe starts this frame; newebenepos is the checker height
        // after adding speedz.
        UnityEngine.Vector3 oldPosition = collisionChecker.position;
        float newebenepos = collisionChecker.position.y + speedz;
        if (debugOutput && speedz <= -2f)
        {
            UnityEngine.Debug.Log(" SPEEDZ ISSUE 3");
        }
        
        translation = speedlimit(translation);
        if (debugOutput && translation.magnitude >= 2f)
        {
            UnityEngine.Debug.Log("ISSUE 8");
        }

        UnityEngine.Vector3 checkerStart = collisionChecker.position;

        // First try: the full step and the new height in a single probe.
        collisionChecker.position = new UnityEngine.Vector3(
            collisionChecker.position.x + translation.x,
            newebenepos,
            collisionChecker.position.z + translation.z
        );

        List<CollisionReaction> reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
        
        bool flag = true;
        bool pushFlag = false;
        foreach (CollisionReaction reaction in reactions)
        {
            if (reaction == CollisionReaction.Stop || reaction == CollisionReaction.StopDamage)
            {
                flag = false;
            }
            if (reaction == CollisionReaction.Pushback || reaction == CollisionReaction.PushbackDamage)
            {
                pushFlag = true;
            }
        }

        // A push reaction moves the character back from the probe start by the step in x and z, at
        // the target height.
        if (pushFlag)
        {
            trans.localPosition = new UnityEngine.Vector3(
                checkerStart.x - translation.x,
                newebenepos,
                checkerStart.z - translation.z
            );
            collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
        }
        else if (flag)
        {
            if (debugOutput && speedz <= -2f)
            {
                UnityEngine.Debug.Log(" SPEEDZ ISSUE 3");
            }
            // Free: the full step including speedz is applied and the camera follows it.
            UnityEngine.Vector3 localpos = trans.localPosition;
            localpos = 
            trans.localPosition = new UnityEngine.Vector3(
                localpos.x + translation.x,
                localpos.y + speedz,
                localpos.z + translation.z
            );
            collisionChecker.position = localpos + new UnityEngine.Vector3(0, 0.57f, 0);
            camera.updatePosition(translation);
            if (debugOutput)
            {
                UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
                if (comp.magnitude >= 2f)
                {
                    UnityEngine.Debug.Log("ISSUE 9");
                }
            }
        }
        else
        {
            // Blocked. While not falling the probe is raised by a step height: the step length
            // when walking on flat ground, capped at maxspeed when sliding, jumping or on uneven
            // ground, so low ledges can be climbed.
            if (!falling)
            {
                collisionChecker.position = new UnityEngine.Vector3(
                    collisionChecker.position.x,
                    collisionChecker.position.y + ((!sliding && !jumping && (ge == null || !ge.uneven)) ? translation.magnitude : min(translation.magnitude, maxspeed)),
                    collisionChecker.position.z
                );

                reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);

                flag = true;
                foreach (CollisionReaction reaction in reactions)
                {
                    if (reaction == CollisionReaction.Stop || reaction == CollisionReaction.StopDamage)
                    {
                        flag = false;
                    }
                    if (reaction == CollisionReaction.Pushback || reaction == CollisionReaction.PushbackDamage)
                    {
                        pushFlag = true;
                    }
                }
            }

            if (pushFlag)
            {
                trans.localPosition = new UnityEngine.Vector3(
                    checkerStart.x - translation.x,
                    newebenepos,
                    checkerStart.z - translation.z
                );
                this.collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
            }
            else if (flag)
            {
                // Raised probe free: the raised move is applied and groundContact settles the
                // character onto the ledge.
                UnityEngine.Vector3 localpos = trans.localPosition;
                localpos =
                trans.localPosition = new UnityEngine.Vector3(
                    localpos.x + translation.x,
                    localpos.y + speedz + ((!sliding && !jumping && (ge == null || !ge.uneven)) ? translation.magnitude : min(translation.magnitude, maxspeed)),
                    localpos.z + translation.z
                );
                collisionChecker.position = localpos + new UnityEngine.Vector3(0, 0.57f, 0);
                camera.updatePosition(translation);
                if (debugOutput)
                {
                    UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
                    if (comp.magnitude >= 2f)
                    {
                        UnityEngine.Debug.Log("ISSUE 10");
                    }
                }

                this.groundContact();
                if (debugOutput)
                {
                    UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
                    if (comp.magnitude >= 2f)
                    {
                        UnityEngine.Debug.Log("ISSUE 12");
                    }
                }
            }
            else
            {
                // Still blocked: the step is tried axis by axis at shrinking sizes.
                bool wallnotblocking = false;

                // Hitting a wall during a hard-blocked rotating-ground slide drops its slide
                // momentum.
                if (hardblockslidingcontrol)
                {
                    hardblockslidingcontrol = false;
                    slidingMomentumCounter = 0f;
                }

                collisionChecker.position = checkerStart;

                float basespeed = 0f;
                float tmp = trans.localPosition.y;
                // basespeed is the lift added to each axis probe, only on the ground: |x| + |z|,
                // capped at maxspeed, or twice that running.
                if (!jumping && !falling)
                {
                    basespeed = min(abs(translation.z) + abs(translation.x), maxspeed * (!run() ? 1 : 2));
                }
                // z and x mark axes without movement. Inside the loop x is never set and the
                // loop's update clears z, so once entered it runs three rounds at factors 0.57,
                // 0.285 and 0.1425. Each round probes z, x, then z again, and each free probe
                // becomes the new start, so progress adds up.
                bool z = translation.z == 0;
                bool x = translation.x == 0;
                if (!x || !z)
                {
                    for (float factor = 0.57f; factor > 0.1f && (!x || !z); z = false, factor /= 2)
                    {
                        if (!z)
                        {
                            flag = true;
                            collisionChecker.position = new UnityEngine.Vector3(
                                checkerStart.x,
                                checkerStart.y + (basespeed * factor) + 0f,
                                checkerStart.z + (translation.z * factor)
                            );
                            reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
                            foreach (CollisionReaction reaction in reactions)
                            {
                                if (reaction == CollisionReaction.Stop || reaction == CollisionReaction.StopDamage)
                                {
                                    flag = false;
                                }
                            }
                            if (!flag)
                            {
                                collisionChecker.position = checkerStart;
                            }
                            else
                            {
                                z = true;
                                checkerStart = collisionChecker.position;
                            }
                        }
                        if (!x)
                        {
                            flag = true;
                            collisionChecker.position = new UnityEngine.Vector3(
                                checkerStart.x + (translation.x * factor),
                                checkerStart.y + (basespeed * factor) + 0f,
                                checkerStart.z
                            );
                            reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
                            foreach (CollisionReaction reaction in reactions)
                            {
                                if (reaction == CollisionReaction.Stop || reaction == CollisionReaction.StopDamage)
                                {
                                    flag = false;
                                }
                            }
                            if (!flag)
                            {
                                collisionChecker.position = checkerStart;
                            }
                            else
                            {
                                checkerStart = collisionChecker.position;
                            }
                            
                        }
                        if(!z)
                        {
                            flag = true;
                            collisionChecker.position = new UnityEngine.Vector3(
                                checkerStart.x,
                                checkerStart.y + (basespeed * factor) + 0f,
                                checkerStart.z + (translation.z * factor)
                            );
                            reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
                            foreach (CollisionReaction reaction in reactions)
                            {
                                if (reaction == CollisionReaction.Stop || reaction == CollisionReaction.StopDamage)
                                {
                                    flag = false;
                                }
                            }
                            if (!flag)
                            {
                                collisionChecker.position = checkerStart;
                            }
                            else
                            {
                                checkerStart = collisionChecker.position;
                            }
                        }
                    }
                }
                if (debugOutput)
                {
                    UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
                    if (comp.magnitude >= 2f)
                    {
                        UnityEngine.Debug.Log("ISSUE 12");
                    }
                }
                // Vertical part: speedz is tried at 1, 1/2, 1/4 and 1/8 of its size until a probe
                // moves.
                checkerStart = collisionChecker.position;

                if (speedz != 0)
                {
                    for (float factor = 1f; factor > 0.1f && checkerStart == collisionChecker.position; factor /= 2)
                    {
                        flag = true;
                        collisionChecker.position = new UnityEngine.Vector3(
                            checkerStart.x,
                            checkerStart.y + (speedz * factor),
                            checkerStart.z
                        );
                        reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
                        foreach (CollisionReaction reaction in reactions)
                        {
                            if (reaction == CollisionReaction.Stop || reaction == CollisionReaction.StopDamage)
                            {
                                flag = false;
                            }
                        }
                        if (!flag)
                        {
                            collisionChecker.position = checkerStart;
                        }
                    }
                    
                }

                // Rising but moved less than half of speedz means a ceiling: the rise ends and
                // falling starts at zero speed.
                if (speedz > 0)
                {
                    if(abs(oldPosition.y - collisionChecker.position.y) < abs(speedz) / 2)
                    {
                        if (jumping)
                        {
                            jumping = false;
                        }
                        falling = true;
                        speedz = 0f;
                    }
                }

                // The net probe travel is applied to the character and the camera.
                UnityEngine.Vector3 complete = collisionChecker.position - oldPosition;
                if (complete.magnitude > 0)
                {
                    translation = collisionChecker.position - oldPosition;
                    UnityEngine.Vector3 newPos = trans.localPosition + translation;
                    trans.localPosition = newPos;
                    collisionChecker.position = newPos + new UnityEngine.Vector3(0, 0.57f, 0);
                    camera.updatePosition(translation);
                    if (debugOutput)
                    {
                        UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
                        if (comp.magnitude >= 2f)
                        {
                            UnityEngine.Debug.Log("ISSUE 13");
                        }
                    }
                    // On the ground the height is set back to the pre-move height when that spot
                    // is free; otherwise groundContact settles the character.
                    if (!falling && !jumping)
                    {
                        UnityEngine.Vector3 old = collisionChecker.transform.position;
                        collisionChecker.position = new UnityEngine.Vector3(collisionChecker.position.x, tmp + 0.57f, collisionChecker.position.z);
                        flag = true;
                        reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
                        foreach (CollisionReaction reaction in reactions)
                        {
                            if (reaction == CollisionReaction.Stop || reaction == CollisionReaction.StopDamage)
                            {
                                flag = false;
                            }
                        }
                        collisionChecker.position = old;
                        if (flag)
                        {
                            trans.localPosition = new UnityEngine.Vector3(
                                transform.position.x,
                                tmp,
                                transform.position.z
                            );
                        }
                        else { 
                            this.groundContact();
                        }
                    }
                }

                if(speedz <= 0)
                {
                    if (abs(oldPosition.y - collisionChecker.position.y) < speedz - 0.05f)
                    {
                        falling = false;
                        speedz = 0f;
                    }
                }
                if (debugOutput)
                {
                    UnityEngine.Vector3 comp = collisionChecker.position - lastPosition;
                    if (comp.magnitude >= 2f)
                    {
                        UnityEngine.Debug.Log("ISSUE 14");
                    }
                }
            }
        }

        GameManager.instance.deactivateFilter();

        // Restores the uneven flag cleared earlier this frame.
        if (this.resetUneven)
        {
            this.resetUneven = false;
            ge.uneven = true;
        }
    }

    /// <summary>
    /// Moves only the probe along x in 0.1 steps, +x when left is true, up to five steps, and
    /// leaves it at the last position before a collision; with no collision it ends 0.4 out.
    /// </summary>
    void wiggleX(bool left)
    {
        UnityEngine.Vector3 factor = new UnityEngine.Vector3(
            left ? 0.1f : -0.1f,
            0,
            0
        );
        UnityEngine.Vector3 oldpos = collisionChecker.position;
        bool flag = false;
        for (int i = 0; i < 5 && !flag; flag = GameManager.instance.collision(collisionProvider.collisionObject), i++)
        {
            oldpos = collisionChecker.position;
            collisionChecker.position += factor;
        }
        collisionChecker.position = oldpos;
    }

    /// <summary>
    /// Same as wiggleX along z; back true steps +z.
    /// </summary>
    void wiggleZ(bool back)
    {
        UnityEngine.Vector3 factor = new UnityEngine.Vector3(
            0,
            0,
            back ? 0.1f : -0.1f
        );
        UnityEngine.Vector3 oldpos = collisionChecker.position;
        bool flag = false;
        for (int i = 0; i < 5 && !flag; flag = GameManager.instance.collision(collisionProvider.collisionObject), i++)
        {
            oldpos = collisionChecker.position;
            collisionChecker.position += factor;
        }
        collisionChecker.position = oldpos;

    }

    /// <summary>
    /// Looks for a free spot 0.6 away from obj relative to the probe, first along x, then along z;
    /// on the first free axis wiggleX or wiggleZ places the probe and true is returned, otherwise
    /// the probe is restored and false returned. Only the probe moves; the character transform is
    /// untouched.
    /// </summary>
    public bool wiggle(CollisionObject obj)
    {
        UnityEngine.Vector3 oldpos = collisionChecker.position;
        UnityEngine.Vector3 objpos = obj.trans.position;
        bool posx = oldpos.x < objpos.x;
        bool posz = oldpos.z < objpos.z;
        
        //Test right wiggle
        collisionChecker.position = oldpos + new UnityEngine.Vector3(!posx ? 0.6f : -0.6f, 0, 0);
        bool flag = GameManager.instance.collision(collisionProvider.collisionObject);
        if (!flag)
        {
            wiggleX(posx);
            return true;
        }

        //test up wiggle
        collisionChecker.position = oldpos + new UnityEngine.Vector3(0, 0, !posz ? 0.6f : -0.6f);
        flag = GameManager.instance.collision(collisionProvider.collisionObject);
        if (!flag)
        {
            wiggleZ(posz);
            return true;
        }
        collisionChecker.position = oldpos;
        return false;
    }

    /// <summary>
    /// Moves the character by an outside push; NaN vectors are refused. Without ignoreStuck it
    /// tries the full vector, then a half, a quarter and an eighth, applies the first one with no
    /// Stop or StopDamage, lets the camera follow the horizontal part, and returns whether anything
    /// moved.
    /// </summary>
    public bool pushByVector(UnityEngine.Vector3 translation,bool ignoreStuck = false, CollisionObject obj = null)
    {
        if (debugOutput) {
            UnityEngine.Debug.Log("PUSH: " + translation);
        }
        UnityEngine.Vector3 oldpos = collisionChecker.position;
        if (float.IsNaN(translation.x) || float.IsNaN(translation.y) || float.IsNaN(translation.z))
        {
            Debug.Log("NANING");
            return false;
        }
        
        // With ignoreStuck only obj is tested. The push is tried with 27 small offsets (each axis
        // -0.1, 0 or +0.1, starting with none) scaled 1 to 4, and the first free one is applied;
        // without obj the plain push is applied at once. After 108 failed tries the plain push is
        // applied anyway, so this branch always returns true.
        if (ignoreStuck)
        {
            UnityEngine.Vector3[] xpush = { UnityEngine.Vector3.zero, new UnityEngine.Vector3(-0.1f, 0f, 0f), new UnityEngine.Vector3(0.1f, 0f, 0f) };
            UnityEngine.Vector3[] ypush = { UnityEngine.Vector3.zero, new UnityEngine.Vector3(0f, 0.1f, 0f), new UnityEngine.Vector3(0f, -0.1f, 0f) };
            UnityEngine.Vector3[] zpush = { UnityEngine.Vector3.zero, new UnityEngine.Vector3(0f, 0f, 0.1f), new UnityEngine.Vector3(0f, 0f, -0.1f) };
            UnityEngine.Vector3[] cube = new UnityEngine.Vector3[3 * 3 * 3];
            for (int x = 0; x < 3; x++)
            {
                for (int y = 0; y < 3; y++)
                {
                    for (int z = 0; z < 3; z++)
                    {
                        // Slot x * 9 + y * 3 + z; slot 0 is the zero offset.
                        cube[x * 9 + y * 3 + z] = xpush[x] + ypush[y] + zpush[z];
                    }
                }
            }

            int factor = 1;
            int i = 0;
            while (true)
            {
                collisionChecker.position = oldpos + translation + cube[i] * factor;
                if (!obj || !obj.collisionDetection(collisionProvider.collisionObject))
                {
                    trans.localPosition += translation + cube[i] * factor;
                    collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
                    camera.updatePosition(translation + cube[i] * factor);
                    return true;
                }
                if ((i = (i + 1) % 27) == 0)
                {
                    factor++;
                }
                if (factor == 5)
                {
                    trans.localPosition += translation;
                    collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
                    camera.updatePosition(translation);
                    return true;
                }
            }
        }

        bool flag = false;
        for (float factor = 1f; !flag && factor > 0.1f; factor /= 2)
        {
            flag = true;
            collisionChecker.position += translation * factor;
            List<CollisionReaction> reactions = GameManager.instance.movementAllowed(collisionProvider.collisionObject);
            foreach (CollisionReaction reaction in reactions)
            {
                if (reaction == CollisionReaction.Stop || reaction == CollisionReaction.StopDamage)
                {
                    flag = false;
                }
            }
            if (!flag)
            {
                collisionChecker.position = oldpos;
            }
            else
            {
                UnityEngine.Vector3 pushvec = translation * factor;
                trans.localPosition += pushvec;
                collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
                if (camera != null)
                {
                    camera.updatePosition(new UnityEngine.Vector3(
                    pushvec.x,
                    0,
                    pushvec.z
                ));
                }
            }
        }
        
        return flag;
    }

    /// <summary>
    /// Forward is the camera-to-character direction flattened onto the ground and normalised;
    /// sideways is that forward turned 90 degrees about y, which points right. Example: a camera
    /// straight behind along -z gives forward (0, 0, 1) and sideways (1, 0, 0), so x = 0.3, y = 0
    /// maps to (0.3, 0, 0). With the camera straight above, Unity's Normalize yields zero and so
    /// does the result.
    /// </summary>
    public UnityEngine.Vector3 translateInputToWorldDirections(float x, float y)
    {

        UnityEngine.Vector3 forward = UnityEngine.Vector3.ProjectOnPlane(trans.localPosition - camera.trans.position, upvector);
        forward.Normalize();
        UnityEngine.Vector3 sideward = this.updirection * forward;

        return (x) * sideward + (y) * forward;
    }

    /// <summary>
    /// Stun returns zero and skips the momentum decay. escapeCam uses a fixed mapping with both
    /// axes negated. While runningcounter is above zero and enforceSlide holds, the step is
    /// averaged with runningmomentum and one counter frame is used; running averages again,
    /// weighting momentum 3/4. Example: step (0.6, 0, 0) with momentum (-0.4, 0, 0) gives (0.1, 0,
    /// 0), or (-0.15, 0, 0) running. Momentum then decays by 5%.
    /// </summary>
    UnityEngine.Vector3 movementVector(float x, float y)
    {
        if(stuntimer > 0)
        {
            return UnityEngine.Vector3.zero;
        }

        UnityEngine.Vector3 translation = translateInputToWorldDirections(x, y);
        if (CameraScript.instance.escapeCam)
        {
            translation = new UnityEngine.Vector3(-x, 0, -y);
        }
        if (runningcounter > 0)
        {
            if (enforceSlide(translation, this.runningmomentum))
            {

                translation = (translation + this.runningmomentum) / 2;
                this.runningcounter--;
                if (run())
                {
                    translation = (translation + this.runningmomentum) / 2;
                }
            }
        }

        this.runningmomentum *= 0.95f;
        return translation;
    }

    float abs(float x)
    {
        if (x < 0)
        {
            return -x;
        }
        return x;
    }

    /// <summary>
    /// Zero counts as positive.
    /// </summary>
    float signum(float x)
    {
        if(x < 0)
        {
            return -1f;
        }
        return 1f;
    }

    float max(float x, float y)
    {
        if(x < y)
        {
            return y;
        }
        return x;
    }

    /// <summary>
    /// Returns the larger of the two absolute values.
    /// </summary>
    float maxabs(float x, float y)
    {
        if(abs(x) < abs(y))
        {
            return abs(y);
        }
        return abs(x);
    }

    float min(float x, float y)
    {
        if (x < y)
        {
            return x;
        }
        return y;
    }
    /// <summary>
    /// Character x and z at the smoothed camera height, one unit lower.
    /// </summary>
    public UnityEngine.Vector3 camerabasePosition()
    {
        UnityEngine.Vector3 loc = trans.localPosition;
        return new UnityEngine.Vector3(
            loc.x,
            jumpBaseHeight,
            trans.localPosition.z
        ) - cameraoffset;
    }

    /// <summary>
    /// Same base point, 2.5 units up on foot; while flying the lift is flyingAngleUD * 2, which is
    /// negative while diving.
    /// </summary>
    public UnityEngine.Vector3 camerabaseViewpoint()
    {
        UnityEngine.Vector3 loc = trans.localPosition;
        return new UnityEngine.Vector3(
            loc.x,
            jumpBaseHeight,
            trans.localPosition.z
        ) + cameraoffset * (!flying ? 2.5f : flyingAngleUD * 2f);
    }

    /// <summary>
    /// Lowers the character by 0.02 per step, at most five steps, stopping when the probe 0.02
    /// below the checker collides; the probe is put back after each test.
    /// </summary>
    public void dropDown()
    {
        UnityEngine.Vector3 down = new UnityEngine.Vector3(0, 0.02f, 0);
        for(int i=0; i<5; i++)
        {
            collisionChecker.position -= down;
            if (GameManager.instance.collision(collisionProvider.collisionObject))
            {
                collisionChecker.position += down;
                break;
            }
            collisionChecker.position += down;
            trans.localPosition -= down;
        }
    }

    /// <summary>
    /// First lifts the character to absoluteZero if the checker is below it. Returns null while
    /// jumping. Otherwise reads the ground effect 0.3 below the checker, updates sliding from it,
    /// and marks the character falling when there is none.
    /// </summary>
    GroundEffect checkGround()
    {

        UnityEngine.Vector3 curr = collisionChecker.position;
        if (curr.y < absoluteZero)
        {
            UnityEngine.Vector3 mov = new UnityEngine.Vector3(0, absoluteZero - collisionChecker.position.y, 0);
            trans.localPosition += mov;
            collisionChecker.position = trans.localPosition + new UnityEngine.Vector3(0, 0.57f, 0);
            falling = false;
        }
        if (jumping)
        {
            return null;
        }

        UnityEngine.Vector3 lastpos = collisionChecker.position;
        UnityEngine.Vector3 oldpos = collisionChecker.position;
        collisionChecker.position = new UnityEngine.Vector3(
            lastpos.x,
            lastpos.y - 0.3f,
            lastpos.z
        );

        GroundEffect delta = GameManager.instance.getGroundEffect(collisionProvider.collisionObject);
        collisionChecker.position = lastpos;

        if (!jumping)
        {
            computeSlidingEffect(delta);
        }

        if (delta == null)
        {
            falling = true;
            return null;
        }
        return delta;
    }

    /// <summary>
    /// Decides sliding from the slope's Euler x (roll) and z (pitch), each taken modulo 180: more
    /// than 45 and up to 135 degrees on either, or a slipperyslide surface, slides. Flat and
    /// non-sliding ground reset slidingMomentumCounter; a null effect changes nothing.
    /// </summary>
    void computeSlidingEffect(GroundEffect ge)
    {
        if (ge == null)
        {
            return;
        }
        if (!ge.uneven)
        {
            slidingMomentumCounter = 0;
            return;
        }
        // Running on a wall-runnable surface with the ability skips sliding while the last frame
        // moved at least 0.05 along x or z.
        if(ge.runnableUnevenSurface && run() && this.moveset.runOnWalls)
        {
            
            if (maxabs(lastTranslation.x, lastTranslation.z) >= 0.05)
            {
                return;
            }
            Debug.Log("lastTranslation: " + lastTranslation + ", maxabs: " + maxabs(lastTranslation.x, lastTranslation.z));
        }

        UnityEngine.Vector3 rotation = ge.steepness.eulerAngles;
        float roll = rotation.x % 180f;
        float pitch = rotation.z % 180f;

        slidingVector = UnityEngine.Vector3.zero;

        sliding = false;
        if(roll > 45 && roll <= 135)
        {
            sliding = true;
        }
        if(pitch > 45 && pitch <= 135)
        {
            sliding = true;
        }
        if (ge.slipperyslide)
        {
            sliding = true;
        }

        if (!sliding)
        {
            slidingMomentumCounter = 0;
            return;
        }

        if (sliding)
        {
            // Angles are folded to at most 90 so they measure tilt. On rotating ground a tilt
            // above 47 starts the slide at full momentum, and above 55 also sets
            // hardblockslidingcontrol.
            if(roll > 90)
            {
                roll = 180 - roll;
            }
            if (pitch > 90)
            {
                pitch = 180 - pitch;
            }
            hardblockslidingcontrol = false;
            if (ge != null && ge.rotating)
            {
                if(roll > 47 || pitch > 47)
                {
                    slidingMomentumCounter = maximumSlidingmomentumCounter;
                }
                if(roll > 55 || pitch > 55)
                {
                    hardblockslidingcontrol = true;
                }
            }

            // Each tilt weights its own downhill vector. Example: roll 60 and pitch 0 give weights
            // 1 and 0; the roll vector (0, sin 60, -cos 60) = (0, 0.87, -0.5) points up, is
            // flipped to (0, -0.87, 0.5), and scaled to maxspeed becomes about (0, -0.26, 0.15).
            float factorroll = (roll) / (roll + pitch);
            float factorpitch = (pitch) / (roll + pitch);

            rotation = new UnityEngine.Vector3(rotation.x * Mathf.PI / 180f, 0, rotation.z * Mathf.PI / 180f);
            slidingVector = new UnityEngine.Vector3(
                0,
                factorroll * UnityEngine.Mathf.Sin(rotation.x),
                -factorroll * UnityEngine.Mathf.Cos(rotation.x)
            );

            if(slidingVector.y > 0)
            {
                slidingVector *= -1;
            }

            UnityEngine.Vector3 rollVector = new UnityEngine.Vector3(
                factorpitch * UnityEngine.Mathf.Cos(rotation.z),
                factorpitch * UnityEngine.Mathf.Sin(rotation.z),
                0
            );

            if (rollVector.y > 0)
            {
                rollVector *= -1;
            }

            slidingVector += rollVector;
            slidingVector.Normalize();
            slidingVector *= maxspeed;

            // Steep ground renews ten slide frames.
            slidingcounter = 10;
        }

        if (slidingcounter > 0)
        {
            sliding = true;
            // A slide vector with almost no horizontal part nudges the character 0.1 toward the
            // ground effect's position.
            if(abs(slidingVector.x) + abs(slidingVector.z) < 0.02f)
            {
                UnityEngine.Vector3 slidecenter = ge.position - trans.localPosition;
                slidecenter.Normalize();
                pushByVector(slidecenter * 0.1f);
            }
            // Slide momentum ramps up by one per frame, capped at 30.
            if (slidingMomentumCounter < maximumSlidingmomentumCounter)
            {
                slidingMomentumCounter++;
            }
        }else
        {
            slidingMomentumCounter = 0;
        }
    }

    /// <summary>
    /// Snaps the smoothed camera height and its goal to the current height.
    /// </summary>
    public void cameraJump()
    {
        jumpBaseHeightGoal = trans.localPosition.y;
        jumpBaseHeight = jumpBaseHeightGoal;
    }

    /// <summary>
    /// Picks one of several ground effects: first a wall-runnable one, then while sliding the first
    /// uneven one, then the first flat one or one with identity steepness. Otherwise the one whose
    /// slope tilts the stick direction most upward wins; any non-empty list yields an effect and an
    /// empty one returns null.
    /// </summary>
    public GroundEffect chooseGroundEffect(List<GroundEffect> ge)
    {
        foreach(GroundEffect gr in ge)
        {
            if(gr.runnableUnevenSurface)
            {
                return gr;
            }
        }
        if (debugOutput)
        {
            Debug.Log("No runnable GroundEffect");
        }
        if (sliding)
        {
            foreach (GroundEffect gr in ge)
            {
                if (gr.uneven)
                {
                    return gr;
                }
            }
        }
        if (debugOutput)
        {
            Debug.Log("No uneven GroundEffect");
        }
        foreach (GroundEffect gr in ge)
        {
            if (!gr.uneven || gr.steepness == UnityEngine.Quaternion.identity)
            {
                return gr;
            }
        }

        UnityEngine.Vector3 directionalvector = new UnityEngine.Vector3(
            right() - left(),
            0,
            up() - down()
            );

        GroundEffect ret = null;
        float eval = -20f;

        foreach(GroundEffect gr in ge)
        {
            float localeval = (gr.steepness * directionalvector).y;
            if(localeval > eval)
            {
                eval = localeval;
                ret = gr;
            }
        }

        if(ret == null)
        {
            UnityEngine.Debug.Log("No GroundEffect at all");
        }
        return ret;
    }

    /// <summary>
    /// Copies the lines and starts scripted input from the first line with a fresh call count.
    /// </summary>
    public void initMovementScript(string[] autoMovementScript)
    {
        this.autoMovementScript = new List<string>(autoMovementScript);
        this.autoMovement = true;
        this.autoMovementCounter = 0;
    }

    /// <summary>
    /// Each script line is "when;x;z;jump;stomp;run;cx;cy". It is applied once the call count since
    /// initMovementScript reaches when; the count is not reset per line, so when is absolute. At
    /// most one line applies per frame. A line with 2 or fewer fields ends scripted movement, and
    /// one with 3 to 7 fields throws. Numbers are read with a decimal point in any culture. The
    /// list must not be empty when this runs.
    /// </summary>
    void updateAutoMovement()
    {
        // The first line is read on every call, even while it waits. Example: a first line with
        // when 3 applies on the fourth call, when the count is 3.
        string[] entries = this.autoMovementScript[0].Split(';');
        int when = int.Parse(entries[0]);
        if (when > autoMovementCounter++)
        {
            return;
        }

        if(entries.Length <= 2)
        {
            this.autoMovement = false;
            return;
        }

        this.autoX = float.Parse(entries[1], System.Globalization.CultureInfo.InvariantCulture);
        this.autoZ = float.Parse(entries[2], System.Globalization.CultureInfo.InvariantCulture);
        this.autoJump = entries[3] == "1";
        this.autoStomp = entries[4] == "1";
        this.autoRun = entries[5] == "1";
        this.autoCX = float.Parse(entries[6], System.Globalization.CultureInfo.InvariantCulture);
        this.autoCY = float.Parse(entries[7], System.Globalization.CultureInfo.InvariantCulture);

        // Applied values stay in effect until the next line; once the list is used up, scripted
        // input stops.
        this.autoMovementScript.RemoveAt(0);

        if(this.autoMovementScript.Count == 0)
        {
            this.autoMovement = false;
        }
    }
}
