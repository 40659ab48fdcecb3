/*
 * Shows a diamond of step objects around the player's snapped position on this tile. Each
 * LateUpdate the player's position is converted to local space; if it lies within 5 units on every
 * axis, it is clamped, snapped to an even grid, and each of the 16 surrounding offsets is tested
 * against the xSteps by ySteps range. Steps in range are placed, rotated like this tile and given
 * its rotation settings; the others are deactivated. The steps array needs at least 16 objects,
 * each with a Tile.
 */
using UnityEngine;

public class StepSpawner : MonoBehaviour {


    private Vector3 myPosition;
    public float xSteps, ySteps;
    public GameObject[] steps;
    private Tile[] stepTiles;
    private Tile myTile;
    public Vector3 rotationAdjustion;

    // Use this for initialization
    void Start () {
        myPosition = transform.localPosition;
        myTile = GetComponent<Tile>();

        stepTiles = new Tile[steps.Length];
        for(int i = 0; i < steps.Length; i++)
        {
            stepTiles[i] = steps[i].GetComponent<Tile>();
        }

        // Overwrites any inspector value with (1, 2, 3), for which adjustPosition returns its
        // input unchanged.
        rotationAdjustion = new Vector3(1, 2, 3);

	}

    private int round(float x)
    {
        // Rounds halves down: 2.5 gives 2 and 2.6 gives 3; for negatives the cast truncates toward
        // zero, so -2.6 gives -2.
        if(x - (int)x > 0.5)
        {
            return (int)x + 1;
        }
        return (int)x;
    }

    private Vector3 determineRasterPoint(Vector3 pos)
    {
        float px = pos.x;
        if(px > 1)
        {
            px = 1;
        }
        if(px < -1)
        {
            px = -1;
        }

        float pz = pos.z;
        if (pz > 1)
        {
            pz = 1;
        }
        if (pz < -1)
        {
            pz = -1;
        }


        // Local coordinates are clamped to -1..1, scaled by half the step count, rounded and
        // doubled, so the raster point is always even. With xSteps 8, local x 0.6 gives 2.4,
        // rounded to 2, doubled to 4.
        Vector3 rasterPosition = new Vector3(
            round(px * xSteps / 2f) * 2,
            0,
            round(pz * ySteps / 2f) * 2);
        return rasterPosition;

    }

    private bool legalPosition(Vector3 pos)
    {
        // Bounds are inclusive: with xSteps 8 a raster x of 4 or -4 is allowed, 5 is not.
        return !(pos.x < -xSteps/2f ||
            pos.x > xSteps / 2f ||
            pos.z < -ySteps / 2f ||
            pos.z > ySteps / 2f
            );
    }

    private void setPosition(GameObject obj, Vector3 position)
    {
        // Dividing by the step count brings raster values back to local units, so raster x 4 with
        // xSteps 8 lands at local x 0.5; local y is fixed at 1.
        obj.transform.position = transform.TransformPoint(new Vector3(position.x / xSteps, 1, position.z/ ySteps));
    }

