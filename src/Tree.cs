/*
 * Randomizes a tree's position, scale and tilt once at Start, after the base class has bound its
 * grid.
 */
using UnityEngine;


public class Tree : TileGridBehaviour
{
	public float randomOffset;
	public float randomSizeMin;
	public float randomSizeMax;

	protected override void Start()
	{
		base.Start();

		Vector3 position = base.transform.position;
		// Each axis gets its own offset drawn from minus to plus randomOffset; y is then forced to
		// 0 in world space.
		position.x += UnityEngine.Random.Range(-this.randomOffset, this.randomOffset);
		position.z += UnityEngine.Random.Range(-this.randomOffset, this.randomOffset);
		position.y = 0f;
		base.transform.position = position;
		Vector3 localScale;
		localScale = default(Vector3);
		// Each axis is drawn separately, so trees can stretch unevenly, and the result replaces
		// the prefab's own scale.
		localScale.x = UnityEngine.Random.Range(this.randomSizeMin, this.randomSizeMax);
		localScale.y = UnityEngine.Random.Range(this.randomSizeMin, this.randomSizeMax);
		localScale.z = UnityEngine.Random.Range(this.randomSizeMin, this.randomSizeMax);
		base.transform.localScale = localScale;
		// Tilts 15 degrees about the tree's own right axis, given in world space.
		base.transform.Rotate(base.transform.right, 15f, Space.World);
	}
}
