/*
 * Keeps this object between the camera and the player, sized to the gap between them, and rebuilds
 * its CollisionObject box every frame from the new transform.
 */
using UnityEngine;

public class CamFollower : MonoBehaviour {

    public static CamFollower instance;

	// Use this for initialization
	void Start () {
        instance = this;
	}

    float abs(float x)
    {
        if (x < 0)
        {
            return -x;
        }
        return x;
    }



	// Update is called once per frame
	void Update () {
        transform.position = CameraScript.instance.transform.position + (UserPlayer.instance.transform.position - CameraScript.instance.transform.position) / 2.0f;
        // Each axis gets the absolute camera-to-player distance less 0.5, so a 4-unit gap in x
        // gives an x scale of 3.5.
        transform.localScale = new Vector3(abs(CameraScript.instance.transform.position.x - UserPlayer.instance.transform.position.x) - 0.5f, abs(CameraScript.instance.transform.position.y - UserPlayer.instance.transform.position.y) - 0.5f, abs(CameraScript.instance.transform.position.z - UserPlayer.instance.transform.position.z) - 0.5f);
        GetComponent<CollisionObject>().initialiseBox();
    }
}
