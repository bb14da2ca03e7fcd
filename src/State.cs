/// <summary>
/// Base for a state run by a context: Enter, Update and Exit hooks, and ChangeState, which only
/// raises OnChangeState for the owning context to act on.
/// </summary>
public abstract class State<T>
{
	public delegate void OnChangeStateHandler(State<T> sender, State<T> next_state);
	public event OnChangeStateHandler OnChangeState;

	public abstract void Enter();
	public abstract void Update();
	public abstract void Exit();

	public T Context { get; set; }

	protected void ChangeState(State<T> next_state)
	{
		if (this.OnChangeState != null)
		{
			this.OnChangeState(this, next_state);
		}
	}
}
