/// <summary>
/// Closes the generic StateContext over TurretBoss, giving the boss's state machine a concrete
/// type.
/// </summary>
public class TurretBossStateContext : StateContext<TurretBoss> {}
