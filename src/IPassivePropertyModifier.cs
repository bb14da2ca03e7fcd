/// <summary>
/// Passive modifiers that take part in property increase, decrease and set; each takes amount by
/// ref, so it can change the value applied.
/// </summary>
public interface IPassivePropertyModifier
{
    bool IncreaseValue(PlayerData player_data, PropertyType property_type, ref int amount);

    bool DecreaseValue(PlayerData player_data, PropertyType property_type, ref int amount);

    bool SetValue(PlayerData player_data, PropertyType property_type, ref int amount);
}
