// Stand-in for Unity's SceneManager and Scene (UnityEngine.SceneManagement): scenes built in code by the player.
// Stub-only: SceneManager.RegisterScene(buildIndex, name, build). LoadScene queues the load; it happens at the
// start of the next Engine.RunFrame (Unity loads on the next frame): a single load destroys every object not kept
// by DontDestroyOnLoad (OnDisable/OnDestroy, sceneUnloaded), builds the scene (objects made by `build` belong to
// it, no calls yet), makes it active (activeSceneChanged), then runs Awake/OnEnable on its active objects. An additive load keeps the active scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	internal sealed class SceneData
	{
		internal string name;
		internal int buildIndex;
		internal bool loaded, building;
	}

	public struct Scene
	{
		internal readonly SceneData data;

		internal Scene(SceneData data)
		{
			this.data = data;
		}

		public string name
		{
			get { return data?.name; }
		}

		public int buildIndex
		{
			get { return data == null ? -1 : data.buildIndex; }
		}

		public override bool Equals(object other)
		{
			return other is Scene s && s.data == data;
		}

		public override int GetHashCode()
		{
			return data == null ? 0 : data.GetHashCode();
		}
	}

	public static class SceneManager
	{
		static readonly Dictionary<int, KeyValuePair<string, Action>> registered = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly List<SceneData> loaded = new List<SceneData>();
		static readonly List<KeyValuePair<int, LoadSceneMode>> pending = new List<KeyValuePair<int, LoadSceneMode>>();
		static SceneData active, building;
		internal static SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };

		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		// The player's builder for a build index (replaces an earlier one); kept across Engine.Reset.
		public static void RegisterScene(int buildIndex, string name, Action build)
		{
			registered[buildIndex] = new KeyValuePair<string, Action>(name, build);
		}

		internal static SceneData SceneForNewObjects
		{
			get { return building ?? active; }
		}

		internal static void ResetState()
		{
			loaded.Clear();
			pending.Clear();
			active = building = null;
			DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			LoadScene(sceneBuildIndex, LoadSceneMode.Single);
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			if (!registered.ContainsKey(sceneBuildIndex))
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
				return;
			}
			pending.Add(new KeyValuePair<int, LoadSceneMode>(sceneBuildIndex, mode));
		}

		internal static void ProcessPending()
		{
			while (pending.Count > 0)
			{
				var p = pending[0];
				pending.RemoveAt(0);
				Load(p.Key, p.Value);
			}
		}

		static void Load(int index, LoadSceneMode mode)
		{
			var previous = active;
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in Engine.gameObjects.ToArray())
				{
					var s = go.sceneData;
					if ((object)go.transform.parent == null && s != null && s != DontDestroyScene)
						Object.DestroyNow(go);
				}
				foreach (var s in loaded.ToArray())
				{
					loaded.Remove(s);
					s.loaded = false;
					if (active == s)
						active = null;
					sceneUnloaded?.Invoke(new Scene(s));
				}
			}
			var entry = registered[index];
			var scene = new SceneData { name = entry.Key, buildIndex = index, building = true };
			var outer = building;
			building = scene;
			try
			{
				entry.Value();
			}
			finally
			{
				building = outer;
				scene.building = false;
			}
			scene.loaded = true;
			loaded.Add(scene);
			if (mode == LoadSceneMode.Single || active == null)
			{
				active = scene;
				activeSceneChanged?.Invoke(new Scene(previous), new Scene(scene));
			}
			foreach (var go in Engine.gameObjects.ToArray())
				if (go.sceneData == scene && (object)go.transform.parent == null)
					Engine.Activate(go);
		}

		public static Scene GetActiveScene()
		{
			return new Scene(active);
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (scene.data == null || !scene.data.loaded || scene.data == DontDestroyScene)
				return false;
			if (scene.data != active)
			{
				var previous = active;
				active = scene.data;
				activeSceneChanged?.Invoke(new Scene(previous), scene);
			}
			return true;
		}

		public static Scene GetSceneByBuildIndex(int buildIndex)
		{
			return new Scene(loaded.FirstOrDefault(s => s.buildIndex == buildIndex));
		}
	}
}
