/*
 * One cell of the nonogram board. It holds whether it is ticked, whether it is a fixed preset, and
 * whether it is marked not-to-tick, and it takes its material from NonocellAdministrator. Ticking
 * and marking exclude each other, and neither works on preset cells.
 */
using UnityEngine;

public class Nonocell : MonoBehaviour
{
	public bool immutable;
	public bool value;
	public bool rememberNotToTick;
	public bool visible;


	private Renderer renderer;

	// Use this for initialization
	void Start () {
		renderer = GetComponent<Renderer>();
		// The cell stays hidden until the administrator sets visible and calls updateMaterial.
		renderer.enabled=false;
	}

	public void updateMaterial () {
		renderer.material = value ? immutable ? NonocellAdministrator.instance.tickedMaterialImmutable : NonocellAdministrator.instance.tickedMaterial : rememberNotToTick ? NonocellAdministrator.instance.rememberNotToTickMaterial : NonocellAdministrator.instance.untickedMaterial;
		renderer.enabled = visible;
	}

	public void flipValue () {
		if (immutable || rememberNotToTick) {
			return;
		}
		value = !value;
		updateMaterial ();
	}

	public void flipRememberNotToTick () {
		if (immutable || value) {
			return;
		}
		rememberNotToTick = !rememberNotToTick;
		updateMaterial ();
	}
}
