/*
 * Runs a sliding block on a grid puzzle. The player pushes the block by walking into one of its
 * faces, and it slides that way until the next cell is a border, a stopping tile or the partner
 * block. Grid indices come from world x and z relative to the left and back border tiles, in units
 * of the block's x scale. Movement is handed to the attached Tile's driving mode, and Update waits
 * for the block to reach the drive end, then rebuilds the push zones and, if the block stopped on
 * the goal, hides itself and the goal. Setup happens on the first unpaused Update.
 */
using UnityEngine;

public class PushBlock : MonoBehaviour {
	enum PushDirection {left, right, front, back, none};

	/// <summary>
	/// Corner pairs of the four push zones: each box straddles one face, reaching 0.6 inside and
	/// outside it, and spans the block's full extent on the other two axes.
	/// </summary>
	private Vector3 leftMin, leftMax, rightMin, rightMax, forwardMin, forwardMax, backMin, backMax;
	private Tile tile;
	private int pushcounter;
	private int maxpushcounter = 20;
	public bool moving;
	public Tile[] stoppingTiles;
	private Vector3 startPosition;
	private Tile[,] puzzleField;
	private float tileWidth;
	public Tile leftBorder;
	public Tile rightBorder;
	public Tile frontBorder;
	public Tile backBorder;
	public GameObject goalBlock;
	public PushBlock secondBlock;
	private float minx, maxx, minz, maxz;
	private new Renderer renderer;
	private CollisionObject collisionObject;
	private bool firstUpdate = true;
	private bool initialised;
	private float diffx, diffz;
	public int x,z;
	private int startx, startz;
	Vector3 originalRotationMidpoint;

	private void init() {
		initialised = true;
		initUserInteractionFields();
		tile = GetComponent<Tile>();
		startPosition = transform.position;
		tileWidth = transform.localScale.x;
		minx = leftBorder.transform.position.x;
		maxx = rightBorder.transform.position.x;
		minz = backBorder.transform.position.z;
		maxz = frontBorder.transform.position.z;
		diffx = maxx - minx;
		diffz = maxz - minz;
		if (tile == null) {
			Debug.Log("TILE");
		}
		initPuzzleField();
		renderer = GetComponent<Renderer>();
		collisionObject = GetComponent<CollisionObject>();
		x = getIndexX(transform.position.x);
		z = getIndexZ(transform.position.z);
		startx = x;
		startz = z;
		if (renderer == null) {
			Debug.Log("RENDERER");
		}
		if (collisionObject == null) {
			Debug.Log("COLLISION");
		}
		if (tile == null) {
			Debug.Log("TILE");
		}
	}

	private void initPuzzleField() {
		// The grid covers indices 0 to getIndexX(maxx) by 0 to getIndexZ(maxz); only stopping
		// tiles are stored, and every other cell stays null.
		puzzleField = new Tile[getIndexX(maxx) + 1, getIndexZ(maxz) + 1];
		for (int i = 0; i < stoppingTiles.Length; i++) {
			puzzleField[getIndexX(stoppingTiles[i].transform.position.x), getIndexZ(stoppingTiles[i].transform.position.z)] = stoppingTiles[i];
		}
	}

	private int getIndexX(float x) {
		// Convert.ToInt32 rounds to the nearest integer with ties to even: with minx = 0 and
		// tileWidth = 2, x = 6 gives 3 and x = 5 gives 2.
		return System.Convert.ToInt32((x - minx) / tileWidth);
	}

	private int getIndexZ(float z) {
		return System.Convert.ToInt32((z - minz) / tileWidth);
	}

