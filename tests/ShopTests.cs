using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class ShopTests
{
	// Runs the player in this process; the checks (Actions) run between the commands, while the scenes live.
	static string RunHere(string prefs, params object[] steps)
	{
		var env = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
		var output = new StringWriter();
		try
		{
			PlayerProgram.Run(new[] { "--playerprefs-file", prefs, "--seed", "1" }, new Steps(steps), output);
		}
		finally
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", env);
			PlayerPrefs.Reload();
		}
		return output.ToString();
	}

	class Steps : TextReader
	{
		readonly Queue<object> steps = new Queue<object>();

		public Steps(object[] all)
		{
			foreach (var s in all)
				foreach (var x in s is string c ? c.Split("; ") : new[] { s })
					steps.Enqueue(x);
		}

		public override string ReadLine()
		{
			while (steps.Count > 0)
			{
				var s = steps.Dequeue();
				if (s is Action check)
					check();
				else
					return (string)s;
			}
			return null;
		}
	}

	static Transform Cam => Camera.main.transform;

	static GameObject Find(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).FirstOrDefault();

	[Fact]
	public void Scratch()
	{
		var log = new StringWriter();
		Action P(string tag) => () =>
		{
			var w = UnityEngine.Object.FindObjectsOfType<Weapon>().Single();
			log.WriteLine(tag + " " + w.name + " mat " + w.GetComponentInChildren<MeshRenderer>().material?.name
				+ " sights " + w.transform.Find("iron_sights").gameObject.activeSelf + " mag " + w.magazineObj.GetComponent<MeshRenderer>().enabled
				+ " active: " + string.Join(",", w.GetComponentsInChildren<Transform>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.name))
				+ " shells " + UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("shell("))
				+ " hammer " + w.transform.Find("hammer").localEulerAngles
				+ " laser " + VButton.GetButton("laser_edit").state.Value + " light " + VButton.GetButton("light_edit").state.Value);
		};
		var o = RunHere(PlayerRun.NewPrefsFile(), PlayerRun.Accept, P("start"),
			"click ads_game; click BtnOk; wait 2; click ads_game; click BtnOk; wait 2",
			"click show_edit; wait 0.5; click part 2; click BtnOk; wait 0.5; click part 2; click part 7; click hide_edit; wait 0.5; click show_camo; wait 0.5; click camo 2; click BtnOk; wait 2; click camo 2; click hide_camo; wait 0.5; click hide_main; wait 1", P("equipped"),
			"click laser_edit", P("laser"), "click light_edit", P("light"), "click laser_edit", P("laser"),
			"press shot", P("pressed"), "wait 0.05", P("pressed 0.05"), "release shot", P("released"), "wait 0.5", P("later"), "wait 5", P("5s"));
		File.WriteAllText("/tmp/shopx/out.txt", o + "\n=====\n" + log);
	}
}
