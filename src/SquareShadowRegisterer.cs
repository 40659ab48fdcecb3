/*
 * On start, registers one square shadow at this object's position plus distance, parented to this
 * object, then disables the component so it does no further work.
 */
using UnityEngine;

public class SquareShadowRegisterer : MonoBehaviour {

    public Vector3 distance;
    public bool useCustomSize;
    public Vector3 customSize;
	// Use this for initialization
	void Start () {
        enabled = false;
        // The scale is rotated by the shadow's base rotation and made positive, giving the flat
        // size used when no custom size is set.
        Vector3 baseSize = SquareStaticShadowDrop.instance.baseRotation * transform.lossyScale;
        SquareStaticShadowDrop.instance.registerStaticShadow(transform.position + distance,
            (!useCustomSize)? new Vector3(abs(baseSize.x), abs(baseSize.y), 0) : customSize, 
            transform.rotation, gameObject);
         
	}

    private float abs(float x)
    {
        return (x < 0) ? -x : x;
    }
}
