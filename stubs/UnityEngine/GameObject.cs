// Stand-in for Unity's GameObject (UnityEngine): components, activity, tag and scene membership.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal SceneData sceneData;   // meaningful on root objects only
		string tagField = "Untagged";

		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			sceneData = SceneForNew();
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			Engine.gameObjects.Add(this);
			foreach (var t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform))
					AddComponent(t);
		}

		internal static SceneData SceneForNew()
		{
			return Engine.prefabDepth > 0 ? null : SceneManager.SceneForNewObjects;
		}

		internal SceneData SceneData
		{
			get { return transform.root.gameObject.sceneData; }
		}

		public Scene scene
		{
			get { return new Scene(SceneData); }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return tagField; }
			// Any string is accepted in this stub, unlike Unity, which throws when the tag is not
			// defined in the project's tag list.
			set { tagField = value; }
		}

		public bool CompareTag(string tag)
		{
			return tagField == tag;
		}

		public bool activeSelf
		{
			get { return activeSelfField; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfField)
					return false;
				var p = transform.parent;
				return (object)p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			// Here a destroyed object is silently ignored, unlike Unity, which throws a
			// MissingReferenceException when SetActive is called on a destroyed GameObject.
			if (activeSelfField == value || destroyed)
				return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			bool now = activeInHierarchy;
			if (!Engine.IsLive(this) || was == now)
				return;
			if (now)
				Engine.Activate(this);
			else
				Engine.Deactivate(this);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// This stub returns the matches for any tag string, unlike Unity, which throws for a
			// tag that is not defined.
			return Engine.gameObjects.Where(g => g.SceneData != null && g.activeInHierarchy && g.tagField == tag).ToArray();
		}

		// ---- components ----

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b)
				Engine.behaviours.Add(b);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				var r = req.m_Type0;
				if (GetComponent(r) != null)
					continue;
				if (!r.IsAbstract)
					AddComponent(r);
				else if (r == typeof(Collider))
					AddComponent(typeof(BoxCollider));
			}
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform))
					transform.ReplaceWith(new RectTransform());
				return transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (!Serialization.IsEngineType(type))
				Serialization.InitFields(c, 0);
			if (c is MonoBehaviour b && activeInHierarchy && Engine.IsLive(this))
				Engine.Wake(b);
			return c;
		}

		internal void ReplaceTransform(Transform t)
		{
			components[components.IndexOf(transform)] = t;
			t.gameObject = this;
			transform = t;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is MonoBehaviour b && Engine.IsLive(this))
			{
				b.StopAllCoroutines();
				Engine.Disable(b);
				if (b.awoken)
					Engine.Call(b, Engine.Lifecycle.OnDestroy);
			}
			Engine.RemoveRef(components, c);
			c.destroyed = true;
			if (c is MonoBehaviour m)
				Engine.RemoveRef(Engine.behaviours, m);
		}

		internal void MarkDestroyed()
		{
			destroyed = true;
			foreach (var c in components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour b)
				{
					b.StopAllCoroutines();
					Engine.RemoveRef(Engine.behaviours, b);
				}
			}
			Engine.RemoveRef(Engine.gameObjects, this);
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var result = new List<T>();
			CollectInChildren(result, includeInactive);
			return result.ToArray();
		}

		void CollectInChildren<T>(List<T> result, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			result.AddRange(components.OfType<T>());
			foreach (var child in transform.children)
				child.gameObject.CollectInChildren(result, includeInactive);
		}
	}
}