	private void initUserInteractionFields() {
		Vector3 position = transform.position;
		Vector3 dimension = transform.localScale/2;
		leftMin = new Vector3(position.x - dimension.x - 0.6f, position.y - dimension.y, position.z - dimension.z);
		leftMax = new Vector3(position.x - dimension.x + 0.6f, position.y + dimension.y, position.z + dimension.z);
		rightMin = new Vector3(position.x + dimension.x - 0.6f, position.y - dimension.y, position.z - dimension.z);
		rightMax = new Vector3(position.x + dimension.x + 0.6f, position.y + dimension.y, position.z + dimension.z);
		backMin = new Vector3(position.x - dimension.x, position.y - dimension.y, position.z - dimension.z - 0.6f);
		backMax = new Vector3(position.x + dimension.x, position.y + dimension.y, position.z - dimension.z + 0.6f);
		forwardMin = new Vector3(position.x - dimension.x, position.y - dimension.y, position.z + dimension.z - 0.6f);
		forwardMax = new Vector3(position.x + dimension.x, position.y + dimension.y, position.z + dimension.z + 0.6f);
	}

	private bool isIn(Vector3 inside, Vector3 mini, Vector3 maxi) {
		return (inside.x >= mini.x) && (inside.x <= maxi.x) && (inside.y >= mini.y) && (inside.y <= maxi.y) && (inside.z >= mini.z) && (inside.z <= maxi.z);
	}

	private bool resetDistance(Vector3 userPosition) {
		int userX = getIndexX(userPosition.x);
		int userZ = getIndexZ(userPosition.z);
		// True when the player is more than 5 units above or below the block, or more than two
		// cells outside the border indices on x or z.
		return (abs(userPosition.y-transform.position.y) > 5) || (userX < getIndexX(minx)-2) || (userX > getIndexX(maxx)+2) || (userZ < getIndexZ(minz)-2) || (userZ > getIndexZ(maxz)+2);
	}

	private float abs(float x) {
		if (x < 0) {
			return -x;
		} else {
			return x;
		}
	}

	public void reset() {
		x = startx;
		z = startz;
		transform.position = startPosition;
		tile.rotationMidPoint = originalRotationMidpoint;
		tile.drivingStart = startPosition;
		tile.drivingEnd = startPosition;
		moving = false;
		tile.enabled = false;
		tile.driving = false;
		// A block that reached the goal comes back with it.
		enabled = true;
		renderer.enabled = true;
		collisionObject.enabled = true;
		initUserInteractionFields();
	}

	private PushDirection insidePushDirection() {
		Vector3 userPosition = UserPlayer.instance.transform.position;
		// Zones are tested left, right, back, front, so a player inside overlapping zones pushes
		// in the first one that matches.
		if (isIn(userPosition, leftMin, leftMax)) {
			return PushDirection.left;
		}
		if (isIn(userPosition, rightMin, rightMax)) {
			return PushDirection.right;
		}
		if (isIn(userPosition, backMin, backMax)) {
			return PushDirection.back;
		}
		if (isIn(userPosition, forwardMin, forwardMax)) {
			return PushDirection.front;
		}
		if (resetDistance(userPosition)) {
			// A far-away player resets a displaced block, its partner and the goal, so the puzzle
			// is back in its start state when the player returns.
			if ((x != startx) || (z != startz)) {
				reset();
				if (secondBlock)
				secondBlock.reset();
				goalBlock.SetActive(true);
			}
		}
		return PushDirection.none;
	}

	private void startMoving(int xDirection, int zDirection) {
		tile.driving = true;
		tile.drivingStart = tile.rotationMidPoint;
		tile.drivingEnd = tile.drivingStart;
		// The slide end is found by stepping one cell at a time from the current midpoint, rounded
		// to whole units, until positionFree rejects the next cell.
		int tempx = System.Convert.ToInt32(tile.drivingStart.x);
		int tempz = System.Convert.ToInt32(tile.drivingStart.z);
		while (positionFree(getIndexX(tempx) + xDirection, getIndexZ(tempz) + zDirection)) {
			tempx += xDirection * System.Convert.ToInt32(tileWidth);
			tempz += zDirection * System.Convert.ToInt32(tileWidth);
		}
		tile.drivingEnd = new Vector3(tempx, tile.drivingEnd.y, tempz);
		// x and z take the destination cell at once, so the partner block treats that cell as
		// taken while this one is still sliding.
		x = getIndexX(tempx);
		z = getIndexZ(tempz);
		tile.drivingOnlyForward = true;
		tile.drivingSpeed = 0.6f;
		tile.enabled = true;
		moving = true;
	}

