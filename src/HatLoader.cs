using UnityEngine;

/// <summary>
/// Has no behaviour; attached only as a marker or placeholder.
/// </summary>
public class HatLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
