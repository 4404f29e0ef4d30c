using UnityEngine;

public class HandsPosUpdate : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Sign of tilt of this object's right axis from vertical, mirrored past 90 degrees so the
		// X angle stays continuous.
		var turn = Vector3.Cross(Vector3.up, transform.right).z;
		turn = Mathf.Clamp(turn, -1f, 1f);

		var angle = Vector3.Angle(Vector3.up, transform.right);

		if(angle <= 90) {
			transform.localEulerAngles = new Vector3(turn * 90, 0, 0);
		} else {
			transform.localEulerAngles = new Vector3(180 - (turn * 90), 0, 0);
		}
	}
}
