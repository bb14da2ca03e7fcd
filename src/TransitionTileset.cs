/*
 * Chooses the floor prefab for a tile lying between two tile types, from and to, by reading its
 * 3x3 neighbourhood. Uniform surroundings give a centre tile, mixed ones an edge or corner
 * transition piece, and water and bridges get special handling. The overrides map explicit
 * transition and corner tile types straight to prefabs.
 */
using UnityEngine;

public class TransitionTileset : SubTileset
{
	public TileType from;
	public TileType to;

	// required
	public GameObject	centerTileFrom;
	public GameObject	centerTileTo;
	public GameObject	north;
	public GameObject	south;
	public GameObject	west;
	public GameObject	east;
	public GameObject	NE;
	public GameObject	NW;
	public GameObject	SE;
	public GameObject	SW;
	public GameObject	CNE;
	public GameObject	CNW;
	public GameObject	CSE;
	public GameObject	CSW;

	/// <summary>
	/// The neighbourhood is indexed [x,y] with the tile at [1,1]. True means a prefab was chosen,
	/// or that a centre case applied even if the prefab stays null.
	/// </summary>
	public bool GetTilePrefab(TileType tile_type, TileType[,] neighbourhood, out GameObject prefab)
	{
		prefab = null;

		// For water, bridges are rewritten as water in the caller's own array, so the checks below
		// see continuous water; the array stays changed after the call.
		if(tile_type == TileType.FLOOR_TILE_WATER)
		{
			for(int x = 0; x < neighbourhood.GetLength(0); ++x)
			{
				for(int y = 0; y < neighbourhood.GetLength(1); ++y)
				{
					if(neighbourhood[x,y] == TileType.BRIDGE)
					{
						neighbourhood[x,y] = TileType.FLOOR_TILE_WATER;
					}
				}
			}
		}

		// Tiles that are neither from nor to get no prefab and return false.
		if(tile_type == from || tile_type == to)
		{
			TileType cur = tile_type;
			TileType other = (cur == from ? to : from);
			int count_cur = 0;
			int count_other = 0;
			int count_water = 0;

			for(int x = 0; x < neighbourhood.GetLength(0); ++x)
			{
				for(int y = 0; y < neighbourhood.GetLength(1); ++y)
				{
					TileType t = neighbourhood[x,y];
					// NONE (empty) cells count as the current type, so empty cells around the tile do not
					// force a transition piece.
					if(t == cur || t == TileType.NONE)
						count_cur++;
					else
					if(t == other)
						count_other++;
					else
					if(t == TileType.FLOOR_TILE_WATER || t == TileType.BRIDGE)
						count_water++;
				}
			}

			// The centre tile is used when cur has the lower enum value of the pair, or when all
			// nine cells count as cur. Water then gets its centre prefab only on rolls 0–9 of 100,
			// and otherwise returns true with a null prefab.
			if(cur < other || count_cur == 9)
			{
				int randomChoice = Random.Range(0, 100);
				if(cur == from)
				{
					if(cur == TileType.FLOOR_TILE_WATER)
					{
						if(randomChoice < 10)
							prefab = centerTileFrom;
					}
					else
						prefab = centerTileFrom;
				}
				else
				{
					if(cur == TileType.FLOOR_TILE_WATER)
					{
						if(randomChoice < 10)
							prefab = centerTileTo;
					}
					else
						prefab = centerTileTo;
				}

				return true;
			}
			else
			if(count_cur+count_other == 9)
			{
				// Each flag compares the two opposite neighbours through the centre: horizontal,
				// vertical and both diagonals.
				bool diff_horizontal = neighbourhood[0,1] != neighbourhood[2,1];
				bool diff_vertical = neighbourhood[1,0] != neighbourhood[1,2];
				bool diff_diag_left = neighbourhood[0,2] != neighbourhood[2,0];
				bool diff_diag_right = neighbourhood[2,2] != neighbourhood[0,0];

				prefab = null;

				// When both axes differ, an empty vertical neighbour picks east or west and an
				// empty horizontal one picks north or south; otherwise the neighbours equal to
				// from choose NW, NE, SW or SE.
				if(diff_horizontal && diff_vertical)
				{
					if(neighbourhood[1,2] == TileType.NONE || neighbourhood[1,0] == TileType.NONE)
						prefab = (neighbourhood[0,1]==to) ? east : west;
					else
					if(neighbourhood[0,1] == TileType.NONE || neighbourhood[2,1] == TileType.NONE)
						prefab = (neighbourhood[1,0]==to) ? north : south;
					else
					if(neighbourhood[1,2] == from)		prefab = (neighbourhood[0,1]==from) ? NW : NE;
					else if(neighbourhood[1,0] == from)	prefab = (neighbourhood[0,1]==from) ? SW : SE;
				}
				else
				if(diff_horizontal)
					prefab = (neighbourhood[0,1] == from) ? west : east;
				else
				if(diff_vertical)
					prefab = (neighbourhood[1,0] == from) ? south : north;
				else
				if(diff_diag_left)
				{
					// Differences on a diagonal only give inner corner pieces for water; any other
					// type leaves the prefab null.
					switch(tile_type)
					{
					case TileType.FLOOR_TILE_WATER:	prefab = (neighbourhood[0,2] == from) ? CSE : CNW;	break;
					}
				}
				else
				if(diff_diag_right)
				{
					switch(tile_type)
					{
					case TileType.FLOOR_TILE_WATER:	prefab = (neighbourhood[2,2] == from) ? CSW : CNE;	break;
					}
				}
			}
			else
			if(cur == TileType.FLOOR_TILE_WATER && neighbourhood[0,1] == TileType.FLOOR_TILE_WATER && neighbourhood[2,1] == TileType.FLOOR_TILE_WATER && neighbourhood[1,1] != TileType.BRIDGE)
			{
				// Non-bridge water with water to its left and right takes south or north from
				// whichever vertical neighbour is the other type.
				if(neighbourhood[1,0] == other)
					prefab = south;
				else
				if(neighbourhood[1,2] == other)
					prefab = north;
			}
			else
			if(cur == TileType.FLOOR_TILE_WATER && neighbourhood[1,2] == TileType.FLOOR_TILE_WATER && neighbourhood[1,0] == TileType.FLOOR_TILE_WATER && neighbourhood[1,1] != TileType.BRIDGE)
			{
				// The same rule applies for water with water above and below, choosing west or
				// east.
				if(neighbourhood[0,1] == other)
					prefab = west;
				else
				if(neighbourhood[2,1] == other)
					prefab = east;
			}
			else
			if(count_water > 0)
			{
				// With water or a bridge nearby, water above or below plus a cur/other pair across
				// the horizontal axis picks east or west; for example, cur on the left and other
				// on the right gives east. Water to the left or right does the same for north or
				// south.
				if(neighbourhood[1,2] == TileType.FLOOR_TILE_WATER || neighbourhood[1,0] == TileType.FLOOR_TILE_WATER)
				{
					if(neighbourhood[0,1] == cur && neighbourhood[2,1] == other)
						prefab = east;
					else
					if(neighbourhood[2,1] == cur && neighbourhood[0,1] == other)
						prefab = west;
				}
				else
				if(neighbourhood[0,1] == TileType.FLOOR_TILE_WATER || neighbourhood[2,1] == TileType.FLOOR_TILE_WATER)
				{
					if(neighbourhood[1,2] == cur && neighbourhood[1,0] == other)
						prefab = south;
					else
					if(neighbourhood[1,0] == cur && neighbourhood[1,2] == other)
						prefab = north;
				}
			}
		}

		return prefab != null;
	}

