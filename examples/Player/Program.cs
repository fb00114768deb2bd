// The player: builds the game's scenes in code, runs the frame loop and feeds typed commands in.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Player
{
	public static class PlayerProgram
	{
		public const float FrameTime = 1f / 60f;

		public static string PolicyUrlEn, PolicyUrlRu;

		public static int Main(string[] args)
		{
			return Run(args, Console.In, Console.Out);
		}

		public static int Run(string[] args, TextReader input, TextWriter output)
		{
			var oldOut = Console.Out;
			Console.SetOut(output);
			try
			{
				Engine.Reset();
				VButton.listObject.Clear();
				var settings = ReadSettings(args);
				if (settings.TryGetValue("PLAYERPREFS_FILE", out var prefs))
					Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
				PlayerPrefs.Reload();
				if (settings.TryGetValue("SEED", out var seed))
					UnityEngine.Random.InitState(int.Parse(seed));
				PolicyUrlEn = settings.TryGetValue("POLICY_URL_EN", out var en) ? en : SampleUrl("en");
				PolicyUrlRu = settings.TryGetValue("POLICY_URL_RU", out var ru) ? ru : SampleUrl("ru");

				SceneManager.RegisterScene(0, "Policy", PolicyScene.Build);
				SceneManager.RegisterScene(1, "Shop", ShopScene.Build);
				SceneManager.RegisterScene(2, "RangeTargets", Locations.BuildTargets);
				SceneManager.RegisterScene(3, "RangeLights", Locations.BuildLights);
				SceneManager.RegisterScene(4, "RangeCans", Locations.BuildCans);
				SceneManager.LoadScene(0);
				Commands.Frames(2);
				Commands.Loop(input);
				return 0;
			}
			finally
			{
				// As when the app closes: OnDisable and OnDestroy end the scripts' subscriptions to static subjects,
				// which Engine.Reset alone leaves behind for the next run in this process.
				foreach (var go in Resources.FindObjectsOfTypeAll<GameObject>())
					if (go && go.scene.name != null && go.transform.parent == null)
						Object.DestroyImmediate(go);
				LightsMeshOperator.Meshes.Clear();
				Console.Out.Flush();
				Console.SetOut(oldOut);
			}
		}

		// `--policy-url-en X` and `--POLICY_URL_EN X` name the same setting as the environment variable POLICY_URL_EN.
		static Dictionary<string, string> ReadSettings(string[] args)
		{
			var d = new Dictionary<string, string>();
			foreach (var key in new[] { "POLICY_URL_EN", "POLICY_URL_RU", "PLAYERPREFS_FILE", "SEED" })
			{
				var v = Environment.GetEnvironmentVariable(key);
				if (!string.IsNullOrEmpty(v))
					d[key] = v;
			}
			for (int i = 0; i + 1 < args.Length; i += 2)
				if (args[i].StartsWith("--"))
					d[args[i].Substring(2).ToUpperInvariant().Replace('-', '_')] = args[i + 1];
			return d;
		}

		// The sample documents beside the player, reached through a small redirect document (DocLoader follows a
		// first-line link), written to the temp folder because a redirect needs an absolute URL.
		static string SampleUrl(string lang)
		{
			var doc = new Uri(Path.Combine(AppContext.BaseDirectory, "docs", "policy_" + lang + ".html")).AbsoluteUri;
			var redirect = Path.Combine(Path.GetTempPath(), "player_policy_redirect_" + lang + ".html");
			var html = "<html><body><div id=\"contents\"><style type=\"text/css\">.c1{font-weight:700}</style>"
				+ "<p><span class=\"c1\">Policy: </span><a href=\"" + doc + "\">" + lang + "</a></p><p><span>contents</span></p></div></body></html>";
			if (!File.Exists(redirect) || File.ReadAllText(redirect) != html)
				File.WriteAllText(redirect, html);
			return new Uri(redirect).AbsoluteUri;
		}
	}
}
