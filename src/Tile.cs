/*
 * Drives one platform tile each frame. A one-time init reads the authored settings. It builds the
 * collision shape, the GroundEffect, any trimmed or inside-out cube meshes and a reset snapshot,
 * and it turns relative pivot and driving points into world positions. Update then runs whichever
 * motions are enabled, in a fixed order: Y, Z and X rotation, seesaw, driving, bounce, fall, swing
 * and conveyor. Each motion moves the shared UserPlayer through pushByVector when the player
 * stands on the tile, and Update then pushes out or crushes a player it overlaps. rotationMidPoint
 * is the shared anchor for rotation, driving and resets, and lastTranslation passes the last
 * driving step to getGroundEffect. Awake must cache trans before init runs, and init must finish
 * before the movement code in Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * TILE
 * A story for the tile class:
 * Tile is readomly attached to objects across the platform game. Specifically, it listens
 * for collision of objects that can kill, collide frontally, move, spin, and many
 * other important properties. Each object has a collision object as well.
 */
public class Tile : MonoBehaviour
{
    [HideInInspector]
    public BlinkingLEDs2 ledListener;
    /// <summary>
    /// Read or written only by the reset snapshot, which saves and restores it.
    /// </summary>
    private float size = 1f;
    /// <summary>
    /// Used only when nonzero. hideDecision then shows the renderer only while the player's largest
    /// per-axis distance from the tile is below this value.
    /// </summary>
    public float hideDistance = 0;
    /// <summary>
    /// When set, this overrides hideDistance: the renderer just copies whether the referenced
    /// tile's renderer is enabled on the frames when hideDecision runs.
    /// </summary>
    public Tile hideReferenceObject;

    /// <summary>
    /// angleX is set by setAngleXDeg. Both angles are saved and restored by the reset snapshot.
    /// </summary>
    private float angleX, angleZ;

    /// <summary>
    /// While false, Update swaps in inactiveMaterial and returns before any motion, and
    /// cameraInsideCheck reports false.
    /// </summary>
    public bool active = true;
    [HideInInspector]
	public int activeCounter;
    /// <summary>
    /// safePosition and checkpointPosition are copied into the GroundEffect once, in init, so
    /// changing them later has no effect on it.
    /// </summary>
    public bool safePosition = false;
    public bool checkpointPosition = false;
    /// <summary>
    /// Shared by every tile and filled lazily in Update. hideDecision skips its work until this is
    /// set.
    /// </summary>
    private static UserPlayer userPlayer;


    /// <summary>
    /// Turns on the start/end travel in Update. The tile's tracked position is rotationMidPoint,
    /// which moves by lastTranslation each frame.
    /// </summary>
    public bool driving = false;
    /// <summary>
    /// When true, init replaces drivingStart with the pivot after the pivot has been made absolute,
    /// so the tile starts from where it stands.
    /// </summary>
    public bool startVectorFromPosition = true;
    /// <summary>
    /// When true, the player standing on a driving or swinging tile is moved by the same step.
    /// </summary>
    public bool carriesPlayer = true;
    /// <summary>
    /// The tile heads toward drivingEnd and never takes the return leg. Its last step is clamped so
    /// it lands exactly on the end and stays there.
    /// </summary>
    public bool drivingOnlyForward;

    /// <summary>
    /// When the end is reached, the tile is sent back to drivingStart in one step instead of
    /// driving back, and optionally gets a new random x/z.
    /// </summary>
    public bool waterfallPlatform = false;
    public bool randomisePositionForWaterfallPlatform = false;
    /// <summary>
    /// Half-width of the uniform random offset added to the x and z of the spawn point (startx,
    /// startz). For example, 2 gives offsets in [-2, 2].
    /// </summary>
    public float waterfallrandomrange = 0f;

    /// <summary>
    /// When true, init adds the absolute pivot to drivingStart and drivingEnd and then clears the
    /// flag, so the offset is applied once only.
    /// </summary>
    public bool relativeStartEndPositions = false;

	public Vector3 drivingStart;
    /// <summary>
    /// Number of frames the tile waits with a zero step after arriving at drivingStart.
    /// stopAtEndFrames does the same at drivingEnd.
    /// </summary>
    public int stopAtStartFrames = 0;
	public Vector3 drivingEnd;
    public int stopAtEndFrames = 0;

    /// <summary>
    /// Frames still to wait at an endpoint. While it is above zero, lastTranslation is zero.
    /// </summary>
    private int stopframes = 0;
    /// <summary>
    /// World units moved per frame. It is also the arrival threshold: an endpoint counts as reached
    /// once the pivot is closer than one step.
    /// </summary>
    public float drivingSpeed;

    /// <summary>
    /// True while heading to drivingEnd and false while heading to drivingStart.
    /// </summary>
    private bool drivingDirection = false;

    /** rotation-section */
	public Vector3 rotationMidPoint;
    /// <summary>
    /// If false, init treats rotationMidPoint as an offset from the tile position and converts it.
    /// init then sets this true so the conversion cannot happen twice.
    /// </summary>
    public bool absoluteRotationMidPoint;
    /// <summary>
    /// Degrees per frame passed to RotateAround. The seesaw code also writes it each frame as an
    /// angular rate.
    /// </summary>
    public float rotationspeed;
	public bool rotatingAroundX = false;
	public bool rotatingAroundZ = false;
	public bool rotatingAroundY = false;

	//seesawing
	public bool seesawingAroundX = false;
	public bool seesawingAroundZ = false;

    /** bouceing */
	public bool bouncing = false;
	/// <summary>
	/// Passed unchanged to UserPlayer.bounce.
	/// </summary>
	public float bouncestrength = 1f;
	/// <summary>
	/// Frames of contact needed before a bounce fires. With 2, the bounce fires on the second frame
	/// of contact.
	/// </summary>
	public short bouncedelay = 2;
	private short bouncedelaytimer = 0;

    /** conveyerbelt */
	public float conveyerbeltspeed = 0f;
	
	/// <summary>
	/// The driving step for this frame. getGroundEffect applies it to the tile and clears it when
	/// the ground effect is marked as translating.
	/// </summary>
	private Vector3 lastTranslation = Vector3.zero;

    /// <summary>
    /// When false, Update puts activeMaterial back every frame, which undoes any other material
    /// swap outside the inactive state.
    /// </summary>
    public bool noColor = true;



    /// <summary>
    /// Chooses the collision shape built in init and rebuilt whenever the rotation changes. Only
    /// Cube also gets the inside-out mesh.
    /// </summary>
    public TileType tileType;
    private bool sphere;

    /** frontside-impact-section */
	public bool passFromBelow = false;

    /// <summary>
    /// Driving and swinging tiles stay still until the player touches them. After resetTimer frames
    /// without contact they return to drivingStart.
    /// </summary>
    public bool movingOnlyWhenTouched = false;
    /// <summary>
    /// Set when the player rides a driving tile. It is cleared when the tile is reset to its start.
    /// </summary>
    public bool touchedForMove = false;
    /// <summary>
    /// When true, a touch-activated tile moves only while being touched. When false, one touch
    /// keeps it moving until the reset timer returns it.
    /// </summary>
    public bool stopWhenNotTouched = true;
    /// <summary>
    /// For touch-activated tiles, the frames without contact before the tile is sent back. For
    /// falling tiles, the frames of the drop before the reset.
    /// </summary>
    public short resetTimer = 20;
    /// <summary>
    /// Frame counter shared by the touch-reset in driving and swing and by both phases of falling,
    /// so using these modes together couples them.
    /// </summary>
    private short timer = 0;

    public bool falling = false;
    /// <summary>
    /// Frames from the first touch until the drop. The shake becomes High at half this value, for
    /// example at 30 of 60.
    /// </summary>
    public short timeBeforeDrop = 60;
	public Shaker shaker;


     /* cache */
	private Renderer renderer;
    /// <summary>
    /// init overwrites this public field with the CollisionObject on the same GameObject.
    /// </summary>
    public CollisionObject collisionObject;

    public bool slippery = false;
    public bool slipperyslide = false;
    public float jumpEffect = 1;
    public float runningspeedEffect = 1;

    /// <summary>
    /// outsideMesh holds the normal mesh and insideMesh its inside-out copy. cameraInsideCheck
    /// swaps between them.
    /// </summary>
    public Mesh outsideMesh;
    public Mesh insideMesh;

    private MeshRenderer meshRenderer;
    private MeshFilter meshFilter;

 

    /// <summary>
    /// Registers the tile with OnOffMoveAdministrator and sets both alwaysVisible and
    /// alwaysInvisible. That makes hideDecision and the draw-distance toggle in updateShadowFlags
    /// skip this tile.
    /// </summary>
    public bool onOffMove = false;
    /// <summary>
    /// When true, onOff leaves the component enabled even after it turns collision off.
    /// </summary>
    public bool keepMovingWhenOff = false;

    /// <summary>
    /// For tiles that rotate, drive or swing, collision work happens only while the player is
    /// within this distance on every axis.
    /// </summary>
    public float collisionCullingDistance = 40f;

