/// <summary>
/// Integer property store keyed by PropertyType; its mutators return bool, and GetValue reports its
/// result through an out parameter.
/// </summary>
public interface IProperty
{
    void Reset();

    bool SetValue(PropertyType property_type, int value);

    bool IncreaseValue(PropertyType property_type, int amount);

    bool DecreaseValue(PropertyType property_type, int amount);

    bool GetValue(PropertyType property_type, out int value);
}
