using UnityEngine;

/// <summary>
/// Keeps the offset to referenceTile that it had at Start, so the object follows the tile's
/// movement.
/// </summary>
public class MoveSynchronisator : MonoBehaviour {
	
    public Tile referenceTile;
	public Vector3 distanceVector;

    // Use this for initialization
    void Start () {
        distanceVector = transform.position - referenceTile.transform.position; 
    }
    
    // Update is called once per frame
    void Update () {
        if (GameManager.instance.pauseMenuSwitch) return;
		transform.position = referenceTile.transform.position + distanceVector;	
    }
}
