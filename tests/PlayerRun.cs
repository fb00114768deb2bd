using System;
using System.Diagnostics;
using System.IO;

// Runs a command script through the player (examples/Player) in a process of its own, as a player would type it,
// and returns what it printed. Each run gets a new PlayerPrefs file unless it is handed one (to test restarts).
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
		info.Environment["PLAYERPREFS_FILE"] = prefsFile ?? NewPrefsFile();
		info.Environment["SEED"] = "1";
		info.Environment["LANG"] = lang;
		info.Environment["LC_ALL"] = lang;
		using var process = Process.Start(info);
		var stderr = process.StandardError.ReadToEndAsync();
		process.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
		process.StandardInput.Close();
		var output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return output + stderr.Result;
	}

	// From the start: accept the policy and reach the shop.
	public const string Accept = "wait 2; click agree; click button_ok; wait 2; ";
}
