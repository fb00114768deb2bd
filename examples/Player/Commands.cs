// The player's typed commands: pointer input on named objects, keys, waiting and printing the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
	/// <summary>
	/// Reads command lines, splits each on whitespace and dispatches on the first word to waits,
	/// key presses, pointer actions on objects looked up by name, an application pause or a
	/// printout of the screen. Every action advances the game through Frames, which runs engine
	/// frames of PlayerProgram.FrameTime and logs exceptions instead of stopping. Loop ends on
	/// quit, end of input or an engine quit request. Find prefers a VButton matched by nameObject
	/// and id over a plain object name, and Screen walks every root transform through Print.
	/// </summary>
	public static class Commands
	{
		public static void Frames(int n)
		{
			// As Unity, an exception escaping a frame is logged and the game goes on.
			for (int i = 0; i < n && !Engine.QuitRequested; i++)
			{
				try
				{
					Engine.RunFrame(PlayerProgram.FrameTime);
				}
				catch (Exception e)
				{
					Console.Out.WriteLine("Exception: " + e);
				}
			}
		}

		public static void Loop(TextReader input)
		{
			string line;
			// The quit check runs before reading, so no line is consumed once a frame has asked to
			// quit.
			while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
			{
				// A null separator splits on any whitespace and empty entries are dropped, so "
				// click  ok " gives click and ok.
				var a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (a.Length == 0 || a[0].StartsWith("#"))
					continue;
				Console.Out.WriteLine("> " + line.Trim());
				if (a[0] == "quit")
					break;
				// Only bad numbers, bad key names and missing arguments are reported here; any
				// other exception ends Loop.
				try
				{
					Run(a);
				}
				catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
				{
					Console.Out.WriteLine("error: " + e.Message);
				}
			}
			if (!Engine.QuitRequested)
				Application.Quit();
		}

		static float ParseFloat(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		static void Run(string[] a)
		{
			switch (a[0])
			{
				case "wait":
					// Seconds become whole frames: 0.5 / (1/60) rounds to 30, while anything under
					// half a frame rounds to 0 and runs no frame.
					Frames(Mathf.RoundToInt(ParseFloat(a[1]) / PlayerProgram.FrameTime));
					return;
				case "screen":
					Screen();
					return;
				case "pause":
					Engine.SendApplicationPause();
					return;
				case "key":
					Input.QueueKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
					Frames(2);
					return;
				case "drag":
				{
					var go = Find(a[1], 0);
					if (go == null)
						return;
					// The drag runs from the object's centre in five equal steps, one frame apart:
					// drag x 100 0 moves 20 px per step.
					Vector2 pos = PointerInput.ScreenCenter(go), step = new Vector2(ParseFloat(a[2]), ParseFloat(a[3])) / 5f;
					PointerInput.BeginDrag(go, pos);
					for (int i = 0; i < 5; i++)
					{
						Frames(1);
						pos += step;
						PointerInput.DragTo(go, pos, step);
					}
					Frames(1);
					PointerInput.EndDrag(go, pos);
					// break, unlike return, falls through to the two frames after the switch.
					break;
				}
				case "click":
				case "press":
				case "release":
				{
					// click NAME [ID] [X Y]: an odd count of numbers after the name starts with the id
					int id = a.Length == 3 || a.Length == 5 ? int.Parse(a[2]) : 0;
					var go = Find(a[1], id);
					if (go == null)
						return;
					var pos = PointerInput.ScreenCenter(go);
					if (a.Length >= 4)
						pos += new Vector2(ParseFloat(a[a.Length - 2]), ParseFloat(a[a.Length - 1])) - ((RectTransform)go.transform).rect.center;
					bool ok = a[0] == "click" ? PointerInput.Click(go, pos) : a[0] == "press" ? PointerInput.Down(go, pos) : PointerInput.Up(go, pos);
					// A miss is printed, but the two frames after the switch still run.
					if (!ok)
						Console.Out.WriteLine("not hit: " + a[1]);
					break;
				}
				default:
					Console.Out.WriteLine("unknown command: " + a[0]);
					return;
			}
			Frames(2);
		}

		// A VButton's nameObject and id, else the name of an active object that is no VButton.
		static GameObject Find(string name, int id)
		{
			var b = Object.FindObjectsOfType<VButton>().FirstOrDefault(x => x.nameObject == name && x.id == id && x.gameObject.activeInHierarchy);
			// A plain object is searched only when no VButton matches, and a VButton is never
			// found by its object name.
			var go = b != null ? b.gameObject : Object.FindObjectsOfType<Transform>().Where(t => t.name == name && t.GetComponent<VButton>() == null && t.gameObject.activeInHierarchy).Select(t => t.gameObject).FirstOrDefault();
			if (go == null)
				Console.Out.WriteLine("no active object: " + name + (id != 0 ? " " + id : ""));
			return go;
		}

		static void Screen()
		{
			Console.Out.WriteLine("--- screen ---");
			foreach (var t in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
				Print(t, true);
			Console.Out.WriteLine("---");
		}

		// Skips inactive objects and faded-out canvas groups; buttons under a group that blocks no raycasts are not listed.
		static void Print(Transform t, bool clickable)
		{
			var group = t.GetComponent<CanvasGroup>();
			// Only the object's own flag is checked, because an inactive parent has already
			// stopped the recursion.
			if (!t.gameObject.activeSelf || group != null && group.alpha == 0)
				return;
			// Once false, clickable stays false for the whole subtree.
			clickable &= group == null || group.blocksRaycasts;
			var text = t.GetComponent<Text>();
			if (text != null && text.enabled)
				Console.Out.WriteLine("text " + t.name + ": " + text.text.Replace("\n", "\\n"));
			var image = t.GetComponent<Image>();
			if (image != null && image.enabled && image.sprite != null && image.sprite.name != "")
				Console.Out.WriteLine("image " + t.name + ": " + image.sprite.name);
			var b = t.GetComponent<VButton>();
			if (clickable && b != null)
				Console.Out.WriteLine("button " + b.nameObject + (b.id != 0 ? " " + b.id : ""));
			else if (clickable && t.GetComponents<Component>().Any(c => c is IPointerClickHandler || c is IPointerDownHandler || c is IBeginDragHandler))
				Console.Out.WriteLine("button " + t.name);
			foreach (Transform c in t)
				Print(c, clickable);
		}
	}
}
