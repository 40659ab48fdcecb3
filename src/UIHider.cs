/*
 * Slides a UI element between its starting local position and a point 0.2 units above it, 0.01
 * units per frame. inform holds it moving toward the starting position for 120 frames. After that,
 * Update moves it up and disables the component once it is there. init and the two move helpers
 * are protected so derived classes can reuse the same positions and stepping.
 */
using UnityEngine;

public class UIHider : MonoBehaviour
{
    public static UIHider instance;
    protected int showCounter;
    private const float upDist = 0.2f;
    private const float speed = 0.01f;
    protected Vector3 downPosition;
    private Vector3 upPosition;

    // Use this for initialization
    void Start()
    {
        instance = this;
        init();
    }

    protected void init()
    {
        downPosition = this.transform.localPosition;
        upPosition = new Vector3(downPosition.x, downPosition.y + upDist, downPosition.z);
    }

    public void inform()
    {
        // Calling again during a slide restarts the 120-frame count, and motion continues from the
        // current position.
        showCounter = 120;
        this.enabled = true;
    }

    private float max(float x, float y)
    {
        if(x > y)
        {
            return x;
        }
        return y;
    }
    private float min(float x, float y)
    {
        if (x > y)
        {
            return y;
        }
        return x;
    }
    protected bool toDownPosition()
    {
        Vector3 curpos = this.transform.localPosition;
        if(curpos.y > downPosition.y)
        {
            // max clamps the last step so it lands exactly on downPosition. For example, y at
            // 0.004 above it moves down by 0.004, not 0.01.
            transform.localPosition = new Vector3(curpos.x, max(downPosition.y,curpos.y-speed), curpos.z);
        }
        else
        {
            return true;
        }
        return false;
    }

    protected bool toUpPosition()
    {
        Vector3 curpos = this.transform.localPosition;
        if (curpos.y < upPosition.y)
        {
            transform.localPosition = new Vector3(curpos.x, min(upPosition.y, curpos.y + speed), curpos.z);
        }
        else
        {
            return true;
        }
        return false;
    }

    // Update is called once per frame
    void Update()
    {
        if (showCounter > 0)
        {
            showCounter--;
            toDownPosition();
        }
        else if (toUpPosition())
        {
            this.enabled = false;
        }
    }
}
