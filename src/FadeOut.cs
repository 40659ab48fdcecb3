using UnityEngine;

//Fades Out a Level over a fixed time period.

public class FadeOut : MonoBehaviour {

	Renderer renderer;
	Material material;
    float opacity;
    /// <summary>
    /// One eightieth per frame, so the fade takes 80 frames to reach full black.
    /// </summary>
    float steps = 1f / 80;

	// Use this for initialization
	void Start () {
		renderer = GetComponent<Renderer> ();
		material = renderer.material;
		opacity = 0;

		// Stays idle until fade is called.
		enabled = false;
	}
	
	/// <summary>
	/// Restarts the fade from fully transparent.
	/// </summary>
	public void fade(){
		opacity = 0;
		enabled = true;
	}
	// Update is called once per frame
	void Update () {
		if (opacity < 1) {
			opacity += steps;
			material.color = new Color (0f, 0f, 0f, opacity);
			Debug.Log ("Fading. Opacity: " + opacity);
		}
		if (opacity >= 1) {
			enabled = false;
		}
	}
}
