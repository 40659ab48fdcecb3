/*
 * Scrolls the material's main texture offset each frame. It moves by movingSpeedX and
 * movingSpeedZ, or by a random amount within plus or minus those speeds when randomised. Each
 * offset is kept within -1 to 1 by stepping it back one unit. With backandforth, both speeds
 * reverse every maxcounter frames, so the texture sways back and forth.
 */
using UnityEngine;

public class tileoffsetchanger : MonoBehaviour
{
    public float movingSpeedX=0.1f;
    public float movingSpeedZ=0.1f;
    public bool backandforth;
    public int maxcounter;
    public int counter;
    private float offsetX;
    private float offsetZ;
    private Renderer renderer;
    public bool randomised;

    // Use this for initialization
    void Start()
    {
        renderer = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (backandforth)
        {
            // The counter is pre-incremented from 0, so maxcounter 60 reverses on every 60th
            // frame. A maxcounter of 0 or below is never reached, so the direction never reverses.
            if (++counter == maxcounter)
            {
                counter = 0;
                movingSpeedX = -movingSpeedX;
                movingSpeedZ = -movingSpeedZ;
            }
        }

        if (randomised)
        {
            offsetX += UnityEngine.Random.Range(-movingSpeedX, movingSpeedX);
        }
        else
        {
            offsetX += movingSpeedX;
        }

        // Stepping back one unit keeps the value bounded: 1.05 becomes 0.05.
        if (offsetX > 1.0f)
        {
            --offsetX;
        }

        if (offsetX < -1.0f)
        {
            ++offsetX;
        }

        if (randomised)
        {
            offsetZ += UnityEngine.Random.Range(-movingSpeedZ, movingSpeedZ);
        }
        else
        {
            offsetZ += movingSpeedZ;
        }

        if (offsetZ > 1.0f)
        {
            --offsetZ;
        }

        if (offsetZ < -1.0f)
        {
            ++offsetZ;
        }

        renderer.material.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetZ));
    }
}
