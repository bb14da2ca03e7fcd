/// <summary>
/// Byte-backed border kinds: None 0, sides Top to Left 1–4, inner corners 5–8, outer corners 9–12,
/// Full 13.
/// </summary>
public enum BorderType : byte
{
    None,
    Top,
    Right,
    Bottom,
    Left,
    InnerTopLeft,
    InnerTopRight,
    InnerBottomRight,
    InnerBottomLeft,
    OuterTopLeft,
    OuterTopRight,
    OuterBottomRight,
    OuterBottomLeft,
    Full
}
