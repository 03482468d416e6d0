/*
 * Drives the game from typed lines: each stdin line is split into a command word and its argument
 * and run, until end of input or "quit". Touches are queued into Input one phase per frame, and
 * each press, swipe and typed text is followed by Settle frames so the game reacts before the next
 * line.
 */
using System.Globalization;
using UnityEngine;

// The start: builds the scene, then runs frames and reads typed commands from stdin (see RUNNING.md).
public static class Program
{
	const int Settle = 5;

	public static void Main()
	{
		Scene.Build();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Splitting in two keeps all text after the first space as one argument, spaces
			// included, for "type".
			string[] w = line.Trim().Split(' ', 2);
			if (w[0] == "quit") return;
			try
			{
				Run(w[0], w.Length > 1 ? w[1].Trim() : "", line);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				// Reached when a number fails to parse, or when "touch" or "swipe" gets fewer than
				// 2 or 4 numbers; the loop goes on.
				Engine.Output("bad command " + line);
			}
		}
	}

	static void Run(string command, string arg, string line)
	{
		switch (command)
		{
			case "": break;
			case "tap": Tap(arg); break;
			case "touch": { var n = Numbers(arg); Press(new Vector2(n[0], n[1])); break; }
			case "swipe": { var n = Numbers(arg); Swipe(new Vector2(n[0], n[1]), new Vector2(n[2], n[3])); break; }
			case "type": Type(arg); break;
			// Seconds at 60 frames each, rounded: "wait 0.5" runs 30 frames.
			case "wait": Frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60)); break;
			case "screen": Screen(); break;
			default: Engine.Output("unknown command " + line); break;
		}
	}

	static float[] Numbers(string s) => s.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Frame();
	}

	static void Touch(TouchPhase phase, Vector2 at)
	{
		// Each phase runs its own frame, so the game sees Began and Ended in separate frames.
		Input.Queue(new Touch { position = at, phase = phase });
		Engine.Frame();
	}

	static void Tap(string name)
	{
		// Scene.Objects finds objects that are inactive, which GameObject.Find skips.
		GameObject g = Scene.Objects.GetValueOrDefault(name) ?? GameObject.Find(name);
		GUITexture tex = g ? g.GetComponent<GUITexture>() : null;
		if (tex == null) { Engine.Output("no object " + name); return; }
		Press(tex.GetScreenRect().center);
	}

	static void Press(Vector2 at)
	{
		Touch(TouchPhase.Began, at);
		Touch(TouchPhase.Ended, at);
		Frames(Settle);
	}

	static void Swipe(Vector2 from, Vector2 to)
	{
		Touch(TouchPhase.Began, from);
		// Twelve Moved steps, each 1/12 further along, so the last lands on the end point before
		// Ended.
		for (int i = 1; i <= 12; i++) Touch(TouchPhase.Moved, Vector2.Lerp(from, to, i / 12f));
		Touch(TouchPhase.Ended, to);
		Frames(Settle);
	}

	static void Type(string text)
	{
		var k = TouchScreenKeyboard.Last;
		if (k == null || !k.active) { Engine.Output("no keyboard"); return; }
		// Sets done and clears active, so code reading the keyboard finds the text finished.
		k.text = text;
		k.done = true;
		k.active = false;
		Frames(Settle);
	}

	static void Screen()
	{
		var active = UnityEngine.Object.FindObjectsOfType<GameObject>();
		// FindObjectsOfType returns only active objects, so these are the menus showing.
		foreach (GameObject g in active) if (g.name.EndsWith("Menu")) Engine.Output(g.name);
		foreach (GameObject g in active)
			foreach (Component c in g.GetComponents<Component>())
			{
				// GUIText and UI.Text count only when enabled, TextMesh always.
				string text = c switch
				{
					GUIText t when t.enabled => t.text,
					TextMesh t => t.text,
					UnityEngine.UI.Text t when t.enabled => t.text,
					_ => null,
				};
				// Newlines are escaped so each text stays on one output line.
				if (!string.IsNullOrEmpty(text)) Engine.Output(g.name + " = " + text.Replace("\n", "\\n"));
			}
	}
}
