using UnityEngine;

//provides information about objects that lie on a tile, for example safepositions, or positions where the user
//can be reset to

public class GroundEffect
{
    public bool uneven;
    public bool slipperyslide;
    public Quaternion steepness;

    public bool sliding;
    public bool damaging;
    public Vector3 translation;
    public bool translating;
    public bool sphere;
    public Vector3 sphereCenter;
    public float radius;
    public float jumpheightmultiplicator, runningspeedmultiplicator;
    public bool slippery;
    public bool safePosition;
    public bool checkpointPosition;
    public bool rotating;
    public bool increasedDistance;
    public bool runnableUnevenSurface;

    //the material defines the look of the ground
    private Material material;

    //is usefull to determine the position of a safeposition tile
    public Vector3 position;

    public GroundEffect(bool uneven, Quaternion steepness, bool sliding, bool damaging, bool translating, 
        Vector3 translation, bool sphere, float radius, Vector3 sphereCenter, float jumpheightmultiplicator = 1, 
        float runningspeedmultiplicator = 1, bool slippery = false, bool safePosition = false, bool checkpointPosition = false,
        bool rotating = false, bool increasedDistance = false, bool runnableUnevenSurface = false, bool slipperyslide = false)
    {
        this.uneven = uneven;
        this.slipperyslide = slipperyslide;
        this.steepness = steepness;
        this.sliding = sliding;
        this.damaging = damaging;
        this.translating = translating;
        this.translation = translation;
        this.sphere = sphere;
        this.radius = radius;
        this.sphereCenter = sphereCenter;
        this.jumpheightmultiplicator = jumpheightmultiplicator;
        this.runningspeedmultiplicator = runningspeedmultiplicator;
        this.slippery = slippery;
        this.safePosition = safePosition;
        this.checkpointPosition = checkpointPosition;
        this.rotating = rotating;
        this.increasedDistance = increasedDistance;
        this.runnableUnevenSurface = runnableUnevenSurface;
    }

    /// <summary>
    /// Combines two effects by picking one, never merging fields; null acts as the empty effect.
    /// </summary>
    public static GroundEffect operator +(GroundEffect x, GroundEffect y)
    {
        //if one effect is undefined
        if (x == null) return y;
        if (y == null) return x;

        // runnableUnevenSurface wins over everything, with x taking precedence when both have it.
        if (x.runnableUnevenSurface) return x;
        if (y.runnableUnevenSurface) return y;

        //testing for things that have the higher priority
        //if one is uneven, its more important to win
        if (y.uneven) return y;

        //normal
        return x;

    }
}
