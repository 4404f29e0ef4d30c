/*
 * Holds a hat name that is set on each button.
 */
using UnityEngine;

public class HatButton : MonoBehaviour {
	public string hatName;
}
