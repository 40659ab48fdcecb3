/*
 * Spawns one rail for each driving tile not marked as a waterfall platform, centred between its
 * start and end, aimed along that line and stretched on z to its length, then disables itself.
 */
using UnityEngine;

public class MovingPlatformRail : MonoBehaviour {
		
	public GameObject railplatform;
	// Use this for initialization
	void Start () {
		Tile[] tiles = (Tile[])FindObjectsOfType(typeof(Tile));
		for (int i = 0; i < tiles.Length; ++i) {
			if (tiles[i].driving && !tiles[i].waterfallPlatform) {
				GameObject tmp = (GameObject)Instantiate(railplatform);
            // init is called before drivingStart and drivingEnd are read.
            tiles[i].init();
				Vector3 start = tiles[i].drivingStart;
				Vector3 end   = tiles[i].drivingEnd;
				tmp.transform.position = (start + end)/2;
				tmp.transform.localScale = new Vector3(0.1f, 0.1f, (end - start).magnitude); 
				tmp.transform.rotation = Quaternion.FromToRotation(Vector3.forward, end - start);
			}
		}
		enabled = false;
	}
	
}
