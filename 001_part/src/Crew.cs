/*
 * Plain data holders for a crew and its members. Game.ParseCrewRecord and ParseYourCrew fill them
 * from server replies, and the crew menus read them.
 */
using System.Collections.Generic;

public class Crew {
	public int ID;
	public string Name;
	public string Tag = string.Empty;
	public int Icon;
	public int Skulls;
	public int Trophies;
	public string AdminName = string.Empty;
	public string Motto = string.Empty;
	public string InviteCode = string.Empty;
	public int MemberCount;
	public bool YouAreAdmin;
	public List<CrewMember> Members = new List<CrewMember>();
}

public class CrewMember {
	public int ID;
	public string Name;
	public int Trophies;
	public int Skulls;
}
