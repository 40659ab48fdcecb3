/*
 * Detects when the player enters the axis-aligned box spanned by this object's position and scale,
 * then freezes the player and lets a subclass switch scenes. init must run first to compute the
 * bounds and hide the loading screen. checkInitiated latches once the player is inside and records
 * the vector from the player to the box centre. teleport clears the static contents of
 * OnOffMoveAdministrator and GrindingObstacle, shows the loading screen and loads sceneToLoad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpecialLevelTeleporter : MonoBehaviour
{

    //used variables
    protected float minx, maxx, miny, maxy, minz, maxz;
    protected Vector3 direction;
    protected bool initiated;
    protected Vector3 myPosition;
    protected short counter;
    //public variables for unity
    public string sceneToLoad;

    public Renderer loadingScreen;

    public void teleport()
    {
        //kill everything in it
        OnOffMoveAdministrator.killAllContents();
        GrindingObstacle.killAllContents();
        loadingScreen.enabled = true;
        SceneManager.LoadScene(sceneToLoad);
    }

    public void init()
    {
        myPosition = transform.position;
        // Half the local scale is used, so a scale of 4 at x = 10 gives bounds 8 to 12; rotation
        // and parent scale are ignored.
        Vector3 size = transform.localScale / 2;
        minx = myPosition.x - size.x;
        maxx = myPosition.x + size.x;
        miny = myPosition.y - size.y;
        maxy = myPosition.y + size.y;
        minz = myPosition.z - size.z;
        maxz = myPosition.z + size.z;
        loadingScreen.enabled = false;
    }


    private bool inside(float x, float min, float max)
    {
        // Strict comparisons, so a point exactly on a face counts as outside.
        return (x > min && x < max);
    }

    protected bool checkInitiated()
    {
        // Once latched, the result stays true without rechecking the player.
        if (initiated)
        {
            return true;
        }
        if (UserPlayer.instance == null)
        {
            return false;
        }
        Vector3 position = UserPlayer.instance.transform.position;

        if (inside(position.x, minx, maxx) &&
            inside(position.y, miny, maxy) &&
            inside(position.z, minz, maxz))
        {
            initiated = true;
            UserPlayer.instance.enabled = false;
            direction = myPosition - position;
        }
        return initiated;
    }
}
