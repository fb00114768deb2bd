// Stand-in for Unity's serializer (stub-only, internal): fills serialized fields as the editor does and copies
// them for Instantiate. Serialized: public or [SerializeField] fields (every field not [NonSerialized] of an
// engine component), of primitive, enum, string, struct, Object, [Serializable] class, array or List<> type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serialization
	{
		/// <summary>
		/// Nesting stops after depth 7 in this stub, while Unity's serializer allows up to ten
		/// levels before giving up.
		/// </summary>
		const int MaxDepth = 7;
		static readonly Dictionary<Type, FieldInfo[]> userFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> engineFields = new Dictionary<Type, FieldInfo[]>();

		internal static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		static bool IsBase(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(ValueType);
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
				&& !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		static bool IsListType(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		static Type ElementType(Type t)
		{
			return t.IsArray ? t.GetElementType() : IsListType(t) ? t.GetGenericArguments()[0] : null;
		}

		static bool IsSerializable(Type t)
		{
			// Every struct type counts as serializable here, whereas Unity serializes a
			// user-defined struct only when it is marked [Serializable].
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
				return true;
			var e = ElementType(t);
			if (e != null)
				return (!t.IsArray || t.GetArrayRank() == 1) && ElementType(e) == null && IsSerializable(e);
			return IsSerializableClass(t);
		}

		internal static FieldInfo[] Fields(Type type, bool allFields)
		{
			var cache = allFields ? engineFields : userFields;
			if (cache.TryGetValue(type, out var found))
				return found;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && !IsBase(t); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || !IsSerializable(f.FieldType))
						continue;
					if (allFields || f.IsPublic || f.IsDefined(typeof(SerializeField), true))
						list.Add(f);
				}
			}
			return cache[type] = list.ToArray();
		}

		static bool NeedsFill(Type t)
		{
			return (t.IsValueType && !t.IsPrimitive && !t.IsEnum && !IsEngineType(t)) || IsSerializableClass(t);
		}

		static object NewEmpty(Type t)
		{
			if (t.IsArray)
				return Array.CreateInstance(t.GetElementType(), 0);
			if (IsListType(t) || IsSerializableClass(t))
			{
				try
				{
					return Activator.CreateInstance(t, true);
				}
				catch (MissingMethodException)
				{
				}
			}
			return null;
		}

		// Serialized fields of [Serializable] class, list and array type are never null.
		internal static void InitFields(object obj, int depth)
		{
			if (depth > MaxDepth)
				return;
			foreach (var f in Fields(obj.GetType(), false))
			{
				var t = f.FieldType;
				var v = f.GetValue(obj);
				if (v == null)
				{
					v = NewEmpty(t);
					if (v == null)
						continue;
					f.SetValue(obj, v);
				}
				if (NeedsFill(t))
				{
					InitFields(v, depth + 1);
					if (t.IsValueType)
						f.SetValue(obj, v);
				}
				else if (v is IList list && ElementType(t) != null && NeedsFill(ElementType(t)))
				{
					for (int i = 0; i < list.Count; i++)
					{
						var e = list[i] ?? NewEmpty(ElementType(t));
						if (e == null)
							continue;
						InitFields(e, depth + 1);
						list[i] = e;
					}
				}
			}
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool allFields, int depth)
		{
			foreach (var f in Fields(src.GetType(), allFields))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
				return null;
			if (v is Object o)
				return map.TryGetValue(o, out var mapped) ? mapped : o;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return v;
			if (t.IsValueType)
			{
				if (!IsEngineType(t))
					CopyFields(v, v, map, false, depth + 1);
				return v;
			}
			if (t.IsArray)
			{
				var src = (Array)v;
				var arr = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
					arr.SetValue(CopyValue(src.GetValue(i), map, depth), i);
				return arr;
			}
			if (IsListType(t))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v)
					list.Add(CopyValue(e, map, depth));
				return list;
			}
			if (IsSerializableClass(t) && depth <= MaxDepth)
			{
				var copy = NewEmpty(t);
				if (copy != null)
				{
					CopyFields(v, copy, map, false, depth + 1);
					return copy;
				}
			}
			return v;
		}
	}
}
