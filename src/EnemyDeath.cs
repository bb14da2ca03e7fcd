/// <summary>
/// Death state: entering it calls Context.Die, and it does nothing afterwards.
/// </summary>
public class EnemyDeath<CONTEXT> : EnemyState<CONTEXT> where CONTEXT : Enemy
{
	public override void Enter ()
	{
		Context.Die();
	}

	public override void Update ()
	{

	}

	public override void Exit ()
	{

	}
}
