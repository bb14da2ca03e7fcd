using UnityEngine;

/// <summary>
/// Settings shared by every player, loaded once from Resources "PlayerDataAsset". Colours are
/// listed in id order, P1 first.
/// </summary>
public class PlayerDataAsset : ScriptableObject
{
	private static PlayerDataAsset instance;

	public Color[] playerColorTable;

	public static PlayerDataAsset Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load<PlayerDataAsset>("PlayerDataAsset");
			}

			return instance;
		}
	}

	public Color GetPlayerColor(Player.ID player_id)
	{
		// Ids start at 1 and rows at 0.
		return this.playerColorTable[(int)player_id - 1];
	}
}
