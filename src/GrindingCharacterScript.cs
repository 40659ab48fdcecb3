using UnityEngine;

/// <summary>
/// The model shown instead of the player while grinding. It follows the player, and its
/// CollisionObject is what grinding obstacles hit.
/// </summary>
public class GrindingCharacterScript : MonoBehaviour {

	public static GrindingCharacterScript instance;
	[HideInInspector]
	public CollisionObject collisionObject;
	private Renderer[] renderers;

	private void Awake () {
		instance = this;
		collisionObject = GetComponent<CollisionObject> ();
		renderers = gameObject.GetComponentsInChildren<Renderer> ();
		hideGrindRepresentation ();
	}

	/// <summary>
	/// Also moves the model to the player, so the first obstacle test of a grind is made there.
	/// </summary>
	public void showGrindRepresentation () {
		updateGrindRepresentation ();
		for (int i = 0; i < renderers.Length; i++) {
			renderers [i].enabled = true;
		}
	}

	public void hideGrindRepresentation () {
		for (int i = 0; i < renderers.Length; i++) {
			renderers [i].enabled = false;
		}
	}

	public void updateGrindRepresentation () {
		transform.position = UserPlayer.instance.transform.position;
		transform.rotation = UserPlayer.instance.transform.rotation;
	}
}
