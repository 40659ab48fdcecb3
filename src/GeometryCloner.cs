using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Copies objectsToClone to another place of the level, moved by copyPointOfReference -
/// originalPointOfReference, and hides and shows the copies by distance like any
/// ObjectDisablerForPerformance.
/// </summary>
public class GeometryCloner : ObjectDisablerForPerformance {

	public List<GameObject> objectsToClone;
	public Vector3 originalPointOfReference;
	public Vector3 copyPointOfReference;
	protected bool firstUpdate = true;

	/// <summary>
	/// The copies join managedObjects in the order of objectsToClone.
	/// </summary>
	protected void clone () {
		Vector3 offset = copyPointOfReference - originalPointOfReference;
		foreach (GameObject obj in objectsToClone) {
			GameObject copy = Instantiate (obj, obj.transform.position + offset, obj.transform.rotation);
			Tile tile = copy.GetComponent<Tile> ();
			if (tile != null) {
				// The original's init() has made these absolute, so they move with the copy.
				tile.drivingStart += offset;
				tile.drivingEnd += offset;
				tile.rotationMidPoint += offset;
				// A static tile disables itself, so its copy is disabled and never gets Start.
				if (!tile.enabled) {
					tile.init ();
				}
			}
			managedObjects.Add (copy);
		}
	}
}