    /// <summary>
    /// These record the authored shadow settings, so only tiles that had shadows originally are
    /// switched on and off by distance.
    /// </summary>
    private bool castShadows;
    private bool receiveShadows;
    /// <summary>
    /// init replaces any value below 1000 with 70, so the default of 100 acts as 70.
    /// </summary>
    public float maximumShadowDistance = 100f;
    /// <summary>
    /// Zero means derive it in init as ten times the scale length. For example, scale (2,1,2) has
    /// length 3, which gives 30.
    /// </summary>
    public float maximumDrawDistance = 0f;
    /// <summary>
    /// When true and alwaysInvisible is false, updateShadowFlags enables the renderer only within
    /// maximumDrawDistance, and hideDecision is skipped.
    /// </summary>
    public bool alwaysVisible = true;
    /// <summary>
    /// When true, draw and shadow distances are measured from the player's local position instead
    /// of the camera.
    /// </summary>
    public bool drawdistanceFromMac = false;
    /// <summary>
    /// Static and shared. Each init advances it through 0..9.
    /// </summary>
    private static short framecounter = 0;
    /// <summary>
    /// Also static, so every tile uses the value left by the most recently initialised tile and all
    /// tiles refresh shadows on the same frame.
    /// </summary>
    private static short updateIndex = 0;

    /// <summary>
    /// Copied into the GroundEffect in init and again every Update.
    /// </summary>
    public bool increasedDistance = false;
    /// <summary>
    /// When true, an overlap caused by the tile's own motion calls crush on the player, or die when
    /// crushKill is set.
    /// </summary>
    public bool canCrush = false;
    public bool crushKill = false;
    /// <summary>
    /// Passed to the GroundEffect constructor. It controls whether getGroundEffect computes
    /// steepness.
    /// </summary>
    public bool uneven = true;
    public GroundEffect groundeffect;
    /// <summary>
    /// Skips registration with GameManager and disables collision for still tiles. For rotating,
    /// driving or swinging tiles, Update recomputes worthCollision from distance alone.
    /// </summary>
    public bool noCollision = false;
    public bool runnableUnevenSurface = false;

    public Color platformColor = Color.red;

    /** First order:
     * Optimise check if cameersomewhere close by. Then set flag that camerainside is true */
    private bool cameraInside = false;
    /// <summary>
    /// Each set flag removes one face of the cube mesh in init. All six are then cleared, so the
    /// faces are removed once only.
    /// </summary>
    public bool killUndersideOfCube = false;
    public bool killUppersideOfCube = false;
    public bool killLeftsideOfCube = false;
    public bool killRightsideOfCube = false;
    public bool killFrontsideOfCube = false;
    public bool killBacksideOfCube = false;

    public Color inactiveColor = Color.white;

    /// <summary>
    /// Shared by all tiles and fetched lazily in Update.
    /// </summary>
    private static CollisionProvider collisionProvider;
    /// <summary>
    /// Cached in Awake. init, getGroundEffect and Update all use it.
    /// </summary>
    private Transform trans;
    /// <summary>
    /// Returns null unless x overlaps this tile. On a hit it updates and returns the one shared
    /// GroundEffect instance, so callers see later changes to it.
    /// </summary>
    public GroundEffect getGroundEffect(CollisionObject x)
    {
        if(collisionObject.collisionDetection(x))
        {
            if(groundeffect.uneven)
            {
                // The slope is read from the collision shape's local rotation at x's position, so
                // it can differ across a rotated tile.
                groundeffect.steepness = collisionObject.GetLocalRotation(x.trans.position); 
                
            }
			// Applies the pending driving step to the tile and zeroes it, so a second call in the
			// same frame cannot move the tile again.
			if (groundeffect.translating) {
                 groundeffect.translation = lastTranslation;
                 trans.position += lastTranslation;
                 lastTranslation = Vector3.zero;
            }
            if (sphere) {
                groundeffect.sphere = true;
                groundeffect.sphereCenter = trans.position;
                groundeffect.radius = collisionObject.radius;
            }
            // The position is written after the translation above, so it is the tile's position
            // after this frame's step.
            groundeffect.position = trans.position;
            return groundeffect;
        }
        return null;
    }
    /// <summary>
    /// Replaces the whole rotation with a pure X tilt. With adjustSize, Y scale is divided by
    /// cos(angle): at 60° the scale doubles, and near 90° the divisor nears zero and the scale
    /// grows without bound.
    /// </summary>
    public void setAngleXDeg(float angle, bool adjustSize)
    {
        angleX = angle;
        trans.rotation = Quaternion.Euler(angleX, 0f, 0f);
        if (adjustSize) trans.localScale = new Vector3(trans.localScale.x, trans.localScale.y / Mathf.Cos(angleX * Mathf.PI / 180), trans.localScale.z);
    }
    public bool initiated = false;
    /// <summary>
    /// The material captured in init. onOff puts it back when collision is turned on again.
    /// </summary>
    private Material material;
    /// <summary>
    /// Runs once, from Start or from the first Update, whichever comes first. Later steps depend on
    /// earlier ones: the pivot is made absolute before drivingStart and the swing offset are
    /// derived, and faces are removed before the inside mesh is copied.
    /// </summary>
    public void init()
    {
        if (initiated)
            return;
        initiated = true;
        // The modifier is applied first so that every setting read below already has its modified
        // value.
        EasyModeTileModifier easytilemodifier = GetComponent<EasyModeTileModifier>();
        if (easytilemodifier) easytilemodifier.apply();

        bool registerObject = objectDisablerIndices != null && objectDisablerIndices.Count > 0;
        GameManager.instance.newTiles = true;
        // A falling tile draws through its shaker's renderer so that the shake is visible.
        // Otherwise outsideRenderer wins over the tile's own renderer.
        if (outsideRenderer) renderer = outsideRenderer;
        else if (falling) renderer = shaker.GetComponent<Renderer>();
        else renderer = GetComponent<Renderer>();
        material = renderer.material;
        if (onOffMove)
        {
            OnOffMoveAdministrator.registerTile(this);
            alwaysInvisible = alwaysVisible = true;
            renderer.enabled = true;
            // A tile that starts disabled is shown with the shared off material from the start.
            if (!this.enabled)
            {
                renderer.material = GameManager.instance.onoffmaterial;
            }
        }
        // Captured from the initial facing. processconveyerbelt refreshes it only for rotating
        // tiles.
        pushvector = trans.forward * conveyerbeltspeed;
        // Spawn centre used by waterfall randomisation, both here and on every respawn.
        startx = trans.position.x;
        startz = trans.position.z;
        if (waterfallPlatform)
        {
            // A waterfall tile heads to drivingEnd first. It keeps its authored drivingStart
            // because startVectorFromPosition is forced off.
            drivingDirection = true;
            startVectorFromPosition = false;
            if (randomisePositionForWaterfallPlatform)
            {
                trans.position = new Vector3(UnityEngine.Random.Range(-waterfallrandomrange, waterfallrandomrange) + startx, trans.position.y, UnityEngine.Random.Range(-waterfallrandomrange, waterfallrandomrange) + startz);
            }
        }
        // swing's rotation matrix is valid only for a unit-length axis.
        this.swingaxisdirection.Normalize();

        // Baselines for the change checks at the end of Update. A rotation change there rebuilds
        // the collision shape.
        oldPosition = trans.position;
        oldRotation = trans.rotation;


        /** In case we have to check collision(radius, width etc.) */
        collisionObject = GetComponent<CollisionObject>();


        // Shape setup and the sphere flag happen only when a CollisionObject is present. Halfcube
        // uses the same box setup as Cube.
        if (collisionObject != null)
        {

            if (tileType == TileType.Cube)
                collisionObject.initialiseBox();
            if (tileType == TileType.Halfcube)
                collisionObject.initialiseBox();
            if (tileType == TileType.Capsule)
                collisionObject.initialiseCapsule();
            if (tileType == TileType.Cylinder)
                collisionObject.initialiseCylinder();
            if (tileType == TileType.Sphere)
                sphere = true;
        }
        // One GroundEffect per tile, built from the authored surface flags. getGroundEffect and
        // Update then edit this instance in place.
        groundeffect = new GroundEffect(uneven, Quaternion.identity, false, false, false, Vector3.left, sphere, 0f, Vector3.zero, jumpEffect,
                                   runningspeedEffect, slippery, safePosition, checkpointPosition, false, increasedDistance, runnableUnevenSurface, false);
        groundeffect.slipperyslide = slipperyslide;
        // Demo levels and noCollision tiles are not registered with the GameManager.
        if (!GameManager.instance.demolevel && !noCollision)
            GameManager.instance.registerTile(this);

        // Taken before the pivot is made absolute. For a relative pivot of (0,3,0) this gives
        // (0,-3,0): the tile sits 3 below the pivot at swing angle 0.
        zerodegreeswingpoint = - rotationMidPoint;
        if (!absoluteRotationMidPoint)
        {
            rotationMidPoint += trans.position;
        }
        absoluteRotationMidPoint = true;
        // Uses the already absolute pivot, so drivingStart is a world position.
        if (startVectorFromPosition)
        {
            drivingStart = rotationMidPoint;
        }

        // Faces are removed from the highest triangle offset (30) down to the lowest (0). Each
        // removal shifts only later indices, so the offsets still to be used keep pointing at
        // their original faces.
        if (killRightsideOfCube)
            killRightside();
        if (killLeftsideOfCube)
            killLeftside();
        if (killUndersideOfCube)
            killUnderside();
        if (killFrontsideOfCube)
            killFrontside();
        if (killUppersideOfCube)
            killTopside();
        if (killBacksideOfCube)
            killBackside();
        killRightsideOfCube = killLeftsideOfCube = killUndersideOfCube = killFrontsideOfCube = killUppersideOfCube = killBacksideOfCube = false;
        // Built after any faces are removed, so the inside mesh has the same holes.
        if (tileType == TileType.Cube)
            generateInside();

        meshRenderer = GetComponent<MeshRenderer>();
        meshFilter = GetComponent<MeshFilter>();

        if (meshRenderer != null)
        {
            castShadows = meshRenderer.shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.On;
            receiveShadows = meshRenderer.receiveShadows;
        }
        // This clamp runs on every init. Only values of 1000 and above survive.
        if (maximumShadowDistance < 1000f)
        {
            maximumShadowDistance = 70f;
        }
        if (maximumDrawDistance == 0)
        {
			maximumDrawDistance = trans.localScale.magnitude * 10;
        }
        /** Shadow frame counter */
        if (++framecounter > 9)
            framecounter = 0;
        // All tiles share this static index, so it ends up as the counter value from the last tile
        // initialised.
        updateIndex = framecounter;
        // A static tile stops its own Update. Unless another component moves it, its collision
        // object is switched to static mode.
        if (staticTile)
        {
            this.enabled = false;
            if (!externalMover)
            {
                this.collisionObject.staticCollider = true;
                this.collisionObject.initStatic();
            }
        }    
        
        // One texture repeat per 48 units of scale. The step then works out to speed/48, so a
        // speed of 0.24 scrolls 0.005 per frame and loops every 200 frames.
        if(this.conveyerbeltspeed > 0f)
        {
            renderer.material.SetTextureScale("_MainTex",new Vector2(trans.localScale.x/48f,trans.localScale.z/48f));
            conveyerOffsetStep = conveyerbeltspeed/(trans.localScale.z/renderer.material.GetTextureScale("_MainTex").y);
        }
        
        // A tile authored as muted starts hidden, without collision and without Update, just as
        // mute(true) leaves it.
        if (muted)
        {
            if (renderer!=null)
                this.renderer.enabled = false;
            if ( collisionObject!=null)
                 this.collisionObject.enabled = false;

			this.enabled = false;
        }

        if (this.relativeStartEndPositions)
        {
			this.drivingStart += this.rotationMidPoint;
			this.drivingEnd += this.rotationMidPoint;
			this.relativeStartEndPositions = false;
        }
        // Frame counts for one full cycle, ignoring endpoint pauses. A 10-unit path at speed 0.5
        // gives 2*10/0.5 = 40 frames. A 10°–30° swing at speed 1 gives 40 frames.
        if (robustMovement)
        {
            originalMidPoint = rotationMidPoint;
            maxdrivecounter = (int)(2*(drivingEnd - drivingStart).magnitude/drivingSpeed);
            drivecounter = 0;
            originalSwingspeed = swingspeed;
            if (swinging)
            {
                maxswingcounter = (int)(2*(maxswingdegree - minswingdegree)/System.Math.Abs(swingspeed));
            }
            swingcounter = 0;



        }

        // The snapshot is taken after all conversions above, so reset returns the tile to its
        // post-init state.
        tileResetInformation =  new Tile.TileResetInformation(this);

        if (increasedDistance)
        {
            this.groundeffect.increasedDistance = true;	
        }

        if (runnableUnevenSurface)
        {
            this.groundeffect.runnableUnevenSurface = true;	
        }
        // Stored after any onOff material swap, so activeMaterial can be that shared off material.
        activeMaterial = renderer.material;
        // Offset from pivot to tile. Touch and fall resets add it to drivingStart to place the
        // tile.
        diffToRotationMidPoint = transform.position - rotationMidPoint;
    }

