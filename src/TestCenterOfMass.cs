/*
 * Rotates a rigidbody from the horizontal input axis and moves it down at a steady rate. Its
 * centre of mass, turn speed and fall speed are switched by whether it is touching something, and
 * the turn direction is reversed during contact. Each step also logs a signed angle between its
 * left side and vector.
 */
using UnityEngine;

public class TestCenterOfMass : MonoBehaviour {

	public Vector2 onAir;
	public Vector2 onCollision;
	Rigidbody2D rb;
	float currentRotation = 0;
	
	public bool isCollision = false;

	public Vector3 vector = Vector3.up;

	public float airSpeed = 222f;
	public float collSpeed = 222f;
	public float damper = 1f;
	public float fallSpeedCollision = 1f;
	public float fallSpeedAir = 6f;

	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody2D>();

		rb.centerOfMass = onAir;
	}
	
	void FixedUpdate() {
		float angle = Vector3.Angle(-transform.right, vector);
		float turn = Vector3.Cross(Vector3.forward, vector).z;

		angle = turn > 0 ? angle : -angle;

		Debug.Log(angle);

		if (!isCollision) {
			rb.centerOfMass = onAir;
			// Applies the rotation from the previous step; the input updates it afterward.
			rb.rotation = currentRotation;
			currentRotation += Input.GetAxis("Horizontal") * Time.deltaTime * airSpeed;
		} else {
			rb.centerOfMass = onCollision;
			rb.rotation = currentRotation;
			currentRotation -= Input.GetAxis("Horizontal") * Time.deltaTime * collSpeed;
		}

		if (isCollision) {
			transform.position -= Vector3.up * Time.deltaTime * fallSpeedCollision;
		} else {
			transform.position -= Vector3.up * Time.deltaTime * fallSpeedAir;
		}
	}

	
	private void OnCollisionEnter2D(Collision2D collision) {
		isCollision = true;
	}

	private void OnCollisionExit2D(Collision2D collision) {
		rb.centerOfMass = onAir;
		isCollision = false;
	}

	private void OnCollisionStay2D(Collision2D collision) {
	}

}
