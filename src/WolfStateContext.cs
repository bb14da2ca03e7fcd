/// <summary>
/// Concrete StateContext for Wolf; Wolf requires it as a component and starts it in WolfIdle.
/// </summary>
public class WolfStateContext : StateContext<Wolf> {}
