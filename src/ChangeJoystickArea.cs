/*
 * Each call re-parents the joystick to the next area, wrapping after the last, and zeroes its size
 * and offset.
 */
using UnityEngine;

public class ChangeJoystickArea : MonoBehaviour {
	public RectTransform[] areas;
	public int currentArea;

	public RectTransform joystick;

	public void ChangeIt() {
		currentArea++;
		currentArea = currentArea % areas.Length;
		joystick.SetParent(areas[currentArea]);
		joystick.sizeDelta = Vector2.zero;
		joystick.anchoredPosition = Vector2.zero;
	}
}
