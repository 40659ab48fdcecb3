/*
 * When the object drops below activationHeight, it takes one shadow from the GameManager pool and
 * places it at goalHeight under its x and z. This happens once per descent, and rising above
 * activationHeight re-arms it. If the pool is empty, it retries next frame.
 */
using UnityEngine;

public class ShadowCatcherFromPool : MonoBehaviour {

	private GameManager gameManager;
	private bool currentlyFetched = false;
	public float goalHeight;
	public float activationHeight;

	void Update () {
		if (gameManager == null) {
			gameManager = GameManager.instance;
		}
		Vector3 myPosition = transform.position;
		if (!currentlyFetched && myPosition.y < activationHeight) {
			GameObject shadowObj = gameManager.getShadowFromPool();
			if(shadowObj == null) {
				return;
			}
			shadowObj.transform.position = new Vector3(myPosition.x, goalHeight, myPosition.z);
			currentlyFetched = true;
		}
		if (currentlyFetched && myPosition.y > activationHeight) {
			currentlyFetched = false;
		}
	}
}
