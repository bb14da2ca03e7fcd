/*
 * Lays out a test map of colored square meshes. A start tile is placed at the origin, and a first
 * pass must spawn at least one neighbour from it. Later passes then grow from the newest tiles
 * until the configured room counts run out, and Space regenerates once the layout is finished.
 * Each tile holds four connector flags (0 top, 1 right, 2 down, 3 left), which are cleared when a
 * side is used or its neighbour spot is taken. generationGrid holds every tile, newTilePool holds
 * the tiles from the latest pass and connectorPool holds the connector meshes; all three are
 * destroyed on restart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestProceduralLevelGenerator : MonoBehaviour
{
	/// <summary>
	/// Size of each tile mesh; neighbouring tiles are placed 0.75 of it apart.
	/// </summary>
	float elementSize = 1;
	bool generationComplete;

	/// <summary>
	/// Running index that AddToGrid uses to prefix tile names.
	/// </summary>
	private int elementName;
	/// <summary>
	/// Fetched from this GameObject in Start; it builds every tile and connector mesh.
	/// </summary>
	private MeshGenerator meshGenerator;

	public float generationTimeStep;

	public int standardRooms;
	public int itemRooms;

	public int buildingRooms;

	public int bossRooms;
	public int secretRooms;

	/// <summary>
	/// Working copies of the inspector counts. They drop as rooms spawn and are refilled by
	/// ResetRoomCounters.
	/// </summary>
	int standard_rooms;
	int item_rooms;

	int building_rooms;
	int boss_rooms;
	int secret_rooms;

	/// <summary>
	/// Sum of the working counts; generation passes continue while it is above 0.
	/// </summary>
	int total_rooms;

	public Color startRoomColor;
	public Color standardRoomColor;
	public Color itemRoomColor;
	public Color buildingRoomColor;
	public Color bossRoomColor;
	public Color secretRoomColor;

	/// <summary>
	/// Percent chances are compared with &lt;= against Random.Range(0, 100), an integer from 0 to
	/// 99, so a chance of 50 passes on 51 of 100 rolls. This first set is used around the start
	/// tile.
	/// </summary>
	[Header("First room")]
	[Range(0, 100)] public float pass1ChanceStandard;
	[Range(0, 100)]public float pass1ChanceItem;
	[Range(0, 100)] public float pass1ChanceBuilding;

	/// <summary>
	/// Chances for every later pass; boss and secret rooms use only these.
	/// </summary>
	[Range(0, 100)]
	[Header("Normal Generation")]
	public float pass2ChanceStandard;
	[Range(0, 100)]
	public float pass2ChanceItem;
	[Range(0, 100)]
	public float pass2ChanceBuilding;
	[Range(0, 100)]
	public float pass2ChanceBoss;
	[Range(0, 100)]
	public float pass2ChanceSecret;

	[HideInInspector]
	public List<GameObject> generationGrid;
	List<GameObject> newTilePool;
	List<GameObject> connectorPool;

	static Dictionary<string, int> roomTable = new Dictionary<string, int>()
		{
			{ "standard", 1 },
			{ "item", 2 },
			{ "building", 3 },
			{ "boss", 4 },
			{ "secret", 5 }
		};

	static Dictionary<string, int> roomWeight = new Dictionary<string, int>()
		{
			{ "standard", 10 },
			{ "item", 3 },
			{ "building", 7 },
			{ "boss", 5 },
			{ "secret", 5 }
		};

	static Dictionary<string, int> adjacentRoomWeight = new Dictionary<string, int>()
		{
			{ "standard", 10 },
			{ "item", 0 },
			{ "building", 0 },
			{ "boss", 0 },
			{ "secret", 0 }
		};

	static Dictionary<string, int> roomWeightTable = new Dictionary<string, int>()
		{
			{ "standard", 10 },
			{ "item", 3 },
			{ "building", 7 },
			{ "boss", 5 },
			{ "secret", 5 }
		};

	void Start()
	{
		meshGenerator = GetComponent<MeshGenerator>();

		generationComplete = false;

		ResetRoomCounters();

		generationGrid = new List<GameObject>();
		newTilePool = new List<GameObject>();
		connectorPool = new List<GameObject>();

		// The start tile goes into the grid but never into newTilePool, so later passes grow only
		// from spawned tiles.
		GameObject startElement = GenerateTileElement( new Vector2(0, 0), "start", startRoomColor);
		AddToGrid(startElement);
		
		GenerationStartPass(startElement);
	}

	private void ResetRoomCounters()
	{
		elementName = 0;

		standard_rooms = standardRooms;
		item_rooms = itemRooms;
		building_rooms = buildingRooms;
		boss_rooms = bossRooms;
		secret_rooms = secretRooms;
		// Example: 5 standard, 2 item, 2 building, 1 boss and 1 secret give 11 rooms to place
		// besides the start tile.
		total_rooms = standard_rooms + item_rooms + building_rooms + boss_rooms + secret_rooms;
	}

	private void AddToGrid(GameObject new_tile)
	{
		// Produces names such as "0 start" and "1 standard".
		new_tile.name = elementName.ToString() + " " + new_tile.GetComponent<GeneratedLevelElement>().type;
		generationGrid.Add(new_tile);
		elementName++;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			// Ignored while a generation is still running.
			if (generationComplete)
			{
				RestartGeneration();
			}
		}
	}

	private void CreateConnector(int connector_index, Vector2 new_position, string new_name, Color new_color)
	{
		GameObject connector = new GameObject();
		float node_length = 0.5f;


		// Offsets from the source tile's transform position, with node_length 0.5: top (+0.125,
		// +0.5), right (+0.5, +0.125), down (+0.125, −0.25), left (−0.25, +0.125). Any other index
		// keeps the position.
		switch (connector_index)
		{
			// top
			case 0:
				new_position.x += node_length / 4;
				new_position.y += node_length;
				break;
			// right
			case 1:
				new_position.x += node_length;
				new_position.y += node_length / 4;
				break;
			// down
			case 2:
				new_position.x += node_length / 4;
				new_position.y -= node_length / 2;
				break;
			// left
			case 3:
				new_position.x -= node_length / 2;
				new_position.y += node_length / 4;
				break;
		}
		connectorPool.Add(connector);

		meshGenerator.GenerateMesh(connector, new_position, 0.5f, new_color);
	}

	private void RestartGeneration()
	{
		generationComplete = false;
		ResetRoomCounters();

		// Destroy is deferred to the end of the frame, but the lists are cleared at once, so the
		// new generation starts from empty pools.
		FlushList(generationGrid);
		FlushList(newTilePool);
		FlushList(connectorPool);

		GameObject startElement = GenerateTileElement(new Vector2(0, 0), "start", startRoomColor);
		AddToGrid(startElement);

		GenerationStartPass(startElement);
	}

	private int GetCurrentRoomTypeCount(string room_type)
	{
		switch (room_type)
		{
			case "standard":
				return standard_rooms;
			case "item":
				return item_rooms;
			case "building":
				return building_rooms;
			case "boss":
				return boss_rooms;
			case "secret":
				return secret_rooms;
			default:
				// Unknown room types count as standard.
				return standard_rooms;
		}
	}

	private Color GetNewTileColor(string room_type)
	{
		switch (room_type)
		{
			case "standard":
				return standardRoomColor;
			case "item":
				return itemRoomColor;
			case "building":
				return buildingRoomColor;
			case "boss":
				return bossRoomColor;
			case "secret":
				return secretRoomColor;
			default:
				return standardRoomColor;
		}
	}

	private void GenerationStartPass(GameObject current_tile)
	{
		// Repeats rounds over the four sides and the first three room types, using pass-1 chances,
		// until at least one neighbour spawns. Boss and secret rooms are not tried here.
		while (newTilePool.Count < 1)
		{
			for (int i = 0; i < 4; i++)
			{
				GenerationLoop(i, current_tile, "standard");
				GenerationLoop(i, current_tile, "item");
				GenerationLoop(i, current_tile, "building");
			}
		}

		StartCoroutine(GenerationPass());
	}

	private IEnumerator GenerationPass()
	{
		// All the work runs before the single yield at the end, so the whole layout is built
		// within the StartCoroutine call.
		while (total_rooms > 0)
		{
			// Create copy of new tiles, so we can add here
			List<GameObject> oldTilePool = new List<GameObject>(newTilePool);

			// Clear the new tile spawn locations
			newTilePool.Clear();

			// if no new tile was added, pick new random new tiles from generationGrid and see if one of them has a connector available.
			// if they do, add a new tile to the newTilePool.
			while (newTilePool.Count == 0)
			{
				// Check for new tile rooms with connectors
				for (int i = 0; i < oldTilePool.Count; i++)
				{
					GameObject base_tile = oldTilePool[i];
					GeneratedLevelElement tile_properties = base_tile.GetComponent<GeneratedLevelElement>();

					// A boss tile, or a tile with no open side, is swapped for a random grid tile
					// other than start and boss. base_tile still refers to the original tile, and
					// the connector state and positions below are read from it.
					if (tile_properties.type == "boss" || AreAllConnectorsUsed(base_tile))
					{
						oldTilePool[i] = PickRandomNewTile(base_tile);
					}

					// Every side is tried for all five types in this order, so earlier types get
					// first claim on each free spot.
					for (int connector_index = 0; connector_index < 4; connector_index++)
					{
						GenerationLoop(oldTilePool[i], i, connector_index, base_tile, "standard");
						GenerationLoop(oldTilePool[i], i, connector_index, base_tile, "item");
						GenerationLoop(oldTilePool[i], i, connector_index, base_tile, "building");
						GenerationLoop(oldTilePool[i], i, connector_index, base_tile, "boss");
						GenerationLoop(oldTilePool[i], i, connector_index, base_tile, "secret");
					}
				}
			}
		}

		generationComplete = true;

		CheckForAnyOverlappingTiles();


		yield return 0;
	}

	private void GenerationLoop(int connector_index, GameObject current_tile, string room_type)
	{
		GeneratedLevelElement tile_properties = current_tile.GetComponent<GeneratedLevelElement>();
		// Whether the side is open is read from current_tile; the side is closed only when a tile
		// spawns.
		if (tile_properties.connectors[connector_index])
		{
			if (GetCurrentRoomTypeCount(room_type) > 0)
			{
				if (Random.Range(0, 100) <= GetNewTileSpawnChance(true, room_type))
				{
					DecreaseRoomCount(room_type);

					Vector2 new_tile_position = tile_properties.position + GetNextTilePosition(connector_index);

					// Closes the used side. The new tile's facing side is closed too: spawning
					// through right (1) closes left (3) on the new tile.
					tile_properties.connectors[connector_index] = false;

					GameObject newTile = GenerateTileElement(new_tile_position, room_type, GetNewTileColor(room_type));

					// Applying GetOppositeConnector twice gives back connector_index, so the
					// connector mesh sits on the side of current_tile that was used.
					CreateConnector(GetOppositeConnector((GetOppositeConnector(connector_index))), (Vector2)current_tile.transform.position, "connector", Color.magenta);

					newTile.GetComponent<GeneratedLevelElement>().connectors[GetOppositeConnector(connector_index)] = false;

					AddToGrid(newTile);

					newTilePool.Add(newTile);
				}
			}
		}
	}

	private void GenerationLoop(GameObject tile,int pool_index,int new_connector_index, GameObject current_tile, string room_type)
	{
		GeneratedLevelElement tile_properties = current_tile.GetComponent<GeneratedLevelElement>();
		if (tile_properties.connectors[new_connector_index])
		{
			// Example: from (0,0) through side 1, the candidate spot is (0.75,0).
			Vector2 new_tile_position = tile_properties.position + GetNextTilePosition(new_connector_index);

			if ( CheckIfPositionIsFree(tile, new_connector_index, new_tile_position) &&
					GetCurrentRoomTypeCount(room_type) > 0 && 
					total_rooms > 0)
			{
				if (Random.Range(0, 100) <= GetNewTileSpawnChance(false, room_type))
				{
					DecreaseRoomCount(room_type);

					GameObject newTile = GenerateTileElement(new_tile_position, room_type, GetNewTileColor(room_type));

					CreateConnector(GetOppositeConnector((GetOppositeConnector(new_connector_index))), (Vector2)current_tile.transform.position, "connector", Color.white);

					newTile.GetComponent<GeneratedLevelElement>().connectors[GetOppositeConnector(new_connector_index)] = false;

					AddToGrid(newTile);

					newTilePool.Add(newTile);
				}
			}
		}
	}

	public GameObject PickRandomNewTile(GameObject old_tile)
	{
		GameObject new_tile = null;
		// Keeps drawing until the pick is not start, not boss and not old_tile, so the grid must
		// hold at least one such tile.
		while (new_tile == null)
		{
			new_tile = generationGrid[Random.Range(0, generationGrid.Count)];

			// get tile properties
			GeneratedLevelElement new_tile_properties = new_tile.GetComponent<GeneratedLevelElement>();

			if (new_tile_properties.type == "start" || new_tile_properties.type == "boss")
			{
				new_tile = null;
			}

			// Exclude this tile from being selected again
			if (new_tile == old_tile)
			{
				new_tile = null;
			}
		}
		return new_tile;
	}

	private float GetNewTileSpawnChance(bool start_tile, string room_type)
	{
		float newTileChance;

		// start_tile selects the pass-1 chances for standard, item and building. Boss and secret
		// always use pass 2, and unknown types fall back to standard.
		switch(room_type)
		{
			case "standard":
			default:
				 if(start_tile)
				{
					newTileChance = pass1ChanceStandard;
				}
				else
				{
					newTileChance = pass2ChanceStandard;
				}
				break;
			case "item":
				if (start_tile)
				{
					newTileChance = pass1ChanceItem;
				}
				else
				{
					newTileChance = pass2ChanceItem;
				}
				break;
			case "building":
				if (start_tile)
				{
					newTileChance = pass1ChanceBuilding;
				}
				else
				{
					newTileChance = pass2ChanceBuilding;
				}
				break;
			case "boss":
				newTileChance = pass2ChanceBoss;
				break;
			case "secret":
				newTileChance = pass2ChanceSecret;
				break;
		}

		return newTileChance;
	}

	public void FlushList(List<GameObject> list)
	{
		for (int i = 0; i < list.Count; i++)
			Destroy(list[i]);
		list.Clear();
	}

	public void DecreaseRoomCount(string room_type)
	{
		switch (room_type)
		{
			case "standard":
				standard_rooms--;
				break;
			case "item":
				item_rooms--;
				break;
			case "building":
				building_rooms--;
				break;
			case "boss":
				boss_rooms--;
				break;
			case "secret":
				secret_rooms--;
				break;
		}
		// total_rooms drops on every call, including for unknown types, which leave every per-type
		// count unchanged.
		total_rooms--;
	}

	private bool AreAllConnectorsUsed(GameObject tile)
	{
		// is true if connectors are all used. False if one connector is available
		for (int i = 0; i < 4; i++)
		{
			GeneratedLevelElement tile_properties = tile.GetComponent<GeneratedLevelElement>();
			if (tile_properties.connectors[i])
			{
				return false;
			}
		}
		return true;
	}

	private bool CheckIfPositionIsFree(GameObject base_tile, int connector_index,  Vector2 new_tile_position)
	{
		// Scans every placed tile in turn; positions are compared with Vector2 ==, which allows a
		// tiny tolerance.
		for (int i = 0; i < generationGrid.Count; i++)
		{
			GeneratedLevelElement tile_properties = generationGrid[i].GetComponent<GeneratedLevelElement>();

			if (new_tile_position == tile_properties.position)
			{
				// A taken spot closes that side on base_tile, so it is not tried again.
				base_tile.GetComponent<GeneratedLevelElement>().connectors[connector_index] = false;
				return false;
			}
		}
		return true;
	}

	private void CheckForAnyOverlappingTiles()
	{
		// Compares every pair once, so 4 tiles give 6 pairs, and logs each pair that shares a
		// position.
		for (int i = 0; i < generationGrid.Count - 1; i++)
		{
			for (int j = i + 1; j < generationGrid.Count; j++)
			{
				if (generationGrid[i].GetComponent<GeneratedLevelElement>().position == generationGrid[j].GetComponent<GeneratedLevelElement>().position)
				{
					Debug.Log("ERROR between tile " + generationGrid[i].name + " and tile " + generationGrid[j].name);
				}
			}
		}
	}

	private GameObject GenerateTileElement(Vector2 new_position, string new_name, Color new_color)
	{
		GameObject element = new GameObject();

		element.AddComponent<GeneratedLevelElement>();

		// Add new position to element
		element.GetComponent<GeneratedLevelElement>().position = new_position;
		element.GetComponent<GeneratedLevelElement>().type = new_name;

		// The mesh is built at the stored grid position with the full elementSize, while
		// connectors use 0.5.
		meshGenerator.GenerateMesh(element,element.GetComponent<GeneratedLevelElement>().position, elementSize, new_color);

		return element;
	}

	private Vector2 GetNextTilePosition(int connector_index)
	{
		Vector2 newPosition;
		// The step is 0.75 for elementSize 1. Indices outside 0–3 step up, like top.
		float newLength = elementSize * 0.75f;

		switch (connector_index)
		{
			// top
			case 0:
				newPosition = new Vector2(0, newLength);
				break;
			// right
			case 1:
				newPosition = new Vector2(newLength, 0);
				break;
			// down
			case 2:
				newPosition = new Vector2(0, -newLength);
				break;
			// left
			case 3:
				newPosition = new Vector2(-newLength, 0);
				break;
			default:
				newPosition = new Vector2(0, newLength);
				break;
		}
		return newPosition;
	}

	private int GetOppositeConnector(int connector_index)
	{
		int newConnectorIndex;
		// Pairs 0 with 2 and 1 with 3; any other index maps to 2.
		switch (connector_index)
		{
			case 0:
			default:
				newConnectorIndex = 2;
				break;
			case 1:
				newConnectorIndex = 3;
				break;
			case 2:
				newConnectorIndex = 0;
				break;
			case 3:
				newConnectorIndex = 1;
				break;
		}
		return newConnectorIndex;
	}
}
