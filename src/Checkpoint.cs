/*
 * Turns the object's box into a checkpoint or save-only zone. Each frame the player's position is
 * tested against cached bounds. Inside, it becomes the last safe position. Unless onlySafe is set,
 * it also becomes the last checkpoint and energy refills. lasttimein remembers whether the player
 * was inside last frame, so a sound plays only on entry.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

    public bool onlySafe;
    public bool onlyEasyMode;

    private float minx;
    private float maxx;
    private float miny;
    private float maxy;
    private float minz;
    private float maxz;

    private bool lasttimein = true;

    // Use this for initialization
    void Start ()
	{
        init();
	}

    public void init()
    {
        Vector3 pos = transform.position;
        Vector3 halfscale = transform.localScale / 2.0f;
        minx = pos.x - halfscale.x;
        maxx = pos.x + halfscale.x;
        miny = pos.y - halfscale.y;
        // The top bound reaches one unit above the box, so y=0 with height 2 spans -1 to 2.
        maxy = pos.y + halfscale.y + 1.0f;
        minz = pos.z - halfscale.z;
        maxz = pos.z + halfscale.z;

        // Easy-mode-only checkpoints stop updating and are hidden when the save is not in easy
        // mode.
        if (!GameManager.instance.getEasyInSave() && onlyEasyMode)
        {
            enabled = false;
            GetComponent<Renderer>().enabled = false;
        }
    }
	
	// Update is called once per frame
	void Update () {

        Vector3 playerpos = UserPlayer.instance.transform.position;

        // While tosafepointtimer is nonzero, the player counts as already inside, so reappearing
        // in the zone plays no sound.
        if (UserPlayer.instance.tosafepointtimer != 0)
        {
            lasttimein = true;
        }

		// Comparisons are strict, so a position exactly on a face counts as outside.
		if (minx < playerpos.x && maxx > playerpos.x && miny < playerpos.y && maxy > playerpos.y && minz < playerpos.z && maxz > playerpos.z)
        {
            UserPlayer.instance.lastSafePosition = playerpos;
            if (!onlySafe)
            {
                UserPlayer.instance.lastCheckpointPosition = playerpos;
                UserPlayer.instance.energy = UserPlayer.instance.maxEnergy;
                if (!lasttimein)
                {
                    SoundeffectManager.instance.checkPointSound.Play();
                }
            } else
            {
                if (!lasttimein)
                {
                    SoundeffectManager.instance.savePointSound.Play();
                }
            }
            lasttimein = true;
        } else
        {
            lasttimein = false;
        }

    }
}
