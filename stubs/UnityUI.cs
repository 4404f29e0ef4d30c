// Stand-in for the Unity engine's UI, EventSystems, Analytics and Networking parts: no layout, no
// rendering, no network; fields the scripts set, clicks the host invokes, events it prints.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform))]
	public class Text : Behaviour {
		public string text = "";
	}

	[RequireComponent(typeof(RectTransform))]
	public class Image : Behaviour {
		/// <summary>
		/// Only Simple exists here; Unity's Image.Type also has Sliced, Tiled and Filled.
		/// </summary>
		public enum Type { Simple }

		public Color color = new Color(1, 1, 1);
		public Sprite sprite;
		public Type type;
		public bool preserveAspect;
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Button : Behaviour {
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent {
			readonly List<Action> calls = new List<Action>();

			public void AddListener(Action call) => calls.Add(call);
			public void Invoke() => new List<Action>(calls).ForEach(c => c());
		}

		// Listeners added at run time are not copied.
		internal override Component Copy() {
			var copy = (Button)base.Copy();
			copy.onClick = new ButtonClickedEvent();
			return copy;
		}
	}

	public class HorizontalOrVerticalLayoutGroup : Behaviour {
		public RectOffset padding = new RectOffset();
		public float spacing;
		public bool childControlHeight;
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup {
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup {
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData {
		public Vector2 position;
	}

	public interface IDragHandler {
		void OnDrag(PointerEventData eventData);
	}

	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler {
		void OnPointerUp(PointerEventData eventData);
	}
}

namespace UnityEngine.Analytics {
	public static class Analytics {
		/// <summary>
		/// Returns nothing, unlike Unity, where CustomEvent returns an AnalyticsResult.
		/// </summary>
		public static void CustomEvent(string customEventName) => Console.WriteLine("Would send event " + customEventName);
	}
}

namespace UnityEngine.Networking {
	public class NetworkBehaviour : MonoBehaviour {
		public bool isLocalPlayer { get; internal set; }
		public bool isServer { get; internal set; }
	}

	public class CommandAttribute : Attribute {
	}

	public class ClientRpcAttribute : Attribute {
	}
}
