/*
 * Gives single shared access to a DTextSource. It reuses one found in the scene; otherwise it
 * creates a GameObject with one, sets the resource to "Localization", turns on runtime language
 * definition and calls Init.
 */
using UnityEngine;

namespace CymeFen
{
	public class DLocalizationManager : DTextSource
	{
		static DLocalizationManager instance;
		public static DLocalizationManager Instance
		{
			get 
			{
				if(instance == null)
				{
					instance = FindObjectOfType<DLocalizationManager>();
				}

				if(instance == null)
				{
					instance = new GameObject("Auto_" + typeof(DLocalizationManager).Name).AddComponent<DLocalizationManager>();
					instance.resource = "Localization";
					instance.runtimeLanguageDefinition = true;
					instance.Init();
				}

				return instance;
			} 
		}
	}
}
