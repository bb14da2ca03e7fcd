/*
 * Drives one room: the overload that takes a generator seeds Unity's random state, builds a Room
 * and passes it to the Room overload. That overload tears down the previous generation, spawns the
 * new room and refreshes any Minimap in the scene. GenerateFloor adds a textured ground quad that
 * spans the tile centres. The remaining methods query or edit tiles through Room, using row-major
 * indexing (index = Width * y + x).
 */
using UnityEngine;

public class Grid : MonoBehaviour
{
	public int floorPixelsPerMeter;

	public Room Room { get; private set; }
	public bool NoCollider { get; set; }

	private Transform roomTransform;
	private GameObject floor;
	private RoomGenerator roomGenerator;

	public bool updateOnAwake = true;
	
	void Awake() {
		// NoCollider is true after Awake, so GenerateFloor strips the quad's collider unless a
		// caller sets it to false before then.
		NoCollider = true;
	}

	public void UpdateGrid( bool it_is_editor, RoomGenerator room_generator = null ) {
		// set random seed, just to check differences
		int random_seed = Random.Range( int.MinValue, int.MaxValue );
		// Logging the seed lets the same room be rebuilt by passing that value to Random.InitState
		// before generating.
		Random.InitState( random_seed );
		Debug.Log( "Generation seed:" + random_seed );

		roomGenerator = room_generator;
		// InstantiateRoom runs with the freshly seeded state, so the room layout follows the
		// logged seed.
		UpdateGrid( roomGenerator.InstantiateRoom(), it_is_editor );
	}

	public void UpdateGrid( Room room, bool it_is_editor ) {
		// DestroyGrid works on the current Room, so it has to run before Room is replaced.
		DestroyGrid( it_is_editor );
		this.Room = room;
		GenerateGrid();

		// The minimap is optional. If one exists, it receives the whole room and the main grid's
		// tile table with the room size.
		Minimap minimap = FindObjectOfType<Minimap>();
		if( minimap != null ) {
			minimap.GenerateLevelMap( room );
			minimap.GenerateRoomMap( Room.MainGrid.TileTable, Room.Width, Room.Height );
		}
	}

	public void DestroyGrid( bool it_is_editor ) {
		if( Room != null ) {
			Room.ClearGeneration( it_is_editor );
		}
		if( floor != null ) {
			Destroy( floor );
		}
	}

	private void GenerateGrid() {
		if( roomTransform == null ) {
			roomTransform = gameObject.transform;
		}
		// Placing the grid at the origin keeps world X/Z aligned with grid x/y, which the Vector3
		// overloads below rely on.
		roomTransform.position = Vector3.zero;
		Room.Generate();
	}

	public void GenerateFloor( int width, int height ) {
		Material floorMaterial = this.Room.Tileset.groundTileMaterial;
		floor = GameObject.CreatePrimitive( PrimitiveType.Quad );

		float x = (float) width;
		float z = (float) height;
		// The quad is 1x1 and centred. With a width of 10 it is scaled to 9 and centred at 4.5, so
		// it spans tile centres 0 to 9. It sits just below y = 0 and is rotated 90 degrees about X
		// to lie on the XZ plane.
		floor.transform.localScale = new Vector3( x - 1, z - 1, 1 );
		floor.transform.position = new Vector3( x / 2 - 0.5f, -0.01f, z / 2 - 0.5f );
		floor.transform.eulerAngles = new Vector3( 90, 0, 0 );

		floor.GetComponent<Renderer>().material = floorMaterial;
		floor.layer = 8;
		floor.name = "floor";

		if( this.NoCollider ) {
			// DestroyImmediate removes the collider at once rather than at the end of the frame.
			DestroyImmediate( floor.GetComponent<Collider>() );
		}
		
		MeshFilter mesh_filter = floor.GetComponent<MeshFilter>();
		if( mesh_filter != null ) {
			// texture_scale is the number of metres one texture repeat covers. A 512 px texture at
			// 128 px per metre gives 4, so a 20-wide room gets u1 = 5 repeats.
			float texture_scale = (float) floorMaterial.mainTexture.width / floorPixelsPerMeter;
			float u1 = x / texture_scale;
			float v1 = z / texture_scale;
			// The indices follow the built-in quad's vertex order: 0 bottom-left, 1 top-right, 2
			// bottom-right, 3 top-left.
			Vector2[] uvs = new Vector2[4];
			uvs[0].x = 0;
			uvs[0].y = 0;
			uvs[2].x = u1;
			uvs[2].y = 0;
			uvs[3].x = 0;
			uvs[3].y = v1;
			uvs[1].x = u1;
			uvs[1].y = v1;
			mesh_filter.mesh.uv = uvs;
		}
	}

