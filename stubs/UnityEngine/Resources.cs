// Stand-in for Unity's Resources (UnityEngine): assets read from the Resources folder beside the build:
// TextAsset from text files, AudioClip from .wav files, a ScriptableObject from a .json file of its fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] TextExtensions = { ".txt", ".json", ".html", ".htm", ".bytes", ".xml", ".csv" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		static Resources()
		{
			Engine.OnReset += loaded.Clear;
		}

		public static T Load<T>(string path) where T : Object
		{
			var key = typeof(T).FullName + ":" + path;
			if (loaded.TryGetValue(key, out var cached) && cached)
				return (T)cached;
			var asset = Read(path, typeof(T));
			if (asset != null)
				loaded[key] = asset;
			return (T)asset;
		}

		static string Find(string path, params string[] extensions)
		{
			return extensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
		}

		static Object Read(string path, Type type)
		{
			string file;
			var name = Path.GetFileName(path);
			if (type == typeof(TextAsset) && (file = Find(path, TextExtensions)) != null)
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			if (type == typeof(AudioClip) && (file = Find(path, ".wav")) != null)
				return new AudioClip { name = name, length = WavLength(File.ReadAllBytes(file)) };
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && (file = Find(path, ".json")) != null)
			{
				var so = ScriptableObject.CreateInstance(type);
				so.name = name;
				using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
				{
					var options = new JsonSerializerOptions { IncludeFields = true };
					// Fields whose type is a UnityEngine.Object are never read from the JSON, so
					// unlike a Unity asset, such references do not come from the file.
					foreach (var f in Serialization.Fields(type, false))
						if (!typeof(Object).IsAssignableFrom(f.FieldType) && doc.RootElement.TryGetProperty(f.Name, out var value))
							f.SetValue(so, value.Deserialize(f.FieldType, options));
				}
				Serialization.InitFields(so, 0);
				return so;
			}
			return null;
		}

		// Seconds of sound: the data chunk's size over the format chunk's byte rate.
		static float WavLength(byte[] wav)
		{
			int byteRate = 0, dataSize = 0;
			for (int i = 12; i + 8 <= wav.Length;)
			{
				var id = System.Text.Encoding.ASCII.GetString(wav, i, 4);
				int size = BitConverter.ToInt32(wav, i + 4);
				if (id == "fmt " && i + 16 <= wav.Length)
					byteRate = BitConverter.ToInt32(wav, i + 16);
				else if (id == "data")
					dataSize = Math.Min(size, wav.Length - i - 8);
				i += 8 + size + (size & 1);
			}
			return byteRate > 0 ? (float)dataSize / byteRate : 0f;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return Object.AllObjects<T>().ToArray();
		}

		public static T GetBuiltinResource<T>(string path) where T : Object
		{
			// Unlike Unity, which gives its built-in asset and logs an error with null for an
			// unknown path, this stub always makes a new, empty instance named after the file.
			var asset = (T)Activator.CreateInstance(typeof(T), true);
			asset.name = Path.GetFileNameWithoutExtension(path);
			return asset;
		}
	}
}
