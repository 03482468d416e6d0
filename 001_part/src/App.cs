/// <summary>
/// The app's names: shown to players, used as the path segment on the game's server and the share link, and the
/// store bundle.
/// </summary>
public static class App {
	public const string Name = "Court Crews";
	public const string SystemName = "CourtCrews";
	public const string EvbebexURL = "courtcrews";
	public const string BundleID = "com.studio.courtcrews";
}

public enum AndroidStorefronts {
	Google,
	Amazon
}
