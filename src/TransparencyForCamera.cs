/*
 * Swaps this object's shader to shader2 while the camera is inside the tile, or while the camera's
 * collision object overlaps this one, and back to the shader captured in Start otherwise. Checks
 * run only on frames where GameManager's framecounter equals updateIndex. They are skipped while
 * the renderer is disabled or not visible, and while the player is disabled unless
 * ignoreUserInactive is set.
 */
using UnityEngine;

public class TransparencyForCamera : MonoBehaviour
{
    public Shader shader1;
    public Shader shader2;
    public CollisionObject collisionObject;
    static short framecounter;
    static short updateIndex;
    private Renderer renderer;
    static private CollisionObject camcollision;
    private Tile tile;
    public static bool ignoreUserInactive;

    void Start()
    {
        if (++framecounter > 9)
        {
            framecounter = 0;
        }
        updateIndex = framecounter;
        shader1 = this.GetComponent<Renderer>().material.shader;
        if (collisionObject == null)
        {
            collisionObject = this.GetComponent<CollisionObject>();
        }
        renderer = this.GetComponent<Renderer>();
        tile = GetComponent<Tile>();
        // ignoreUserInactive is static, so each instance's Start resets the shared flag for all of
        // them.
        ignoreUserInactive = false;
    }

    void Update()
    {
        if (GameManager.instance.framecounter != updateIndex)
        {
            return;
        }
        if (!renderer.enabled || (!ignoreUserInactive && !UserPlayer.instance.enabled))
        {
            return;
        }
        bool insideCheck = false;
        if (tile)
        {
            insideCheck = tile.cameraInsideCheck();
        }
        if (!renderer.isVisible)
        {
            return;
        }
        if (camcollision == null)
        {
            // Looked up once from CamFollower and kept in a static field, so every instance shares
            // the same camera collider.
            camcollision = CamFollower.instance.GetComponent<CollisionObject>();
        }
        if (insideCheck || collisionObject.collisionDetection(camcollision))
        {
            // Assigning only when the current shader differs leaves the material alone on frames
            // where nothing changes.
            if (renderer.material.shader == shader1)
            {
                renderer.material.shader = shader2;
            }
        }
        else if (renderer.material.shader == shader2)
        {
            renderer.material.shader = shader1;
        }
    }
}
