// Stand-in for the Unity engine's 2D physics and Animator: no solver, only what the scripts read and
// write. Contacts come from the host by SendMessage; OverlapCircle answers from polygon colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public Vector2 centerOfMass;

		// The transform's angle about z, in degrees.
		public float rotation {
			get { var r = transform.right; return System.MathF.Atan2(r.y, r.x) * 180 / System.MathF.PI; }
			set { transform.rotation = Quaternion.Euler(0, 0, value); }
		}
	}

	public class Collider2D : Behaviour {
		public Rigidbody2D attachedRigidbody {
			get {
				for (var t = transform; t is not null; t = t.parent) {
					if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
				}
				return null;
			}
		}
	}

	public class PolygonCollider2D : Collider2D {
		public Vector2[] points = new Vector2[0];

		// Inside the outline (even-odd), or within radius of one of its edges, in world space.
		internal bool Overlaps(Vector2 c, float radius) {
			var p = points.Select(v => (Vector2)(transform.position + transform.rotation * v)).ToArray();
			bool inside = false;
			for (int i = 0, j = p.Length - 1; i < p.Length; j = i++) {
				Vector2 a = p[i], ab = p[j] - p[i], ac = c - a;
				if ((a.y > c.y) != (p[j].y > c.y) && c.x < ab.x * ac.y / ab.y + a.x) {
					inside = !inside;
				}
				float len = ab.x * ab.x + ab.y * ab.y;
				float t = len > 0 ? Mathf.Clamp01((ac.x * ab.x + ac.y * ab.y) / len) : 0;
				if ((a + ab * t - c).magnitude <= radius) return true;
			}
			return inside;
		}
	}

	public struct ContactPoint2D {
		public Vector2 point;
	}

	public class Collision2D {
		public Collider2D collider;
		public ContactPoint2D[] contacts;

		public Collision2D(Collider2D collider, params Vector2[] points) {
			this.collider = collider;
			contacts = points.Select(p => new ContactPoint2D { point = p }).ToArray();
		}
	}

	public static class Physics2D {
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) {
			return Object.FindObjectsOfType<PolygonCollider2D>().FirstOrDefault(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.Overlaps(point, radius));
		}
	}

	public enum AvatarIKGoal { LeftHand, RightHand }

	// Keeps the IK goals it is given; weights, look-at and rotations have nothing to drive here.
	public class Animator : Behaviour {
		readonly Dictionary<AvatarIKGoal, Vector3> goals = new Dictionary<AvatarIKGoal, Vector3>();

		public void SetLookAtWeight(float weight) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => goals[goal] = goalPosition;
		public Vector3 GetIKPosition(AvatarIKGoal goal) => goals[goal];
	}
}
