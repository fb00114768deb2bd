/*
 * A table of localized texts read from a tab-separated Resources text file: the first line holds
 * "code" and the language codes, each further line a code and its texts. With runtime language
 * definition on, the language follows the system language (Russian gives "ru", any other "en").
 * A source placed in a scene initialises itself in Awake; GetLocalText initialises it when needed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CymeFen
{
	public class DTextSource : MonoBehaviour
	{
		public string resource;
		public bool runtimeLanguageDefinition;
		public string language = "en";

		Dictionary<string, string> texts;

		protected void Awake()
		{
			// An object made in code gets Awake before its resource is set; the maker calls Init.
			if(texts == null && !string.IsNullOrEmpty(resource))
				Init();
		}

		public void Init()
		{
			if(runtimeLanguageDefinition)
				language = Application.systemLanguage == SystemLanguage.Russian ? "ru" : "en";

			texts = new Dictionary<string, string>();
			var asset = Resources.Load<TextAsset>(resource);
			if(asset == null)
			{
				Debug.LogError("Localization resource not found: " + resource);
				return;
			}

			var lines = asset.text.Split('\n');
			// A language missing from the table falls back to its first language column.
			var column = Math.Max(1, Array.IndexOf(lines[0].TrimEnd('\r').Split('\t'), language));
			for(int i = 1; i < lines.Length; i++)
			{
				var cells = lines[i].TrimEnd('\r').Split('\t');
				if(cells.Length > column)
					texts[cells[0]] = cells[column];
			}
		}

		/// <summary>
		/// Returns the text for code in the current language, or the code itself when the table lacks it.
		/// </summary>
		public string GetLocalText(string code)
		{
			if(texts == null)
				Init();

			string text;
			return texts.TryGetValue(code, out text) ? text : code;
		}
	}
}
