/// <summary>
/// Five building kinds counted from 0, so Shop is the default value.
/// </summary>
public enum BuildingType
{
    Shop,
    Bank,
    Shack,
    Shaman,
    Storeyed
}
