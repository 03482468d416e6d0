// Stand-in for the game's web server: the .php endpoints the game's WWW calls, on 127.0.0.1 (SERVER_PORT, default
// 8642), state in memory, starting empty. Signatures (scra) are not checked. Texts are kept as the game sends them
// (escaped) and sent back so.
//
// Reply formats. Records are separated by "~", fields by "|".
//   crew     ID|Name|Tag|Icon|Skulls|Trophies|AdminName|Members|Motto        ("0" alone: a blank row)
//   yours    crew|InviteCode|Private(0/1)|YouAreAdmin(0/1) ~ member ~ ...   member: ID|Name|Trophies|Skulls
//   CrewCheck   (DeviceID)                                  yours, or -1 (no crew), 0 (no DeviceID)
//   CrewUnfilled                                            crews that are not full, most skulls first (up to 10)
//   CrewSearch  (InviteCode)                                that crew, or 0
//   CrewJoin    (DeviceID PlayerName CrewID InviteCode)     yours, or -1 (no such crew), -2 (full), -3 (private
//                                                           and the code does not match)
//   CrewCreate  (DeviceID PlayerName CrewName CrewTag CrewIcon CrewMotto CrewPrivacy)   yours, or -1 (bad values)
//   CrewLeave   (DeviceID)                                  1
//   CrewKick    (DeviceID KickNum CrewID MemberToKick)      yours, or -1 (not the admin), -2 (no such member)
//   CrewMotto   (DeviceID CrewID CrewMotto)                 1, or -1 (not the admin)
//   CrewBoards  (DeviceID IsCareer)   top`near`rank`past`seconds`now
//       top: 10 crews by this week's skulls (IsCareer 1: by trophies, shown in the Skulls field), blank rows after;
//       near: your crew, the one ranked above, the one below (blank when none), or 0~0~0 without a crew;
//       rank: your crew's rank or 0; past: last week's top three (blank rows when fewer);
//       seconds: left in the week (weeks start Monday 00:00 UTC); now: unix seconds.
//   AddWins     (query: UserID Group Secret)                a new secret; adds Group skulls and trophies to you and
//                                                           your crew
//   SimReport   (DeviceID PlayerName Country Level CrewName CrewTag Plays)   1; keeps your latest recorded match
//   SimFind     (DeviceID)                                  Name|Country|Level|CrewName|CrewTag|Plays of a random
//                                                           recorded player other than you, or 0
using System.Text;

public static class GameServer
{
	const int MembersLimit = 20;
	const int Week = 7 * 86400;
	const int MondayOffset = 4 * 86400;

	class Member { public int ID; public string Device, Name; public int Trophies, Skulls; }
	class CrewData
	{
		public int ID, Icon, Skulls, Trophies;
		public string Name, Tag, Motto, Code;
		public bool Private;
		public List<Member> Members = new();
	}
	class State
	{
		public readonly List<CrewData> Crews = new();
		public readonly Dictionary<string, string> Recorded = new();
		public string[] Past = { "0", "0", "0" };
		public long Week = -1;
		public int NextCrew = 1, NextMember = 1;
	}

	public static void Main()
	{
		string port = Environment.GetEnvironmentVariable("SERVER_PORT");
		Start(string.IsNullOrEmpty(port) ? 8642 : int.Parse(port)).WaitForShutdown();
	}

	public static WebApplication Start(int port)
	{
		var builder = WebApplication.CreateBuilder();
		builder.Logging.ClearProviders();
		builder.WebHost.UseUrls("http://127.0.0.1:" + port);
		var app = builder.Build();
		var state = new State();
		app.Map("/System/{system}/{file}", async (HttpContext http, string file) =>
		{
			var f = new Dictionary<string, string>();
			foreach (var q in http.Request.Query) f[q.Key] = q.Value;
			if (http.Request.HasFormContentType) foreach (var p in await http.Request.ReadFormAsync()) f[p.Key] = p.Value;
			lock (state) return Answer(state, file, k => f.GetValueOrDefault(k) ?? "");
		});
		app.Start();
		return app;
	}

