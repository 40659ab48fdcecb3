using UnityEngine;

public class FPSDebugger : MonoBehaviour
{
	private float timecounter;
	private short framecounter;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		framecounter++;
		timecounter += Time.deltaTime;
		// Logs frames counted over at least one second, then restarts both counters.
		if(this.timecounter >= 1.0f){
			Debug.Log("Framerate: " + this.framecounter);
			this.framecounter = 0;
			this.timecounter = 0;
		}
	}
}
