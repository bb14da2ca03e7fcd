using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// A row-major tile table, plus a parallel spawner table that is built by Initialize, plus counts
/// of spawned destructibles and chests.
/// </summary>
[System.Serializable]
public class TileGrid {
	#region attributes

	[SerializeField]
	private TileType[] tileTable;
	[SerializeField]
	private int width;
	[SerializeField]
	private int height;
	[SerializeField]
	private int padding;

	/// <summary>
	/// Null until Initialize runs. While null, SetTileType writes only the raw table.
	/// </summary>
	protected TileSpawner[] tileSpawnerTable;
	private Tileset tileset;

	/// <summary>
	/// Special override types when setting TileTypes.
	/// </summary>
	private Dictionary<int, TileType> tileOverrideTable;

	private GameObject waterPlane;

	#endregion

	#region properties

	public TileType[] TileTable { get { return tileTable; } }
	public int Width { get { return width; } }
	public int Height { get { return height; } }
	public int Padding { get { return padding; } }

	/// <summary>
	/// Bounding box of tiles other than NONE, WALL, PATH and ROOM_CONNECTION, grown by one on every
	/// side.
	/// </summary>
	public Rect PlayArea { get; private set; }

	public TileSpawner[] TileSpawnerTable { get { return tileSpawnerTable; } }

	public Transform TileParent { get; set; }

	/// <summary>
	/// Counters go up in InitializeTile and down in RemoveSpawner.
	/// </summary>
	public int DestructibleCount { get; private set; }
	public int BronzeChestCount { get; private set; }
	public int SilverChestCount { get; private set; }
	public int GoldChestCount { get; private set; }

	#endregion

	#region constructors

	public TileGrid() { }

	public TileGrid( TileType[] tile_table, int width, int height, int padding ) {
		this.tileTable = tile_table;
		this.width = width;
		this.height = height;
		this.padding = padding;
	}

	#endregion

	#region Logic

	/// <summary>
	/// Returns the type at the requested location.
	/// Returns NONE if no valid index for that location.
	/// </summary>
	public TileType GetTileType( int x, int y ) {
		int index;
		TileType tile_type = TileType.NONE;
		if( IsValidIndex( x, y, out index ) ) {
			// A display override wins over the stored type.
			if( this.tileOverrideTable == null ||
				!this.tileOverrideTable.TryGetValue( index, out tile_type ) ) {
				tile_type = tileTable[ index ];
			}
		}
		return tile_type;
	}

	/// <summary>
	/// Returns the tiles surrounding a position, based on a depth.
	/// Depth equal to 0 returns a matrix of size 1x1 with its own tile type.
	/// </summary>
	public TileType[,] GetTileNeighborhood( int x, int y, int depth = 1 ) {
		int index;
		if( depth > 0 &&
			IsValidIndex( x, y, out index ) ) {

			// depth 1 gives 3x3 and depth 2 gives 5x5. Cells are stored as [x, y]. Cells off the
			// grid keep the enum's default value. Overrides are not applied.
			int dimension = 1 + depth * 2;

			TileType[,] neighborhood = new TileType[ dimension, dimension ];
			int i, j;
			i = 0;
			for( int neighborhood_y = -depth; neighborhood_y <= depth; neighborhood_y++ ) {
				j = y + neighborhood_y;
				int k = 0;
				if( -1 < j && j < height ) {
					int table_index = index + width * neighborhood_y;
					int l;
					for( int neighborhood_x = -depth; neighborhood_x <= depth; neighborhood_x++ ) {
						l = x + neighborhood_x;
						if( -1 < l && l < width ) {
							neighborhood[ k, i ] = tileTable[ table_index + neighborhood_x ];
						}
						k++;
					}
				}
				i++;
			}
			return neighborhood;
		}
		return null;
	}

