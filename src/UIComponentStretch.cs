/// <summary>
/// Stretch directions for UI components, with Horizontal at 0 as the default.
/// </summary>
public enum UIComponentStretch
{
    Horizontal,
    Vertical,
    HorizontalAndVertical
}
