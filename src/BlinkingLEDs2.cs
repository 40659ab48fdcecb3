using UnityEngine;

/// <summary>
/// The LEDs of a tile: lit while nobody stands on the tile, blinking every blinkFrames frames while
/// the player does.
/// </summary>
public class BlinkingLEDs2 : MonoBehaviour {

	public Tile tile;
	public int blinkFrames = 10;

	private Renderer[] leds;
	private bool informed;
	private int counter;

	// Use this for initialization
	void Start () {
		tile.ledListener = this;
		leds = gameObject.GetComponentsInChildren<Renderer> ();
	}

	/// <summary>
	/// GameManager.getGroundEffect calls this every frame the player stands on the tile.
	/// </summary>
	public void inform () {
		informed = true;
	}

	// Update is called once per frame
	void Update () {
		counter = informed ? counter + 1 : 0;
		informed = false;
		bool lit = (counter / blinkFrames) % 2 == 0;
		foreach (Renderer led in leds) {
			led.enabled = lit;
		}
	}
}
