/*
 * Shows a bar that shrinks over a countdown measured in unpaused frames. Start registers the
 * static instance and hides both the renderer and the component. inform restores full width,
 * restarts the count, enables both and starts the timer sound. Update then narrows the bar each
 * frame and hides it when the count reaches maxTimer. uninform ends it early by jumping the count
 * to maxTimer, so the next Update hides it.
 */
using UnityEngine;

public class TimeBar : MonoBehaviour
{

    public static TimeBar instance;

    private int timer;
    private int maxTimer;
    private Renderer renderer;
    private Vector3 fullScale;

    string cutoff = "_Cutoff";

    // Use this for initialization
    void Start()
    {
        instance = this;
        this.enabled = false;
        renderer = GetComponent<Renderer>();
        renderer.enabled = false;
        fullScale = this.transform.localScale;
    }

    public void inform(int maxTimer)
    {
        this.maxTimer = maxTimer;

        this.transform.localScale = fullScale;
        renderer.enabled = true;
        this.enabled = true;
        timer = 0;
        if (null != SoundeffectManager.instance)
        {
            SoundeffectManager.instance.timerSound.Play();
        }
    }

    public void uninform()
    {
        timer = maxTimer;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.instance.pauseMenuSwitch)
        {
            return;
        }
        if (++timer >= maxTimer)
        {
            this.enabled = false;
            renderer.enabled = false;
            if (null != SoundeffectManager.instance)
            {
                SoundeffectManager.instance.timerSound.Stop();
            }
            return;
        }

        // Only the x scale shrinks, linearly: with maxTimer 100 and timer 25 the bar is 0.75 of
        // its full width.
        this.transform.localScale = new Vector3(fullScale.x * (1.0f - (float)timer/maxTimer), fullScale.y, fullScale.z);
    }
}
