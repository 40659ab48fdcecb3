using UnityEngine;

public class handscript : MonoBehaviour
{
	public Vector3 restingPosition;

	// Update is called once per frame
	void Update ()
	{
		// A disabled player does not move; FinalFloppy disables it and raises the hand, which stays there.
		if(!UserPlayer.instance.enabled)
			return;
		transform.position = UserPlayer.instance.transform.TransformPoint(restingPosition);
	}
}
