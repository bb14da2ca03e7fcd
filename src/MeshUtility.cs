/*
 * Merges the meshes of a game object and its children into one new mesh on that object's filter,
 * adding a filter and renderer when it has none. The public method gathers the filters, and the
 * private overload builds the merged mesh and hides each source.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshUtility
{
	public static void CombineMeshes(GameObject game_object, bool remove_child_meshes = true)
	{
		Mesh combined_mesh = null;

		var mesh_filter = game_object.GetComponent<MeshFilter>();
		var mesh_filter_table = game_object.GetComponentsInChildren<MeshFilter>();

		if (mesh_filter != null)
		{
			var mesh_filter_list = new List<MeshFilter>();
			mesh_filter_list.Add(mesh_filter);
			mesh_filter_list.AddRange(mesh_filter_table);

			combined_mesh = CombineMeshes(mesh_filter_list.ToArray());
			mesh_filter.sharedMesh = combined_mesh;
		}
		else
		{
			combined_mesh = CombineMeshes(mesh_filter_table);
			game_object.AddComponent<MeshFilter>().sharedMesh = combined_mesh;
			var mesh_renderer = game_object.AddComponent<MeshRenderer>();
			// The new renderer takes the first found filter's material for the whole merged mesh.
			mesh_renderer.sharedMaterial = mesh_filter_table[0].GetComponent<Renderer>().sharedMaterial;
		}
		if (remove_child_meshes)
		{
			foreach (var m in mesh_filter_table)
			{
				Object.Destroy(m.gameObject);
			}
		}
	}

	private static Mesh CombineMeshes(MeshFilter[] mesh_filter_table)
	{
		var combine_instance_table = new CombineInstance[mesh_filter_table.Length];
		for (int i = 0; i < mesh_filter_table.Length; i++)
		{
			var mesh_filter = mesh_filter_table[i];
			// The local-to-world matrix bakes each part's placement into its vertices, so parts
			// keep their world positions.
			combine_instance_table[i] = new CombineInstance()
			{
				mesh = mesh_filter.sharedMesh,
				transform = mesh_filter.transform.localToWorldMatrix,
			};
			// Hiding each source leaves only the merged mesh visible, whether or not the sources
			// are destroyed later.
			mesh_filter.gameObject.SetActive(false);
		}
		var combined_mesh = new Mesh();
		// Passing true merges every part into a single submesh.
		combined_mesh.CombineMeshes(combine_instance_table, true);
		return combined_mesh;
	}
}
