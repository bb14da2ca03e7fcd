/// <summary>
/// Exposes property and item change events and the methods that raise them with old and new values
/// or item amounts.
/// </summary>
public interface IPropertyEventDispatcher
{
    PropertyChangedEvent PropertyChanged { get; }

    ItemChangedEvent ItemChanged { get; }

    void OnPropertyChanged(PropertyType property_type, int original_value, int current_value);

    void OnItemChanged(Item item, int amount);

    void OnItemChanged(ItemClass item_class, Item item, int amount);
}
