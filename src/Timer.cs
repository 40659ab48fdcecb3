/*
 * Flips tictoc on each frame where the player's jumping flag turns from false to true, or, when
 * not activated by jumping, every frames-th unpaused frame. changeflag is set only for the frame
 * of a flip. Because this runs in LateUpdate, other scripts see the flag in their Update on the
 * next frame, before it is cleared.
 */
using UnityEngine;

public class Timer : MonoBehaviour {

	public bool tictoc;
    public bool activatedByJump;
    private bool oldJumping;
	public int frames;
	private int framecounter;
    public bool changeflag;
	
	// Update is called once per frame
	void LateUpdate () {
        if (GameManager.instance.pauseMenuSwitch)
        {
            return;
        }
        changeflag = false;
        if (activatedByJump)
        {
            if (!oldJumping && UserPlayer.instance.jumping)
            {
                tictoc = !tictoc;
                changeflag = true;
            }
            oldJumping = UserPlayer.instance.jumping;
        }
        else if (++framecounter >= frames)
		{
			tictoc = !tictoc;
			framecounter = 0;
            changeflag = true;
		}
	}
}
