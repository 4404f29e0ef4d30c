/*
 * Turns the parent about its vertical axis by up to bodyRotation degrees once the stick is past
 * halfway, and keeps the parent at its starting offset from its own parent. In the IK pass, both
 * hands are pinned to their targets at full weight, and the head looks at lookObj when one is set.
 */
using UnityEngine;

public class HandController : MonoBehaviour {

	Animator animator;
	public Transform parent;
	
	public VirtualJoystick joystick;
	
	public Transform leftHand, rightHand;
	Vector3 offset;
	Quaternion rotation;
	public Transform lookObj;

	public float bodyRotation = 80f;

	// Use this for initialization
	void Start() {
		animator = GetComponent < Animator > ();

		rotation = parent.rotation;
		offset = parent.position - parent.parent.position;

	}

	void FixedUpdate() {
		if (joystick == null) return;

		// Maps 0..1 to -1..1, so only the outer half of the stick's range turns the body, and 1
		// gives the full bodyRotation.
		var stickOffset = (joystick.vectorOffset - 0.5f) * 2;
		
		if (stickOffset > 0) {
			float turn = Vector3.Cross(Vector3.up, joystick.inputVector).z;
			turn = Mathf.Clamp(turn, -1f, 1f);

			Quaternion delta = Quaternion.Euler(new Vector3(0, bodyRotation * turn * stickOffset, 0));
			parent.rotation = rotation * delta;
		
		} else {
			parent.rotation = rotation;
		}

		parent.position = parent.parent.position + this.offset;
	}

	void OnAnimatorIK() {
		if (animator) {
			if (lookObj != null) {
				animator.SetLookAtWeight(1);
				animator.SetLookAtPosition(lookObj.position);
			}
			
			animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
			animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);

			animator.SetIKPosition(AvatarIKGoal.RightHand, rightHand.position);
			animator.SetIKRotation(AvatarIKGoal.RightHand, rightHand.rotation);

			animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
			animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);

			animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHand.position);
			animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHand.rotation);
		}
	}

}
