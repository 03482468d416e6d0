/// <summary>
/// The app's names: shown to players, used as the path segment on the game's server and the share link, and the
/// store bundle.
/// </summary>
public static class App {
	public const string Name = "Hoop Crew";
	public const string SystemName = "HoopCrew";
	public const string EvbebexURL = "hoopcrew";
	public const string BundleID = "com.studio.hoopcrew";
}

public enum AndroidStorefronts {
	Google,
	Amazon
}
