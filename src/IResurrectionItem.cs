/// <summary>
/// Items that resurrect a player by acting on that player's PlayerData.
/// </summary>
public interface IResurrectionItem
{
    void ResurrectPlayer(PlayerData player_data);
}
