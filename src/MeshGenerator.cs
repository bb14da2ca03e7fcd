using UnityEngine;

/// <summary>
/// Draws TestProceduralLevelGenerator's tiles and connectors: a coloured square of the given size
/// with its lower left corner at the position, in the x/y plane.
/// </summary>
public class MeshGenerator : MonoBehaviour
{
	public Material material;

	public void GenerateMesh(GameObject target, Vector2 position, float size, Color color)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { Vector3.zero, new Vector3(0, size, 0), new Vector3(size, size, 0), new Vector3(size, 0, 0) };
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		target.AddComponent<MeshFilter>().mesh = mesh;

		MeshRenderer mesh_renderer = target.AddComponent<MeshRenderer>();
		mesh_renderer.material = this.material;
		mesh_renderer.material.color = color;

		target.transform.position = position;
	}
}
