/*
 * After each camera render, redraws the object's mesh at once using the first pass of its
 * renderer's material and the object's world transform.
 */
using UnityEngine;

public class MeshPostRenderer : MonoBehaviour 
{
	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;

	void Start() 
	{
		this.meshFilter = this.GetComponent<MeshFilter>();
		this.meshRenderer = this.GetComponent<MeshRenderer>();
	}

	void OnRenderObject()
	{
		if (this.meshRenderer.material.SetPass(0))
		{
			Graphics.DrawMeshNow(this.meshFilter.mesh, this.transform.localToWorldMatrix);
		}
	}
}
