using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

public class RangeTests
{
	readonly ITestOutputHelper o;
	public RangeTests(ITestOutputHelper o) { this.o = o; }

	// Feeds the player's command lines; a line `#name` runs the named check in-process at that point of the run.
	sealed class Script : TextReader
	{
		readonly Queue<string> lines;
		readonly Action<string> check;
		public Script(string cmds, Action<string> check)
		{
			lines = new Queue<string>(cmds.Split("; "));
			this.check = check;
		}
		public override string ReadLine()
		{
			while (lines.Count > 0 && lines.Peek().StartsWith("#"))
				check(lines.Dequeue().Substring(1));
			return lines.Count > 0 ? lines.Dequeue() : null;
		}
	}

	static string RunIn(string cmds, Action<string> check)
	{
		var sw = new StringWriter();
		Player.PlayerProgram.Run(new[] { "--playerprefs-file", PlayerRun.NewPrefsFile(), "--seed", "1" }, new Script(cmds, check), sw);
		return sw.ToString();
	}

	static string Up() => string.Join(",", TargetsAnimatorOperator.GetTargets.Select(t => t.stateValue.Value.ToString("0.0") + (t.GetComponentsInChildren<Collider>().All(c => c.enabled) ? "c" : "")));

	static string Cans() => string.Join(" ", Object.FindObjectsOfType<CanTarget>().Select(c => c.name + "@" + c.transform.position.x.ToString("0.0") + "/" + c.prevTarget + ">" + c.nextTarget + (c.GetComponentInChildren<Collider>().enabled ? "c" : "")));

	static string Lights()
	{
		var op = Object.FindObjectsOfType<TargetsAnimatorOperator>().FirstOrDefault(x => x.rangeType == TargetsAnimatorOperator.RangeType.LIGHT);
		if (op == null) return "no light op";
		return "main " + op.mainLight.enabled + " spots " + string.Join("", op.targetLights.Select(l => l.enabled ? "1" : "0")) + " meshes " + string.Join(",", LightsMeshOperator.Meshes.Select(m => m.material.color.ToString() + "/" + m.GetComponentInChildren<Light>().color));
	}

	[Fact]
	public void Explore()
	{
		var log = new List<string>();
		var outp = RunIn(PlayerRun.Accept + "#coins; click hide_main; click mode_fire; wait 1; click range 1; click BtnOk; wait 1; click range 1; wait 2; #a; click shot; wait 1; #a; click target_setting; click target_mode 2; wait 1; #r; wait 3; #r; wait 3; #r; click target_setting; click target_mode 1; wait 1; #m; wait 1; #m; wait 1; #m; click target_setting; click target_mode 0; wait 1; #z; #ammo; wait 1; #z", n =>
		{
			if (n == "coins") Setting.Instance.COIN.Value = 500;
			if (n == "ammo") { var gm = Object.FindObjectOfType<GameMode>(); gm.ammo.Value = 0; }
			log.Add(n + ": " + Up() + " | " + Lights());
		});
		o.WriteLine(string.Join("\n", log));
		o.WriteLine(outp);
	}
}
