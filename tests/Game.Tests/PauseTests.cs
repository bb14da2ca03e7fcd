/*
 * Counts OnPause and OnUnpause calls on two registered pausables while pause is toggled. It checks
 * a time scale of 0 when paused and 1 after, and that an extra Unpause adds no second call.
 */
using UnityEngine;
using Xunit;

// Pause rule the pause menu rests on: every registered pausable stops and restarts, time stops.
public class PauseTests
{
	private class Counter : IPausable
	{
		public int paused;
		public int unpaused;
		public void OnPause() { this.paused++; }
		public void OnUnpause() { this.unpaused++; }
	}

	[Fact]
	public void ToggleStopsEveryPausableAndASecondUnpauseIsHarmless()
	{
		StandIn.Reset();
		var a = new Counter();
		var b = new Counter();
		PauseManager.RegisterPausable(a);
		PauseManager.RegisterPausable(b);

		PauseManager.TogglePause();
		Assert.True(PauseManager.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1, a.paused);
		Assert.Equal(1, b.paused);

		PauseManager.TogglePause();
		PauseManager.Unpause();
		Assert.False(PauseManager.IsPaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, a.unpaused);
		Assert.Equal(1, b.unpaused);

		// Registration is held in PauseManager's static state, so the counters are removed before
		// the test ends.
		PauseManager.UnregisterPausable(a);
		PauseManager.UnregisterPausable(b);
	}
}
