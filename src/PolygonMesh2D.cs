/*
 * Runs in edit mode as well, requires a polygon collider, mesh renderer and mesh filter, and
 * caches the collider and filter on start.
 */
using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class PolygonMesh2D : MonoBehaviour
{
	protected PolygonCollider2D polygon;

	protected MeshFilter meshFilter;

	private int pathIndex = 0;

	public float zPosition = 0;

	private void Start()
	{
		polygon = gameObject.GetComponent<PolygonCollider2D>();
		meshFilter = gameObject.GetComponent<MeshFilter>();
	}
}
