/// <summary>
/// Nine item classes numbered from Bomb at 0 to Mana at 8.
/// </summary>
public enum ItemClass
{
    Bomb,
    Special,
    Ability,
    Consumable,
    Passive,
    Powerup,
    Currency,
    Health,
    Mana
}
