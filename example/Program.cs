// The host's part: a console player that boots the Unity stand-in with the game's start, runs frames of a fixed 1/60 s
// and takes typed commands (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Boots the game, runs 2 s of frames (2 / (1/60) gives 120) before reading any command, and
	/// stops at end of input, on quit or when the game quits; it always returns 0.
	/// </summary>
	static int Main(string[] args)
	{
		string prefs = "bubbleshooter.prefs";
		// The last --prefs wins, and a --prefs with no value after it is ignored because i + 1
		// must stay inside the array.
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--prefs") prefs = args[i + 1];
		GameStart.Boot(prefs);
		Engine.Run(2f);
		Console.WriteLine("started; type help for the commands");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			// When a command fails, its message is printed and the loop goes on. Causes include a
			// missing word, a number that won't parse, or an exception thrown by the game's
			// scripts during the command's frames.
			try
			{
				if (w[0] == "quit") break;
				Console.WriteLine(run(w));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
			// Application.Quit only sets a flag, so the flag is checked after each command.
			if (Engine.QuitRequested) { Console.WriteLine("the game quit"); break; }
		}
		return 0;
	}

	/// <summary>
	/// Invariant culture, so 0.5 parses the same under any locale.
	/// </summary>
	static float f(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static string run(string[] w)
	{
		switch (w[0])
		{
			case "tap":
				Vector3 point;
				// Exactly two words after tap are read as a world point. Any other count takes
				// w[1] as a name, so a bare tap fails with an index error.
				if (w.Length == 3) point = new Vector3(f(w[1]), f(w[2]));
				else
				{
					GameObject o = find(w[1]);
					if (o == null) return "no active object " + w[1];
					Collider2D c = o.GetComponent<Collider2D>();
					point = c != null ? c.bounds.center : o.transform.position;
				}
				Vector3 s = Engine.WorldToScreen(point);
				if (!onScreen(s)) return "off screen: " + point.x.ToString("0.00", CultureInfo.InvariantCulture) + " " + point.y.ToString("0.00", CultureInfo.InvariantCulture);
				// The press is held for one frame so that frame sees the button go down. The first
				// frame of Run sees the release, and 30 more frames (0.5 s) let the result play
				// out.
				Engine.SetMouse(s, true);
				Engine.Frame();
				Engine.SetMouse(s, false);
				Engine.Run(0.5f);
				return "tapped " + point.x.ToString("0.00", CultureInfo.InvariantCulture) + " " + point.y.ToString("0.00", CultureInfo.InvariantCulture);
			case "drag":
				Vector3 a = Engine.WorldToScreen(new Vector3(f(w[1]), f(w[2]))), b = Engine.WorldToScreen(new Vector3(f(w[3]), f(w[4])));
				if (!onScreen(a) || !onScreen(b)) return "off screen";
				Engine.SetMouse(a, true);
				Engine.Frame();
				// Ten more frames each move the pointer a tenth of the way, so the tenth sits on
				// b. With the press frame that makes eleven pressed frames in all.
				for (int i = 1; i <= 10; i++)
				{
					Engine.SetMouse(Vector3.Lerp(a, b, i / 10f), true);
					Engine.Frame();
				}
				Engine.SetMouse(b, false);
				Engine.Run(0.5f);
				return "dragged";
			case "key":
				if (w.Length < 2 || w[1] != "escape") return "only: key escape";
				Engine.PressKey(KeyCode.Escape);
				Engine.Run(0.5f);
				return "pressed escape";
			case "wait":
				Engine.Run(f(w[1]));
				return "waited " + w[1] + " s";
			case "pause":
			case "resume":
				Engine.ApplicationPause(w[0] == "pause");
				Engine.Run(0.5f);
				return w[0] == "pause" ? "paused" : "resumed";
			case "dump":
				return dump(w.Length > 1 ? w[1] : null);
			default:
				return "commands: tap NAME | tap X Y | drag X1 Y1 X2 Y2 | key escape | wait SECONDS | pause | resume | dump [NAME] | quit";
		}
	}

	// a screen point a finger can touch: on the 7.68 x 10.24 units (768 x 1024 pixels) of the screen
	static bool onScreen(Vector3 s)
	{
		return s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
	}

	static GameObject find(string name)
	{
		// SceneObjects keeps creation order, so when names repeat, the last-created active object
		// wins.
		return Engine.SceneObjects.LastOrDefault(o => o.activeInHierarchy && o.name == name);
	}

	static string dump(string name)
	{
		var text = new System.Text.StringBuilder();
		IEnumerable<GameObject> roots = Engine.SceneObjects.Where(o => o.transform.parent == null);
		if (name != null)
		{
			GameObject o = find(name);
			if (o == null) return "no active object " + name;
			roots = new[] { o };
		}
		foreach (GameObject root in roots) dumpObject(root.transform, 0, text);
		text.Append("sounds: " + string.Join(", ", Engine.SoundsPlayed));
		// Cleared here, so each dump lists only the sounds played since the previous dump.
		Engine.SoundsPlayed.Clear();
		// Frame clears the labels before OnGUI, so these come from the last frame only.
		if (Engine.GUILabels.Count > 0) text.Append("\nlabels: " + string.Join(", ", Engine.GUILabels));
		return text.ToString();
	}

	static void dumpObject(Transform t, int depth, System.Text.StringBuilder text)
	{
		// Tests activeSelf, so an inactive object hides its whole subtree; children are indented
		// two spaces per level.
		if (!t.gameObject.activeSelf) return;
		Vector3 p = t.position;
		text.Append(new string(' ', depth * 2) + t.gameObject.name + " (" + p.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.00", CultureInfo.InvariantCulture) + ")");
		SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
		if (sr != null && sr.sprite != null) text.Append(" sprite=" + sr.sprite.name);
		if (sr != null && !sr.enabled) text.Append(" (hidden)");
		TextMesh tm = t.GetComponent<TextMesh>();
		if (tm != null && !string.IsNullOrEmpty(tm.text)) text.Append(" text=\"" + tm.text + "\"");
		UnityEngine.UI.Text ut = t.GetComponent<UnityEngine.UI.Text>();
		if (ut != null && !string.IsNullOrEmpty(ut.text)) text.Append(" text=\"" + ut.text + "\"");
		Animator an = t.GetComponent<Animator>();
		if (an != null) text.Append(" state=" + Engine.StateName(an));
		text.Append("\n");
		foreach (Transform child in t) dumpObject(child, depth + 1, text);
	}
}
