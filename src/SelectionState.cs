/// <summary>
/// Public copy of the states of uGUI's protected Selectable.SelectionState, so widgets can pass a
/// state to each other.
/// </summary>
public enum SelectionState
{
	Normal,
	Highlighted,
	Pressed,
	Disabled
}
