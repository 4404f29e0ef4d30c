using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Mesh2DCollision : MonoBehaviour {
	// Use this for initialization
	private void Start() {

		AddPolyColliderFromMesh(gameObject);

	}

	/// <summary>
	/// Writes the mesh's outline as one path; a hole or a separate part is left out.
	/// </summary>
	private void AddPolyColliderFromMesh(GameObject obj) {

		if(obj.GetComponent < PolygonCollider2D > () == null) {

			obj.AddComponent < PolygonCollider2D > ();

		}

		Vector3[] verts = obj.GetComponent < MeshFilter > ().mesh.vertices;

		int [] tris = obj.GetComponent < MeshFilter > ().mesh.triangles;

		// An edge that a neighbouring triangle runs the other way is inside; the rest is the outline.
		var edges = new HashSet < (int, int) > ();

		for(int i = 0; i < tris.Length; i++) {

			var edge = (tris[i], tris[i % 3 == 2 ? i - 2 : i + 1]);

			if(!edges.Remove((edge.Item2, edge.Item1))) edges.Add(edge);

		}

		// Walks the outline edge to edge: a quad with 6 indices gives its 4 corners.
		List < Vector2 > points = new List < Vector2 > ();

		for(var e = edges.FirstOrDefault(); edges.Remove(e); e = edges.FirstOrDefault(n => n.Item1 == e.Item2)) {

			points.Add(Vector3To2(verts[e.Item1]));

		}

		obj.GetComponent < PolygonCollider2D > ().points = points.ToArray();
	}

	private Vector2 Vector3To2(Vector3 v3) {

		return new Vector2(v3.x, v3.y);

	}

}
