/// <summary>
/// Five fuse kinds, with DEFAULT at 0 as the value of an unset field.
/// </summary>
public enum FuseType
{
    DEFAULT,
    SHORT,
    LONG,
    TIMER,
    DETONATOR
}
