/*
 * Scales the EventSystem drag threshold by screen density, so a drag starts at a similar physical
 * distance on any display.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions {
	[RequireComponent(typeof(EventSystem))]
	[AddComponentMenu("UI/Extensions/DragCorrector")]
	public class DragCorrector : MonoBehaviour {

		public int dragTH;	// dragThreshold force correction.
		public int baseTH = 6;
		public int basePPI = 210;

		void Start () {
			// Integer math multiplies before dividing. Example: 6 * 420 / 210 = 12. Screen.dpi is
			// 0 when unknown, which keeps the base threshold.
			dragTH = Screen.dpi > 0 ? baseTH * (int)Screen.dpi / basePPI : baseTH;
			EventSystem eventSystem = GetComponent<EventSystem>();
			if(eventSystem)
				eventSystem.pixelDragThreshold = dragTH;
		} // Start

	} // End DragCorrector
} // UnityEngine.UI.Extensions
