// Stand-in for Unity's Application (UnityEngine): quit, URLs printed, system language from the process culture.
using System;
using System.Globalization;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Russian = 30,
		Spanish = 34,
		Unknown = 42
	}

	public static class Application
	{
		public static bool isPlaying
		{
			get { return true; }
		}

		public static void Quit()
		{
			Engine.SendApplicationQuit();
			Engine.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("url: " + url);
		}

		// LANG (e.g. ru_RU.UTF-8) wins over the UI culture; any language not listed is English.
		public static SystemLanguage systemLanguage
		{
			get
			{
				var lang = Environment.GetEnvironmentVariable("LANG");
				var code = string.IsNullOrEmpty(lang) || lang == "C" || lang.StartsWith("C.") || lang == "POSIX"
					? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
					: lang.Substring(0, Math.Min(2, lang.Length)).ToLowerInvariant();
				switch (code)
				{
					case "ru": return SystemLanguage.Russian;
					case "de": return SystemLanguage.German;
					case "fr": return SystemLanguage.French;
					case "es": return SystemLanguage.Spanish;
					default: return SystemLanguage.English;
				}
			}
		}
	}
}
