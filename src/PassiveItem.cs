/// <summary>
/// Passive item with no behaviour of its own: it only fills a passive slot, for the code that asks
/// whether the player holds it.
/// </summary>
public class PassiveItem : EquipableItem
{
}
