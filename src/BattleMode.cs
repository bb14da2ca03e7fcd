/// <summary>
/// Four battle modes numbered 0 to 3 in declared order, with LastManStanding as 0.
/// </summary>
public enum BattleMode
{
    LastManStanding,
    MostWanted,
    GoldRush,
    DeathMatch
}
