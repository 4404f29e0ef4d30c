using UnityEngine;

public class Mesh2DCollision : MonoBehaviour {
	// Use this for initialization
	private void Start() {

		AddPolyColliderFromMesh(gameObject);

	}

	/// <summary>
	/// Writes every triangle's vertices in index order as one path, so shared vertices repeat;
	/// holes or concave outlines may not match the mesh.
	/// </summary>
	private void AddPolyColliderFromMesh(GameObject Object) {

		if(Object.GetComponent < PolygonCollider2D > () == null) {

			Object.AddComponent < PolygonCollider2D > ();

		}

		Vector3[] verts = Object.GetComponent < MeshFilter > ().mesh.vertices;

		int [] tris = Object.GetComponent < MeshFilter > ().mesh.triangles;

		// One point per triangle index: a quad with 6 indices gives 6 points.
		Vector2[] points = new Vector2[tris.Length];

		for(int i = 0; i < tris.Length; i++) {

			points[i] = Vector3To2(verts[tris[i]]);

		}

		Object.GetComponent < PolygonCollider2D > ().points = points;
	}

	private Vector2 Vector3To2(Vector3 v3) {

		return new Vector2(v3.x, v3.y);

	}

}
