/*
 * Each frame tests whether this object's CollisionObject overlaps the one on
 * CollisionProvider.instance. It probes at +0.1 and then -0.1 on every axis, then restores the
 * position. On a hit it applies the chosen DamageType to the player.
 */
using UnityEngine;

public class DamageInducer : MonoBehaviour {

	public DamageType damageType;
	public bool oneTimeHit;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 oldposition = transform.position;
		transform.position += new Vector3 (0.1f, 0.1f, 0.1f);
		bool collision = GetComponent<CollisionObject>().collisionDetection(CollisionProvider.instance.GetComponent<CollisionObject>());
		if (!collision) {
			// Subtracting 0.2 from the +0.1 probe puts the second test at -0.1 from the start
			// position.
			transform.position -= new Vector3 (0.2f, 0.2f, 0.2f);
			collision = GetComponent<CollisionObject>().collisionDetection(CollisionProvider.instance.GetComponent<CollisionObject>());
		}

		// Restoring the position means the probe never moves the hazard.
		transform.position = oldposition;

		if (collision) {
			switch (damageType) {
			case DamageType.hurt:
				UserPlayer.instance.hit (false, true);
				break;
			case DamageType.kill:
				UserPlayer.instance.die();
				break;
			case DamageType.pushback:
				UserPlayer.instance.hit (true, true);
				// Pushes the player level away from the hazard's centre, using a fixed length of 0.6.
				Vector3 away = UserPlayer.instance.transform.position - transform.position;
				away.y = 0f;
				UserPlayer.instance.pushByVector (away.normalized * 0.6f, false, null);
				break;
			case DamageType.sink:
				// For sink, the player is moved to the safe point before the hit is applied.
				UserPlayer.instance.toSafePoint ();
				UserPlayer.instance.hit (false, false);
				break;
			}
			// Without oneTimeHit, the damage repeats on every frame of contact.
			if (oneTimeHit) {
				this.enabled = false;
			}
		}
	}
}
