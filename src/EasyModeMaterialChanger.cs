/*
 * Tracks up to two instances in a static array. inform swaps each tracked renderer to its
 * easyModeMaterial, and does nothing when no material is set.
 */
using UnityEngine;

public class EasyModeMaterialChanger : MonoBehaviour {

	public static EasyModeMaterialChanger[] instances;

	Renderer renderer;

	public Material easyModeMaterial;

	void Awake(){
		// A fresh array is made when none exists or slot 0 is null. Otherwise the newcomer takes
		// slot 1, replacing any earlier occupant.
		if (instances == null || instances [0] == null) {
			instances = new EasyModeMaterialChanger[2];
			instances [0] = this;
		} else {
			instances [1] = this;
		}
		renderer = GetComponent<Renderer> ();
	}

	void trigger(){
		if (easyModeMaterial == null) {
			return;
		}
		renderer.material = easyModeMaterial;
	}
	public static void inform(){
		if (instances == null) {
			return;
		}
		if (instances [0] == null) {
			return;
		}
		for (int i = 0; i < instances.Length; i++) {
			if (instances [i] != null)
				instances [i].trigger ();
		}
	}
}
