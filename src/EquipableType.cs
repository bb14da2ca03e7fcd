/// <summary>
/// Equipable kinds, with None at 0 as the value of an unset field.
/// </summary>
public enum EquipableType
{
    None,
    ActiveBomb,
    ActiveWeapon,
    ActiveAbility,
    PassiveItem
}
