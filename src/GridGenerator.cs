using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable so the flags and chance range can be set in the inspector.
/// </summary>
[System.Serializable]
public class GridGenerator
{
	#region Attributes

	/// <summary>
	/// Flags if the Generator will add indestructible tiles to the grid.
	/// </summary>
	[SerializeField]
	private bool generateIndestructibles;

	/// <summary>
	/// Flags if the Generator will add destructible tiles to the grid.
	/// </summary>
	[SerializeField]
	private bool generateDestructibles;

	/// <summary>
	/// Contains the range of the spawn chance for breakable tiles.
	/// </summary>
	[SerializeField]
	private Vector2 destructibleSpawnChance;

	#endregion

	#region Properties

	public bool GenerateIndestructibles {
		get { return generateIndestructibles; }
		set { generateIndestructibles = value; }
	}
	public bool GenerateDestructibles {
		get { return generateDestructibles; }
		set { generateDestructibles = value; }
	}
	public Vector2 DestructibleSpawnChance {
		get { return destructibleSpawnChance; }
		// The setter clamps x to at least 0 and y to at most 1. The constructors write the field
		// directly and skip the clamp.
		set { destructibleSpawnChance = new Vector2( Mathf.Max( 0, value.x ), Mathf.Min( 1, value.y ) ); }
	}

	#endregion

	#region Constructors

	public GridGenerator() {
		this.destructibleSpawnChance = new Vector2( 0.25f, 0.25f );
		this.GenerateIndestructibles = true;
		this.GenerateDestructibles = true;
	}

	public GridGenerator( bool generate_indestructibles, bool generate_destructibles, Vector2 destructible_spawn_chance ) {
		this.GenerateIndestructibles = generate_indestructibles;
		this.GenerateDestructibles = generate_destructibles;
		this.destructibleSpawnChance = destructible_spawn_chance;
	}

	#endregion

	/// <summary>
	/// Adds to the grid the indestructible and destructible tiles enabled in the generator.
	/// Tile types must not be outside indexes and have type FLOOR, otherwise they will not be generated.
	/// </summary>
	public void GenerateGrid( TileGrid grid, int padding ) {
		// Indestructibles go first, so destructibles only fill the FLOOR tiles left afterwards.
		if( this.GenerateDestructibles && this.GenerateIndestructibles ) {
			this.GenerateIndestructibleTiles( grid.TileTable, grid.Width, grid.Height, padding );
			this.GenerateDestructibleTiles( grid.TileTable, grid.Width, grid.Height );
		}
		else if( this.GenerateIndestructibles ) {
			this.GenerateIndestructibleTiles( grid.TileTable, grid.Width, grid.Height, padding );
		}
		else if( this.GenerateDestructibles ) {
			this.GenerateDestructibleTiles( grid.TileTable, grid.Width, grid.Height );
		}
	}

	/// <summary>
	/// Generates spots as spaced as possible in the level.
	/// </summary>
	public void GenerateIndestructibleTiles( TileType[] tile_table, int width, int height, int padding ) {
		int j;
		int index;
		// Even padding starts at index 1 and odd padding at 0, then every second row and column is
		// used. For example, padding 2 and width 7 gives columns 1, 3 and 5. Only FLOOR tiles
		// change.
		int x_padding = (padding % 2 == 0) ? 1 : 0;
		for( int i = x_padding; i < height; i += 2 ) {
			j = i * width;
			for( int k = x_padding; k < width; k += 2 ) {
				index = j + k;
				if( tile_table[ index ] == TileType.FLOOR ) {
					tile_table[ index ] = TileType.INDESTRUCTIBLE;
				}
			}
		}
	}

	/// <summary>
	/// Generates randomly placed destructible tiles.
	/// Creates random locations, checks if it has a valid tile, and generates more random locations until it met the max amount.
	/// </summary>
	private void GenerateDestructibleTiles( TileType[] tile_table, int width, int height ) {
		int j;
		int index;
		// calculate deviation
		float deviation = Random.Range( this.destructibleSpawnChance.x, this.destructibleSpawnChance.y );
		List<int> possible_spawns = new List<int>();
		for( int i = 0; i < height; i++ ) {
			j = i * width;
			for( int k = 0; k < width; k++ ) {
				index = j + k;
				if( tile_table[ j + k ] == TileType.FLOOR ) {
					possible_spawns.Add( index );
				}
			}
		}
		// deciding where to spawn destructible tiles
		int spawn_count = Mathf.Min( possible_spawns.Count - 1,
						// calculate max tile count
						Mathf.CeilToInt( possible_spawns.Count * deviation )
					);
		// The count is capped at floor tiles minus one, so at least one floor tile always
		// survives. For example, 40 floor tiles at 0.25 gives 10; 1 floor tile gives 0; 0 floor
		// tiles gives -1, and the loop does not run. Removing each picked index prevents picking a
		// tile twice.
		for( int i = 0; i < spawn_count; i++ ) {
			index = Random.Range( 0, possible_spawns.Count );
			tile_table[ possible_spawns[ index ] ] = TileType.DESTRUCTIBLE;
			possible_spawns.RemoveAt( index );
		}
	}
}
