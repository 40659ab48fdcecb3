/*
 * Component whose Start is empty. Adding it does nothing.
 */
using UnityEngine;

public class DisableScriptFor3DS : MonoBehaviour {

	void Start () {

	}
}
