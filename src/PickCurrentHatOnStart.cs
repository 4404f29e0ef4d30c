/*
 * On start, shows the child named after the saved current hat and hides the rest; if no child has
 * that name, nothing changes.
 */
using UnityEngine;

public class PickCurrentHatOnStart : MonoBehaviour {

	public GameObject headsPrefabsParent;
	
	// Use this for initialization
	void Start () {
		PutOnHat(SaveOptions.GetCurrentHat());
	}

	void PutOnHat(string hatName) {
		var hat = transform.Find(hatName);

		if(hat == null) {
			Debug.Log("not found");
			return;
		}

		for(int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(false);
		}

		hat.gameObject.SetActive(true);
	}
}
