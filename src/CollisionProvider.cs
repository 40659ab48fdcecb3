using UnityEngine;

/// <summary>
/// Sits on the player's collision probe, a child object kept 0.57 above the player, beside the
/// probe's capsule CollisionObject. Tiles, keys, zones and the player's own movement test against
/// this probe.
/// </summary>
public class CollisionProvider : MonoBehaviour
{
    public static CollisionProvider instance;

    public CollisionObject collisionObject;

    void Awake()
    {
        instance = this;
        collisionObject = GetComponent<CollisionObject>();
    }

    /// <summary>
    /// The world vector from the probe's centre to its foot, the lowest point of the capsule.
    /// </summary>
    public Vector3 footOffset()
    {
        return transform.TransformVector(new Vector3(0, -collisionObject.height / 2, 0));
    }
}
