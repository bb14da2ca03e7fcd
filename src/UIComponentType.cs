/// <summary>
/// UI component kinds; the five Builtin entries come first, taking values 0 to 4.
/// </summary>
public enum UIComponentType
{
    BuiltinPanel,
    BuiltinButton,
    BuiltinText,
    BuiltinToggle,
    BuiltinInputField,
    Window,
    ComboBox,
    MenuBar,
    Item,
    Toggle,
    Range
}
