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
			// Only the distance at the copy's place hides the copy, so a copy of an original that its
			// own disabler has already switched off starts active too, and its Tile awakes and registers.
			copy.SetActive (true);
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