	#region Logic utilities

	#region Index

	/// <summary>
	/// Converts a grid position index to an index in the room's tile table.
	/// </summary>
	public int GetTileIndex( int x, int y ) {
		// With Width 10, tile (3, 2) maps to index 23.
		return Room.Width * y + x;
	}

	/// <summary>
	/// Converts an index from the room's tile table to points on the grid.
	/// </summary>
	public Point GetTilePosition( int index ) {
		// This is the inverse of GetTileIndex: with Width 10, index 23 gives (3, 2).
		return new Point( index % Room.Width, index / Room.Width );
	}

	#endregion

	#region Type

	/// <summary>
	/// Returns the type at (x,y).
	/// </summary>
	public TileType GetTileType( int x, int y ) {
		return Room.GetTileType( x, y, true );
	}

	/// <summary>
	/// Returns the type at the point.
	/// </summary>
	public TileType GetTileType( Point grid_position ) {
		return Room.GetTileType( grid_position.x, grid_position.y, true ); 
	}

	/// <summary>
	/// Returns the type rounded from the world position.
	/// </summary>
	public TileType GetTileType( Vector3 world_position ) {
		Point p = new Point( world_position );
		return Room.GetTileType( p.x, p.y, true );
	}

	/// <summary>
	/// Only the listed types can be walked on. Every other type, including NONE, blocks.
	/// </summary>
	public bool IsTraversable( int x, int y ) {
		switch( GetTileType( x, y ) ) {
			case TileType.FLOOR:
			case TileType.PATH:
			case TileType.ROOM_CONNECTION:
			case TileType.SHOP_ENTRY:
			case TileType.HAZARD:
			case TileType.PLAYER_SPAWN:
			case TileType.DOOR_OPEN:
			case TileType.FLOOR_BRIDGE:
				return true;
            default:
				return false;
		}
	}

	public bool IsTraversable( Point position ) {
		return IsTraversable( position.x, position.y );
	}

	/// <summary>
	/// Checks if the path between 2 positions is traversable.
	/// Position must be placed orthogonally to each other, otherwise it will return false.
	/// </summary>
	public bool IsPathTraversable( Point from, Point to ) {
		// The XOR accepts only points that share exactly one coordinate, so identical points and
		// diagonals return false. From (2,5) to (2,8), the loop steps one tile at a time and
		// checks (2,6), (2,7) and (2,8), but not the start tile.
		if( from.x == to.x ^ from.y == to.y ) {
			Point temp_pos = from;
			Point diff = to - from;
			diff.Normalize();
			while( temp_pos != to ) {
				temp_pos += diff;
				if( !IsTraversable( temp_pos ) ) {
					return false;
				}
			}
			return true;
		}
		return false;
	}

	public bool IsIndestructable( int x, int y ) {
		switch( GetTileType( x, y ) ) {
			case TileType.NONE:
			case TileType.WALL:
			case TileType.SHOP:
			case TileType.INDESTRUCTIBLE:
			case TileType.DOOR_CLOSED:
				return true;
		}
		return false;
	}

	/// <summary>
	/// Checks if the position is associated with a room exit.
	/// </summary>
	public bool IsAtExit( Vector3 position ) {
		return GetTileType( position ) == TileType.ROOM_CONNECTION;
	}

