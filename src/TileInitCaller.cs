using UnityEngine;

public class TileInitCaller : MonoBehaviour {

	// Use this for initialization
	void Start () {
		this.GetComponent<Tile>().init();
		// Runs once only: the tile is initialised on the first frame and the component then stops
		// updating.
		this.enabled = false;
	}
}
