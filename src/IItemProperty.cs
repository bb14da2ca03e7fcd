/// <summary>
/// Item equip contract: Equip reports success and any displaced item; ItHoldsItem and Reset support
/// checks and clearing.
/// </summary>
public interface IItemProperty
{
    bool Equip(PlayerData player_data, EquipableItem item, int amount, out EquipableItem previously_equiped_item);

    bool ItHoldsItem(ItemType item_type);

    void Reset();
}
