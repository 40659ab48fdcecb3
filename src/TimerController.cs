/*
 * Switches a sibling Tile, or a GrindingObstacle when there is no Tile, on the frames a linked
 * Timer reports a change, in the way reactionType selects. Start caches the sibling components,
 * initializes the Tile and sets each mode's starting state. Update then counts down the timed
 * modes and applies the mode's switch whenever timer.changeflag is set. The obstacle branch
 * mirrors the Tile branch, but it shows and hides the renderer instead of swapping materials and
 * has no SwapStartAndEnd case. Several EnableModulo controllers on one timer, with equal modulo
 * and starting counters but different moduloIndex values, take turns being switched on.
 */
using UnityEngine;

public class TimerController : MonoBehaviour
{
    public TimerReactionType reactionType;
    public Timer timer;
    /// <summary>
    /// Number of later Update calls that a timed mode stays on after each change.
    /// </summary>
    public int activeFrames;
    /// <summary>
    /// Cycle length for EnableModulo: modulocounter advances by one per change and wraps at this
    /// value, so it must be nonzero.
    /// </summary>
    public int modulo;
    public int modulocounter;
    /// <summary>
    /// Counter value at which this object is switched on; it stays on until the next change
    /// advances the counter past it.
    /// </summary>
    public int moduloIndex;
    /// <summary>
    /// Frames left in a timed mode's on period; zero means no countdown is running.
    /// </summary>
    private int countActiveFrames;
    private Tile tile;
    private GrindingObstacle grindingObstacle;
    private Renderer renderer;
    private CollisionObject collisionObject;
    public Material onMaterial;
    public Material offMaterial;

