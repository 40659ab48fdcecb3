/*
 * Makes a coloured tile fade out and vanish once the player has touched its top, and restores
 * every such tile when notifyOfDeath is called. Each instance adds itself to a shared static list
 * in Start. All instances share one static material table, indexed by colour and fade step, which
 * is built once per colour on first use. Update latches activation through a probe collision test,
 * then steps through the fade materials each frame. When vanishingTime reaches maxVanishingTime,
 * the tile's renderer, collision and Tile are switched off.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpacityManager : MonoBehaviour {
	private static int numberOfColours = 8;
	private static int numberOfOpacityLevels = 20;
	public int maxVanishingTime;
	public int vanishingTime;
	private static Material[,] materials;
	private static Material opaqueMaterial;
	public Material opaqueMaterialSetter;
	public int myColour;
	/// <summary>
	/// Recreated in Start when its first entry reports null, which Unity's == does for destroyed
	/// objects, so managers left from a previous scene are dropped.
	/// </summary>
	private static List<OpacityManager> opacityManagers;
	private Tile tile;
	private new Renderer renderer;
	private CollisionObject collisionObject;
	public bool debugTile;
	private bool activated;

	private void Awake() {
		if (opaqueMaterialSetter != null) {
			opaqueMaterial = opaqueMaterialSetter;
		}
	}
	
	// Use this for initialization
	private void Start () {
		collisionObject = GetComponent<CollisionObject>();
		if ((opacityManagers == null) || (opacityManagers[0] == null)) {
			opacityManagers = new List<OpacityManager>();
		}
		opacityManagers.Add(this);
		renderer = GetComponent<Renderer>();
		tile = GetComponent<Tile>();
		if (materials == null) {
			materials = new Material[numberOfColours, numberOfOpacityLevels];
		}
		if (materials[myColour, 0] == null) {
			createMaterials(myColour);
		}
		renderer.material = materials[myColour, 0];
	}

	private void createMaterials(int myColour) {
		int r = 0, g = 0, b = 0;
		switch (myColour) {
			case 0:
				r = 255;
				break;
			case 1:
				g = 255;
				break;
			case 2:
				b = 255;
				break;
			case 3:
				r = g = 255;
				break;
			case 4:
				g = b = 255;
				break;
			case 5:
				r = b = 255;
				break;
			case 6:
				r = 255;
				g = 128;
				break;
			case 7:
				r = 255;
				b = 128;
				break;
		}
		Material templateMaterial = renderer.material;
		materials[myColour, 0] = new Material(opaqueMaterial);
		materials[myColour, 0].color = new Color((float)r / 255, (float)g / 255, (float)b / 255, 1f);

		// Fade levels 1 to 19 copy the renderer's current material and set alpha to 1 - i/20, so i
		// = 10 gives 0.5 and i = 19 gives 0.05; level 0 is the copy of the opaque material.
		for (int i = 1; i < numberOfOpacityLevels; i++) {
			materials[myColour, i] = new Material(templateMaterial);
			materials[myColour, i].color = new Color((float)r / 255, (float)g / 255, (float)b / 255, 1f - ((float)i / (float)numberOfOpacityLevels));
		}
	}

	private void reset() {
		enabled = true;
		// The Tile component is re-enabled only on non-static tiles, so static ones keep it off.
		if (!tile.staticTile) {
			tile.enabled = true;
		}
		tile.reset();
		collisionObject.enabled = true;
		renderer.enabled = true;
		activated = false;
		vanishingTime = 0;
		renderer.material = materials[myColour,0];
	}

	public static void notifyOfDeath() {
		if (opacityManagers == null) {
			return;
		}
		if ((opacityManagers.Count > 0) && (opacityManagers[0] == null)) {
			return;
		}
		foreach (OpacityManager o in opacityManagers) {
			o.reset();
		}
	}

	private void checkActivation() {
		if (debugTile) {
			Debug.Log("Checking");
		}
		Vector3 originalPosition = transform.position;
		// Lifting the tile by 0.2 before the test makes it register a player resting on its top;
		// the position is restored right after.
		transform.position += new Vector3(0, 0.2f, 0);
		bool activate = collisionObject.collisionDetection(CollisionProvider.instance.collisionObject);
		transform.position = originalPosition;
		if (activate) {
			activated = true;
		}
		if (debugTile) {
			Debug.Log("Activated? " + activated);
		}
	}

	// Update is called once per frame
	private void Update () {
		if (GameManager.instance.pauseMenuSwitch) {
			return;
		}
		if (!activated) {
			checkActivation();
		} else {
			// Fade index before this frame's step; with maxVanishingTime = 40 it rises by one
			// every second frame, reaching 19 at vanishingTime 38, and at 40 the tile disappears.
			// maxVanishingTime must be positive, as it is the divisor.
			int originalIndex = (vanishingTime * numberOfOpacityLevels) / maxVanishingTime;
			vanishingTime++;
			if (vanishingTime == maxVanishingTime) {
				tile.enabled = false;
				enabled = false;
				collisionObject.enabled = false;
				renderer.enabled = false;
			} else {
				if (originalIndex < (vanishingTime * numberOfOpacityLevels) / maxVanishingTime) {
					renderer.material = materials[myColour, originalIndex+1];
				}
			}
		}
	}
}
