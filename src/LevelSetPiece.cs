/*
 * Stores the preset ranges, flags and level name for a procedurally generated level. When a level
 * is instantiated, it hands them along with the seed to ProceduralLevelGenerator.
 */
using UnityEngine;

[System.Serializable]
public class LevelSetPiece : LevelTechnique {
	
	[SerializeField]
	public Point totalRange;
	[SerializeField]
	public Point itemRange;
	[SerializeField]
	public Point buildingRange;
	[SerializeField]
	public Point pathRange;
	[SerializeField]
	public Point crateRange;
	[SerializeField]
	public Point silverChestRange;
	[SerializeField]
	public bool firstLevel;
	[SerializeField]
	public string level;
	[SerializeField]
	public float connectionChance;

	public LevelSetPiece() { }
	public LevelSetPiece(Point total, Point item, Point building, Point path, Point crate, Point silver_chest, bool first, string level, float connection_chance) {
		totalRange = total;
		itemRange = item;
		buildingRange = building;
		pathRange = path;
		crateRange = crate;
		silverChestRange = silver_chest;
		firstLevel = first;
		this.level = level;
		connectionChance = connection_chance;
	}

	protected override Level InternalInstantiateLevel(int seed) {
		// Argument order differs from this class's constructor: the generator takes
		// connectionChance before firstLevel.
		ProceduralLevelGenerator generator = new ProceduralLevelGenerator(level, totalRange, itemRange, buildingRange, pathRange, crateRange, silverChestRange, connectionChance, firstLevel, seed);
		Level l = generator.generateLevel();
		// The generator's own Seed is logged, and the Seed property of the returned Level is not
		// set here.
		Debug.LogWarning("seed : " + generator.Seed);
		return l;
	}
}