	/// <summary>
	/// Populates a neighborhood table to include all tiles on the left, center and right of the tile index.
	/// </summary>
	private void PopulateNeighborhoodRow( TileType[,] neighborhood_table, int tile_index, int tile_x, int row_index ) {
		// Same [x, y] layout as GetTileNeighborhood. Left and right are skipped at the grid edges.
		if( tile_x > 0 ) {
			neighborhood_table[ 0, row_index ] = tileTable[ tile_index - 1 ];
		}
		neighborhood_table[ 1, row_index ] = tileTable[ tile_index ];
		if( tile_x < width - 1 ) {
			neighborhood_table[ 2, row_index ] = tileTable[ tile_index + 1 ];
		}
	}

	/// <summary>
	/// Sets a position to tile_type and regenerates for update the tile spawners nearby.
	/// Returns true if this method modified the TileType.
	/// Returns false if requested index is left out of range.
	/// </summary>
	public bool SetTileType( int x, int y, TileType tile_type, bool it_is_forced = false, bool regenerate = false ) {
		// An existing spawner can refuse the change through ChangeTileType unless it_is_forced.
		// Returns false when refused or when the index is out of range.
		int index;
		if( IsValidIndex( x, y, out index ) ) {
			if( tileSpawnerTable == null ) {
				tileTable[index] = tile_type;
				return true;
			}
			else {
				TileSpawner new_tile_spawner;
				TileSpawner old_tile_spawner = tileSpawnerTable[ index ];
				if( it_is_forced ||
					old_tile_spawner == null ||
					old_tile_spawner.ChangeTileType( tile_type ) ) {
					
					if( old_tile_spawner != null ) {
						// The old spawner is removed before the new one is built, so the counters
						// stay balanced. Removal may raise ROOM_DESTRUCTIBLES_CLEARED.
						this.RemoveSpawner( old_tile_spawner );
						if( regenerate ) {
							old_tile_spawner.Unspawn( false );
						}
					}
					tileTable[ index ] = tile_type;
					// Null when the tileset has no prefab for this tile, which leaves the slot
					// empty.
					new_tile_spawner = InitializeTile( tileset, tile_type, x, y );
					tileSpawnerTable[ index ] = new_tile_spawner;
					if( regenerate && new_tile_spawner != null ) {
						new_tile_spawner.Spawn( this );
					}
					return true;
				}
			}
		}
		return false;
	}

	public void SetTileType( Point min, Point max, TileType tile_type, bool it_is_forced = false, bool regenerate = false ) {
		// max is exclusive on both axes.
		for( int i = min.y; i < max.y; i++ ) {
			for( int j = min.x; j < max.x; j++ ) {
				SetTileType( j, i, tile_type, it_is_forced, regenerate );
			}
		}
	}

	/// <summary>
	/// Sets a special TileType for display purposes.
	/// Does not alter the internal type stored.
	/// </summary>
	public void OverrideTileType(int x, int y, TileType tile_type) {
		int index;
		if( IsValidIndex( x, y, out index ) ) {
			if( tileOverrideTable == null ) {
				this.tileOverrideTable = new Dictionary<int, TileType>();
			}
			TileType old_type;
			if( this.tileOverrideTable.TryGetValue( index, out old_type ) ) {
				this.tileOverrideTable[ index ] = tile_type;
			}
			else {
				this.tileOverrideTable.Add( index, tile_type );
			}
		}
	}

	/// <summary>
	/// Removes the display override TileType existent, if any.
	/// </summary>
	public void RemoveOverrideTileType( int x, int y ) {
		int index;
		if( this.tileOverrideTable != null && IsValidIndex( x, y, out index ) ) {
			this.tileOverrideTable.Remove( index );
		}
	}

	#endregion

	#region Utils

