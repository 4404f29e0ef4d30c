using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's input: what a player's clicks and touches, and the physics' contacts, send to the scripts.
/// </summary>
public static class Player {
	// Clicks the named button, if it is shown.
	public static bool Click(string name) => Click(GameObject.Find(name));

	public static bool Click(GameObject button) {
		if (!button) return false;
		button.GetComponent<Button>().onClick.Invoke();
		return true;
	}

	public static GameObject HatButton(string hat) => Object.FindObjectsOfType<Button>().Select(b => b.gameObject).First(b => b.GetComponentInChildren<Text>()?.text == hat);

	// A touch at offset from the stick's centre; the finger stays down until Release.
	public static VirtualJoystick Touch(float x, float y) {
		var stick = Object.FindObjectOfType<VirtualJoystick>();
		stick.OnPointerDown(new PointerEventData { position = stick.transform.position + new Vector3(x, y) });
		return stick;
	}

	public static void Release() => Object.FindObjectOfType<VirtualJoystick>().OnPointerUp(new PointerEventData());

	public static GameObject Hammer => GameObject.Find("CenterMass _on hammer");

	// The hammer meets the ground at a point, or leaves it.
	public static void Contact(string message, params Vector2[] points) {
		Hammer.SendMessage(message, new Collision2D(GameObject.Find("Ground").GetComponent<PolygonCollider2D>(), points));
	}

	public static void Finish() => GameObject.Find("Finish").SendMessage("OnTriggerEnter2D", Hammer.GetComponent<PolygonCollider2D>());
}
