using UnityEngine;

/// <summary>
/// Moves on to the next material every swapingTime frames and wraps around at the end of the array.
/// </summary>
public class MaterialBlinker : MonoBehaviour {
	
	public int swapingTime;
	public Material[] materials;
	
	Renderer renderer;
	int counter = 0;
	int materialIndex = 0;
	
	// Use this for initialization
	void Start () {
		renderer = (Renderer)GetComponent(typeof(Renderer));
	}
	
	// Update is called once per frame
	void Update () {
		// With swapingTime 0 or less, ++counter never equals it again, so the material never
		// changes.
		if (++counter == swapingTime) {
			counter = 0;
			if (++materialIndex == materials.Length) {
				materialIndex = 0;
			}
			renderer.material = materials[materialIndex];
		}
	}
}
