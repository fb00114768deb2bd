// Stand-in for Unity's player loop (stub-only): frame loop, lifecycle calls by name, prefab scope, reset.
//
// How the player uses it:
// - Engine.Reset() between runs; SceneManager.RegisterScene(index, name, build) per build index;
//   SceneManager.LoadScene(0) queues the load, which happens at the start of the next Engine.RunFrame(dt).
// - Objects created while a scene builder runs belong to that scene; their Awake/OnEnable run once the whole
//   scene is built, Start before their first Update.
// - Prefabs: objects created inside Engine.BuildPrefab(() => { ... return go; }) belong to no scene
//   (scene.name == null) and get no lifecycle calls; Instantiate copies them into the active scene.
//   `new GameObject()` outside that scope goes to the scene being built, else to the active scene
//   (scene-less when no scene is loaded).
// - RunFrame order: Time advances, Input keys roll over, queued scene loads, Start, Update, coroutines,
//   animators, OnUpdate, LateUpdate, OnLateUpdate, then due Destroy calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public static event Action OnReset;
		public static event Action OnUpdate;
		public static event Action OnLateUpdate;
		public static bool QuitRequested;

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static int prefabDepth;

		// Builds objects that belong to no scene (prefab assets): they get no lifecycle calls.
		public static GameObject BuildPrefab(Func<GameObject> build)
		{
			prefabDepth++;
			try
			{
				return build();
			}
			finally
			{
				prefabDepth--;
			}
		}

		public static void Reset()
		{
			foreach (var go in gameObjects.ToArray())
				go.MarkDestroyed();
			foreach (var a in assets)
				a.destroyed = true;
			gameObjects.Clear();
			behaviours.Clear();
			assets.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			prefabDepth = 0;
			QuitRequested = false;
			Time.ResetState();
			Input.ResetState();
			Screen.ResetState();
			PlayerPrefs.ResetState();
			SceneManager.ResetState();
			Animator.active.Clear();
			OnReset?.Invoke();
		}

		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			SceneManager.ProcessPending();
			RunStarts();
			foreach (var b in behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled && IsLive(b.gameObject))
					Call(b, Lifecycle.Update);
			foreach (var c in coroutines.ToArray())
				c.Step();
			Animator.TickAll();
			OnUpdate?.Invoke();
			RunStarts();
			foreach (var b in behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled && IsLive(b.gameObject))
					Call(b, Lifecycle.LateUpdate);
			OnLateUpdate?.Invoke();
			var due = pendingDestroys.FindAll(p => p.Value <= Time.time);
			pendingDestroys.RemoveAll(p => p.Value <= Time.time);
			foreach (var p in due)
				Object.DestroyNow(p.Key);
		}

		internal static void SendApplicationQuit()
		{
			foreach (var b in behaviours.ToArray())
				if (b.awoken && IsLive(b.gameObject))
					Call(b, Lifecycle.OnApplicationQuit);
		}

		// The app goes to the background and comes back: OnApplicationPause for each active script, with true then
		// false; the scripts' handlers take no argument, so each is called twice.
		public static void SendApplicationPause()
		{
			for (int i = 0; i < 2; i++)
				foreach (var b in behaviours.ToArray())
					if (b.awoken && b.isActiveAndEnabled && IsLive(b.gameObject))
						Call(b, Lifecycle.OnApplicationPause);
		}

		static void RunStarts()
		{
			foreach (var b in behaviours.ToArray())
			{
				if (!b.started && b.awoken && b.isActiveAndEnabled && IsLive(b.gameObject))
				{
					b.started = true;
					var result = Call(b, Lifecycle.Start);
					if (result is IEnumerator routine)
						b.StartCoroutine(routine);
				}
			}
		}

		// Removes by reference: destroyed Objects compare equal to each other.
		internal static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0)
				list.RemoveAt(i);
		}

		// ---- lifecycle ----

		internal enum Lifecycle { Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationPause }

		static readonly Dictionary<Type, MethodInfo[]> methodCache = new Dictionary<Type, MethodInfo[]>();

		static MethodInfo[] MethodsOf(Type type)
		{
			if (methodCache.TryGetValue(type, out var found))
				return found;
			var names = Enum.GetNames(typeof(Lifecycle));
			var result = new MethodInfo[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == names[i] && m.GetParameters().Length == 0)
						{
							result[i] = m;
							break;
						}
					}
					if (result[i] != null)
						break;
				}
			}
			methodCache[type] = result;
			return result;
		}

		internal static object Call(MonoBehaviour b, Lifecycle which)
		{
			var m = MethodsOf(b.GetType())[(int)which];
			if (m == null)
				return null;
			try
			{
				return m.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// An object gets lifecycle calls when it belongs to a scene that is not being built.
		internal static bool IsLive(GameObject go)
		{
			if ((object)go == null || go.destroyed)
				return false;
			var s = go.SceneData;
			return s != null && !s.building;
		}

		// Awake then OnEnable for each behaviour of the active part of the hierarchy under go.
		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy || !IsLive(go))
				return;
			foreach (var c in go.components.ToArray())
			{
				if (c is MonoBehaviour b && !b.destroyed)
					Wake(b);
				if (!go.activeInHierarchy)
					return;
			}
			foreach (var child in go.transform.children.ToArray())
				Activate(child.gameObject);
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, Lifecycle.Awake);
			}
			if (b.enabledField && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.onEnableCalled = true;
				Call(b, Lifecycle.OnEnable);
			}
		}

		// OnDisable for each enabled behaviour of the hierarchy under go; their coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				if (c is MonoBehaviour b)
				{
					b.StopAllCoroutines();
					Disable(b);
				}
			}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
		}

		internal static void Disable(MonoBehaviour b)
		{
			if (b.onEnableCalled)
			{
				b.onEnableCalled = false;
				Call(b, Lifecycle.OnDisable);
			}
		}
	}
}
