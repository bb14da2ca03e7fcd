/*
 * Spawns a single bomb tile for a player. It hands the spawner's power and timer to the Bomb
 * behaviour, then lets the once-spawner base remove it from the grid when destroyed.
 */
using UnityEngine;

public class BombSpawner : TileSpawnerOnce
{
	public BombSpawner(Player owner, int x, int y) : base(TileType.BOMB, x, y)
	{
		this.Owner = owner;
	}

	public Player Owner { get; private set; }
	public int Power { get; set; }
	public int TimerTicks { get; set; }

	protected override void InitializeTileBehaviour (TileGridBehaviour tile_behaviour, TileGrid tile_grid)
	{
		Bomb bomb = tile_behaviour as Bomb;
		if(bomb != null)
		{
			bomb.TimerTicks = this.TimerTicks;
			bomb.Initialize(Owner, this.Tile, this.Power);
		}

		base.InitializeTileBehaviour (tile_behaviour, tile_grid);
	}

}
