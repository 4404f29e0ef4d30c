/*
 * Steers a rigidbody from the virtual joystick on each physics step. It spins freely in the air,
 * or pivots around the last contact point on layer 9 while something is touching it. The collider
 * list filled by the collision callbacks picks the mode, and leaving the last collider turns the
 * stored horizontal pulse into velocity. A body transform is kept upright below the object, and
 * its movement feeds vertical velocity and the pulse while in contact.
 */
using System.Collections.Generic;
using UnityEngine;

public class HammerController : MonoBehaviour {

	public VirtualJoystick joystick;

	Rigidbody2D rb;

	public float speed = 600f;
	public float speedCollision = 300f;

	public Vector3 onAir;
	public Vector3 onCollision;

	public Transform body;
	Vector3 lastPosition;

	/// <summary>
	/// Colliders touching at a layer-9 point; an empty list means airborne.
	/// </summary>
	public List < Collider2D > allColliders = new List < Collider2D > ();
	public Vector3 contactPoint = Vector3.zero;

	public float bodyOffset = 1f;
	public float speed_x = 1f;
	public float speed_y = 1f;
	public float pulseDeathSpeed = 1f;

	[Range(0, 15)]
	public float maxPulse = 15f;

	/// <summary>
	/// Sideways push built up from body motion during contact, clamped to ±maxPulse and added to
	/// velocity on take-off.
	/// </summary>
	public float xAxisPulse;

	public float pulseJumpKoef = 2f;

	[Header("offset")]
	public Transform hammerBase;

	public float offsetKoef = 2f;
	public float offsetSpeed = 1f;

	[Header("debug")]
	public Vector2 inputVector = Vector2.one;

	// Use this for initialization
	void Start() {
		rb = GetComponent < Rigidbody2D > ();
		rb.rotation = 0;

		lastPosition = body.position;
	}

	public float realSpeed;

	void FixedUpdate() {
		inputVector = joystick.inputVector;
		// The cross product's z is positive when the stick lies counter-clockwise of the right
		// axis, which gives the turn its sign and size.
		float turn = Vector3.Cross(transform.right, inputVector).z;

		turn = Mathf.Clamp(turn, -1f, 1f);

		if (allColliders.Count == 0) {
			rb.centerOfMass = onAir;
			transform.Rotate(Vector3.forward, turn * Time.deltaTime * speed);
		} else {
			rb.centerOfMass = onCollision;
			transform.RotateAround(contactPoint, Vector3.forward, turn * Time.deltaTime * speedCollision);
		}

		body.position = transform.position - Vector3.up * bodyOffset;
		body.rotation = Quaternion.identity;

		// Maps an offset of 0..1 to -1..1. For example, 0.75 gives 0.5, so the base moves half of
		// offsetKoef toward the stick, and below 0.5 it moves away.
		float offset = (joystick.vectorOffset - 0.5f) * 2f;
		Vector3 target = transform.position + joystick.inputVector.normalized * offset * offsetKoef;

		hammerBase.position = Vector3.MoveTowards(hammerBase.position, target, offsetSpeed * Time.deltaTime);

		Vector2 speedVector = body.position - lastPosition;
		lastPosition = body.position;
		if (allColliders.Count != 0) {
			rb.velocity += new Vector2(0, speedVector.y * Time.deltaTime * speed_y);
			xAxisPulse += speedVector.x * Time.deltaTime * speed_x;

			xAxisPulse = Mathf.Clamp(xAxisPulse, -maxPulse, maxPulse);
		}

		// Decays the pulse toward zero, where it settles.
		xAxisPulse = Mathf.MoveTowards(xAxisPulse, 0, pulseDeathSpeed * Time.deltaTime);

		// Caps speed at maxPulse and keeps the direction.
		rb.velocity = rb.velocity.magnitude > maxPulse ? rb.velocity.normalized * maxPulse : rb.velocity;

		realSpeed = rb.velocity.x;

	}

	private void OnCollisionEnter2D(Collision2D collision) {
		HammerCollision(collision);
	}

	bool HammerCollision(Collision2D collision) {
		for (int i = 0; i < collision.contacts.Length; i++) {
			Vector3 point = collision.contacts[i].point;
			// Only contacts that overlap layer 9 within 0.02 units count.
			Collider2D col = Physics2D.OverlapCircle(point, 0.02f, 1 << 9); //only hammer layer

			if (col != null) {
				contactPoint = point;
				if (!allColliders.Contains(collision.collider)) {
					allColliders.Add(collision.collider);
				}
				return true;
			}
		}
		return false;
	}

	private void OnCollisionExit2D(Collision2D collision) {
		if (allColliders.Contains(collision.collider)) {
			allColliders.Remove(collision.collider);
		}

		if (allColliders.Count == 0) {
			OnStartAir();
		}
	}

	void OnStartAir() {
		rb.velocity += new Vector2(xAxisPulse, 0);
	}

	private void OnCollisionStay2D(Collision2D collision) {
		HammerCollision(collision);
		// Horizontal velocity is zeroed during contact, so only the pulse carries sideways motion
		// into the air.
		rb.velocity = new Vector2(0, rb.velocity.y);
	}

}
