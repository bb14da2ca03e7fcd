/// <summary>
/// Two area kinds: Default is 0, the value of an unset field, and Shop is 1.
/// </summary>
public enum AreaType
{
    Default,
    Shop
}
