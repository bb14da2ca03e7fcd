/*
 * Component that runs one State at a time for the component T on the same GameObject. It updates
 * the current state every frame; a switch, whether raised by the state's event or forced here,
 * unhooks and exits the old state, then hooks, binds the context to and enters the new one.
 */
using UnityEngine;

public class StateContext<T> : MonoBehaviour, IStateContext where T : MonoBehaviour
{
	public StateEnvironment environment;

	private State<T> state;

	protected T context;

	private void Awake()
	{
		this.context = this.GetComponent<T>();
	}

	private void Update()
	{
		if (this.state != null)
		{
			this.state.Update();
		}
	}

	public void SetInitialState(State<T> initial_state)
	{
		if (this.state == null)
		{
			this.SetNextState(initial_state);
		}
	}

	public void ForceState(State<T> next_state)
	{
		if (this.state != null)
		{
			this.OnChangeState(this.state, next_state);
		}
		else
		{
			this.SetNextState(next_state);
		}
	}

	private void OnChangeState(State<T> sender, State<T> next_state)
	{
		// Unhooking first means the exited state can no longer switch this context.
		sender.OnChangeState -= this.OnChangeState;
		sender.Exit();

		this.SetNextState(next_state);
	}

	private void SetNextState(State<T> next_state)
	{
		this.state = next_state;
		this.state.OnChangeState += this.OnChangeState;
		this.state.Context = this.context;
		this.state.Enter();
	}

	public void Dispose()
	{
		if (this.state != null)
		{
			this.state.Exit();
		}

		this.state = null;
		this.enabled = false;
	}
}
