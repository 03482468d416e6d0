using System.Diagnostics;
using System.Text.Json;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Runs Player.dll (built beside the tests) with a command script on stdin; returns what it printed.
public static class PlayerRun
{
	public static (string Out, string Prefs) Run(string script, string prefs = null, string deviceId = null,
		string seed = null, string server = null, int timeoutSeconds = 120, string culture = null)
	{
		prefs ??= Save();
		var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		psi.Environment["PLAYER_PREFS"] = prefs;
		Set(psi, "DEVICE_ID", deviceId);
		Set(psi, "RANDOM_SEED", seed);
		Set(psi, "GAME_SERVER", server);
		Set(psi, "LC_ALL", culture);
		using var p = Process.Start(psi);
		var output = p.StandardOutput.ReadToEndAsync();
		var errors = p.StandardError.ReadToEndAsync();
		p.StandardInput.Write(script.EndsWith("\n") ? script : script + "\n");
		p.StandardInput.Close();
		if (!p.WaitForExit(timeoutSeconds * 1000))
		{
			p.Kill(true);
			throw new TimeoutException("Player did not end:\n" + output.Result);
		}
		return (output.Result + errors.Result, prefs);
	}

	// A new save file holding the given entries as PlayerPrefs keeps them ("Key":"i1", ...); none: no file yet.
	public static string Save(string json = null)
	{
		string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
		if (json != null) File.WriteAllText(path, "{" + json + "}");
		return path;
	}

	public static Dictionary<string, string> Saved(string path) => JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));

	static void Set(ProcessStartInfo psi, string name, string value)
	{
		if (value == null) psi.Environment.Remove(name);
		else psi.Environment[name] = value;
	}
}
