/// <summary>
/// Storey kinds, Default and Shop, and StoreyPartType naming a storey's TOP and BOTTOM parts.
/// </summary>
public enum StoreyType
{
    Default,
    Shop
}

public enum StoreyPartType
{
    TOP,
    BOTTOM
}
