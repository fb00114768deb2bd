// Stand-in for Unity's Transform (UnityEngine): hierarchy and positions, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentField;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		internal Vector3 localPositionField;

		internal Transform()
		{
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return parentField; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return (object)parentField == null ? this : parentField.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			// This enumerates a copy of the children taken at the call, unlike Unity, whose
			// enumerator reads the live children by index as it goes.
			return children.ToArray().GetEnumerator();
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			var go = gameObject;
			bool was = go.activeInHierarchy && Engine.IsLive(go);
			SetParentQuiet(p, worldPositionStays);
			bool now = go.activeInHierarchy && Engine.IsLive(go);
			if (!was && now)
				Engine.Activate(go);
			else if (was && !now)
				Engine.Deactivate(go);
		}

		internal void SetParentQuiet(Transform p, bool worldPositionStays)
		{
			if ((object)p == parentField)
				return;
			for (var t = p; (object)t != null; t = t.parentField)
				if ((object)t == this)
					return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if ((object)parentField == null)
				gameObject.sceneData = null;
			else
			{
				if ((object)p == null)
					gameObject.sceneData = gameObject.SceneData;
				parentField.children.Remove(this);
			}
			parentField = p;
			if ((object)p != null)
				p.children.Add(this);
			if (worldPositionStays)
			{
				rotation = rot;
				var ps = (object)p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				position = pos;
			}
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		internal void ReplaceWith(Transform t)
		{
			t.parentField = parentField;
			t.localPosition = localPositionField;
			t.localRotation = localRotation;
			t.localScale = localScale;
			if ((object)parentField != null)
				parentField.children[parentField.children.IndexOf(this)] = t;
			t.children = children;
			foreach (var c in children)
				c.parentField = t;
			children = new List<Transform>();
			gameObject.ReplaceTransform(t);
			destroyed = true;
		}

		public int GetSiblingIndex()
		{
			// A root always gives 0 in this stub, unlike Unity, which gives the root's place among
			// its scene's root objects.
			return (object)parentField == null ? 0 : parentField.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			// Calls on a root transform do nothing here, whereas Unity reorders the scene's root
			// objects.
			if ((object)parentField == null)
				return;
			var list = parentField.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		// ---- local and world values ----

		public virtual Vector3 localPosition
		{
			get { return localPositionField; }
			set { localPositionField = value; }
		}

		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return (object)parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
			set { localPosition = (object)parentField == null ? value : parentField.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)parentField == null ? localRotation : parentField.rotation * localRotation; }
			set { localRotation = (object)parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return (object)parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			var p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return (object)parentField == null ? p : parentField.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			var p = (object)parentField == null ? point : parentField.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}

		public Vector3 TransformVector(Vector3 vector)
		{
			var v = localRotation * Vector3.Scale(localScale, vector);
			return (object)parentField == null ? v : parentField.TransformVector(v);
		}

		public Vector3 InverseTransformVector(Vector3 vector)
		{
			var v = (object)parentField == null ? vector : parentField.InverseTransformVector(vector);
			v = Quaternion.Inverse(localRotation) * v;
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self)
				localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
			else
				rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}
}
