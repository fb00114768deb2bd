// Stand-in for Unity's PlayerPrefs (UnityEngine): kept in the file named by PLAYERPREFS_FILE (default playerprefs.txt),
// written on every change. Stub-only: Reload() re-reads the file. One line per key: type, key, value (tab-separated, escaped).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				return string.IsNullOrEmpty(path) ? "playerprefs.txt" : path;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
					Reload();
				return values;
			}
		}

		public static void Reload()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
				return;
			foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				var key = Unescape(parts[1]);
				var text = Unescape(parts[2]);
				if (parts[0] == "i")
					values[key] = int.Parse(text, CultureInfo.InvariantCulture);
				else if (parts[0] == "f")
					values[key] = float.Parse(text, CultureInfo.InvariantCulture);
				else
					values[key] = text;
			}
		}

		internal static void ResetState()
		{
			values = null;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
					sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var pair in Values)
			{
				var type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				var text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Each set writes the whole file at once, whereas Unity keeps changes in memory and
			// writes them to disk only on PlayerPrefs.Save or when the application quits.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}
}
