/*
 * Turns pointer drags on a round background into a joystick reading and moves the knob to match.
 * inputVector points toward the pointer, with a length between percentOfCircle and 1 of the
 * radius, and vectorOffset rescales that band to 0..1. Releasing the pointer zeroes the vector and
 * recentres the knob. Horizontal and Vertical fall back to the input axes when a component is
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {
	[SerializeField]
	private Image bgImg;
	[SerializeField]
	private Image joystickImg;

	public bool drug = false;
	public Touch touch;

	[Header("__Inputs__")]
	public Vector3 inputVector;
	public float vectorOffset;

	float lenght;

	public bool needRescale = true;

	public float percentOfCircle = 0.6f;

	RectTransform bg;
	RectTransform joy;

	// Use this for initialization
	void Start() {
		bg = bgImg.rectTransform;
		joy = joystickImg.rectTransform;

		lenght = bgImg.rectTransform.rect.width / 2;
	}

	public virtual void OnDrag(PointerEventData ped) {
		Vector3 pos = -bg.position + new Vector3(ped.position.x, ped.position.y);

		Vector3 dir = pos.normalized;

		float distance = pos.magnitude;
		distance = distance > lenght ? lenght : distance;
		distance = distance < lenght * percentOfCircle ? lenght * percentOfCircle : distance;

		// For example, with radius 100 and 0.6, a drag 80 away gives (80-60)/(100-60) = 0.5, and
		// any drag within 60 gives 0.
		vectorOffset = (distance - lenght * percentOfCircle) / (lenght - lenght * percentOfCircle);
		vectorOffset = Mathf.Clamp01(vectorOffset);
		
		inputVector = dir * (distance / lenght);

		joy.position = bg.position + inputVector * lenght;
	}

	public virtual void OnPointerDown(PointerEventData ped) {
		drug = true;
		OnDrag(ped);
	}

	public virtual void OnPointerUp(PointerEventData ped) {
		drug = false;
		inputVector = Vector3.zero;
		joystickImg.rectTransform.anchoredPosition = Vector3.zero;
	}

	public float Horizontal() {
		if (inputVector.x != 0) {
			return inputVector.x;
		} else {
			return Input.GetAxis("Horizontal");
		}
	}

	public float Vertical() {
		if (inputVector.y != 0) {
			return inputVector.y;
		} else {
			return Input.GetAxis("Vertical");
		}
	}
}
