public interface IResurrectionItem
{
    /// <summary>
    /// RessurectPlayer is spelled this way in the contract; renaming it breaks every implementer.
    /// </summary>
    void RessurectPlayer(PlayerData player_data);
}
