using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
	// PlayerPrefs read their file from this variable on first use: point it at a temp file before any test runs.
	// The in-process runs speak English and format numbers alike whatever the machine's language.
	[ModuleInitializer]
	internal static void Init()
	{
		var file = Path.Combine(Path.GetTempPath(), "tests-prefs-" + Environment.ProcessId + ".txt");
		File.Delete(file);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
	}
}