	/// <summary>
	/// Instantiates the prefab chosen from the neighbourhood; if none is chosen, false is returned
	/// with a null instance.
	/// </summary>
	public bool GetTileInstance(TileType tile_type, TileType[,] neighbourhood, out GameObject instance)
	{
		GameObject prefab;

		if(GetTilePrefab(tile_type, neighbourhood, out prefab))
		{
			instance = Object.Instantiate(prefab) as GameObject;
			return true;
		}

		instance = null;
		return false;
	}

	public override bool GetTileInstance(TileType tile_type, out GameObject instance)
	{
		// Explicit transition and corner types map one-to-one to prefabs without reading
		// neighbours; any other type gives null and false.
		switch(tile_type)
		{
		//transitions
		case TileType.FLOOR_TRANSITION_NORTH:	instance = Object.Instantiate(north) as GameObject;	break;
		case TileType.FLOOR_TRANSITION_SOUTH:	instance = Object.Instantiate(south) as GameObject;	break;
		case TileType.FLOOR_TRANSITION_WEST:	instance = Object.Instantiate(west) as GameObject;	break;
		case TileType.FLOOR_TRANSITION_EAST:	instance = Object.Instantiate(east) as GameObject;	break;
		case TileType.FLOOR_TRANSITION_NE:		instance = Object.Instantiate(NE) as GameObject;	break;
		case TileType.FLOOR_TRANSITION_NW:		instance = Object.Instantiate(NW) as GameObject;	break;
		case TileType.FLOOR_TRANSITION_SE:		instance = Object.Instantiate(SE) as GameObject;	break;
		case TileType.FLOOR_TRANSITION_SW:		instance = Object.Instantiate(SW) as GameObject;	break;
		//corners
		case TileType.FLOOR_CORNER_NE:			instance = Object.Instantiate(CNE) as GameObject;	break;
		case TileType.FLOOR_CORNER_NW:			instance = Object.Instantiate(CNW) as GameObject;	break;
		case TileType.FLOOR_CORNER_SE:			instance = Object.Instantiate(CSE) as GameObject;	break;
		case TileType.FLOOR_CORNER_SW:			instance = Object.Instantiate(CSW) as GameObject;	break;
		//default
		default:
			instance = null;
			return false;
		}

		return true;
	}

	public override bool GetTileInstance(TileType tile_type, Location location, out GameObject instance)
	{
		Debug.Log("Passe par transition");
		// Delegates to the type-only overload, so the result depends on tile_type alone.
		return GetTileInstance(tile_type, out instance);
	}

	/// <summary>
	/// Without a neighbourhood no prefab is chosen, so this override returns false.
	/// </summary>
	public override bool GetTilePrefab(TileType tile_type, out GameObject prefab)
	{
		prefab = null;
		return false;
	}

	public override void Initialize()
	{

	}
}
