// Stand-in for Unity's ScriptableObject (UnityEngine): data assets, made by CreateInstance or Resources.Load.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Serialization.InitFields(so, 0);
			Engine.assets.Add(so);
			return so;
		}
	}
}
