using UnityEngine;

/// <summary>
/// Device settings: the UI scale for the screen (art is laid out for a 320-point-wide screen), the language, the
/// device ID, and the texture name suffix that picks the art made for that scale.
/// </summary>
public static class Settings {
	public static float Scale {
		get { return Screen.width / 320f; }
	}

	public static int SuffixInteger {
		get { return Mathf.Clamp(Mathf.RoundToInt(Scale), 1, 4); }
	}

	public static string Suffix {
		get { return SuffixInteger == 1 ? string.Empty : "@" + SuffixInteger + "x"; }
	}

	public static string Language {
		get { return Application.systemLanguage == SystemLanguage.Spanish ? "Spanish" : "English"; }
	}

	public static string DeviceID {
		get { return SystemInfo.deviceUniqueIdentifier; }
	}
}
