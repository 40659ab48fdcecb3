/*
 * Builds one rotated copy of the level geometry. On its first Update it clones the area disablers,
 * drops destroyed entries from objectsToClone, calls the inherited clone, and maps every managed
 * object through the axis permutation chosen by rotationNumber. This adjusts position, scale and
 * Euler angles, as well as tile rotation axes, key locks, cube-side deletion, step spawners,
 * wall-jump walls and shadows. In a later frame, the static secondUpdate flag lets the first
 * cloner to run finalise its own originals. After that, it defers to uUpdate and re-shows its
 * cloned disablers when it becomes visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotationClonerForSpaceLevel : GeometryCloner {

	public int rotationNumber;
	public Lock dummyJinjoLock;
	private Tile lastTile;

	public List<ObjectDisablerForPerformance> objectDisablerForPerformance;
	private ObjectDisablerForPerformance[] clonedObjectDisablerForPerformance;
	/// <summary>
	/// Static so that tile-to-disabler indices are recorded only once, however many cloners run.
	/// Start clears it.
	/// </summary>
	private static bool objectDisablerGlobalInitialised=false;

	/// <summary>
	/// Each rotation number is a signed permutation of the axes, and any other value leaves the
	/// vector unchanged. For example, (1,2,3) becomes (1,-2,-3) under 2 and (1,3,-2) under 3.
	/// </summary>
	public Vector3 vectorRotation (Vector3 vec) {
		if (rotationNumber == 2) {
			return new Vector3 (vec.x, -vec.y, -vec.z);
		}
		if (rotationNumber == 3) {
			return new Vector3 (vec.x, vec.z, -vec.y);
		}
		if (rotationNumber == 4) {
			return new Vector3 (vec.z, -vec.x, -vec.y);
		}
		if (rotationNumber == 5) {
			return new Vector3 (-vec.x, -vec.z, -vec.y);
		}
		if (rotationNumber == 6) {
			return new Vector3 (-vec.z, vec.x, -vec.y);
		}
		return vec;
	}
	/// <summary>
	/// Scale passes through the same permutation and may gain negative signs, so the components are
	/// made positive again.
	/// </summary>
	private Vector3 abs(Vector3 vec) {
		float x = vec.x;
		if (x < 0f) {
			x = -x;
		}	
		float y = vec.y;
		if (y < 0f) {
			y = -y;
		}	
		float z = vec.z;
		if (z < 0f) {
			z = -z;
		}	

		return new Vector3 (x, y, z);
	}
	private void performRotation(GameObject obj) {
		//adjusts position and rotation, both changed depending on the rotation number.

		Vector3 deltaToCopyReference = obj.transform.position - copyPointOfReference;

		//Flip scale
		obj.transform.localScale = abs(vectorRotation (obj.transform.localScale));
		//Adjust position
		obj.transform.position = copyPointOfReference + vectorRotation (deltaToCopyReference);

		//Adjust rotation
		Vector3 rotation = obj.transform.rotation.eulerAngles;
		// The Euler angles are permuted with the same signs as positions.
		obj.transform.rotation = Quaternion.Euler (vectorRotation (rotation));


		//If it's a tile, set rotation speed, too. 
		Tile tile = obj.GetComponent<Tile> ();
		Key key = obj.GetComponent<Key>();
		if (key != null && key.index > 0 && key.index < 6) {
			//in the outer space level, the i-th key always leads to the i-th level, 
			//so it has to be changed into a dummy jinjo
			key.locking = dummyJinjoLock;
		}
		if(tile != null) {
			// objectDisablerIndices lists the original disablers that manage this tile. The copy
			// is registered with the cloned disabler at the same index.
			if(clonedObjectDisablerForPerformance.Length != 0)foreach (int i in tile.objectDisablerIndices) {
				clonedObjectDisablerForPerformance[i].managedObjects.Add(tile.gameObject);
			}
			//adjust rotation direction according to the new rotation axis 
			//as well as rotation axis
			lastTile = tile;
			tile.drivingStart = copyPointOfReference + vectorRotation(tile.drivingStart - copyPointOfReference);
			tile.drivingEnd = copyPointOfReference + vectorRotation(tile.drivingEnd - copyPointOfReference);
			tile.rotationMidPoint = vectorRotation(tile.rotationMidPoint - copyPointOfReference) + copyPointOfReference;
			// The axis and sign are remapped per rotation number. For example, a Z-rotating tile
			// in copy 3 becomes Y-rotating with the same speed, while in copy 5 it becomes
			// Y-rotating with the speed negated.
			if (tile.rotatingAroundX && !tile.seesawingAroundX ) {
				if(rotationNumber == 4 || rotationNumber == 6) {
					tile.rotatingAroundX = false;
					tile.rotatingAroundY = true;
				}
				if(rotationNumber == 4 || rotationNumber == 5) {
					tile.rotationspeed *= -1;
				}
			} else if (tile.rotatingAroundY) {
				if(rotationNumber >= 2 && rotationNumber <= 6) {
					tile.rotationspeed *= -1; 
				}
				if(rotationNumber >= 3 && rotationNumber <= 6) {
					tile.rotatingAroundY = false;
					tile.rotatingAroundZ = true;
				}
			} else if (tile.rotatingAroundZ && !tile.seesawingAroundZ) {
				if(rotationNumber == 2 || rotationNumber == 5 || rotationNumber == 6) {
					tile.rotationspeed *= -1;
				}
				if(rotationNumber == 3 || rotationNumber == 5) {
					tile.rotatingAroundY = true;
					tile.rotatingAroundZ = false;
				}
				if(rotationNumber == 4 || rotationNumber == 6) {
					tile.rotatingAroundX = true;
					tile.rotatingAroundZ = false;
				}
			}
		}

		//Adjust static colliders
		CollisionObject collisionObj = obj.GetComponent<CollisionObject> ();
		if (collisionObj != null) {
			if (collisionObj.staticCollider) {
				// Static colliders are re-initialised because the object has just been moved and
				// rescaled.
				collisionObj.initStatic();
			}
		}

		// adjusts step spawner
		StepSpawner spawner = obj.GetComponent<StepSpawner>();
		if (spawner != null) {
			// This records the permutation itself. Under rotation 4, (1,2,3) becomes (3,-1,-2).
			spawner.rotationAdjustion = vectorRotation (new Vector3 (1f, 2f, 3f));
		}

		WalljumpWall wall = obj.GetComponent<WalljumpWall> ();
		if (wall != null) {
			wall.wall = lastTile;
		}
		DelayedCubeSideDeletion deletion = obj.GetComponent<DelayedCubeSideDeletion> ();
		if (deletion != null) {
			// All six flags are read before any are written, so the swaps below use the original
			// values.
			bool left = deletion.killLeftsideOfCube;
			bool right = deletion.killRightsideOfCube;
			bool up = deletion.killUppersideOfCube;
			bool down = deletion.killUndersideOfCube;
			bool front = deletion.killFrontsideOfCube;
			bool back = deletion.killBacksideOfCube;
			
			//the order x->z->y is a direct consequence of how the cubes are defined
			if (rotationNumber == 2) {
				deletion.killUppersideOfCube = down;
				deletion.killUndersideOfCube = up;
				deletion.killFrontsideOfCube = back;
				deletion.killBacksideOfCube = front;
			}
			if (rotationNumber == 3) {
				deletion.killUppersideOfCube = front;
				deletion.killUndersideOfCube = back;
				deletion.killFrontsideOfCube = down;
				deletion.killBacksideOfCube = up;
			}

			if (rotationNumber == 4) {
				deletion.killRightsideOfCube = front;
				deletion.killLeftsideOfCube = back;
				deletion.killUppersideOfCube = left;
				deletion.killUndersideOfCube = right;
				deletion.killFrontsideOfCube = down;
				deletion.killBacksideOfCube = up;
			}

			if (rotationNumber == 5) {
				deletion.killRightsideOfCube = left;
				deletion.killLeftsideOfCube = right;
				deletion.killUppersideOfCube = back;
				deletion.killUndersideOfCube = front;
				deletion.killFrontsideOfCube = down;
				deletion.killBacksideOfCube = up;
			}

			if (rotationNumber == 6) {
				deletion.killRightsideOfCube = back;
				deletion.killLeftsideOfCube = front;
				deletion.killUppersideOfCube = right;
				deletion.killUndersideOfCube = left;
				deletion.killFrontsideOfCube = down;
				deletion.killBacksideOfCube = up;
			}

			deletion.killNow ();


		}

		NonoBlock nono = obj.GetComponent<NonoBlock> ();
		// Each shadow is added only in the copy whose rotation matches. Rotation 0 is handled on
		// the originals in the second update.
		if (nono != null && nono.shadowInRotation == rotationNumber) {
			nono.addShadow();
		}
	}
	private void performRotation() {
		foreach(GameObject obj in managedObjects) {
			performRotation(obj);
		}
	}

	private void cleanUpObjectsToClone() {
		List<GameObject> onlyExisting = new List<GameObject>();
		// Unity's null check also removes entries whose objects have been destroyed.
		foreach(GameObject obj in objectsToClone) {
			if (obj != null) {
				onlyExisting.Add(obj);
			}
		}
		objectsToClone = onlyExisting;
	}

	private void cloneAndRotateObjectDisablers() {
		if (!objectDisablerGlobalInitialised) {
			for (int i=0; i < objectDisablerForPerformance.Count; i++) {
				foreach (GameObject obj in objectDisablerForPerformance[i].managedObjects) {
					// The flag is set only when at least one managed object exists, so empty
					// disablers leave it false.
					objectDisablerGlobalInitialised = true;
					Tile tile = obj.GetComponent<Tile>();
					if(tile != null && tile.objectDisablerIndices != null) {
						tile.objectDisablerIndices.Add(i);
					}
				}
			}
		}
		clonedObjectDisablerForPerformance = new ObjectDisablerForPerformance[objectDisablerForPerformance.Count];
		for (int i=0;i < clonedObjectDisablerForPerformance.Length; i++) {
			GameObject clonedTeleporterObj = (GameObject)Instantiate (objectDisablerForPerformance[i].gameObject);
			clonedObjectDisablerForPerformance[i] = clonedTeleporterObj.GetComponent<ObjectDisablerForPerformance>();
			//necessary since these copy the tiles it's managed from the GameObject they are pasted on. 
			clonedObjectDisablerForPerformance[i].managedObjects.Clear();
			// The distance is treated like a scale, so it is permuted and made positive. The
			// reference point is rotated from the original reference point onto the copy reference
			// point.
			clonedObjectDisablerForPerformance[i].invisibleFromDistance = abs(vectorRotation(clonedObjectDisablerForPerformance[i].invisibleFromDistance));
			clonedObjectDisablerForPerformance[i].invisibleReference = copyPointOfReference + vectorRotation(clonedObjectDisablerForPerformance[i].invisibleReference - originalPointOfReference);
		}
	}
	private static bool secondUpdate = false;
	void Update () {
		if (firstUpdate) {
			// The disablers must exist before performRotation, which adds tiles to them, and the
			// null cleanup must happen before clone.
			cloneAndRotateObjectDisablers ();
			cleanUpObjectsToClone ();
			clone ();
			firstUpdate = false;
			performRotation ();
			useInvisibleReference = true;
			invisibleReference = copyPointOfReference;
			secondUpdate = true;
		} else {

			//split this up to avoid OCCLUSION PROBLEMS!
			if (secondUpdate) {
				for (int i=0; i < objectsToClone.Count; i++) {
					DelayedCubeSideDeletion deletion = objectsToClone [i].GetComponent<DelayedCubeSideDeletion> ();
					if (deletion != null) {
						deletion.killNow ();
					}
					NonoBlock nono = objectsToClone [i].GetComponent<NonoBlock> ();
					if (nono != null && nono.shadowInRotation == 0) {
						nono.addShadow();
					}	
				}
				secondUpdate = false;
			}
			// Visibility is sampled before uUpdate, so an invisible-to-visible change in this
			// frame forces every cloned disabler visible.
			bool invisible = !visible;
			uUpdate ();
			if (invisible && visible) {
				for (int i=0; i < clonedObjectDisablerForPerformance.Length; i++) {
					clonedObjectDisablerForPerformance[i].visible=true;
				}
			}
		}
	}

	void Start () {
		objectDisablerGlobalInitialised=false;
	}
}
