using UnityEngine;

/// <summary>
/// Toggles its signal when the player stomps on it. A synchronised switch mirrors its partner's
/// signal.
/// </summary>
public class LogicsSwitch : MonoBehaviour {
	
	public LogicsSignal signal;
	public bool synchronised;
	public LogicsSwitch synchroSwitch;
	
	public bool pressableWhenSynchronised;
	private CollisionObject collisionObject;
	private new Renderer renderer;
	
	private bool delay;
	
	bool initialised = false;
	// Use this for initialization
	void Start () {
		collisionObject = GetComponent(typeof(CollisionObject)) as CollisionObject;
		renderer = (Renderer)GetComponent(typeof(Renderer));
	}
	
	// Update is called once per frame
	void Update () {
		if (GameManager.instance.pauseMenuSwitch) return;
			
		if (!initialised) {
			initialised = true;
			renderer.material.color = signal.renderer.material.color;
		}
		
		Vector3 v = UserPlayer.instance.transform.position;
		Vector3 t = transform.position;
		if (synchronised) {
			// Only a change is handed on to the signal's colour and followers.
			if (signal.value != synchroSwitch.signal.value) {
				signal.value = synchroSwitch.signal.value;
				signal.uUpdate();
			}
			if (!pressableWhenSynchronised) {
				renderer.material.color = signal.renderer.material.color;
				return;
			}
		}
		// Cheap check on the horizontal box first: more than 2 units away on x or z skips the
		// collision test, but not the colour.
		if (Mathf.Abs(v.x - t.x) > 2 || Mathf.Abs(v.z - t.z) > 2) {
			renderer.material.color = signal.renderer.material.color;
			return;
		}
		if (UserPlayer.instance.stomping && collisionObject.collisionDetection(CollisionProvider.instance.collisionObject)) {
			// delay makes one stomp toggle once. It clears only when the stomp or contact ends.
			if (!delay) {
				delay = true;
				signal.value = !signal.value;
				signal.uUpdate();
				if (synchronised) {
					synchroSwitch.signal.value = signal.value;
					synchroSwitch.signal.uUpdate();
				}
			}
		} else {
			delay = false;
		}
		renderer.material.color = signal.renderer.material.color;
	}
}