    private void positionSteps(Vector3 rasterPosition)
    {
        Quaternion q = transform.rotation;
        // Every offset has |dx| + |dz| odd and at most 3, so steps land on the odd cells around
        // the even raster point; offset i always drives steps[i].
        Vector3[] positions = new Vector3[]
        {
            new Vector3(rasterPosition.x + 3, rasterPosition.y, rasterPosition.z),

            new Vector3(rasterPosition.x + 2, rasterPosition.y, rasterPosition.z - 1),
            new Vector3(rasterPosition.x + 2, rasterPosition.y, rasterPosition.z + 1),

            new Vector3(rasterPosition.x + 1, rasterPosition.y, rasterPosition.z - 2),
            new Vector3(rasterPosition.x + 1, rasterPosition.y, rasterPosition.z),
            new Vector3(rasterPosition.x + 1, rasterPosition.y, rasterPosition.z + 2),

            new Vector3(rasterPosition.x, rasterPosition.y, rasterPosition.z - 3),
            new Vector3(rasterPosition.x, rasterPosition.y, rasterPosition.z - 1),
            new Vector3(rasterPosition.x, rasterPosition.y, rasterPosition.z + 1),
            new Vector3(rasterPosition.x, rasterPosition.y, rasterPosition.z + 3),

            new Vector3(rasterPosition.x - 3, rasterPosition.y, rasterPosition.z),

            new Vector3(rasterPosition.x - 2, rasterPosition.y, rasterPosition.z - 1),
            new Vector3(rasterPosition.x - 2, rasterPosition.y, rasterPosition.z + 1),

            new Vector3(rasterPosition.x - 1, rasterPosition.y, rasterPosition.z - 2),
            new Vector3(rasterPosition.x - 1, rasterPosition.y, rasterPosition.z),
            new Vector3(rasterPosition.x - 1, rasterPosition.y, rasterPosition.z + 2)
        };

        for(int i = 0; i < 16; i++)
        {
            if(legalPosition(positions[i]))
            {
                setPosition(steps[i], positions[i]);
                steps[i].transform.rotation = q;
                steps[i].SetActive(true);
                // Copies this tile's rotation midpoint and axis flags onto each step that is
                // shown.
                stepTiles[i].rotationMidPoint = myTile.rotationMidPoint;
                stepTiles[i].rotatingAroundX = myTile.rotatingAroundX;
                stepTiles[i].rotatingAroundY = myTile.rotatingAroundY;
                stepTiles[i].rotatingAroundZ = myTile.rotatingAroundZ;
            }
            else
            {
                steps[i].SetActive(false);
            }
        }
    }

    private bool tooFarAway(Vector3 userPosition)
    {
        // Checked in local space, so the 5-unit limit scales with this object's transform.
        return userPosition.x > 5f ||
            userPosition.x < -5 ||
            userPosition.y > 5 ||
            userPosition.y < -5 ||
            userPosition.z > 5 ||
            userPosition.z < -5;
    }

    private float abs(float x)
    {
        return (x < 0) ? -x: x;
    }

    private float signum(float x)
    {
        // Zero counts as positive.
        return (x < 0) ? -1 : 1;
    }

    private Vector3 adjustPosition(Vector3 position)
    {
        
        // Each component picks a source axis by its magnitude (1 to 3) and a sign by its own sign;
        // for example (-3, 2, 1) turns (x, y, z) into (-z, y, x).
        return new Vector3(signum(rotationAdjustion[0]) * position[(int)abs(rotationAdjustion[0]) - 1], 
            signum(rotationAdjustion[1]) * position[(int)abs(rotationAdjustion[1]) - 1],
            signum(rotationAdjustion[2]) * position[(int)abs(rotationAdjustion[2]) - 1]);
    }

    private Vector3 inverseAdjustPosition(Vector3 position)
    {
        int x = findRotationIndex(1);
        int y = findRotationIndex(2);
        int z = findRotationIndex(3);
        return new Vector3(signum(rotationAdjustion[x]) * position[(int)abs(rotationAdjustion[x]) - 1],
            signum(rotationAdjustion[y]) * position[(int)abs(rotationAdjustion[y]) - 1],
            signum(rotationAdjustion[z]) * position[(int)abs(rotationAdjustion[z]) - 1]);
    }

    private int findRotationIndex(int x)
    {
        // Returns the slot whose magnitude equals x, or slot 2 when neither of the first two
        // matches.
        if(abs(rotationAdjustion[0]) == x)
        {
            return 0;
        }
        if (abs(rotationAdjustion[1]) == x)
        {
            return 1;
        }
        return 2;
    }

    // Update is called once per frame
    void LateUpdate () {
        // Local space makes the clamp and the grid follow this tile's rotation and scale.
        Vector3 userPosition = transform.InverseTransformPoint(UserPlayer.instance.transform.position);
        if (tooFarAway(userPosition))
        {
            // While the player is far away, the steps keep their last placement and active state.
            return;
        }
        Vector3 position = determineRasterPoint(userPosition);
        positionSteps(position);
    }
}
