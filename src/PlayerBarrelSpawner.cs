/*
 * Spawns a destructible barrel tile and, if the instance has an Explosive, arms it with the
 * level's current player and that player's bomb flame count. Setup must go through the overload
 * that takes an owner id, because the plain Initialize throws NotSupportedException.
 */
using System;
using UnityEngine;

public class PlayerBarrelSpawner : TileSpawner
{
	public PlayerBarrelSpawner(int x, int y) : base(TileType.DESTRUCTIBLE, x, y)
	{
	}

// ---v Initialization v---
	public void Initialize(GameObject prefab, Player.ID owner_id)
	{
		base.Initialize(prefab);
	}

// ---^ Initialization ^---
	public  override void Initialize (GameObject prefab)
	{
		// to avoid player barrel spawners initializing without a player identification
		throw new NotSupportedException();		
	}

	public override void Spawn (TileGrid tile_grid)
	{
		base.Spawn (tile_grid);

		Explosive explosive = this.Instance.GetComponent<Explosive>();
		if(explosive != null)
		{
			Player player = LevelManager.Instance.Player;
			explosive.Initialize(player, this.Tile, (int)player.Data.Bomb.FlameCount);
		}
	}
}
