/// <summary>
/// Byte item categories; only the equipable group 64–68 has bit 64 set, so value &amp; 64 tells it
/// apart.
/// </summary>
public enum ItemCategory : byte
{
    None = 0,
    Bronze = 1,
    Silver = 2,
    Gold = 3,
    Spell = 4,
    Potion = 5,
    Upgrade = 8,
    CrateDrop = 9,

    Equipable = 64,
    EquipableBomb = 65,
    EquipableSpecial = 66,
    EquipableAbility = 67,
    EquipableArmor = 68
}
