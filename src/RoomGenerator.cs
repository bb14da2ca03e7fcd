/*
 * Builds one room from a sequence of area generators. Each generated area is connected and checked
 * against the current westmost, northmost, eastmost and southmost areas. The tile table is sized
 * from those four areas plus padding on every side, and every area is shifted and stamped into it.
 * One connector point is then placed at the midpoint of the outer edge of each extreme area. The
 * Room is created from these, filled with an optional grid and per-room copies of the enemy
 * spawners, and given the Path.
 */
using UnityEngine;

[System.Serializable]
public class RoomGenerator : RoomTechnique {
	[SerializeField]
	private AreaGenerator[] areaGenerator;

    [SerializeField]
    private AreaConnector areaConnector;

	[SerializeField]
    private GridGenerator gridGenerator;

    [SerializeField]
    private SpawnRandom[] enemySpawnerTable;

	[SerializeField]
	private int roomPadding = 5;

    private Area[] areaTable;

    public Area[] AreaTable {
        get {
            return areaTable;
        }
    }

    public int RoomPadding {
        get { return roomPadding; }
        // Values below 1 become 1; the serialized field itself is not clamped.
        set { roomPadding = Mathf.Max(value, 1); }
    }


    public void InitializeDefault() {
        areaGenerator = new AreaGenerator[3] {
            new AreaGenerator(5, 1, 1, 10, 10),
            new AreaGenerator(1, 10, 10, 10, 10),
            new AreaGenerator(5, 1, 1, 10, 10)
        };

        areaGenerator[1].ContainsShop = true;

        areaConnector = new AreaConnector(2, 6);

        gridGenerator = new GridGenerator();
    }

    /// <summary>
    /// Sets only the generators and the connector; gridGenerator keeps whatever value it already
    /// has.
    /// </summary>
    public void Initialize(params AreaGenerator[] area_generator_table) {
        areaGenerator = area_generator_table;

        areaConnector = new AreaConnector(2, 6);
    }

    protected override Room InternalInstantiateRoom ()
	{
		int area_index = 0;
		int total_amount_to_generate = 0;

		// The sum of AmountToGenerate fixes the size of areaTable.
		for (int i = 0, n = areaGenerator.Length; i < n; i++)
			total_amount_to_generate += areaGenerator [i].AmountToGenerate;

		areaTable = new Area[total_amount_to_generate];

		Area west_area		= null;
		Area north_area		= null;
		Area east_area		= null;
		Area south_area		= null;

		for (int i = 0, n = areaGenerator.Length; i < n; i++)
		{
			AreaGenerator area_generator = areaGenerator [i];

			area_generator.Initialize ();

			while (area_generator.HasNext ())
			{
				Area area = area_generator.GenerateArea ();

				areaConnector.Connect (ref area);

				// south_area is still null only for the first area, which then seeds all four
				// extremes. This needs at least one area, because the size calculation reads these
				// fields.
				if (south_area == null)
				{
					west_area 		= area;
					north_area 		= area;
					east_area 		= area;
					south_area 		= area;
				}
				else
				{
					// The comparisons are strict, so on a tie the area generated earlier stays the
					// extreme.
					if (area.Min.x < west_area.Min.x)
						west_area 	= area;

					if (area.Min.y < north_area.Min.y)
						north_area 	= area;

					if (area.Max.x > east_area.Max.x)
						east_area 	= area;

					if (area.Max.y > south_area.Max.y)
						south_area 	= area;
				}

				areaTable [area_index++] = area;
			}
		}

		// Example: west Min.x 0, east Min.x 20 with Width 10 and padding 5 gives width 20+10-0+10
		// = 40. The padding offset x is 0+5, so the west edge moves to column 5.
		int width           = (east_area.Min.x + east_area.Width) - west_area.Min.x + roomPadding * 2;
		int height          = (south_area.Min.y + south_area.Height) - north_area.Min.y + roomPadding * 2;
		Point padding       = new Point (-west_area.Min.x + roomPadding, -north_area.Min.y + roomPadding);

		TileType[] tile_table = new TileType[width * height];

		foreach (Area area in areaTable)
		{
			// Each area is shifted before it is written, so it lands in padded coordinates within
			// the row width.
			area.ApplyOffset (padding);
			area.PopulateRoom (tile_table, width);
		}

		System.Collections.Generic.Dictionary<Location, Point> connector_table = new System.Collections.Generic.Dictionary<Location, Point> ();
		// Midpoints use integer division; for example Min.x 5 and Max.x 14 give x 9.
		connector_table.Add (Location.TOP,   new Point ((north_area.Min.x + north_area.Max.x) / 2, north_area.Min.y));
		connector_table.Add (Location.RIGHT, new Point (east_area.Max.x, (east_area.Min.y + east_area.Max.y) / 2));
		connector_table.Add (Location.BOTTOM,new Point ((south_area.Min.x + south_area.Max.x) / 2, south_area.Max.y));
		connector_table.Add (Location.LEFT,  new Point (west_area.Min.x, (west_area.Min.y + west_area.Max.y) / 2));

		var new_room = new Room (tile_table, width, height, roomPadding, connector_table);

        if (gridGenerator != null)
        {
            gridGenerator.GenerateGrid(new_room.MainGrid, new_room.Padding);
        }

        if (enemySpawnerTable != null)
        {
            foreach (var spawn in enemySpawnerTable)
            {
                // Each room gets its own deep clone of every spawner, so rooms never share spawner
                // state.
                new_room.AddSpawner (spawn.DeepClone<SpawnRandom>());
            }
        }

        new_room.Path   = Path;

		return new_room;
	}
}
