using UnityEngine;

/// <summary>
/// Level tables set in the Inspector. This class itself does not read loadFromResources.
/// </summary>
public class LevelInformation : MonoBehaviour {
    public bool loadFromResources;
    public LevelInfo[] adventureLevelTable;
    public LevelInfo[] battleLevelTable;
}