	static string Answer(State s, string file, Func<string, string> f)
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		NewWeek(s, now);
		string device = f("DeviceID");
		CrewData mine = s.Crews.FirstOrDefault(c => c.Members.Any(m => m.Device == device));
		switch (file)
		{
			case "CrewCheck.php":
				return device == "" ? "0" : mine == null ? "-1" : Yours(mine, device);
			case "CrewUnfilled.php":
				return string.Join("~", s.Crews.Where(c => c.Members.Count < MembersLimit).OrderByDescending(c => c.Skulls).Take(10).Select(c => Row(c)));
			case "CrewSearch.php":
			{
				CrewData c = s.Crews.FirstOrDefault(c => c.Code == f("InviteCode").ToUpper());
				return c == null ? "0" : Row(c);
			}
			case "CrewJoin.php":
			{
				CrewData c = s.Crews.FirstOrDefault(c => c.ID.ToString() == f("CrewID"));
				if (c == null || device == "") return "-1";
				if (c == mine) return Yours(c, device);
				if (c.Members.Count >= MembersLimit) return "-2";
				if (c.Private && f("InviteCode").ToUpper() != c.Code) return "-3";
				Leave(s, device);
				c.Members.Add(new Member { ID = s.NextMember++, Device = device, Name = f("PlayerName") });
				return Yours(c, device);
			}
			case "CrewCreate.php":
			{
				if (device == "" || Uri.UnescapeDataString(f("CrewName")).Length < 4 || Uri.UnescapeDataString(f("CrewTag")).Length != 3
					|| !int.TryParse(f("CrewIcon"), out int icon) || icon < 0) return "-1";
				Leave(s, device);
				var c = new CrewData { ID = s.NextCrew++, Name = f("CrewName"), Tag = f("CrewTag"), Icon = icon, Motto = f("CrewMotto"), Private = f("CrewPrivacy") == "1" };
				do c.Code = new string(Enumerable.Range(0, 6).Select(_ => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[Random.Shared.Next(32)]).ToArray());
				while (s.Crews.Any(o => o.Code == c.Code));
				c.Members.Add(new Member { ID = s.NextMember++, Device = device, Name = f("PlayerName") });
				s.Crews.Add(c);
				return Yours(c, device);
			}
			case "CrewLeave.php":
				Leave(s, device);
				return "1";
			case "CrewKick.php":
			{
				CrewData c = s.Crews.FirstOrDefault(c => c.ID.ToString() == f("CrewID"));
				if (c == null || c.Members[0].Device != device) return "-1";
				Member m = c.Members.FirstOrDefault(m => m.ID.ToString() == f("KickNum") && m.Name == f("MemberToKick") && m.Device != device);
				if (m == null) return "-2";
				c.Members.Remove(m);
				return Yours(c, device);
			}
			case "CrewMotto.php":
			{
				if (mine == null || mine.ID.ToString() != f("CrewID") || mine.Members[0].Device != device) return "-1";
				mine.Motto = f("CrewMotto");
				return "1";
			}
			case "CrewBoards.php":
			{
				bool career = f("IsCareer") == "1";
				var ranked = s.Crews.OrderByDescending(c => career ? c.Trophies : c.Skulls).ThenBy(c => c.ID).ToList();
				Func<CrewData, string> row = c => c == null ? "0" : Row(c, career ? c.Trophies : c.Skulls);
				var top = Enumerable.Range(0, 10).Select(i => row(ranked.ElementAtOrDefault(i)));
				int rank = mine == null ? 0 : ranked.IndexOf(mine) + 1;
				string near = mine == null ? "0~0~0" : string.Join("~", row(mine), row(ranked.ElementAtOrDefault(rank - 2)), row(ranked.ElementAtOrDefault(rank)));
				long left = (s.Week + 1) * Week + MondayOffset - now;
				return string.Join("`", string.Join("~", top), near, rank, string.Join("~", s.Past), left, now);
			}
			case "AddWins.php":
			{
				string user = f("UserID");
				int.TryParse(f("Group"), out int n);
				CrewData c = s.Crews.FirstOrDefault(c => c.Members.Any(m => m.Device == user));
				if (c != null)
				{
					Member m = c.Members.First(m => m.Device == user);
					m.Skulls += n; m.Trophies += n; c.Skulls += n; c.Trophies += n;
				}
				return Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLower();
			}
			case "SimReport.php":
				if (device != "" && f("Plays") != "")
					s.Recorded[device] = string.Join("|", f("PlayerName"), f("Country"), f("Level"), f("CrewName"), f("CrewTag"), f("Plays"));
				return "1";
			case "SimFind.php":
			{
				var others = s.Recorded.Where(r => r.Key != device).Select(r => r.Value).ToList();
				return others.Count == 0 ? "0" : others[Random.Shared.Next(others.Count)];
			}
		}
		return "0";
	}

	static string Row(CrewData c) => Row(c, c.Skulls);
	static string Row(CrewData c, int score) => string.Join("|", c.ID, c.Name, c.Tag, c.Icon, score, c.Trophies, c.Members[0].Name, c.Members.Count, c.Motto);

	static string Yours(CrewData c, string device)
	{
		var sb = new StringBuilder(Row(c) + "|" + c.Code + "|" + (c.Private ? 1 : 0) + "|" + (c.Members[0].Device == device ? 1 : 0));
		foreach (Member m in c.Members) sb.Append("~" + string.Join("|", m.ID, m.Name, m.Trophies, m.Skulls));
		return sb.ToString();
	}

	// The first member is the admin; when the admin leaves, the next member takes over; an empty crew is gone.
	static void Leave(State s, string device)
	{
		foreach (CrewData c in s.Crews) c.Members.RemoveAll(m => m.Device == device);
		s.Crews.RemoveAll(c => c.Members.Count == 0);
	}

	// At the start of a week, last week's top three are kept and everyone's skulls start again from 0.
	static void NewWeek(State s, long now)
	{
		long week = (now - MondayOffset) / Week;
		if (s.Week == week) return;
		if (s.Week >= 0)
		{
			var top = s.Crews.OrderByDescending(c => c.Skulls).ThenBy(c => c.ID).Take(3).Select(c => Row(c)).ToList();
			while (top.Count < 3) top.Add("0");
			s.Past = top.ToArray();
			foreach (CrewData c in s.Crews) { c.Skulls = 0; c.Members.ForEach(m => m.Skulls = 0); }
		}
		s.Week = week;
	}
}
