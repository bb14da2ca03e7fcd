/*
 * Extends Tileset with one set-piece prefab: InstantiateSetPiece stores the newest instance, and
 * DestroySetPiece destroys the stored one if it is set.
 */
using UnityEngine;

public class SetPieceTileset : Tileset
{
	[SerializeField]
	private GameObject setPiecePrefab = null;

	private GameObject setPieceInstance;

	public void InstantiateSetPiece() => this.setPieceInstance = GameObject.Instantiate<GameObject>(this.setPiecePrefab);

    public void DestroySetPiece()
	{
		if (this.setPieceInstance == null)
		{
			return;
		}
		GameObject.Destroy(this.setPieceInstance);
	}
}
