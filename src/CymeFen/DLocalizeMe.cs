/*
 * On Start, fills the attached Text with the string for code from the assigned text source. When
 * no source is assigned, it uses the shared DLocalizationManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CymeFen
{
	[RequireComponent(typeof(Text))]
	public class DLocalizeMe : MonoBehaviour
	{
		public DTextSource textSource;
		public string code;

        private void Start()
		{
			if(textSource != null)
				GetComponent<Text>().text = textSource.GetLocalText(code);
			else
				GetComponent<Text>().text = DLocalizationManager.Instance.GetLocalText(code);
		}
	}
}