	/// <summary>
	/// Gets the directions the position can move towards.
	/// </summary>
	public Point[] GetPossibleDirections( Point position ) {
		// Neighbours are checked in the order left, right, -y, +y. A fully enclosed position
		// yields an empty array.
		var directions = new System.Collections.Generic.List<Point>();
		if( IsTraversable( position.x - 1, position.y ) ) {
			directions.Add( new Point( -1, 0 ) );
		}
		if( IsTraversable( position.x + 1, position.y ) ) {
			directions.Add( new Point( 1, 0 ) );
		}
		if( IsTraversable( position.x, position.y - 1 ) ) {
			directions.Add( new Point( 0, -1 ) );
		}
		if( IsTraversable( position.x, position.y + 1 ) ) {
			directions.Add( new Point( 0, 1 ) );
		}
		return directions.ToArray();
	}

	public void SetTileType( int x, int y, TileType type ) {
		Room.SetTileType( x, y, type );
	}

	public void SetTileType( Vector3 position, TileType type ) {
		// World x maps to grid x and world z maps to grid y, each rounded to the nearest tile.
		SetTileType( Mathf.RoundToInt( position.x ), Mathf.RoundToInt( position.z ), type );
	}

	/// <summary>
	/// Sets a rect of tiles to a specific type.
	/// Use the end coordinates as the inclusive ones.
	/// </summary>
	public void SetTileType( TileType tile_type, int start_x, int start_y, int end_x, int end_y ) {
		switch( tile_type ) {
			case TileType.WALL:
				// This applies only when both spans exceed 1. It draws a hollow rectangle over
				// columns start_x..end_x-1 and rows start_y..end_y-1. With (2,2)-(6,5), border
				// tiles at x = 2 or 5, or y = 2 or 4, become WALL unless they were NONE. Tiles
				// (3,3) and (4,3) inside, and any NONE tile, become NONE.
				if( Mathf.Abs( end_x - start_x ) > 1 && Mathf.Abs( end_y - start_y ) > 1 ) {
					int width = end_x - 1;
					int height = end_y - 1;
					for( int i = start_y; i < end_y; i++ ) {
						int grid_index = i * Room.Width;
						for( int j = start_x; j < end_x; j++ ) {
							int table_index = grid_index + j;
							TileType old_type = Room.TileTable[ table_index ];
							if( old_type != TileType.NONE && (
								j == start_x || i == start_y || j == width || i == height )
								) {
								Room.TileTable[ table_index ] = tile_type;
							}
							else {
								Room.TileTable[ table_index ] = TileType.NONE;
							}
						}
					}
					// The room is regenerated once after the table is edited directly, instead of
					// per tile.
					Room.Generate();
				}
				break;
			case TileType.PLAYER_SPAWN:
				// This applies only to a 1x1 rect. The rect widens to the surrounding 3x3 block,
				// for example (4,4)-(5,5) becomes x and y 3..5, and any DESTRUCTIBLE tile there
				// becomes FLOOR. The spawn tile's own type is not set here.
				if( end_x - start_x == 1 && end_y - start_y == 1 ) {
					start_x--;
					end_x++;
					start_y--;
					end_y++;
					for( int i = start_y; i < end_y; i++ ) {
						int grid_index = i * Room.Width;
						for( int j = start_x; j < end_x; j++ ) {
							if( Room.TileTable[ grid_index + j ] == TileType.DESTRUCTIBLE ) {
								SetTileType( j, i, TileType.FLOOR );
							}
						}
					}
				}
				break;
			case TileType.DESTRUCTIBLE:
				// The end bounds are exclusive; each tile goes through the single-tile
				// SetTileType.
				for( int i = start_y; i < end_y; i++ ) {
					for( int j = start_x; j < end_x; j++ ) {
						SetTileType( j, i, tile_type );
					}
				}
				break;
			default:
				for( int i = start_y; i < end_y; i++ ) {
					for( int j = start_x; j < end_x; j++ ) {
						SetTileType( j, i, tile_type );
					}
				}
				break;
		}
	}

	#endregion

	#endregion
}
