/*
 * Turns off this tile's real shadow and registers a square static shadow shadowDistance below it,
 * sized from the tile's x and z scale with a thickness of 0.1.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class StaticShadowAdder : MonoBehaviour {

    public float shadowDistance;
    // Use this for initialization
    void Start () {
        Tile t = GetComponent<Tile>();
        t.GetComponent<Renderer>().shadowCastingMode = ShadowCastingMode.Off;
        SquareStaticShadowDrop.instance.registerStaticShadow(t.transform.position - new Vector3(0, shadowDistance, 0), 
            new Vector3(t.transform.localScale.x, t.transform.localScale.z, 0.1f));
	}
	
}