    // Use this for initialization
    void Start()
    {
        tile = this.GetComponent<Tile>();
        if (tile)
        {
            tile.init();
        }
        grindingObstacle = this.GetComponent<GrindingObstacle>();
        renderer = this.GetComponent<Renderer>();
        collisionObject = this.GetComponent<CollisionObject>();

        // TurnActiveTurnInactive is rewritten to EnableDisable. The tile and collision state are
        // copied from the renderer's current visibility, so the first toggle flips all of them
        // together. This path uses tile and collisionObject directly, so the object needs both.
        if (reactionType == TimerReactionType.TurnActiveTurnInactive)
        {
            reactionType = TimerReactionType.EnableDisable;
            tile.enabled = renderer.enabled;
            collisionObject.isActive = tile.enabled;
            collisionObject.enabled = tile.enabled;
        }

        if (null != timer)
        {
            if(tile)
            {
                // The timed modes start switched off, so the object only comes on at the timer's
                // first change.
                if(reactionType == TimerReactionType.EnableForTime)
                {
                    tile.init();
                    tile.enabled = false;
                }
                if (reactionType == TimerReactionType.TurnActiveForTime)
                {
                    tile.init();
                    tile.active = false;
                }
                
            }

            if(reactionType == TimerReactionType.EnableModulo)
            {
                // Only a nonzero index starts off. With modulocounter at its default 0, the
                // index-0 object is the one shown first.
                if(moduloIndex != 0)
                {
                    if(tile)
                    {
                        tile.init();
                        tile.enabled = false;
                    }
                    renderer.material = offMaterial;
                    collisionObject.isActive = false;
                    collisionObject.enabled = false;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.instance.pauseMenuSwitch)
        {
            return;
        }
        if (null != tile)
        {
            if (reactionType == TimerReactionType.TurnActiveForTime)
            {
                // The countdown runs before the change check. With activeFrames 30, a change sets
                // the count to 30, and the 30th following Update brings it to 0 and deactivates
                // the tile. If a change arrives on that same frame, it re-arms at once.
                if (countActiveFrames > 0)
                {
                    if (0 == --countActiveFrames)
                    {
                        tile.active = false;
                    }
                }
            }

            if (reactionType == TimerReactionType.EnableForTime)
            {
                if (countActiveFrames > 0)
                {
                    if (0 == --countActiveFrames)
                    {
                        tile.enabled = false;
                    }
                }
            }

            // timer is read here without the null check Start uses, so a Timer must be assigned.
            if (timer.changeflag)
            {
                switch (reactionType)
                {
                    case TimerReactionType.SwapStartAndEnd:
                        // Swapping the endpoints makes the tile drive back the way it came on each
                        // change.
                        Vector3 temp = tile.drivingStart;
                        tile.drivingStart = tile.drivingEnd;
                        tile.drivingEnd = temp;
                        break;
                    case TimerReactionType.EnableDisable:
                        // The tile and collision states are each toggled rather than set, so they
                        // stay in step only if they start matched.
                        tile.enabled = !tile.enabled;
                        renderer.material = !tile.enabled ? offMaterial : onMaterial;
                        collisionObject.isActive = !collisionObject.isActive;
                        collisionObject.enabled = collisionObject.isActive;
                        break;
                    case TimerReactionType.TurnActiveForTime:
                        tile.active = true;
                        countActiveFrames = activeFrames;
                        break;
                    case TimerReactionType.EnableForTime:
                        tile.enabled = true;
                        countActiveFrames = activeFrames;
                        break;
                    case TimerReactionType.TurnActiveTurnInactive:
                        tile.muteOnOff();
                        break;
                    case TimerReactionType.EnableModulo:
                        // Switch off first, then advance, then switch on. With modulo 3 and
                        // moduloIndex 1, the counter goes 0 to 1 (on), 1 to 2 (off), then 2 to 0
                        // (nothing). That makes the object on for one change in three.
                        if (modulocounter == moduloIndex)
                        {
                            tile.enabled = false;
                            renderer.material = offMaterial;
                            collisionObject.isActive = false;
                            collisionObject.enabled = false;
                        }
                        modulocounter = (modulocounter+1) % modulo;
                        if (modulocounter == moduloIndex)
                        {
                            tile.enabled = true;
                            renderer.material = onMaterial;
                            collisionObject.isActive = true;
                            collisionObject.enabled = true;
                        }
                        break;

                }
            }
        }
        else
        {
            // Without a Tile, the countdowns drive the GrindingObstacle's active and enabled flags
            // the same way as in the Tile branch.
            if (reactionType == TimerReactionType.TurnActiveForTime)
            {
                if (countActiveFrames > 0)
                {
                    if (0 == --countActiveFrames)
                    {
                        grindingObstacle.active = false;
                    }
                }
            }

            if (reactionType == TimerReactionType.EnableForTime)
            {
                if (countActiveFrames > 0)
                {
                    if (0 == --countActiveFrames)
                    {
                        grindingObstacle.enabled = false;
                    }
                }
            }

            if (timer.changeflag)
            {
                switch (reactionType)
                {
                    // Here visibility is toggled on the renderer, and only isActive is flipped on
                    // the collision object; its enabled flag is left as is.
                    case TimerReactionType.EnableDisable:
                        grindingObstacle.enabled = !grindingObstacle.enabled;
                        renderer.enabled = !renderer.enabled;
                        collisionObject.isActive = !collisionObject.isActive;
                        break;
                    case TimerReactionType.TurnActiveForTime:
                        grindingObstacle.active = true;
                        countActiveFrames = activeFrames;
                        break;
                    case TimerReactionType.EnableForTime:
                        grindingObstacle.enabled = true;
                        countActiveFrames = activeFrames;
                        break;
                    case TimerReactionType.TurnActiveTurnInactive:
                        tile.muteOnOff();
                        break;
                    // Same cycle as the Tile branch, but the obstacle is shown and hidden through
                    // renderer.enabled.
                    case TimerReactionType.EnableModulo:
                        if (modulocounter == moduloIndex)
                        {
                            grindingObstacle.enabled = false;
                            renderer.enabled = false;
                            collisionObject.isActive = false;
                            collisionObject.enabled = false;
                        }
                        modulocounter = (modulocounter + 1) % modulo;
                        if (modulocounter == moduloIndex)
                        {
                            grindingObstacle.enabled = true;
                            renderer.enabled = true;
                            collisionObject.isActive = true;
                            collisionObject.enabled = true;
                        }
                        break;

                }
            }
        }
    }
}
