/*
 * Sets texture tiling from the object's world scale so the texture repeats in proportion to its
 * size; with textureToMeshZ 2, an x scale of 3 gives 10 * 3 / 2 = 15.
 */
using UnityEngine;

public class TextureTilingFromObjectSize : MonoBehaviour
{
    public bool useYinsteadofZ;
    public float textureToMeshZ = 2;
    // Use this for initialization
    void Start()
    {
        float textureToMeshX = 10;
        float textureToMeshY = 10;
        gameObject.GetComponent<Renderer>().material.mainTextureScale = new Vector2(
           textureToMeshX * gameObject.transform.lossyScale.x / textureToMeshZ,
           textureToMeshY * (useYinsteadofZ ? gameObject.transform.lossyScale.y : gameObject.transform.lossyScale.z ) / textureToMeshZ );
    }
}
