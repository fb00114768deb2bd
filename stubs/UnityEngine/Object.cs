// Stand-in for Unity's Object (UnityEngine): null-or-destroyed equality, Destroy, Instantiate copies, finds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public string name
		{
			get { return this is Component c ? c.gameObject.objectName : objectName; }
			set
			{
				if (this is Component c)
					c.gameObject.objectName = value;
				else
					objectName = value;
			}
		}

		public override string ToString()
		{
			return (destroyed ? "null" : name) + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		// ---- destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			Engine.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (IsNull(obj))
				return;
			if (obj is GameObject go)
				DestroyGameObject(go);
			else if (obj is Transform t)
				DestroyGameObject(t.gameObject);
			else if (obj is Component c)
				c.gameObject.RemoveComponent(c);
			else
			{
				obj.destroyed = true;
				if (obj is ScriptableObject so)
					Engine.RemoveRef(Engine.assets, so);
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			var all = go.transform.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
			if (Engine.IsLive(go))
			{
				if (go.activeInHierarchy)
					Engine.Deactivate(go);
				foreach (var g in all)
					foreach (var c in g.components.ToArray())
						if (c is MonoBehaviour b && b.awoken)
							Engine.Call(b, Engine.Lifecycle.OnDestroy);
			}
			if (go.destroyed)
				return;
			var parent = go.transform.parent;
			if ((object)parent != null)
				Engine.RemoveRef(parent.children, go.transform);
			foreach (var g in all)
				g.MarkDestroyed();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (IsNull(go) || go.SceneData == null)
				return;
			// Unity only accepts a root GameObject, or a component on one, and just warns for any
			// other; this stub moves the target's whole root hierarchy instead.
			var root = go.transform.root.gameObject;
			root.sceneData = SceneManagement.SceneManager.DontDestroyScene;
		}

		// ---- instantiate ----

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, false, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, null, false, position, rotation);
		}

		static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if ((object)srcGo == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Serialization.CopyFields(original, copy, new Dictionary<Object, Object>(), false, 0);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject so)
					Engine.assets.Add(so);
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var root = Engine.BuildPrefab(() => CloneTree(srcGo, map));
			root.name = srcGo.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (!(pair.Key is GameObject))
					Serialization.CopyFields(pair.Key, pair.Value, map, Serialization.IsEngineType(pair.Key.GetType()), 0);
			foreach (var pair in map)
			{
				if (pair.Key is Behaviour b)
					((Behaviour)pair.Value).enabledField = b.enabledField;
				if (!(pair.Key is GameObject) && !Serialization.IsEngineType(pair.Key.GetType()))
					Serialization.InitFields(pair.Value, 0);
			}
			// Place the copy: into the parent's scene, else where a new GameObject would go.
			root.sceneData = GameObject.SceneForNew();
			if ((object)parent != null)
				root.transform.SetParentQuiet(parent, worldPositionStays);
			if (position.HasValue)
			{
				root.transform.position = position.Value;
				root.transform.rotation = rotation.Value;
			}
			Engine.Activate(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			dst.tag = src.tag;
			dst.activeSelfField = src.activeSelfField;
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (var c in src.components)
			{
				if (c is Transform)
					continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.children)
			{
				var childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParentQuiet(dst.transform, false);
			}
			return dst;
		}

		// ---- find ----

		static IEnumerable<T> SceneObjects<T>()
		{
			foreach (var go in Engine.gameObjects.ToArray())
				if (go.SceneData != null && go.activeInHierarchy)
					foreach (var c in go.components)
						if (c is T t)
							yield return t;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return SceneObjects<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return SceneObjects<T>().ToArray();
		}

		internal static IEnumerable<T> AllObjects<T>()
		{
			foreach (var go in Engine.gameObjects.ToArray())
			{
				if (go is T g)
					yield return g;
				foreach (var c in go.components)
					if (c is T t)
						yield return t;
			}
			foreach (var a in Engine.assets.ToArray())
				if (a is T t)
					yield return t;
		}
	}
}
