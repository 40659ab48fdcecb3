/*
 * Mirrors one saved switch onto this object's main texture, swapping between onTexture and
 * offTexture. It starts off and changes the texture only on frames where the saved value differs
 * from the last one seen.
 */
using UnityEngine;

public class NonopuzzleScreenListener : MonoBehaviour {

	public int keyIndex;
	public Texture2D onTexture;
	public Texture2D offTexture;

	private Material material;
	private bool lastSwitch;

	private string maintex = "_MainTex";

	// Use this for initialization
	void Start () {
		material = GetComponent<Renderer> ().material;
		material.SetTexture (maintex,offTexture);
	}
	
	// Update is called once per frame
	void Update () {
		if (GameManager.instance.getSwitchFromSave (0, keyIndex)!=lastSwitch) {
			lastSwitch = !lastSwitch;
			if (lastSwitch) {
				material.SetTexture (maintex,onTexture);
			} else {
				material.SetTexture (maintex,offTexture);
			}
		}
	}
}