	public void Initialize( Tileset tileset ) {
		int i = 0;
		this.tileset = tileset;
		tileSpawnerTable = new TileSpawner[ tileTable.Length ];

		DestructibleCount = 0;
		BronzeChestCount = 0;
		SilverChestCount = 0;
		GoldChestCount = 0;

		Rect play_area = new Rect();
		// Bounds start inverted, so the first counted tile sets all four. For example, counted x
		// from 2 to 7 ends as xMin 1 and xMax 8. If no tile counts, the bounds stay at the
		// extremes.
		play_area.yMin = play_area.xMin = float.MaxValue;
		play_area.yMax = play_area.xMax = float.MinValue;

		for( int y = 0; y < height; y++ ) {
			for( int x = 0; x < width; x++ ) {
				switch( tileTable[ i ] ) {
					case TileType.NONE:
					case TileType.WALL:
					case TileType.PATH:
					case TileType.ROOM_CONNECTION:
						break;
					default:
						if( x < play_area.xMin ) {
							play_area.xMin = x;
						}
						if( play_area.xMax < x ) {
							play_area.xMax = x;
						}
						if( y < play_area.yMin ) {
							play_area.yMin = y;
						}
						if( play_area.yMax < y ) {
							play_area.yMax = y;
						}
						break;
				}
				// i walks the table in step with x and y in row-major order.
				tileSpawnerTable[i] = InitializeTile( tileset, tileTable[ i ], x, y );
				i++;
			}
		}

		play_area.xMin--;
		play_area.yMin--;
		play_area.xMax++;
		play_area.yMax++;

		this.PlayArea = play_area;
	}

	public void Update( Point min, Point max ) {
		int min_x = Mathf.Max( 0, min.x );
		int min_y = Mathf.Max( 0, min.y );

		// max is inclusive for callers, hence the +1, clamped to the grid.
		int max_x = Mathf.Min( this.width, max.x + 1 );
		int max_y = Mathf.Min( this.height, max.y + 1 );

		// At runtime nothing is respawned; only the level editor rebuilds the region.
		if( LevelManager.Instance.IsRuntime ) {
			return;
		}
		else {
			// level editor update
			int j, index;
			for( int y = min_y; y < max_y; y++ ) {
				j = y * this.width;
				for( int x = min_x; x < max_x; x++ ) {
					index = j + x;

					TileSpawner tile_spawner = this.tileSpawnerTable[ index ];
					if( tile_spawner != null ) {
						tile_spawner.Unspawn( true );
					}
					tile_spawner = InitializeTile( this.tileset, this.tileTable[ index ], x, y );
					if( tile_spawner != null ) {
						tile_spawner.Spawn( this );
					}
					this.tileSpawnerTable[ index ] = tile_spawner;
				}
			}
		}
	}
	
	/// <summary>
	/// Initializes tile instance and returns its spawner if tileset has a prefab, null otherwise.
	/// </summary>
	private TileSpawner InitializeTile( Tileset tileset, TileType tile_type, int x, int y ) {
		// Only tiles with a prefab get a spawner, so only those are counted.
		GameObject tile = tileset.GetTilePrefab( this, x, y );
		if( tile != null ) {
			TileSpawner tile_spawner = new TileSpawner( tile_type, x, y );
			tile_spawner.Initialize( tile );
			switch( tile_type ) {
				case TileType.DESTRUCTIBLE:
					this.DestructibleCount++;
					break;
				case TileType.CHEST_COMMON:
					this.BronzeChestCount++;
					break;
				case TileType.CHEST_RARE:
					this.SilverChestCount++;
					break;
				case TileType.CHEST_SPECIAL:
					this.GoldChestCount++;
					break;
			}

			return tile_spawner;
		}
		return null;
	}

	public TileSpawner GetTileSpawner( int x, int y ) {
		int index;
		return IsValidIndex( x, y, out index ) ? tileSpawnerTable[ index ] : null;
	}

	public bool SetTileSpawner( TileSpawner tile_spawner, bool it_sets_tile_type = true ) {
		int index;
		if( IsValidIndex( tile_spawner.Tile.x, tile_spawner.Tile.y, out index ) ) {
			TileSpawner old_tile_spawner = tileSpawnerTable[ index ];
			// The existing spawner can refuse its replacement.
			if( old_tile_spawner == null || old_tile_spawner.ChangeTileSpawner( tile_spawner ) ) {
				tileSpawnerTable[ index ] = tile_spawner;
				
				if( it_sets_tile_type ) {
					this.tileTable[ index ] = tile_spawner.TileType;
				}

				return true;
            }
		}
		return false;
	}

