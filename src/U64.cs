/*
 * Raises an object up into place and later lowers it out of sight, one fixed step per frame. Start
 * registers the static instance and deactivates the object. callU64 activates it below the target
 * with the given Euler orientation, plays its sound from one second in, and enables Update. goAway
 * sends it back down. Update moves 0.1 units per frame until move reaches maxMove, and deactivates
 * the object only after the downward trip.
 */
using UnityEngine;

public class U64 : MonoBehaviour
{

    public static U64 instance;
    private Renderer renderer;
    private bool goingUp;
    private short move;
    private Vector3 upVector;
    private Vector3 downVector;
    private short maxMove = 40;
    private AudioSource u64sound;

    // Use this for initialization
    void Start()
    {
        instance = this;
        this.enabled = false;
        transform.gameObject.SetActive(false);
        upVector = new Vector3(0.0f, 0.1f, 0.0f);
        downVector = new Vector3(0.0f, -0.1f, 0.0f);
        u64sound = GetComponent<AudioSource>();
    }

    public void callU64(Vector3 position, Vector3 orientation)
    {
        transform.gameObject.SetActive(true);
        goingUp = true;
        // Starts 3.9 units (39 × 0.1, the steps that Update moves) below the target, so the rise
        // ends exactly at position.
        transform.position = position - upVector * (maxMove - 1);
        transform.rotation = Quaternion.Euler(orientation);
        move = 0;
        this.enabled = true;
        u64sound.time = 1.0f;
        u64sound.Play();
    }

    public void goAway()
    {
        goingUp = false;
        move = 0;
        this.enabled = true;
    }

    void Update()
    {
        // move is reset to 0 before each trip and incremented before the test, so the 40th call
        // stops without moving.
        if (++move == maxMove)
        {
            this.enabled = false;
            if (!goingUp)
            {
                transform.gameObject.SetActive(false);
            }
            return;
        }
        transform.position += goingUp ? upVector : downVector;
    }
}
