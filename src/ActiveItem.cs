/// <summary>
/// Equipable item whose subclasses implement Use, acting on a given player.
/// </summary>
public abstract class ActiveItem : EquipableItem
{
	public abstract bool Use(Player player);
}
