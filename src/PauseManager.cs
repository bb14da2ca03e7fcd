using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pausing stops time (timeScale 0) and calls OnPause on every registered IPausable; Unpause
/// restores the earlier time scale and calls OnUnpause. A second Pause or Unpause does nothing.
/// </summary>
public static class PauseManager
{
	private static List<IPausable> pausableTable = new List<IPausable>();
	private static float pausedTimeScale = 1f;

	public static bool IsPaused { get; private set; }

	public static void RegisterPausable(IPausable pausable)
	{
		pausableTable.Add(pausable);
	}

	public static void UnregisterPausable(IPausable pausable)
	{
		pausableTable.Remove(pausable);
	}

	public static void TogglePause()
	{
		if (IsPaused)
		{
			Unpause();
		}
		else
		{
			Pause();
		}
	}

	public static void Pause()
	{
		if (IsPaused)
		{
			return;
		}
		IsPaused = true;
		pausedTimeScale = Time.timeScale;
		Time.timeScale = 0f;
		// A copy, so a pausable may register or unregister others while it is called.
		foreach (IPausable pausable in pausableTable.ToArray())
		{
			pausable.OnPause();
		}
	}

	public static void Unpause()
	{
		if (!IsPaused)
		{
			return;
		}
		IsPaused = false;
		Time.timeScale = pausedTimeScale;
		foreach (IPausable pausable in pausableTable.ToArray())
		{
			pausable.OnUnpause();
		}
	}
}
