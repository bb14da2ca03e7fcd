// Stand-in for UnityEngine.SceneManagement: scenes by name. A load destroys what is not kept with
// DontDestroyOnLoad, lets StandIn.SceneBuilder create the scene's objects and raises sceneLoaded.
// LoadScene takes effect at the start of the next frame; LoadSceneAsync reaches progress 0.9 a frame
// later and holds there until allowSceneActivation.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single
	}

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		private static Scene activeScene;
		private static string pendingScene;
		private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return activeScene;
		}

		public static void LoadScene(string sceneName)
		{
			pendingScene = sceneName;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation operation = new AsyncOperation { sceneName = sceneName };
			operations.Add(operation);
			return operation;
		}

		/// <summary>At the start of a frame.</summary>
		internal static void ProcessLoads()
		{
			if (pendingScene != null)
			{
				string scene_name = pendingScene;
				pendingScene = null;
				Load(scene_name);
			}
			foreach (AsyncOperation operation in operations.ToArray())
			{
				if (operation.progress < 0.9f)
				{
					operation.progress = 0.9f;
				}
				else if (operation.allowSceneActivation)
				{
					operations.Remove(operation);
					Load(operation.sceneName);
					operation.progress = 1f;
					operation.isDone = true;
				}
			}
		}

		private static void Load(string scene_name)
		{
			EngineCore.DestroyRoots(false);
			activeScene = new Scene { name = scene_name };
			int first = EngineCore.objects.Count;
			EngineCore.suspended++;
			try
			{
				StandIn.SceneBuilder?.Invoke(scene_name);
			}
			finally
			{
				EngineCore.suspended--;
			}
			for (int i = first; i < EngineCore.objects.Count; i++)
			{
				foreach (Component component in EngineCore.objects[i].components.ToArray())
				{
					if (component is MonoBehaviour behaviour)
					{
						EngineCore.UpdateState(behaviour);
					}
				}
			}
			if (sceneLoaded != null)
			{
				foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
				{
					try
					{
						handler(activeScene, LoadSceneMode.Single);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}

		internal static void Reset()
		{
			activeScene = default(Scene);
			pendingScene = null;
			operations.Clear();
			sceneLoaded = null;
		}
	}
}
