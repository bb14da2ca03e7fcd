/*
 * Owns one spawned GameObject for a grid cell. Initialize stores the prefab. Spawn instantiates it
 * at (x, 0, y) under the grid's tile parent; if it has a TileGridBehaviour, Spawn initializes it
 * and hooks the dispose event so this spawner is removed from the grid. The remaining methods act
 * on the instance directly or defer to that behaviour.
 */
using System;
using UnityEngine;

public class TileSpawner
{
	TileType	tileType;
	Point		tile;
	protected TileGrid			tileGrid;
	protected GameObject		prefab;
	protected GameObject		instance;
	protected TileGridBehaviour	tileBehaviour;

	public TileSpawner(TileType tile_type, int x, int y)
	{
		this.tileType = tile_type;
		this.tile = new Point(x, y);
	}

	public TileType TileType
	{
		get { return this.tileType; }
	}

	public Point Tile
	{
		get { return this.tile; }
	}

	public GameObject Instance
	{
		get { return this.instance; }
	}

	public virtual void Initialize(GameObject prefab)
	{
		this.prefab = prefab;
	}

	public virtual void Spawn(TileGrid tile_grid)
	{
		// While an instance exists, a second Spawn only logs; Unspawn(true) clears it so a respawn
		// can happen.
		if(this.instance == null)
		{
			this.tileGrid = tile_grid;
			this.instance = UnityEngine.Object.Instantiate(this.prefab) as GameObject;

			this.instance.transform.position = new Vector3(this.tile.x, 0, this.tile.y);
			this.instance.transform.parent = tile_grid.TileParent;

			this.instance.name = "[" + this.tile.ToString() + "] " + this.instance.name;

			// keep a reference to the behaviour if this instantiated GameObject is an spawnable tile
			this.tileBehaviour = this.instance.GetComponent<TileGridBehaviour>();
			if(this.tileBehaviour != null)
			{
				// initialize tile behaviour
				this.tileBehaviour.Initialize(tile_grid, this.tile);

				// add event
				this.tileBehaviour.onDispose.AddListener(OnDisposeInstance);
			}

			this.InitializeTileBehaviour(this.tileBehaviour, tile_grid);			
		}
		else
		{
			Debug.Log("Trying to spawn tile [" + this.tile.x + "," + this.tile.y + "] that already has been spawned");
		}
	}

	public virtual void Unspawn(bool destroy = false)
	{
		// Forced or behaviourless unspawns destroy the object and clear the reference; otherwise
		// the behaviour is disposed and the instance reference stays set.
		if(destroy || this.tileBehaviour == null)
		{
			if(this.instance != null)
			{
				UnityEngine.Object.Destroy(this.instance);
				this.instance = null;
			}
		}
		else
		if(this.instance != null)
		{
			this.tileBehaviour.Dispose();
		}
	}

	public virtual bool ChangeTileType(TileType tile_type)
	{
		// With no behaviour, or outside runtime, the object is destroyed and the change reported
		// as done; at runtime the behaviour performs the change itself.
		if(this.tileBehaviour == null || !LevelManager.Instance.IsRuntime)
		{
			this.Unspawn(true);
			return true;
		}
		else
		{
			return this.tileBehaviour.ChangeTileType(tile_type, true);
		}
	}

	public virtual bool ChangeTileSpawner(TileSpawner tile_spawner)
	{
		if(this.tileBehaviour == null)
			return true;
		else
			return this.tileBehaviour.ChangeTileSpawner(tile_spawner);
	}


	/// <summary>
	/// Subclass hook run after the behaviour is set up; tile_behaviour is null when the prefab has
	/// none.
	/// </summary>
	protected virtual void InitializeTileBehaviour(TileGridBehaviour tile_behaviour, TileGrid tile_grid)
	{

	}

	void OnDisposeInstance(TileBehaviour tile_behaviour)
	{
		this.tileGrid.RemoveSpawner(this);
	}
}