	/// <summary>
	/// Uses old TileType to remove from setup.
	/// </summary>
	public void RemoveSpawner( TileSpawner tile_spawner ) {
		int index;
		if( IsValidIndex( tile_spawner.Tile.x, tile_spawner.Tile.y, out index ) ) {
			// Acts only if the spawner still occupies its slot, so a replaced spawner is never
			// counted down twice.
			if( tile_spawner == this.tileSpawnerTable[ index ] ) {
				this.tileSpawnerTable[ index ] = null;
				switch( tile_spawner.TileType ) {
					case TileType.DESTRUCTIBLE:
						this.DestructibleCount--;
						if( this.DestructibleCount == 0 ) {
							GameManager.Instance.HandleGameEvent( GameEventType.ROOM_DESTRUCTIBLES_CLEARED, null );
						}
						break;
					case TileType.CHEST_COMMON:
						this.BronzeChestCount--;
						break;
					case TileType.CHEST_RARE:
						this.SilverChestCount--;
						break;
					case TileType.CHEST_SPECIAL:
						this.GoldChestCount--;
						break;
				}
			}
		}
	}

	/// <summary>
	/// Spawns all tiles onto the scene.
	/// </summary>
	public void Generate() {
		// Display overrides are dropped on every generation.
		if( this.tileOverrideTable != null ) {
			this.tileOverrideTable.Clear();
		}
		foreach( TileSpawner tile_spawner in tileSpawnerTable) {
			if( tile_spawner != null ) {
				tile_spawner.Spawn( this );
			}
		}

		// The water plane is skipped for intro rooms. It sits at y -1 and is scaled to width x
		// height around the integer centre. For example, width 11 gives x 5.
		if( LevelManager.Instance.CurrentRoom == null || !LevelManager.Instance.CurrentRoom.ItIsIntro ) {
			Rect play_area = new Rect( 0, 0, this.width, this.height );
			// water plane
			int center_x = (int) ( play_area.xMin + play_area.width / 2 );
			int center_z = (int) ( play_area.yMin + play_area.height / 2 );

			GameObject prefab = tileset.GetTilePrefab( TileType.PLANE );
			if( prefab == null ) {
				// Tiles are already spawned at this point; a missing PLANE prefab skips only the
				// plane.
				return;
			}
			waterPlane = Object.Instantiate( prefab );
			waterPlane.transform.localScale = new Vector3( this.width, 1, this.height );
			waterPlane.transform.position = new Vector3( center_x, -1, center_z );
		}
	}

	public void ClearGeneration( bool destroy ) {
		foreach( TileSpawner tile_spawner in tileSpawnerTable) {
			if( tile_spawner != null ) {
				tile_spawner.Unspawn( destroy );
			}
		}

		if( waterPlane != null ) {
			Object.Destroy( waterPlane );
			waterPlane = null;
		}
	}

	/// <summary>
	/// Returns true if (x, y) result in a valid index, and assigns index.
	/// </summary>
	/// <param name="index">assigns this index if valid</param>
	public bool IsValidIndex( int x, int y, out int index ) {
		// Only the flat index is range-checked, so an x past the row end maps into the next row.
		// For example, width 10 and (10, 0) gives index 10, which is tile (0, 1).
		index = y * this.width + x;
		return -1 < index && index < tileTable.Length;
	}

	/// <summary>
	/// Returns a deep copy of this TileGrid.
	/// </summary>
	public TileGrid Clone() {
		// Copies the tile array and dimensions only. Spawners, tileset, overrides and counters are
		// not carried over.
		return new TileGrid( (TileType[]) tileTable.Clone(), width, height, padding );
	}

	#endregion
}
