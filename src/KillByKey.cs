using UnityEngine;

/// <summary>
/// Removes this object as soon as the save marks switch index as set for the current level.
/// </summary>
public class KillByKey : MonoBehaviour {
	//adds a certain way of functionality to the key system, level 6 custom made dune, if(switch[index] == true) self object is deactivate
	public int index;

	void Update () {
		if(GameManager.instance.getSwitchFromSave(GameManager.instance.levelIndex, index)){
			transform.gameObject.SetActive(false);
		}
	}
}
