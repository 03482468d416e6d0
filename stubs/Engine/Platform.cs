// Stand-in for the engine's device services (UnityEngine), not the real engine: simulated time, a fixed
// 640 x 960 screen, queued touches, an on-screen keyboard whose text is set by Player, PlayerPrefs in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		static double t;
		public static float time => (float)t;
		/// <summary>
		/// This is the same as time, since nothing here resets it; Unity restarts it at each scene
		/// load.
		/// </summary>
		public static float timeSinceLevelLoad => (float)t;
		public static float deltaTime => 1f / 60;
		internal static void Advance() => t += 1.0 / 60.0;
	}

	public static class Screen
	{
		public static int width => 640;
		public static int height => 960;
	}

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch[] queued = new Touch[0], current = new Touch[0];
		public static void Queue(params Touch[] touches) => queued = touches;
		/// <summary>
		/// Queued touches last exactly one frame and their phase is used as given; Unity tracks
		/// each finger's phase across frames itself.
		/// </summary>
		internal static void NextFrame() { current = queued; queued = new Touch[0]; }
		public static Touch[] touches => (Touch[])current.Clone();
		public static int touchCount => current.Length;
		public static Touch GetTouch(int index) => current[index];
	}

	public class TouchScreenKeyboard
	{
		public string text = "";
		public bool done, active = true;
		public static TouchScreenKeyboard Last;
		public static TouchScreenKeyboard Open(string text) => Last = new TouchScreenKeyboard { text = text ?? "" };
	}

	public enum SystemLanguage { English = 10, Spanish = 34 }

	public static class Application
	{
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static void OpenURL(string url) => Engine.Output("OpenURL: " + url);
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("DEVICE_ID") is string s && s != "" ? s : "device-1";
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath => Environment.GetEnvironmentVariable("PLAYER_PREFS") is string s && s != ""
			? s : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".player_prefs.json");
		static Dictionary<string, string> Values => values ??= File.Exists(FilePath) && new FileInfo(FilePath).Length > 0
			? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		// Each value is kept with its type letter first, as the engine keeps int, float and string apart.
		static string Get(string key, char type) => Values.TryGetValue(key, out string v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null;
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key, 'i'), out int i) ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) =>
			float.TryParse(Get(key, 'f'), NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		public static void SetString(string key, string value) => Values[key] = "s" + value;
		public static void SetInt(string key, int value) => Values[key] = "i" + value;
		public static void SetFloat(string key, float value) => Values[key] = "f" + value.ToString("R", CultureInfo.InvariantCulture);
		/// <summary>
		/// Only Save writes the file; Unity also saves prefs when the application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild => false;
		public static void Log(object message) => Engine.Output(message?.ToString() ?? "Null");
	}
}