    /**
	 * Reset the whole tile, including all relevant properties of driving,rotation etc.
	 */
    public void reset()
    {
        // The robust cycle counters are zeroed so cycles restart in step with the restored state.
        // Before init the snapshot is null and only the counters change.
        swingcounter = drivecounter = 0;
        if (tileResetInformation != null)
            tileResetInformation.reset();

    }

    /// <summary>
    /// trans must be cached here, because init, which may run from Start or Update, uses it
    /// immediately.
    /// </summary>
    void Awake()
    {
        initiated = false;
        trans = transform;
    }

	void Start () {
       init();


        if (killUndersideOfCube && killUppersideOfCube && killLeftsideOfCube && killRightsideOfCube && killFrontsideOfCube && killBacksideOfCube)
            Debug.Log("WAHHHHHHHHH");
    }

	// Calculates
	private float maxabs(Vector3 vec)
	{
		// Largest absolute component, so all distance checks use a box rather than a sphere. For
		// example, (3,-7,2) gives 7.
		float max = abs(vec.x);
		float temp = abs(vec.y);
        if (temp > max) max = temp;
        temp = abs(vec.z);
        if (temp > max) max = temp;
        return max;
    }

    /**
     * Shadow-draw-distance optimisation
     */
    private void updateShadowFlags()
    {
        // Falling tiles are skipped. Otherwise work happens only on the shared frame index, which
        // spreads the cost across frames.
        if (falling)
            return;
        if (GameManager.instance.framecounter != updateIndex) return;
        // Nothing to toggle when the tile has no authored shadows and no draw-distance toggle.
        if (castShadows == false && receiveShadows == false && alwaysVisible == false)
            return;
        float dist;
        if (!drawdistanceFromMac)
            dist = maxabs(trans.position - CameraScript.instance.trans.position);
        else dist = maxabs(trans.position - UserPlayer.instance.trans.localPosition);

        bool shadowQualityCheck = dist < maximumShadowDistance;
        if (meshRenderer == null)
            return;

        // Shadow casting changes only in the needed direction, so the renderer is written only
        // when the state actually changes.
        if (castShadows)
        {
            if(shadowQualityCheck && meshRenderer.shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.Off)
                meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            if (!shadowQualityCheck && meshRenderer.shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.On)
                meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
        if(receiveShadows && meshRenderer.receiveShadows != shadowQualityCheck)
            meshRenderer.receiveShadows = shadowQualityCheck;
            
        // The same flag is reused for the draw-distance test. The renderer is toggled only for
        // alwaysVisible tiles that are not alwaysInvisible.
        shadowQualityCheck = dist < maximumDrawDistance;
     
        if (alwaysVisible && !alwaysInvisible && renderer.enabled != shadowQualityCheck)
            renderer.enabled = shadowQualityCheck;
    }

    private void killBackside()
    {
        // Each face is a block of 6 triangle indices (two triangles). These offsets assume the
        // mesh stores its faces as back, top, front, under, left, right.
        killCubeside(0);
    }

    private void killTopside()
    {
        killCubeside(6);
    }

    private void killFrontside()
    {
        killCubeside(12);
    }

    private void killUnderside()
    {
        killCubeside(18);
    }

    private void killLeftside()
    {
        killCubeside(24);
    }

    private void killRightside()
    {
        killCubeside(30);
    }

    /// <summary>
    /// Removes the 6 indices starting at lower, which is one face, leaving vertices, UVs and
    /// normals untouched. The mesh must have at least lower+6 indices.
    /// </summary>
    private void killCubeside(int lower)
    {
        if(meshFilter == null)
           	 meshFilter = GetComponent<MeshFilter>();

        // meshFilter.mesh gives this object its own mesh instance, so other objects sharing the
        // asset are not changed.
        outsideMesh = meshFilter.mesh;
        Vector3[] vertices = outsideMesh.vertices;
        Vector2[] uvs = outsideMesh.uv;
        Vector3[] my_normals = outsideMesh.normals;


        int j = vertices.Length;

        var padding_normals = new Vector3[j];
        for (int i = 0; i < j; ++i)
            padding_normals[i] = my_normals[i];

        int[] triangles = this.outsideMesh.triangles;
        // Six entries shorter. The loops copy the indices before the face as they are and move the
        // indices after it down by 6.
        int[] new_triangles = new int[triangles.Length - 6];


        for (int i = 0; i < lower; i += 3)
        {
            new_triangles[i] = triangles[i];
            new_triangles[i + 1] = triangles[i + 1];
            new_triangles[i + 2] = triangles[i + 2];
        }
        for (int i = lower + 6; i < triangles.Length; i += 3)
        {
            new_triangles[i - 6] = triangles[i];
            new_triangles[i - 6 + 1] = triangles[i + 1];
            new_triangles[i - 6 + 2] = triangles[i + 2];
        }
        outsideMesh.vertices = vertices;
        outsideMesh.uv = uvs;
        outsideMesh.normals = padding_normals;
        // Triangles are assigned after the vertex data, so every index refers to vertices that
        // exist.
        outsideMesh.triangles = new_triangles;

        meshFilter.mesh = outsideMesh;
       
    }

    /// <summary>
    /// Builds a copy that is visible from inside. Each triangle's last two indices are swapped and
    /// the normals negated. It is stored only and shown later by cameraInsideCheck.
    /// </summary>
    private void generateInside()
    {
        if (meshFilter == null)
            meshFilter = GetComponent<MeshFilter>();
        if (meshFilter == null)
            return;
        outsideMesh = meshFilter.mesh;
        insideMesh = new Mesh();

        Vector3[] vertices = outsideMesh.vertices;
        Vector2[] uvs = outsideMesh.uv;
        Vector3[] my_normals = outsideMesh.normals;


        int j = vertices.Length;
        Vector3[] normals = new Vector3[j];

        for (int i = 0; i < j; ++i)
            normals[i] = -my_normals[i];
 	    int[] triangles = this.outsideMesh.triangles;

        int[] new_triangles = new int[triangles.Length];

        for (int i = 0; i < triangles.Length; i += 3)
        {
            new_triangles[i] = triangles[i];
            new_triangles[i + 1] = triangles[i + 2];
            new_triangles[i + 2] = triangles[i + 1];
        }

        insideMesh.vertices = vertices;
        insideMesh.uv = uvs;
        insideMesh.normals = normals;
        insideMesh.triangles = new_triangles;

    }

    private float abs(float x)
    {
        if (x < 0f)
            return -x;
        else return x;
    }

    private void hideDecision()
    {
        // Tiles with the draw-distance toggle, or tiles forced visible or invisible, are skipped.
        // So is every frame but the shared update frame, and any call before the player is known.
        if (alwaysInvisible || alwaysVisible || GameManager.instance.framecounter != updateIndex || renderer == null || userPlayer==null)
            return;
        if (renderer == null)
            return;
        bool show = true;


        // Starts from visible. If hideDistance is zero and there is no reference object, the
        // renderer is forced on.
        if (hideDistance != 0)
            show = maxabs(trans.position - userPlayer.trans.localPosition) < hideDistance;
        if (hideReferenceObject != null)
            show = hideReferenceObject.renderer.enabled;
        
        if (renderer.enabled != show)
            renderer.enabled = show;

    }

    public static bool drawDistanceOptimisation = true;

    /// <summary>
    /// Swaps meshes only when the camera enters or leaves the tile, so the inside mesh shows while
    /// the camera is within the collision volume.
    /// </summary>
    public bool cameraInsideCheck()
    {
        if (!active || !initiated)
            return false;
        if (cameraInside)
        {
            if (!CameraScript.instance.collisionObject.collisionDetection(collisionObject))
            {
                cameraInside = false;
                if (outsideMesh != null)
                    meshFilter.mesh = outsideMesh;
            }
        }
        else
        {
            if (CameraScript.instance.collisionObject.collisionDetection(collisionObject))
            {
                cameraInside = true;					
                if (insideMesh != null)
                    meshFilter.mesh = insideMesh;
            }
        }
        return cameraInside;
    }

    /// <summary>
    /// Flips the current muted state.
    /// </summary>
    public void muteOnOff()
    {
        mute(!muted);
    }

    /// <summary>
    /// Muting hides the renderer, turns off collision and stops Update together. Unmuting turns all
    /// three back on.
    /// </summary>
    public void mute(bool muting)
    {
        if(muting)
        {
            muted = true;
            if (renderer != null)
                this.renderer.enabled = false;
            if (collisionObject != null)
                this.collisionObject.enabled = false;

            this.enabled = false;
        }
        else
        {
            muted = false;
            if (renderer != null)
                this.renderer.enabled = true;
            if (collisionObject != null)
                this.collisionObject.enabled = true;

            this.enabled = true;
        }
    }

    /// <summary>
    /// Runs in order: init, pause check, visibility, active state, the motion blocks, the mode
    /// helpers, collision-shape rebuild, overlap resolution, and finally shadows.
    /// </summary>
    void Update()
    {
        //initialisation with awake call
        if (!initiated)
            init();
        if (GameManager.instance.pauseMenuSwitch)
            return;
        //optimisation if visibility occurs
        hideDecision();

        if(collisionProvider==null)
            collisionProvider = CollisionProvider.instance;
        if (userPlayer == null)
        {
            userPlayer = UserPlayer.instance;
        }
        // Re-applied every frame so the shared GroundEffect keeps these flags even if other code
        // clears them.
        if (increasedDistance)
        {
            this.groundeffect.increasedDistance = true;
        }
        if (runnableUnevenSurface)
        {
            this.groundeffect.runnableUnevenSurface = true;
        }
        // An inactive tile only shows its inactive material. The early return stops activeCounter,
        // motion and collision.
        if (!active)
        {
            if (inactiveMaterial != null)
                renderer.material = inactiveMaterial;
            lastactive = false;
            return;
        }
        // On the first active frame after being inactive, the normal material is restored.
        if (!lastactive)
            renderer.material = activeMaterial;
        lastactive = true;

		// Counts down only on active frames. A value of 3 deactivates the tile at the end of its
		// third active frame.
		if (activeCounter > 0) {
			--activeCounter;
			if(activeCounter == 0)
				active = false;
		}

            
        bool worthCollision = !noCollision;
        // Moving tiles do collision work only near the player, and this replaces the noCollision
        // check.
        if (rotatingAroundX || rotatingAroundY || rotatingAroundZ || driving || swinging)
            worthCollision = maxabs(userPlayer.trans.localPosition - trans.position) < collisionCullingDistance;
        
        if (rotatingAroundX || rotatingAroundZ)
        {
            groundeffect.rotating = true;
            groundeffect.uneven = true;
        }
        if (!noColor && renderer.material != activeMaterial)
            renderer.material = activeMaterial;
        // Stays true only if the player did not overlap the tile before this frame's motion. The
        // final block uses it to respond only to overlap the tile itself caused.
        bool didNotCollideBefore = worthCollision;
        if (worthCollision && collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
            didNotCollideBefore = false;

        // Position before any motion this frame. The final push uses the difference between this
        // and the position after motion.
        Vector3 oldposition = trans.position;
        //special case: we check for an rotation around the Y-Axis to push us
        if(rotatingAroundY)
        {
            collisionObject.rotationSimplificationForCylinder = true;
            // The player's foot point is saved in tile-local coordinates before rotating.
            // Transforming that same local point back afterwards gives where the tile carried it,
            // and the difference is the push.
            Vector3 pushedposition = userPlayer.collisionChecker.transform.position;
            Vector3 offset = collisionProvider.footOffset();
            Vector3 usedposition = pushedposition + offset;
            Vector3 rodvectorOnTile = trans.InverseTransformPoint(usedposition);
            Vector3 distanceOnCylinder = collisionObject.clampPoint(usedposition) - usedposition;
            if(debugTile)
            {
                if(rodvectorOnTile.y>=trans.localScale.y/2f)
                    Debug.Log("ABOVE");
                else Debug.Log("Below");
            }
			trans.RotateAround(rotationMidPoint,Vector3.up,rotationspeed);
            if (worthCollision)
            {
                // The player counts as standing on the tile when the foot point is up to 0.6 below
                // the clamped surface point and within 0.06 horizontally, or when the player
                // overlaps the tile.
                if (distanceOnCylinder.y >= -0.6 && distanceOnCylinder.y < 0 && abs(distanceOnCylinder.x) < 0.06 && abs(distanceOnCylinder.z) < 0.06 || collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
                {
                    Vector3 TransformedCylinderPoint = trans.TransformPoint(rodvectorOnTile);
                    userPlayer.pushByVector(TransformedCylinderPoint - usedposition, false, collisionObject);

                    // With no directional input, the player is also turned with the tile, and the
                    // new heading is stored as the view direction.
                    if (userPlayer.left() + userPlayer.right() + userPlayer.up() + userPlayer.down() == 0)
                    {
                        userPlayer.trans.RotateAround(userPlayer.trans.position, Vector3.up, rotationspeed);
                        userPlayer.lastViewingdirection = userPlayer.trans.rotation;
                    }
                }
            }
        }
        /****************************
         * SEESAWING PART
         ***/
        if (seesawingAroundX)
            processseesawingX();
        if (seesawingAroundZ)
            processseesawingZ();
        if (rotatingAroundZ)
        {
            collisionObject.rotationSimplificationForCylinder = true;
            if (worthCollision)
            {
                Vector3 pushedposition = userPlayer.collisionChecker.transform.position;
				// The foot offset is half the player's collision height down along the player's
				// own up axis.
				Vector3 offset = userPlayer.collisionChecker.transform.TransformVector(new Vector3(0,-collisionProvider.collisionObject.height/2,0));
                Vector3 usedposition = pushedposition + offset;
                Vector3 rodvectorOnTile = trans.InverseTransformPoint(usedposition);
                Vector3 distanceOnCylinder = collisionObject.clampPoint(usedposition) - usedposition;

                trans.RotateAround(rotationMidPoint, Vector3.forward, rotationspeed);
                // These take the Y component, in tile space, of world right, up and back. The
                // signs decide which ±0.5 local boundary the foot point must lie beyond for
                // insideCondition.
                Vector3 rightOnTop = trans.InverseTransformVector(Vector3.right);
                float rightdir = rightOnTop.y;
                Vector3 upOnTop = trans.InverseTransformVector(Vector3.up);
                float updir = upOnTop.y;
                Vector3 frontOnTop = trans.InverseTransformVector(Vector3.back);
                float backdir = -frontOnTop.y;
                bool insideCondition = (rightdir > 0.001f && rodvectorOnTile.x <= -0.5) || (rightdir < -0.001f && rodvectorOnTile.x >= 0.5) ||
                (updir > 0.001f && rodvectorOnTile.y >= 0.5) || (updir < -0.001f && rodvectorOnTile.y <= -0.5) ||
                (backdir > 0.001f && rodvectorOnTile.z <= -0.5) || (backdir < -0.001f && rodvectorOnTile.z >= 0.5);
                if (debugTile)
                {
                    Debug.Log("rightOnTop: "+ rightdir + ", userPositionX: "+rodvectorOnTile.x + "upOnTop: " + updir + ", userPositionY: " + rodvectorOnTile.y + "frontOnTop: " + backdir + ", userPositionZ: " + rodvectorOnTile.z);
                }
                int idx = 0;
                // When the foot is just above the surface, the player is carried by the rotation
                // and dropped down. Otherwise it is nudged 0.2 sideways and 0.1 down at most 4
                // times while it still overlaps.
                if (insideCondition && distanceOnCylinder.y >= -0.6 && distanceOnCylinder.y < 0 && abs(distanceOnCylinder.x) < 0.3 && abs(distanceOnCylinder.z) < 0.3)
                {
                    Vector3 TransformedCylinderPoint = trans.TransformPoint(rodvectorOnTile);
                    UserPlayer.instance.pushByVector(TransformedCylinderPoint - usedposition, true, collisionObject);
                    UserPlayer.instance.dropDown();
                }
                else while (++idx < 5 && collisionObject.collisionDetection(UserPlayer.instance.collisionProvider.collisionObject))
                    {
                        // The side is chosen by the player's x relative to the tile, but the push
                        // itself is along z.
                        userPlayer.pushByVector(userPlayer.trans.localPosition.x - trans.position.x > 0f ? new Vector3(0f, 0f, 0.2f) : new Vector3(0f, 0f, -0.2f), true, collisionObject);
                        userPlayer.pushByVector(new Vector3(0f, -0.1f, 0f));
                    }
            }
            else trans.RotateAround(rotationMidPoint, Vector3.forward, rotationspeed);
            // eulerAngles.z lies in [0,360), so a negative minimum is tested as 360+min. With min
            // -30 and max 30, the rotation reverses above 30 or below 330.
            if (limitRotationBySwingdegree)
            {
                float justconverted = trans.rotation.eulerAngles.z;
                if (rotationspeed < 0)
                {
                    if (justconverted > 180f && justconverted < (360f + minswingdegree))
                        rotationspeed *= -1;
                }
                else
                {
                    if (justconverted < 180f && justconverted > maxswingdegree)
                        rotationspeed *= -1;
                }
            }
        }
        if (rotatingAroundX)
        {
            collisionObject.rotationSimplificationForCylinder = true;
            if (worthCollision)
            {
                if (collisionObject.collisionDetection(UserPlayer.instance.collisionProvider.collisionObject))
				{
					Debug.Log("WTF");
				}
				Vector3 pushedposition = userPlayer.collisionChecker.transform.position;
				Vector3 offset = userPlayer.collisionChecker.transform.TransformVector(new Vector3(0,-collisionProvider.collisionObject.height/2,0));
				Vector3 usedposition = pushedposition + offset;
				Vector3 rodvectorOnTile = trans.InverseTransformPoint(usedposition);
				Vector3 distanceOnCylinder = collisionObject.clampPoint(usedposition) - usedposition;
          
                trans.RotateAround(rotationMidPoint,Vector3.right,rotationspeed);
                Vector3 rightOnTop = trans.InverseTransformVector(Vector3.right);
                float rightdir = rightOnTop.y;
                Vector3 upOnTop = trans.InverseTransformVector(Vector3.up);
                float updir = upOnTop.y;
                Vector3 frontOnTop = trans.InverseTransformVector(Vector3.back);
                float backdir = -frontOnTop.y;
                // Same test as for Z rotation, except the x bounds are mirrored: here +0.5 goes
                // with a positive rightdir.
                bool insideCondition = (rightdir > 0.001f && rodvectorOnTile.x >=0.5 ) || (rightdir < -0.001f && rodvectorOnTile.x <= -0.5) || 
                (updir > 0.001f && rodvectorOnTile.y >= 0.5) || (updir < -0.001f && rodvectorOnTile.y <= -0.5) ||
                (backdir > 0.001f && rodvectorOnTile.z <= -0.5) || (backdir < -0.001f && rodvectorOnTile.z >= 0.5);

                if (debugTile)
                {
                    Debug.Log("rightOnTop: " + rightdir + ", userPositionX: " + rodvectorOnTile.x + "upOnTop: " + updir + ", userPositionY: " + rodvectorOnTile.y + "frontOnTop: " + backdir + ", userPositionZ: " + rodvectorOnTile.z);
                }
                int idx = 0;
                if (insideCondition && distanceOnCylinder.y >= -0.6 && distanceOnCylinder.y < 0 && abs(distanceOnCylinder.x) < 0.3 && abs(distanceOnCylinder.z) < 0.3)
                {
					Vector3 TransformedCylinderPoint = trans.TransformPoint(rodvectorOnTile);
					UserPlayer.instance.pushByVector(TransformedCylinderPoint - usedposition, true, collisionObject);
                    UserPlayer.instance.dropDown();
				}
                else while (++idx < 5 && collisionObject.collisionDetection(UserPlayer.instance.collisionProvider.collisionObject))
                    {
                        // Here the push goes along z, with its direction set by the player's z
                        // relative to the tile.
                        userPlayer.pushByVector(userPlayer.trans.localPosition.z - trans.position.z > 0f ? new Vector3(0f, 0f, 0.2f) : new Vector3(0f, 0f, -0.2f), true, collisionObject);
                        userPlayer.pushByVector(new Vector3(0f, -0.1f, 0f));
                    }
            }
            else
                trans.RotateAround(rotationMidPoint, Vector3.right, rotationspeed);
        }
        
        /**
         * Driving for drivingMover
         */
        if(driving)
		{
             // Set when a robust cycle ends this frame. The normal step is then skipped and the
             // tile snaps back to its original pivot.
             bool driveCycleCompleted = false;
             if(robustMovement)
             {
                 // Every maxdrivecounter frames, lastTranslation becomes the whole distance back
                 // to the original pivot, which removes drift built up over earlier cycles.
                 if( ++drivecounter ==maxdrivecounter)
                {
                    drivecounter = 0;
                    lastTranslation = originalMidPoint - rotationMidPoint;
                    driveCycleCompleted = true;
                }
             }
            
            if (!driveCycleCompleted)
            {
                if (drivingDirection || drivingOnlyForward)
                {
                    if (stopframes > 0)
                    {
                        --stopframes;
                        lastTranslation = Vector3.zero;
                    }
                    else
                    {

                        // Arrival within one step. The direction flips, unless driving only
                        // forward, and the end pause starts. The step below is still full length:
                        // 0.3 from the end at speed 0.5 lands 0.2 past it.
                        if ((rotationMidPoint - drivingEnd).magnitude < drivingSpeed)
                        {
                            if (!drivingOnlyForward)
                                drivingDirection = false;

                            stopframes = stopAtEndFrames;
                        }
                        lastTranslation = (drivingEnd - rotationMidPoint).normalized * drivingSpeed;

                        // A waterfall tile is sent back to drivingStart in one step, and the
                        // direction is set toward the end again.
                        if (!drivingDirection && waterfallPlatform)
                        {
                            drivingDirection = true;
                            this.lastTranslation = (drivingStart - rotationMidPoint);

                            if (randomisePositionForWaterfallPlatform)
                            {
                                // Picks a new spawn point around startx/startz and keeps both
                                // endpoints on its x and z, so the tile still falls straight.
                                trans.position = this.rotationMidPoint = new Vector3(startx + UnityEngine.Random.Range(-waterfallrandomrange, waterfallrandomrange), trans.position.y, startz + UnityEngine.Random.Range(-waterfallrandomrange, waterfallrandomrange));

                                this.drivingStart.x = this.drivingEnd.x = this.rotationMidPoint.x;

                                this.drivingStart.z = this.drivingEnd.z = this.rotationMidPoint.z;

                            }
                        }
                        if (drivingOnlyForward)
                        {
                            // Replaces the full step with the exact remaining distance. At the end
                            // that distance is zero, so the tile stays put.
                            if ((rotationMidPoint - drivingEnd).magnitude < drivingSpeed)
                            {
                                this.lastTranslation = drivingEnd - rotationMidPoint;
                            }
                        }
                        if (debugTile)
                        {
                            Debug.Log("POS1, lastTranslation: " + lastTranslation);
                        }
                    }
                }
                else
                {
                    // Return leg, the mirror of the leg above: wait, then step toward
                    // drivingStart, and on arrival flip direction and start the start pause.
                    if (stopframes > 0)
                    {
                        --stopframes;
                        lastTranslation = Vector3.zero;
                    }
                    else
                    {
                        if ((rotationMidPoint - drivingStart).magnitude < drivingSpeed)
                        {
                            drivingDirection = true;
                            stopframes = stopAtStartFrames;
                        }
                        lastTranslation = (drivingStart - rotationMidPoint).normalized * drivingSpeed;
                    }
                }
            }

            groundeffect.translating = false;
            Vector3 oldpos = trans.position;
            // The tile is raised 0.7 only to test whether the player stands on top. Every branch
            // below sets the final position from oldpos.
            trans.position +=  new Vector3(0f,0.7f,0f);
			if (worthCollision && collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
			{
                if (debugTile)
                {
                    Debug.Log("POS2");
                }
                // When moving down or level, the tile moves before the player is pushed. When
                // moving up, the player is pushed first, which avoids the tile rising into the
                // player.
                if (lastTranslation.y <= 0)
                    trans.position = oldpos + lastTranslation;
                else trans.position = oldpos;
                this.rotationMidPoint += this.lastTranslation;
                // Steps of 2 units or more, such as a robust snap-back or a waterfall jump, move
                // the tile without carrying the player.
                if (carriesPlayer  && lastTranslation.magnitude < 2f)
                {
                   userPlayer.pushByVector(this.lastTranslation);
                }

                if (lastTranslation.y > 0)
                    trans.position = oldpos + lastTranslation;
                // Any touch restarts the reset countdown and unlocks movement.
                if (movingOnlyWhenTouched && !falling)
                    {
                        timer = 0;
                        touchedForMove = true;
                    }
        	}
			else
			{
                if (debugTile)
                {
                    Debug.Log("POS3");
                }
                // A touch-activated tile holds still unless it has been touched and
                // stopWhenNotTouched is off. The pivot gets the same step, so both stay aligned.
                trans.position = oldpos + ((movingOnlyWhenTouched && !(touchedForMove && !stopWhenNotTouched))  ? Vector3.zero : this.lastTranslation);
                this.rotationMidPoint += ((movingOnlyWhenTouched && !(touchedForMove && !stopWhenNotTouched))  ? Vector3.zero : this.lastTranslation);
                if (movingOnlyWhenTouched && this.rotationMidPoint != this.drivingStart  && !falling)
                {
                    ++this.timer;
                    // Blinks during the last 20% of the window. With resetTimer 20, frames 17–19
                    // give 85, 90 and 95 percent. Only 90 is divisible by 3, and it toggles the
                    // renderer when blinkflag is set.
                    if (timer < resetTimer && timer > 0.8 * resetTimer)
                    {
                        if (blinkflag==true && timer*100/resetTimer % 3 == 0) renderer.enabled = !renderer.enabled;
                        if (timer * 100/resetTimer % 3 == 0) blinkflag = false;
                        if (timer*100/resetTimer % 3 != 0) blinkflag = true;
                    }
                    if (this.timer > resetTimer)
                    {
                        Vector3 resetpos = trans.position;
                        touchedForMove = false;

                        // If rotation has changed the tile's offset from the pivot, that offset is
                        // kept relative to drivingStart. Otherwise the stored offset is used.
                        if ((rotatingAroundX || rotatingAroundY || rotatingAroundZ) && (trans.position - rotationMidPoint - diffToRotationMidPoint).sqrMagnitude > 0.01f)
                            trans.position = trans.position - rotationMidPoint + this.drivingStart;
                        else
                            trans.position = this.drivingStart + diffToRotationMidPoint;
                        // A reset that would overlap the player is undone, and the timer goes to
                        // 90%. With resetTimer 20 the timer becomes 18, so the next try comes
                        // three frames later.
                        if (worthCollision && collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
                        {
                            trans.position = resetpos;
                            timer = (short)(resetTimer*0.9f);
                        }
                        else
                        {
                            this.rotationMidPoint = this.drivingStart;
                            renderer.enabled = true;
                        }
                    }
                }
			}
		}
		if(bouncing)
			processBouncing();
		if(falling)
            processFalling();
		if(swinging)
			swing();
		if(conveyerbeltspeed != 0f)
		{
			processconveyerbelt();
		}
        // Records the new position for the next frame's comparison.
        if(oldPosition != trans.position)
        {
            oldPosition = trans.position;
        }
        // Only a rotation change rebuilds the collision shape. Translation alone keeps the current
        // one.
        if(oldRotation != trans.rotation)
        {
            oldRotation = trans.rotation;
            if (tileType == TileType.Cube)
                collisionObject.initialiseBox();
            if (tileType == TileType.Halfcube)
                collisionObject.initialiseBox();
            if (tileType == TileType.Capsule)
                collisionObject.initialiseCapsule();
            if (tileType == TileType.Cylinder)
                collisionObject.initialiseCylinder();
        }
        if (worthCollision)
        {
            // Reacts only to overlap this frame's motion caused. Rotating tiles first try wiggle.
            // Otherwise the player is pushed by the tile's displacement, unless it exceeds 3
            // units.
            if (didNotCollideBefore && !passFromBelow && collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
            {
                bool wiggling = (rotatingAroundX || rotatingAroundY || rotatingAroundZ) && userPlayer.wiggle(collisionObject);
                if (!wiggling)
                {
                    if ((trans.position - oldposition).magnitude < 3f) //Sanity check!
                    {
                        
                        userPlayer.pushByVector(trans.position - oldposition);
                    }
                }
            }
            // If still overlapping, a rotating tile pushes along z for X rotation or x for Z
            // rotation, signed by the rotation direction. Steps grow 0.1, 0.2 … 0.6, at most 2.1
            // units in total.
            if (didNotCollideBefore && !passFromBelow && collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
            {
                if(rotatingAroundX)
                    for(int idx=1;idx < 7 && collisionObject.collisionDetection(CollisionProvider.instance.collisionObject);++idx)
                        userPlayer.pushByVector(new Vector3(0f,0f,-0.1f * rotationspeed/abs(rotationspeed) * idx));

                else if(rotatingAroundZ)
                    for(int idx=1;idx < 7 && collisionObject.collisionDetection(CollisionProvider.instance.collisionObject);++idx)
                        userPlayer.pushByVector(new Vector3(0.1f * rotationspeed/abs(rotationspeed) * idx,0f,0f));
            }
            // Crushing is tested after the pushes above, so it fires only when they failed to free
            // the player.
            if (canCrush)
            {
                if (didNotCollideBefore && !passFromBelow && collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
                {
                    if (crushKill)
                        userPlayer.die();
                    else userPlayer.crush();
                }
            }

            // Without crushing, any remaining overlap, including one that existed before this
            // frame, is handed to wiggle.
            if(!passFromBelow && !canCrush && collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
            {
                bool wiggling = userPlayer.wiggle(collisionObject);
            }
        }
        updateShadowFlags();
    }
    /// <summary>
    /// inactiveMaterial is shown while active is false. activeMaterial is the post-init material
    /// restored when the tile becomes active again.
    /// </summary>
    public Material inactiveMaterial,activeMaterial;
    /// <summary>
    /// Remembers the last frame's active state, so activeMaterial is reassigned only on the
    /// transition.
    /// </summary>
    private bool lastactive = true;
    /// <summary>
    /// Blocks both the draw-distance toggle and hideDecision. onOffMove sets it together with
    /// alwaysVisible.
    /// </summary>
    public bool alwaysInvisible = false;
    public bool muted = false;
    [HideInInspector]
    public List<int> objectDisablerIndices;

    /// <summary>
    /// Enables the per-frame Debug.Log output in the rotation and driving code.
    /// </summary>
    public bool debugTile = false;
    //swinging
    public bool swinging = false;
	/// <summary>
	/// Used only by Z rotation. It reverses rotationspeed at the swing degree bounds instead of
	/// letting the tile spin freely.
	/// </summary>
	public bool limitRotationBySwingdegree = false;
	/// <summary>
	/// Swing bounds in degrees. swing clamps the angle to them and reverses swingspeed at each
	/// bound.
	/// </summary>
	public float minswingdegree = 10;
	public float maxswingdegree = 30;
	/// <summary>
	/// Degrees added to the swing angle each frame. Its sign flips at each bound.
	/// </summary>
	public float swingspeed = 1;
	private float currentswingdegree = 0;
	/// <summary>
	/// Offset from pivot to tile at angle 0. swing rotates it to find the tile's next position.
	/// </summary>
	private Vector3 zerodegreeswingpoint;
	/// <summary>
	/// Rotation axis for swing. init normalises it.
	/// </summary>
	public Vector3 swingaxisdirection =Vector3.forward; //counter-clockwise relative to straight-forward

    /// <summary>
    /// Seesaw tuning: the top rate, the lever-arm dead zone, the frames of damped return, and the
    /// divisor of the restoring pull.
    /// </summary>
    private float seesawingspeed;
    private float maxseesawingspeed = 1f;
    private float mindist = 0.1f;
    private float maxseesawtimer = 300f;
    private float seesawingNeutralStrength = 600f;
	/// <summary>
	/// Moves the tile to the pivot plus zerodegreeswingpoint rotated by the current angle about the
	/// axis. Example with bounds 10–30 and speed 1: 30 becomes 31, which is clamped to 30, and the
	/// speed turns to -1.
	/// </summary>
	private void swing()
	{
        if (robustMovement)
        {
            if (++swingcounter == maxswingcounter)
            {
                swingcounter = 0;
            }
        }
		currentswingdegree += swingspeed;
        // Equal bounds disable the clamping, so the angle keeps growing and the tile turns full
        // circles.
        if(minswingdegree != maxswingdegree)
		{
            if (swingspeed > 0)
            {
                if (currentswingdegree > maxswingdegree)
                {
                    currentswingdegree = maxswingdegree;
                    swingspeed *= -1;
                }
            }
            else
            {
                if (currentswingdegree < minswingdegree)
                {
                    currentswingdegree = minswingdegree;
                    swingspeed *= -1;
                }
            }
		}
		// The rotation matrix below yields the tile's absolute target. Subtracting the current
		// position turns it into this frame's step.
		float cosinus = Mathf.Cos(currentswingdegree * Mathf.PI / 180);
		float sinus = Mathf.Sin(currentswingdegree * Mathf.PI / 180);
		//This is a rotation matrix for arbitrary axis
		Vector3 nextTranslation = new Vector3((cosinus + swingaxisdirection.x * swingaxisdirection.x * (1-cosinus))* zerodegreeswingpoint.x + 
		                                      (swingaxisdirection.x * swingaxisdirection.y * (1-cosinus) - swingaxisdirection.z * sinus)* zerodegreeswingpoint.y +
		                                      (swingaxisdirection.x * swingaxisdirection.z * (1-cosinus) + swingaxisdirection.y * sinus)* zerodegreeswingpoint.z,
		                                      (swingaxisdirection.y * swingaxisdirection.x * (1-cosinus) + swingaxisdirection.z * sinus)* zerodegreeswingpoint.x +
		                                      (cosinus + swingaxisdirection.y * swingaxisdirection.y * (1-cosinus))* zerodegreeswingpoint.y +
		                                      (swingaxisdirection.y * swingaxisdirection.z * (1-cosinus) - swingaxisdirection.x * sinus)* zerodegreeswingpoint.z,
		                                      (swingaxisdirection.z * swingaxisdirection.x * (1-cosinus) - swingaxisdirection.y * sinus)* zerodegreeswingpoint.x +
		                                      (swingaxisdirection.z * swingaxisdirection.y * (1-cosinus) + swingaxisdirection.x * sinus)* zerodegreeswingpoint.y +
		                                      (cosinus + swingaxisdirection.z * swingaxisdirection.z * (1-cosinus))* zerodegreeswingpoint.z) + rotationMidPoint - trans.position;
		Vector3 oldtrans = trans.position;
		// Raised 0.6 only for the standing-on test. The branches below set the final position from
		// oldtrans.
		trans.position += new Vector3(0f,0.6f,0f);
        if (collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
		{
            // Same order as driving: move the tile first when going down, and push the player
            // first when going up.
            if(nextTranslation.y <= 0)
                trans.position = oldtrans + nextTranslation;
            else trans.position = oldtrans;
			if(carriesPlayer)
                userPlayer.pushByVector(nextTranslation);
            if (nextTranslation.y > 0)
                trans.position = oldtrans + nextTranslation;
            // Being touched restarts the reset countdown.
            if (movingOnlyWhenTouched && !falling)
                {
                    timer = 0;
                }
    	}
		else
		{
			trans.position = oldtrans + ((movingOnlyWhenTouched)  ? Vector3.zero : nextTranslation);
            // At the end of a robust cycle the angle and speed return to their start values and
            // the tile skips this frame's step.
            if (robustMovement && swingcounter == 0)
            {
                currentswingdegree = 0;
                this.swingspeed = originalSwingspeed; 
                trans.position = oldtrans;
            }
			// For swinging, a reset is attempted whenever the tile is away from drivingStart.
			if (movingOnlyWhenTouched && trans.position != this.drivingStart  && !falling)
			{
				++this.timer;
                if (timer < resetTimer && timer > 0.8 * resetTimer)
                {
                    if (blinkflag==true && timer*100/resetTimer % 3 == 0) renderer.enabled = !renderer.enabled;
                    if (timer * 100/resetTimer % 3 == 0) blinkflag = false;
                    if (timer*100/resetTimer % 3 != 0) blinkflag = true;
                }
				if (this.timer > resetTimer)
				{
					Vector3 resetpos = trans.position;
					// Places the tile at its angle-0 point, drivingStart plus the swing offset. A
					// reset that would overlap the player is undone and retried after about 10% of
					// the window.
					trans.position = this.drivingStart + zerodegreeswingpoint;
                    currentswingdegree = 0;
                    if (collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
                    {
                        trans.position = resetpos;
                        timer =(short)( resetTimer * 0.9f);
                    }
                    else
                    {
                        this.rotationMidPoint = this.drivingStart;
                        renderer.enabled = true;
                    }
				}
			}
            
		}
	}

    /// <summary>
    /// Uses a 0.6 upward probe to test whether the player is on top. It counts frames of contact
    /// and bounces the player when the count reaches bouncedelay, then starts over.
    /// </summary>
    private void processBouncing()
    {
        this.trans.position += new Vector3(0f, 0.6f, 0f);
        bool bounceCondition = collisionObject.collisionDetection(CollisionProvider.instance.collisionObject);
        this.trans.position -= new Vector3(0f, 0.6f, 0f);
        if (!bounceCondition)
        {
            // If the player leaves with a partial count, the count is set to bouncedelay, so the
            // next contact frame bounces at once.
            if (bouncedelaytimer != 0)
            {
                bounceCondition = true;
                bouncedelaytimer = this.bouncedelay;
            }
        }
        else
        {
            if (++bouncedelaytimer >= bouncedelay)
            {
                userPlayer.bounce(bouncestrength);
                bouncedelaytimer = 0;
            }
        }

    }
    private float seesawtimer = 0f;
    private float lastRotationspeed;
    private float seesawingangle;
    /// <summary>
    /// With no rider, the seesaw swings back toward level. For maxseesawtimer frames it uses a
    /// damped spring, and after that it moves a fixed amount toward 0.
    /// </summary>
    private void seesawingNeutral()
    {
        if ((++seesawtimer) < maxseesawtimer)
        {
            // The restoring pull is the angle divided by 600. The damping factor is
            // (remaining/300)^(1/8): 0.5 at 150 frames and 0 at 300.
            rotationspeed -= seesawingangle / seesawingNeutralStrength;
            rotationspeed *= Mathf.Pow((maxseesawtimer - seesawtimer) / maxseesawtimer, 0.125f);
            if (abs(rotationspeed) > maxseesawingspeed)
            {
                rotationspeed = (rotationspeed < 0 ? -1 : 1) * maxseesawingspeed;
            }
            // A sign change is smoothed with 75% of the old rate. For example, 0.4 followed by
            // -0.2 gives 0.25, so the reversal takes several frames.
            if (lastRotationspeed * rotationspeed < 0f)
                rotationspeed = 0.75f * lastRotationspeed + 0.25f * rotationspeed;
            seesawingangle += rotationspeed;

        }
        else
        {
            if (seesawingangle == 0f)
            {
                rotationspeed = 0;
            }
            else
            {
                // After the timeout, the step is 0.1 plus angle/90 toward zero. For angle 9 that
                // is -0.2. If the step would overshoot, as at angle 0.05, it becomes exactly
                // -angle.
                rotationspeed = (seesawingangle < 0 ? 1 : -1) * 0.1f - seesawingangle / 90f;
                if (abs(rotationspeed) - abs(seesawingangle) > 0f)
                {
                    rotationspeed = -seesawingangle;
                }
                if (lastRotationspeed * rotationspeed < 0f)
                    rotationspeed = 0.75f * lastRotationspeed + 0.25f * rotationspeed;
                seesawingangle += rotationspeed;


            }
        }
        // Stored so the next frame can detect a reversal.
        lastRotationspeed = rotationspeed;
    }

    /// <summary>
    /// dist is the rider's distance from the centre relative to tile length, and distmult sets the
    /// tilt direction. Below 0.1 it behaves as if no one were riding.
    /// </summary>
    private void processSeesawing(float dist, float distmult)
    {
        if (dist < mindist)
        {
            seesawingNeutral();
            return;
        }

        // The target rate is the square root of the lever arm. For example, 0.25 gives 0.5. A
        // current rate of 0 then averages to 0.25, and it snaps to the target once within 0.1.
        dist = Mathf.Pow(dist, 0.5f);
        seesawtimer = 0f;
        dist *= distmult;
        if (abs(dist - rotationspeed) < 0.1)
        {
            rotationspeed = dist;
        }
        if (rotationspeed != dist)
        {
            rotationspeed = (rotationspeed + dist) / 2f;
        }
        if (lastRotationspeed * rotationspeed < 0f)
            rotationspeed = 0.75f * lastRotationspeed + 0.25f * rotationspeed;
        seesawingangle += rotationspeed;
        // The tilt is capped at ±90 by reflecting. Angle 89.8 at rate 0.5 becomes 90.3, then 89.3,
        // and the rate flips to -0.5.
        if (abs(seesawingangle) > 90f)
        {
            seesawingangle -= rotationspeed * 2f;
            rotationspeed *= -1;
        }
        lastRotationspeed = rotationspeed;
    }

    /// <summary>
    /// Tilts the tile only while the player stands on it, and not while the player jumps or falls.
    /// The resulting rate is written to rotationspeed.
    /// </summary>
    private void processseesawingX()
    {
        trans.position += new Vector3(0f, 0.6f, 0f);
        bool condition = collisionObject.collisionDetection(CollisionProvider.instance.collisionObject);
        if (userPlayer.falling || userPlayer.jumping)
            condition = false;
        trans.position -= new Vector3(0f, 0.6f, 0f);
        if (!condition)
        {
            seesawingNeutral();
            return;
        }
        // The lever arm is the full 3D distance divided by Z scale. Its sign depends on which side
        // of the tile's z the player stands.
        processSeesawing(Vector3.Distance(trans.position, userPlayer.trans.localPosition) / trans.localScale.z, userPlayer.trans.localPosition.z < trans.position.z ? -1 : 1);

    }

    private void processseesawingZ()
    {
        trans.position += new Vector3(0f, 0.6f, 0f);
        bool condition = collisionObject.collisionDetection(CollisionProvider.instance.collisionObject);
        if (userPlayer.falling || userPlayer.jumping)
            condition = false;
        trans.position -= new Vector3(0f, 0.6f, 0f);
        if (!condition)
        {
            seesawingNeutral();
            return;
        }
        // Same as the X version, but the arm is divided by X scale and the sign is reversed.
        processSeesawing(Vector3.Distance(trans.position, userPlayer.trans.localPosition) / trans.localScale.x, userPlayer.trans.localPosition.x < trans.position.x ? 1 : -1);
    }
    
    /// <summary>
    /// False while the tile waits and shakes. True while it drops, until the reset puts it back.
    /// </summary>
    private bool initialisedFall = false;
    
    /// <summary>
    /// Phase one counts frames from the first touch and keeps counting after the player leaves.
    /// With timeBeforeDrop 60, the shake is Medium at 1, High at 30, and the drop starts at 60.
    /// </summary>
    private void processFalling()
    {

        this.groundeffect.translating = false;
        if(!initialisedFall)
        {
            this.trans.position += new Vector3(0f, 0.6f, 0f);
            if (timer > 0 || collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
                ++timer;
            this.trans.position -= new Vector3(0f, 0.6f, 0f);
            if(timer == 1)
            {
                shaker.shaking = true;
                shaker.intensity = ShakingIntensity.Medium;
            }
            if(timer == timeBeforeDrop/2)
                shaker.intensity = ShakingIntensity.High;
            if(timer == timeBeforeDrop)
            {
                timer = 0;
                initialisedFall = true;
                shaker.shaking  = false;
                
            }
            
        }
        if(initialisedFall)
        {
        
			// During the drop the tile sinks 0.6 per frame on both branches, and a rider is also
			// pushed down by 1. With resetTimer 20 that is 19 frames, or 11.4 units.
			++timer;
            if(timer < resetTimer)
			{
                this.trans.position += new Vector3(0f, 0.6f, 0f);
                if (collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
                {
					this.rotationMidPoint += new Vector3(0f, -0.6f, 0f);
                    this.trans.position += new Vector3(0f, -1.2f, 0f);
		            userPlayer.pushByVector(new Vector3(0f, -1f, 0f));
                }
                else
                {
                   this.trans.position -= new Vector3(0f, 1.2f, 0f);
                   this.rotationMidPoint += new Vector3(0f, -0.6f, 0f);
                }
                
			}
			if(this.timer > resetTimer)
            {
                Vector3 oldpos = this.trans.position;
                // Same placement rule as the driving reset. If the placement overlaps the player,
                // --timer retries it on the next frame.
                this.trans.position = ((rotatingAroundX || rotatingAroundY || rotatingAroundZ) && (trans.position - rotationMidPoint - diffToRotationMidPoint).sqrMagnitude > 0.01f)
                            ?
                            this.trans.position = this.trans.position - rotationMidPoint + this.drivingStart : (diffToRotationMidPoint + this.drivingStart);
                if (collisionObject.collisionDetection(CollisionProvider.instance.collisionObject))
                {
                    --timer;
                    this.trans.position = oldpos;
                }
                else
                {
                    this.rotationMidPoint = this.drivingStart;
                    timer = 0;
                    this.initialisedFall = false;
                }
            }
        }   
    }
    
    
    //fields
    
    private float offsetx,offsetz;
    /// <summary>
    /// Kept in [0,1] by subtracting 1 whenever it goes above 1.
    /// </summary>
    private float conveyerOffset = 0f;
    private float conveyerOffsetStep = 0f;
    
    /// <summary>
    /// The texture scrolls every frame. The player is pushed by pushvector only while standing on
    /// the tile, which is tested with a 0.6 upward probe.
    /// </summary>
    private void processconveyerbelt()
    {
        this.trans.position += new Vector3(0f, 0.6f, 0f);
        bool collisionCondition = collisionObject.collisionDetection(CollisionProvider.instance.collisionObject);
        this.trans.position -= new Vector3(0f, 0.6f, 0f);
        // A rotating belt refreshes its push direction every frame to follow its current facing.
        if(rotatingAroundX || rotatingAroundY || rotatingAroundZ)
        {
			pushvector = trans.forward * conveyerbeltspeed;
        }
		conveyerOffset += conveyerOffsetStep;
		if(conveyerOffset > 1f)
			conveyerOffset --;
		renderer.material.SetTextureOffset("_MainTex",new Vector2(0f,conveyerOffset));
        if(!collisionCondition)
        {
            return;
        }
        userPlayer.pushByVector(pushvector);
    }
    
	private Vector3 pushvector; 
	 /// <summary>
	 /// Spawn x and z saved in init, around which waterfall tiles pick random positions.
	 /// </summary>
	 private float startx,startz;
	
	/// <summary>
	/// Toggles collision. The component follows collision unless keepMovingWhenOff is set, and the
	/// material switches between the shared off material and the init material.
	/// </summary>
	public void onOff()
	{
        collisionObject.enabled = !collisionObject.enabled;
        if (keepMovingWhenOff)
            enabled = true;
        else enabled = collisionObject.enabled;
		if(!collisionObject.enabled)
		{
           renderer.material = GameManager.instance.onoffmaterial;
		}
		else renderer.material = material;
	}
    /// <summary>
    /// The base tile reports no collision for these checks. Subclasses can override them.
    /// </summary>
    public virtual bool CollisionWith(MonoBehaviour x)
    {
        return false;
    }

    public virtual CollisionReaction CollisionWith(Bounds x)
    {
        return CollisionReaction.Pass;
    }
    /// <summary>
    /// Offset from the pivot to the tile, set in init and used to place the tile on resets.
    /// </summary>
    private Vector3 diffToRotationMidPoint;
    /// <summary>
    /// Snapshot of the tile's runtime state. It is taken at the end of init and written back by
    /// reset.
    /// </summary>
    private class TileResetInformation
    {
        float size = 1f;
        private bool active = true;
        private float angleX, angleZ;
        private int stopframes = 0;
        private float drivingSpeed;
        private bool drivingDirection = false;
        private Vector3 rotationMidPoint;
        private Vector3 lastTranslation = Vector3.zero;
        private Vector3 position;
        private Quaternion rotation;
        private short bouncedelaytimer = 0;
        private short timer = 0;
        private Tile tile;

        private float currentswingdegree = 0;
        private float maxseesawingspeed = 1f;
        private float seesawingspeed;
        private float seesawingangle;
        private float mindist = 0.1f;
        private float seesawtimer = 0f;
        private float maxseesawtimer = 300f;
        private float seesawingNeutralStrength = 600f;
        private float lastRotationspeed;
        private bool initialisedFall = false;
        private bool enable = false;
        private bool actived = false;

        public TileResetInformation(Tile tile)
        {
            
            this.tile = tile;
            this.size = tile.size;
            this.angleX = tile.angleX;
            this.angleZ = tile.angleZ;
            this.active = tile.active;
            this.stopframes = tile.stopframes;
            this.drivingSpeed = tile.drivingSpeed;
            this.drivingDirection = tile.drivingDirection;
            this.rotationMidPoint = tile.rotationMidPoint;
            this.bouncedelaytimer = tile.bouncedelaytimer;
            this.timer = tile.timer;
            this.lastTranslation = tile.lastTranslation;
            this.position = tile.trans.position;
            this.rotation = tile.trans.rotation;
            this.currentswingdegree = tile.currentswingdegree;
            this.seesawingspeed = tile.seesawingspeed;
            this.maxseesawingspeed = tile.maxseesawingspeed;
            this.seesawingangle = tile.seesawingangle;
            this.mindist = tile.mindist;
            this.seesawtimer = tile.seesawtimer;
            this.maxseesawtimer = tile.maxseesawtimer;
            this.seesawingNeutralStrength = tile.seesawingNeutralStrength;
            this.lastRotationspeed = tile.lastRotationspeed;
            this.initialisedFall = tile.initialisedFall;
            // active is saved twice, as active and actived, and reset writes the same value back
            // twice.
            this.enable = tile.enabled;
            this.actived = tile.active;
            // Uses the tile's own Renderer component. That is not the renderer chosen in init when
            // outsideRenderer or a shaker is used.
            this.renderer = tile.GetComponent<Renderer>();
            if (renderer != null)
            {
                this.visible = renderer.enabled;
            }
        }
        /// <summary>
        /// Restores the saved fields and the transform. Fields not listed here, such as
        /// drivingStart, drivingEnd, swingspeed, touchedForMove, materials and cameraInside, keep
        /// their current values.
        /// </summary>
        public void reset()
        {
            tile.size = size;
            tile.angleX = angleX;
            tile.angleZ = angleZ;
            tile.active = active;
            tile.stopframes = stopframes;
            tile.drivingSpeed = drivingSpeed;
            tile.drivingDirection = drivingDirection;
            tile.rotationMidPoint = rotationMidPoint;
            tile.bouncedelaytimer = bouncedelaytimer;
            tile.timer = timer;
            tile.lastTranslation = lastTranslation;
            tile.trans.position = position;
            tile.trans.rotation = rotation;
            tile.currentswingdegree = currentswingdegree;
            tile.seesawingspeed = seesawingspeed;
            tile.maxseesawingspeed = maxseesawingspeed;
            tile.seesawingangle = seesawingangle;
            tile.mindist = mindist;
            tile.seesawtimer = seesawtimer;
            tile.maxseesawtimer = maxseesawtimer;
            tile.seesawingNeutralStrength = seesawingNeutralStrength;
            tile.lastRotationspeed = lastRotationspeed;
            tile.initialisedFall = initialisedFall;
            tile.enabled = enable;
            tile.active = actived;

            if (renderer != null)
            {
                renderer.enabled = visible;
            }
        }
        Renderer renderer;
        bool visible;
    }
    
    /// <summary>
    /// Null until init runs. Until then, reset only zeroes the counters.
    /// </summary>
    private Tile.TileResetInformation tileResetInformation;
    //Visible Feature
    public Renderer outsideRenderer;
	/// <summary>
	/// A static tile turns its own Update off in init.
	/// </summary>
	public bool staticTile=false;
	/// <summary>
	/// Keeps a static tile's collision object out of static mode.
	/// </summary>
	public bool externalMover=false;
	
	//regular-reset
	public bool robustMovement = false;
	/// <summary>
	/// Pivot saved in init. Each robust driving cycle snaps back to it.
	/// </summary>
	private Vector3 originalMidPoint;
	/// <summary>
	/// maxdrivecounter is the round-trip length in frames, and drivecounter counts toward it. Both
	/// are public, and reset zeroes drivecounter.
	/// </summary>
	public int maxdrivecounter,drivecounter;
	int maxswingcounter;
    /// <summary>
    /// Swing speed saved in init. It is restored at the end of each robust swing cycle, because
    /// swing flips the sign of swingspeed.
    /// </summary>
    float originalSwingspeed;
    int swingcounter;
	private Vector3 oldPosition;
	private Quaternion oldRotation;
    /// <summary>
    /// Makes the reset blink toggle the renderer once per multiple-of-3 step rather than on
    /// consecutive frames.
    /// </summary>
    private bool blinkflag = false;
}
