/*
 * Tiles that vanish after the player has stood on them and left. A static counter tracks how many
 * are still untouched. The first sensor to start zeroes the counter, and each Start adds one. A
 * first touch subtracts one, and reset adds one back for a touched tile.
 */
using UnityEngine;

public class OneTimeTouchSensor : MonoBehaviour
{
	private Tile tile;
	private CollisionObject collisionObject;
	private Renderer renderer;
	private bool activated;
	private float miny;
	private float maxy;
	private float minx;
	private float maxx;
	private float minz;
	private float maxz;

	private static AudioSource tickSound;
	public static int counter;
	private static AudioSource ticksoundstatic;
	public AudioSource ticksound;

	static OneTimeTouchSensor first;
	// Use this for initialization
	void Start ()
	{
		if (first==null) {
			counter=0;
			first=this;
		}
		tile = GetComponent<Tile> ();
		collisionObject = GetComponent<CollisionObject> ();
		renderer = GetComponent<Renderer> ();
		Vector3 position = transform.position;
		Vector3 scale = transform.localScale;
		// Sensing starts at the top face and reaches 1 unit above it. For a tile at y 0 with scale
		// y 2, it senses from y 1 to y 2.
		miny = position.y + scale.y / 2f;
		maxy = miny + 1f;
		minx = position.x - scale.x / 2f;
		maxx = minx + scale.x;
		minz = position.z - scale.z / 2f;
		maxz = minz + scale.z;
		counter++;
		if (ticksound) {
			ticksoundstatic = ticksound;
		}
	}

	bool userIn ()
	{
		Vector3 vec = UserPlayer.instance.transform.position;
		// Touches while jumping or falling do not count, so only standing on the tile triggers it.
		if (UserPlayer.instance.jumping || UserPlayer.instance.falling) {
				return false;
		}
		if (vec.x < minx) {
				return false;
		}
		if (vec.x > maxx) {
				return false;
		}
		if (vec.y < miny) {
				return false;
		}
		if (vec.y > maxy) {
				return false;
		}
		if (vec.z < minz) {
				return false;
		}
		if (vec.z > maxz) {
				return false;
		}
		return true;
	}

	public void reset ()
	{
		if (activated) {
			counter++;
		}
		activated = false;
		tile.enabled = true;
		collisionObject.enabled = true;
		renderer.enabled = true;
		enabled = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Removal waits until the player leaves, so the tile is never pulled from under them.
		// Disabling the component stops Update until reset re-enables it.
		if (activated && !userIn ()) {
			tile.enabled = false;
			collisionObject.enabled = false;
			renderer.enabled = false;
			enabled = false;
		} else if (userIn () && !activated) {
			activated = true;
			counter--;
			ticksoundstatic.Play ();
		}
	}

}
