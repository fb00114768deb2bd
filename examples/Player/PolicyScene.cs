// Build index 0: the privacy-policy consent screen.
using System.Collections.Generic;
using CymeFen;
using PolicyPopup;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	/// <summary>
	/// Builds the consent screen: a localization text source, an overlay canvas whose PolicyView
	/// holds landscape and portrait policy windows and error windows, a black full-screen overlay
	/// and a loading image, and a PolicyManager wired to the source, the view and one account.
	/// Window creates each window from SceneBuilder's centre-relative rects.
	/// </summary>
	static class PolicyScene
	{
		public static void Build()
		{
			var source = SceneBuilder.Go("TextSource").Add<DTextSource>();
			source.resource = "Localization";
			source.runtimeLanguageDefinition = true;

			var canvas = SceneBuilder.Canvas("PolicyCanvas");
			var view = canvas.gameObject.Add<PolicyView>();
			view.transitionsDuration = 0.5f;
			view.loadingDeltaRotation = -5f;
			view.windowLandscape = Window("WindowLandscape", canvas, 1000, 600, false);
			view.errorLandscape = Window("ErrorLandscape", canvas, 700, 400, true);
			view.windowPortrait = Window("WindowPortrait", canvas, 600, 1000, false);
			view.errorPortrait = Window("ErrorPortrait", canvas, 500, 600, true);
			view.loadingImage = SceneBuilder.Img("loading", canvas, 0, 0, 100, 100);
			// 4000 px square, so the overlay covers any screen around the centre.
			view.overlayImage = SceneBuilder.Img("overlay", canvas, 0, 0, 4000, 4000);
			view.overlayImage.color = Color.black;
			var style = ScriptableObject.CreateInstance<PolicyViewStyle>();
			style.headerTextColor = Color.black;
			style.mainTextColor = new Color(0.2f, 0.2f, 0.2f);
			style.hypertextColor = new Color32(17, 85, 204, 255);
			style.agreeTextColor = style.okTextColor = Color.black;
			view.styles = new List<PolicyViewStyle> { style };

			var manager = SceneBuilder.Go("PolicyManager").Add<PolicyManager>();
			manager.docLoader = manager.gameObject.Add<DocLoader>();
			manager.textSource = source;
			manager.view = view;
			// Chosen once at build time; a square screen counts as landscape, and 1280x720 gives
			// Landscape.
			manager.viewOrientation = Screen.width >= Screen.height ? PolicyViewOrientation.Landscape : PolicyViewOrientation.Portrait;
			manager.accountDatas = new List<PolicyManager.AccountData>
			{
				new PolicyManager.AccountData
				{
					// The three lists pair by index: en with PolicyUrlEn, ru with PolicyUrlRu.
					name = "Sample", package = "com.example.range",
					policyLanguages = new List<string> { "en", "ru" },
					neededLanguages = new List<bool> { true, true },
					localUrls = new List<string> { PlayerProgram.PolicyUrlEn, PlayerProgram.PolicyUrlRu }
				}
			};
		}

		// A policy window (header, linked text, scrollbar, agree toggle, OK) or an error window (text and retry).
		static PolicyWindow Window(string name, Transform canvas, float w, float h, bool error)
		{
			var win = SceneBuilder.Img(name, canvas, 0, 0, w, h).gameObject.Add<PolicyWindow>();
			win.windowImage = win.GetComponent<Image>();
			if (error)
				win.mainText = SceneBuilder.Txt("no_connection", win.transform, 0, 40, w - 100, h - 200);
			else
			{
				// y values count from the window centre: h / 2 - 50 puts the header 50 px below
				// the top edge, e.g. 250 for h 600.
				win.headerText = SceneBuilder.Txt("header", win.transform, 0, h / 2 - 50, w - 100, 60);
				win.mainText = SceneBuilder.Txt("text", win.transform, -10, 10, w - 120, h - 220);
				win.hrefContainer = win.mainText.gameObject.Add<HypertextContainer>();
				win.scrollbarBackImage = SceneBuilder.Img("scrollbar", win.transform, w / 2 - 40, 10, 20, h - 220);
				win.scrollbarHandleImage = SceneBuilder.Img("handle", win.scrollbarBackImage.transform, 0, 0, 20, 100);
				// 60 - h / 2 sets buttons 60 px above the bottom edge; -w / 4 and w / 4 put agree
				// and OK in the left and right quarters, e.g. -250 and 250 for w 1000.
				win.agreeButton = SceneBuilder.Btn("agree", win.transform, -w / 4, 60 - h / 2, 360, 60);
				win.checkmarkImage = SceneBuilder.Img("checkmark", win.agreeButton.transform, -150, 0, 40, 40);
				win.agreeText = SceneBuilder.Txt("agree_text", win.agreeButton.transform, 30, 0, 280, 60);
			}
			// Error windows reuse okButton and okText for the retry button.
			win.okButton = SceneBuilder.Btn(error ? "try_again" : "button_ok", win.transform, w / 4, 60 - h / 2, 200, 60);
			win.okText = SceneBuilder.Txt(error ? "try_again_text" : "button_ok_text", win.okButton.transform, 0, 0, 200, 60);
			return win;
		}
	}
}
