// Stand-in for the Game Center plug-in, not the real thing: signed in as the local player, never finds a live
// opponent; messages and achievements are printed only, scores are printed and kept in memory for the leaderboards.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class GameCenter
	{
		static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public static bool Authenticated => true;
		public static void ReportScore(string board, long value)
		{
			Scores[board] = value;
			Engine.Output("GameCenter: score " + board + " " + value);
		}
		public static void ReportAchievement(string id, double percent) => Engine.Output("GameCenter: achievement " + id + " " + percent);
		public static void Send(string target, string method, string arg, bool reliable) =>
			Engine.Output("GameCenter: send " + target + " " + method + " " + arg + (reliable ? " reliable" : ""));
		public static bool FindMatch() => false;
		public static void ShowLeaderboards() =>
			Engine.Output("GameCenter: leaderboards" + string.Concat(Scores.Select(s => " " + s.Key + "=" + s.Value)));
	}
}
