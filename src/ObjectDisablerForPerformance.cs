/*
 * Turns a list of game objects on or off each frame, based on how far the player is from this
 * object's starting position or from a fixed reference point, measured separately on each axis. A
 * static mute flag pauses every instance. The first instance started for each player copies that
 * flag into shared previous and current values, which tells all instances when a mute has just
 * been lifted so they can reactivate their objects. After that, distance checks resume.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectDisablerForPerformance : MonoBehaviour
{
    public List<GameObject> managedObjects;
    /// <summary>
    /// These are per-axis limits, not a radius. For example, limits of (10,5,10) hide the objects
    /// at a height difference of 6, even when x and z match.
    /// </summary>
    public Vector3 invisibleFromDistance;

    /// <summary>
    /// Holds the value of mute sampled on the previous frame. Together with newMute it detects the
    /// frame on which muting ends.
    /// </summary>
    private static bool oldMute;
    private static bool newMute;
    public static bool mute;
    private static int objectCounter;
    private static UserPlayer objectCounterPlayer;
    private bool first;
    public Vector3 invisibleReference;
    public bool useInvisibleReference;
    /// <summary>
    /// Cached once in Start, so moving this object later does not change the measured distance.
    /// </summary>
    private Vector3 myPosition;

    public bool visible = true;

    void Start ()
    {
        // Only the first instance to start samples the shared mute switch each frame, so oldMute
        // and newMute advance once per frame for all instances. A new player means a new scene,
        // whose first instance counts as the first again.
        if (objectCounterPlayer != UserPlayer.instance)
        {
            objectCounter = 0;
            objectCounterPlayer = UserPlayer.instance;
        }
        if (objectCounter++ == 0)
            first = true;
        myPosition = transform.position;
    }

    void Update()
    {
        uUpdate();
    }

    protected void uUpdate()
    {
        if (first)
        {
            oldMute = newMute;
            newMute = mute;
        }
        if (newMute)
            return;

        // The mute was lifted since the last sample, so every object is reactivated. The distance
        // test below can still hide them again in the same frame.
        if (oldMute)
        {
            foreach (GameObject obj in managedObjects)
            {
                if (obj == null)
                    continue;
                obj.SetActive(true);
                visible = true;
            }
        }

        Vector3 vecDiff;
        Vector3 referenceTransform = UserPlayer.instance.transform.position;
        if (useInvisibleReference)
        {
            vecDiff = new Vector3(Mathf.Abs(invisibleReference.x - referenceTransform.x), Mathf.Abs(invisibleReference.y - referenceTransform.y), Mathf.Abs(invisibleReference.z - referenceTransform.z));
        }
        else
        {
            vecDiff = new Vector3(Mathf.Abs(myPosition.x - referenceTransform.x), Mathf.Abs(myPosition.y - referenceTransform.y), Mathf.Abs(myPosition.z - referenceTransform.z));
        }

        if (visible)
        {
            if (
                vecDiff.x > invisibleFromDistance.x ||
                vecDiff.y > invisibleFromDistance.y ||
                vecDiff.z > invisibleFromDistance.z
            )
            {
                visible = false;

                foreach (GameObject obj in managedObjects)
                {
                    if (obj == null)
                        continue;
                    obj.SetActive(false);
                }

                // Returning here means the show branch below cannot undo the hide within the same
                // frame.
                return;
            }
        }

        if (!visible)
        {
            // Showing again requires all three axes to be back within their limits, while hiding
            // needs only one axis to exceed its limit.
            if (
                vecDiff.x <= invisibleFromDistance.x &&
                vecDiff.y <= invisibleFromDistance.y &&
                vecDiff.z <= invisibleFromDistance.z
            )
            {
                visible = true;

                foreach (GameObject obj in managedObjects)
                {
                    if (obj == null)
                        continue;
                    obj.SetActive(true);
                }
            }
        }



    }
}
