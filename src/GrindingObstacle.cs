using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An obstacle on a rail that hurts the grinding player. Obstacles join a static list when they
/// awake (also when a scene leaves them disabled, so a TimerController can switch them on later);
/// killAllContents forgets them before a scene change.
/// </summary>
public class GrindingObstacle : MonoBehaviour {

	private static List<GrindingObstacle> obstacles;

	public bool active = true;
	private CollisionObject collisionObject;

	private void Awake () {
		collisionObject = GetComponent<CollisionObject> ();
		if (obstacles == null) {
			obstacles = new List<GrindingObstacle> ();
		}
		obstacles.Add (this);
	}

	/// <summary>
	/// True when an enabled and active obstacle overlaps grinder.
	/// </summary>
	public static bool collision (CollisionObject grinder) {
		if (obstacles == null) {
			return false;
		}
		for (int i = 0; i < obstacles.Count; i++) {
			if (obstacles [i].enabled && obstacles [i].active && obstacles [i].collisionObject.collisionDetection (grinder)) {
				return true;
			}
		}
		return false;
	}

	public static void killAllContents () {
		obstacles = null;
	}
}
