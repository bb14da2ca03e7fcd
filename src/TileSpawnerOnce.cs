using UnityEngine;

/// <summary>
/// Same effect than TileSpawner but once the spawned object is destroyed it removes itself from TileGrid
/// </summary>
public class TileSpawnerOnce : TileSpawner
{
	public TileSpawnerOnce(TileType tile_type, int x, int y) : base(tile_type, x, y)
	{
	}

	protected override void InitializeTileBehaviour (TileGridBehaviour tile_behaviour, TileGrid tile_grid)
	{
		// A spawner without a behaviour could never receive onDestroy. So its instance is
		// destroyed and the spawner removed right away.
		if(tile_behaviour == null)
		{
			Debug.LogError("Cannot spawn " + this.prefab.name + " once. Only GameObjects with a TileBehaviour attached can be spawned once");
			GameObject.Destroy(this.instance);
			tile_grid.RemoveSpawner(this);
		}
		else
		{
			tile_behaviour.onDestroy.AddListener(RemoveFromGrid);
		}
	}

	void RemoveFromGrid(TileBehaviour tile_behaviour)
	{
		this.tileGrid.RemoveSpawner(this);
	}
}
