using UnityEngine;

/// <summary>
/// A room tile of TestProceduralLevelGenerator: its map position, its room type ("start", "boss",
/// "item"...) and which of its four connectors (top, right, down, left) are still free.
/// </summary>
public class GeneratedLevelElement : MonoBehaviour
{
	public Vector2 position;
	public string type;
	public bool[] connectors = { true, true, true, true };
}