	private bool extremelyClose(Vector3 x, Vector3 y) {
		Vector3 difference = x - y;
		if (difference.x > 0.01f) {
			return false;
		}
		if (difference.x < -0.01f) {
			return false;
		}
		if (difference.z > 0.01f) {
			return false;
		}
		if (difference.z < -0.01f) {
			return false;
		}
		return true;
	}

	private bool positionFreeDebug(int x, int z) {
		Vector3 pos = transform.position;
		if (x < pos.x - 20) {
			return false;
		}
		if (x > pos.x + 20) {
			return false;
		}
		if (z < pos.z - 20) {
			return false;
		}
		if (z > pos.z + 20) {
			return false;
		}
		return true;
	}
	
	private bool positionFree(int x, int z) {
		// Cells at index 0 or at the maximum index are the borders and are never free, and neither
		// is the partner block's current cell.
		if ((x <= 0 || x >= getIndexX(maxx)) || (z <= 0 || z >= getIndexZ(maxz)) || (secondBlock != null && x == secondBlock.x && z == secondBlock.z)) {
			return false;
		}
		return puzzleField[x, z] == null;
	}
	
	// Update is called once per frame
	private void Update () {
		if ((GameManager.instance != null) && (GameManager.instance.pauseMenuSwitch)) {
			return;
		}
		// Initialisation takes a whole frame: init runs, then tile.init, then the starting
		// midpoint is recorded for reset, and the frame ends there.
		if (firstUpdate || !initialised) {
			init();
			firstUpdate = false;
			tile.init();
			originalRotationMidpoint = tile.rotationMidPoint;
			return;
		}
		// A push is only considered while neither this block nor its partner is sliding, and not
		// while the player is jumping or falling.
		if (!moving && (secondBlock == null || !secondBlock.moving)) {
			if (UserPlayer.instance.jumping || UserPlayer.instance.falling) {
				pushcounter = 0;
				return;
			}
			PushDirection direction = insidePushDirection();
			pushcounter++;
			switch (direction) {
				case PushDirection.none:
					pushcounter = 0;
					break;
				case PushDirection.left:
					// A push needs the player inside a face zone and moving into the block faster
					// than 0.15; standing in the left zone with speedxWorld 0.2 slides the block
					// towards +x.
					if (UserPlayer.instance.speedxWorld > 0.15) {
						startMoving(1, 0);
					} else {
						pushcounter = 0;
					}
					break;
				case PushDirection.right:
					if (UserPlayer.instance.speedxWorld < -0.15f) {
						startMoving(-1, 0);
					} else {
						pushcounter = 0;
					}
					break;
				case PushDirection.back:
					if (UserPlayer.instance.speedyWorld > 0.15f) {
						startMoving(0, 1);
					} else {
						pushcounter = 0;
					}
					break;
				case PushDirection.front:
					if (UserPlayer.instance.speedyWorld < -0.15f) {
						startMoving(0, -1);
					} else {
						pushcounter = 0;
					}
					break;
			}
			if (pushcounter == maxpushcounter) {
				pushcounter = 0;
			}
		} else {
			// Arrival is judged on x and z only, within 0.01.
			if (extremelyClose(tile.rotationMidPoint, tile.drivingEnd)) {
				moving = false;
				tile.driving = false;
				tile.enabled = false;
				initUserInteractionFields();
				pushcounter = 0;
				// Stopping on the goal block's position finishes the puzzle through setFloppyFree.
				if (extremelyClose(tile.rotationMidPoint, goalBlock.transform.position)) {
					setFloppyFree();
				}
			}
		}
	}

	private void setFloppyFree() {
		enabled = false;
		renderer.enabled = false;
		tile.enabled = false;
		collisionObject.enabled = false;
		goalBlock.SetActive(false);
	}
}
