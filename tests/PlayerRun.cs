using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

// Runs a command script through the player (examples/Player) in a process of its own, as a player would type it,
// and returns what it printed. Each run gets a new PlayerPrefs file unless it is handed one (to test restarts).
// RunHere runs it in this process instead, with checks between the commands.
static class PlayerRun
{
	public static string NewPrefsFile()
	{
		return Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N") + ".txt");
	}

	public static string Run(string commands, string prefsFile = null, string lang = "en_US.UTF-8", params string[] args)
	{
		var info = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		foreach (var a in args)
			info.ArgumentList.Add(a);
		var prefs = prefsFile ?? NewPrefsFile();
		info.Environment["PLAYERPREFS_FILE"] = prefs;
		info.Environment["SEED"] = "1";
		info.Environment["LANG"] = lang;
		info.Environment["LC_ALL"] = lang;
		using var process = Process.Start(info);
		var stderr = process.StandardError.ReadToEndAsync();
		process.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
		process.StandardInput.Close();
		var output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		if (prefsFile == null)
			File.Delete(prefs);
		return output + stderr.Result;
	}

	// Runs the player in this process; the checks (Actions) run between the commands, while the scenes live.
	// Each string is split on "; " into command lines.
	public static string RunHere(string prefs, params object[] steps)
	{
		var env = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
		var output = new StringWriter();
		try
		{
			Player.PlayerProgram.Run(new[] { "--playerprefs-file", prefs, "--seed", "1" }, new Steps(steps), output);
		}
		finally
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", env);
			UnityEngine.PlayerPrefs.Reload();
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

	// From the start: accept the policy and reach the shop.
	public const string Accept = "wait 2; click agree; click button_ok; wait 2; ";
}
