/*
 * Tracks the player's animation state and a cycle position within it, and spins the player through
 * a triple-jump flip. Update picks the state by priority: falling, then jumping, then moving, then
 * resting. Entering a new state resets animationcycle to 0, while staying in it advances the
 * cycle. inittriplejump arms the flip. Each later triplejumpanim call rotates the player a step
 * and keeps CollisionProvider upright above the player. The flip ends on landing or after a full
 * turn.
 */
using UnityEngine;

public class UserAnimationStateMachine : MonoBehaviour
{

    public float animationcycle;
    public float lengthofanimationcycle;
    public AnimationState animstate;
    public static UserAnimationStateMachine instance;
    public bool triplejump;
    private int triplejumpcounter;

    // Use this for initialization
    void Start()
    {
        instance = this;
        // Length of a cycle: 17 frames when jumping or falling, where the cycle advances by one
        // per frame.
        lengthofanimationcycle = 17;
    }

    public void inittriplejump()
    {
        triplejumpcounter = 0;
        triplejump = true;
    }

    public void triplejumpanim()
    {
        // While flying, the flip is paused: the counter and rotation are left as they are.
        if (UserPlayer.instance.flying)
        {
            return;
        }

        if (triplejump)
        {
            // Landing, meaning neither jumping nor falling, ends the flip early and resets the
            // rotation.
            if (!UserPlayer.instance.jumping && !UserPlayer.instance.falling)
            {
                endtriplejump();
                return;
            }
            Vector3 temppos = UserPlayer.instance.transform.position;
            // Rotate is relative and uses the counter before it grows, so the extra angle per call
            // is 0, 15, 30 and so on, split between the x and z axes by the cosine and sine terms.
            UserPlayer.instance.transform.Rotate(-triplejumpcounter * Mathf.Cos(UserPlayer.instance.transform.rotation.y * Mathf.PI / 180 + Mathf.PI), 0.0f,
                -triplejumpcounter * Mathf.Sin(UserPlayer.instance.transform.rotation.y * Mathf.PI / 180 + Mathf.PI));
            // The collision object is set back to no rotation and 0.57 above the player on every
            // call, so it stays upright while the model spins.
            CollisionProvider.instance.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            CollisionProvider.instance.transform.position = UserPlayer.instance.transform.position + new Vector3(0.0f, 0.57f, 0.0f);

            triplejumpcounter += 15;
            // After 25 calls the counter passes 360 and the flip ends with the same reset.
            if (triplejumpcounter > 360)
            {
                endtriplejump();
            }
        }
    }

    void endtriplejump()
    {
        triplejumpcounter = 0;
        UserPlayer.instance.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        CollisionProvider.instance.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        CollisionProvider.instance.transform.position = UserPlayer.instance.transform.position + new Vector3(0.0f, 0.57f, 0.0f);

        triplejump = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (UserPlayer.instance.falling)
        {
            if (animstate == AnimationState.Falling)
            {
                // Wraps at 17: a cycle of 16 becomes 17 % 17 = 0.
                animationcycle = (++animationcycle) % lengthofanimationcycle;
            }
            else
            {
                animationcycle = 0;
            }
            animstate = AnimationState.Falling;
            return;
        }


        if (UserPlayer.instance.jumping)
        {
            if (animstate == AnimationState.Jumping)
            {
                animationcycle = (++animationcycle) % lengthofanimationcycle;
            }
            else
            {
                animationcycle = 0;
            }
            animstate = AnimationState.Jumping;
            return;
        }
        if (UserPlayer.instance.speedx != 0 || UserPlayer.instance.speedy != 0)
        {
            if (animstate == AnimationState.Walking)
            {
                // Advances by the fraction of maxspeed, so 1 per frame at full speed and 0.5 at
                // half speed. Past 17 it resets to 0 instead of wrapping, so 16.8 + 0.5 = 17.3
                // becomes 0.
                animationcycle += Mathf.Sqrt(UserPlayer.instance.speedx * UserPlayer.instance.speedx + UserPlayer.instance.speedy * UserPlayer.instance.speedy) / UserPlayer.instance.maxspeed;
                if (animationcycle > lengthofanimationcycle)
                {
                    animationcycle = 0.0f;
                }
            }
            else
            {
                animationcycle = 0;
            }
            animstate = AnimationState.Walking;
            return;
        }
        // Resting leaves animationcycle unchanged; the next state change resets it anyway.
        animstate = AnimationState.Resting;

    }
}
