// Stand-in only (no engine counterpart): the entry through which the host and the tests play the
// engine's part — run a frame, reset everything, point Resources at its folder, build each loaded
// scene, see the log and whether the game asked to quit.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class StandIn
	{
		private static string resourcesRoot;

		/// <summary>Raised by Reset after the engine's own state is cleared; each part clears its statics here.</summary>
		public static event Action OnReset;

		/// <summary>Raised each frame after time, input and any scene load, before Start/Update.</summary>
		public static event Action EarlyUpdate;

		/// <summary>Engine-internal: right after the time advance (input edge bookkeeping).</summary>
		internal static event Action FrameStart;

		/// <summary>Engine-internal: after the WaitForEndOfFrame coroutines, before pending Destroys (animator advance).</summary>
		internal static event Action FrameEnd;

		/// <summary>Called with the scene name after a load destroyed the old scene: create the scene's root objects here.
		/// Their Awake/OnEnable run when it returns (fields set in it are seen by Awake), then sceneLoaded is raised.</summary>
		public static Action<string> SceneBuilder;

		/// <summary>Where Debug.Log* goes; writes to the console by default.</summary>
		public static Action<LogType, string> LogHandler = (type, message) => Console.WriteLine(type == LogType.Log ? message : type + ": " + message);

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; set; }

		public static string DataPath { get { return Application.dataPath; } set { Application.dataPath = value; } }

		public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.persistentDataPath = value; } }

		/// <summary>The src/Resources folder: by default the first one found walking up from the program's folder, then from the current directory.</summary>
		public static string ResourcesRoot
		{
			get { return resourcesRoot ?? (resourcesRoot = FindResources(AppContext.BaseDirectory) ?? FindResources(Directory.GetCurrentDirectory())); }
			set
			{
				resourcesRoot = value;
				Assets.cache.Clear();
			}
		}

		private static string FindResources(string directory)
		{
			for (DirectoryInfo folder = new DirectoryInfo(directory); folder != null; folder = folder.Parent)
			{
				string candidate = Path.Combine(folder.FullName, "src", "Resources");
				if (Directory.Exists(candidate))
				{
					return candidate;
				}
			}
			return null;
		}

		/// <summary>Runs one frame of deltaTime seconds (scaled by Time.timeScale for game time).</summary>
		public static void Step(float deltaTime = 1f / 60f)
		{
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Time.frameCount++;
			FrameStart?.Invoke();
			SceneManager.ProcessLoads();
			EarlyUpdate?.Invoke();
			EngineCore.StartPending();
			Physics.RunTriggers();
			EngineCore.Update(messages => messages.Update);
			EngineCore.RunCoroutines(false);
			EngineCore.Update(messages => messages.LateUpdate);
			EngineCore.RunCoroutines(true);
			FrameEnd?.Invoke();
			EngineCore.ProcessDestroys();
		}

		/// <summary>Destroys every object (DontDestroyOnLoad ones too) and clears the stand-in's statics; the settings above stay.</summary>
		public static void Reset()
		{
			EngineCore.Reset();
			Time.deltaTime = Time.unscaledDeltaTime = Time.time = Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			SceneManager.Reset();
			Physics.Reset();
			Assets.cache.Clear();
			QuitRequested = false;
			OnReset?.Invoke();
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }

		public static float unscaledDeltaTime { get; internal set; }

		public static float time { get; internal set; }

		public static float timeScale { get; set; } = 1f;

		/// <summary>Runs on with unscaled time, also while timeScale is zero.</summary>
		public static float realtimeSinceStartup { get; internal set; }

		public static int frameCount { get; internal set; }
	}
}
