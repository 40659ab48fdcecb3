using UnityEngine;

/// <summary>
/// The apple the player flies after; UserPlayer places it 10 steps ahead while flying.
/// </summary>
public class FlightApple : MonoBehaviour {

	public static FlightApple instance;

	// Use this for initialization
	void Start () {
		instance = this;
	}
}
