// Start program: runs one player command a line and prints what the player sees.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public class Driver
{
	/// <summary>
	/// Execute always steps the engine this many frames after a command, whatever it did, before
	/// Look prints the state, so effects that land a frame or two later still show in the same
	/// reply.
	/// </summary>
	const int SETTLE_FRAMES = 3;
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	/// <summary>
	/// Only soundsSeen has an initializer. urlsSeen and hitsSeen start at 0, so the first Look
	/// prints every url and analytics hit logged so far. soundsSeen starts at the current play
	/// count, so sounds played before the Driver existed are not reported.
	/// </summary>
	int urlsSeen, hitsSeen, soundsSeen = AudioSource.PlayCount;
	/// <summary>
	/// Mirrors only the pause and resume commands, for the "app paused" line in Look.
	/// </summary>
	bool appPaused;

	/// <summary>
	/// Parses one line into a lowercased command and the rest, runs it against the engine, settles,
	/// and returns Look's printout with any note on top; quit is the one command that returns
	/// without stepping or looking.
	/// </summary>
	public string Execute(string line)
	{
		// A null separator splits on whitespace, and the limit of 2 keeps inner spaces in the
		// argument: "press  Play Now" gives ["press", "Play Now"]. A null or blank line gives an
		// empty array, so cmd becomes "" and acts like look.
		string[] w = (line ?? "").Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		string cmd = w.Length > 0 ? w[0].ToLowerInvariant() : "", arg = w.Length > 1 ? w[1].Trim() : "";
		// The screen centre in pixels is the default point for tap, hold and swipe.
		Vector2 mid = new Vector2(Screen.width / 2f, Screen.height / 2f);
		string note = null;
		try
		{
			switch (cmd)
			{
				case "": case "look": break;
				case "press": note = Press(arg); break;
				case "type": note = Type(arg); break;
				// Same start and end point and no hold, so Touch sends only a Began frame and an
				// Ended frame.
				case "tap": Touch(mid, mid, 0); break;
				// The hold time is counted against EngineHost.FrameTime steps inside Touch, so it
				// is in the same unit as that frame time.
				case "hold": Touch(mid, mid, Num(arg)); break;
				case "tapat":
					// "tapat X Y": a missing Y throws IndexOutOfRangeException and a non-number
					// throws FormatException, and both become "bad argument" below.
					string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					Vector2 at = new Vector2(Num(xy[0]), Num(xy[1]));
					Touch(at, at, 0);
					break;
				case "swipe":
					// Right moves 300 pixels along x in one Moved frame. Down starts 150 above the
					// centre in y and ends 150 below it. Any other argument only sets the usage
					// note.
					if (arg == "right") Touch(mid, new Vector2(mid.x + 300, mid.y), 0);
					else if (arg == "down") Touch(new Vector2(mid.x, mid.y + 150), new Vector2(mid.x, mid.y - 150), 0);
					else note = "swipe right|down";
					break;
				case "char": note = Char(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
				// wait hands its number straight to EngineHost.Run.
				case "wait": EngineHost.Run(Num(arg)); break;
				// Answers the native alert by button label; a false result from PressAlertButton
				// becomes the note.
				case "alert": if (!EtceteraAndroid.PressAlertButton(arg)) note = "no alert button " + arg; break;
				case "pause": appPaused = true; EngineHost.ApplicationPause(true); break;
				case "resume": appPaused = false; EngineHost.ApplicationPause(false); break;
				// offline and online only change reachability, which Look reports as an "offline"
				// line.
				case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
				case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
				// quit returns before the settle frames and without a Look.
				case "quit": return "bye";
				default: note = "unknown command: " + cmd; break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			// Only argument parse and index failures are caught; any other exception from a
			// command propagates out of Execute.
			note = "bad argument: " + line;
		}
		// The settle frames also run after an unknown or bad command, so every reply reflects the
		// same number of frames after the command.
		for (int i = 0; i < SETTLE_FRAMES; i++) EngineHost.Step();
		return Look(note);
	}

	/// <summary>
	/// Parsed with the invariant culture, so "1.5" reads the same under any locale; text that is
	/// not a number throws FormatException, which Execute turns into a note.
	/// </summary>
	static float Num(string s) { return float.Parse(s, Inv); }
	/// <summary>
	/// One decimal, invariant: 12.349 prints "12.3".
	/// </summary>
	static string F(float v) { return v.ToString("0.0", Inv); }

	/// <summary>
	/// Scans every game object the host knows, keeping AlertViews that are active in the hierarchy,
	/// so an inactive registered prefab is never listed.
	/// </summary>
	static List<AlertView> OpenAlertViews()
	{
		return EngineHost.AllGameObjects.Select(g => g.GetComponent<AlertView>()).Where(a => a != null && a.gameObject.activeInHierarchy).ToList();
	}

	/// <summary>
	/// A screen counts as shown when its world x is within 0.01 of 0. Scene builds every screen at
	/// local x 100, so this is null until one is moved to the origin, or when there is no UI
	/// instance.
	/// </summary>
	static Transform ShownScreen()
	{
		UI ui = UI.Instance;
		return ui == null ? null : ui.screenTransforms.FirstOrDefault(t => Mathf.Abs(t.position.x) < 0.01f);
	}

	// A button on what is shown: an open AlertView is in front of the screen, a native alert in front of both.
	static string Press(string name)
	{
		// While a native alert is open nothing else can be pressed; it must be answered with the
		// alert command.
		if (EtceteraAndroid.OpenAlert != null) return "the alert is open: answer it with alert BUTTON";
		List<AlertView> views = OpenAlertViews();
		Transform screen = ShownScreen();
		// An open AlertView hides the shown screen's buttons: only the views' buttons are searched
		// while any view is open.
		IEnumerable<tk2dButton> buttons = views.Count > 0 ? views.SelectMany(v => v.GetComponentsInChildren<tk2dButton>())
			: screen != null ? screen.GetComponentsInChildren<tk2dButton>() : new tk2dButton[0];
		// The first enabled button whose object name matches exactly, case included; disabled
		// buttons are skipped even if named.
		tk2dButton b = buttons.FirstOrDefault(x => x.name == name && x.enabled);
		if (b == null) return "no button " + name;
		b.Press();
		return null;
	}

	// The older runner component: its first command puts it on its roof, then jump, dash, slide, stumble,
	// reset or values SPEED AGILITY STAMINA REACTION.
	static string Char(string[] a)
	{
		RoofRunnerChar c = Scene.RoofRunner;
		// The runner's root is left inactive by Scene.Build, so every char command, start
		// included, activates it first.
		c.transform.parent.gameObject.SetActive(true);
		switch (a.Length > 0 ? a[0] : "")
		{
			case "jump": c.Jump(); break;
			case "dash": c.Dash(); break;
			case "slide": c.Slide(); break;
			case "stumble": c.Stumble(); break;
			case "reset": c.Reset(); break;
			// values takes four numbers in this order; fewer throw IndexOutOfRangeException, which
			// Execute reports as a bad argument.
			case "values": c.SetNewValues(Num(a[1]), Num(a[2]), Num(a[3]), Num(a[4])); break;
			// start does nothing beyond the activation above.
			case "start": break;
			default: return "char start|jump|dash|slide|stumble|reset|values S A ST R";
		}
		return null;
	}

	// The on-screen keyboard: the text goes in while it is open, then it is closed as done.
	static string Type(string text)
	{
		// Only the most recently opened keyboard is considered, and only while it is active.
		TouchScreenKeyboard k = TouchScreenKeyboard.Last;
		if (k == null || !k.active) return "no keyboard open";
		k.text = text;
		// One frame runs with the new text while the keyboard is still active, so code that polls
		// it sees the text before it sees done.
		EngineHost.Step();
		k.done = true;
		k.active = false;
		return null;
	}

	// A touch from one point to another: Began, a fast Moved frame when they differ, Stationary while held, Ended.
	static void Touch(Vector2 from, Vector2 to, float hold)
	{
		// Every phase carries the host's frame time as its deltaTime.
		float dt = EngineHost.FrameTime;
		Input.PressMouse0();
		Input.SetTouch(new Touch { phase = TouchPhase.Began, position = from, deltaTime = dt });
		EngineHost.Step();
		// A Moved frame is sent only when the end point differs, and it carries the whole distance
		// at once: swipe right gives deltaPosition (300, 0).
		if (to.x != from.x || to.y != from.y)
		{
			Input.SetTouch(new Touch { phase = TouchPhase.Moved, position = to, deltaPosition = to - from, deltaTime = dt });
			EngineHost.Step();
		}
		// One Stationary frame per frame time until hold is reached; the 1e-4 margin keeps float
		// drift from adding a frame. With hold 0.1 and dt 0.02, t runs 0, 0.02, 0.04, 0.06 and
		// 0.08, so there are five frames. Hold 0 sends none.
		for (float t = 0; t < hold - 1e-4f; t += dt)
		{
			Input.SetTouch(new Touch { phase = TouchPhase.Stationary, position = to, deltaTime = dt });
			EngineHost.Step();
		}
		Input.SetTouch(new Touch { phase = TouchPhase.Ended, position = to, deltaTime = dt });
		EngineHost.Step();
		// The touch is cleared so later frames see no touch at all.
		Input.SetTouch(null);
	}

	/// <summary>
	/// Builds the printout in a fixed order: note, splash, screen, alert views, native alert,
	/// banners, keyboard, run, sound, music, runner, analytics, urls, offline, paused.
	/// </summary>
	string Look(string note)
	{
		StringBuilder sb = new StringBuilder();
		if (note != null) sb.AppendLine(note);
		if (Scene.Splash) sb.AppendLine("splash");
		Transform screen = ShownScreen();
		// The screen's name comes from its index in screenTransforms cast to UI.Screens, so that
		// array's order must follow the enum's order. Scene fills the array from the UI root's
		// children in creation order.
		sb.AppendLine("screen: " + (screen == null ? "none" : ((UI.Screens)Array.IndexOf(UI.Instance.screenTransforms, screen)).ToString()));
		if (screen != null) Describe(screen, sb);
		foreach (AlertView v in OpenAlertViews())
		{
			sb.AppendLine("alertview:");
			Describe(v.transform, sb);
		}
		EtceteraAndroid.Alert a = EtceteraAndroid.OpenAlert;
		if (a != null) sb.AppendLine("alert: " + a.title + " | " + a.message + " [" + a.positiveButton + "]" + (a.negativeButton != null ? " [" + a.negativeButton + "]" : ""));
		// A banner is printed only while it sits at x near 0 and its animation plays; Scene parks
		// all three at -1000.
		foreach (string name in new[] { "Alert_Generic", "DopeEffect", "HighEffect" })
		{
			GameObject g = GameObject.Find(name);
			if (g == null || Mathf.Abs(g.transform.position.x) > 0.01f || !g.animation.isPlaying) continue;
			// Non-empty texts, plus the icon's sprite name when the icon is active.
			IEnumerable<string> texts = g.GetComponentsInChildren<tk2dTextMesh>().Where(t => t.text != "").Select(t => t.text);
			Transform icon = g.transform.Find("Icon/Foreground");
			if (icon != null && icon.gameObject.activeInHierarchy) texts = texts.Append(icon.GetComponent<tk2dSlicedSprite>().CurrentSpriteName);
			sb.AppendLine("banner: " + string.Join(" | ", texts));
		}
		TouchScreenKeyboard k = TouchScreenKeyboard.Last;
		if (k != null && k.active) sb.AppendLine("keyboard: " + k.text);
		Run(sb);
		// Only the last clip played is named, even when several played since the previous Look.
		if (AudioSource.PlayCount != soundsSeen) sb.AppendLine("sound: " + AudioSource.LastPlayed);
		soundsSeen = AudioSource.PlayCount;
		GameObject cam = GameObject.Find("MainCamera");
		AudioSource music = cam != null ? cam.GetComponent<SoundMachine>().MusicTrack : null;
		if (music != null && music.clip != null) sb.AppendLine("music: " + music.clip.name + " " + F(music.volume));
		RoofRunnerChar c = Scene.RoofRunner;
		// y is printed minus 200 because Scene puts the runner's root at y 200, so the height is
		// relative to that root.
		if (c != null && c.gameObject.activeInHierarchy)
			sb.AppendLine("char: at " + F(c.transform.position.x) + "," + F(c.transform.position.y - 200) + " speed " + F(c.moveDirection.x) + (c.grounded ? " grounded" : " air")
				+ (c.dashing ? " dashing" : c.dashavailable ? " dash ready" : " dash in " + F(c.dashtimer)) + (c.sliding ? " sliding" : ""));
		// These loops print only the hits and urls added since the last Look and advance the
		// counters past them.
		for (; hitsSeen < GoogleAnalyticsV3.Hits.Count; hitsSeen++) sb.AppendLine("analytics: " + GoogleAnalyticsV3.Hits[hitsSeen]);
		for (; urlsSeen < EngineHost.OpenedUrls.Count; urlsSeen++) sb.AppendLine("url: " + EngineHost.OpenedUrls[urlsSeen]);
		if (Application.internetReachability == NetworkReachability.NotReachable) sb.AppendLine("offline");
		if (appPaused) sb.AppendLine("app paused");
		// TrimEnd drops the newline left by the last AppendLine.
		return sb.ToString().TrimEnd();
	}

	// The run: the runner's state and place, its look, what lies ahead.
	static void Run(StringBuilder sb)
	{
		GameManager gm = GameManager.Instance;
		Player p = Player.Instance;
		// Nothing is printed unless a game is running and the GameManager's object is active.
		if (gm == null || p == null || !gm.IsGameRunning || !gm.gameObject.activeInHierarchy) return;
		Vector3 pos = p.transform.position;
		sb.Append("run: " + gm.GameType + " " + p.currentState + " at " + F(pos.x) + "," + F(pos.y));
		// The first active model is the current look; model 0 is the default and is not named.
		GameObject look = p.PlayerModels.FirstOrDefault(m => m.activeSelf);
		if (look != null && look != p.PlayerModels[0]) sb.Append(" look " + look.name);
		if (p.exclam.renderer.enabled) sb.Append(" !");
		if (UnityEngine.Time.timeScale != 1f) sb.Append(" timescale " + UnityEngine.Time.timeScale.ToString("0.####", Inv));
		// The feet are taken as 1 unit below the player's position.
		float feet = pos.y - 1f;
		// Roofs on the runner's level: top at most 0.2 above the feet and less than 4 below them.
		// With the feet at 10, a run roof with its top at world 10 is kept, and a tutorial roof at
		// 1.9 is dropped.
		List<Bounds> level = Scene.Roofs.Where(r => r && r.gameObject.activeInHierarchy && r.bounds.max.y <= feet + 0.2f && r.bounds.max.y > feet - 4f)
			.Select(r => r.bounds).ToList();
		// Roofs overlapping a band 0.5 to either side of the runner count as underfoot.
		Bounds[] under = level.Where(b => b.min.x <= pos.x + 0.5f && b.max.x >= pos.x - 0.5f).ToArray();
		// Underfoot, the edge is the far end of the walkable surface. Otherwise the runner is over
		// a gap, and the distance to the nearest roof starting ahead is printed.
		if (under.Length > 0)
		{
			float end = under.Max(b => b.max.x);
			// Roofs that start within 0.01 of the current end and reach past it extend the
			// surface, so adjoining colliders count as one: a roof to 40 followed by one from 40
			// to 60 gives an edge at 60. End only grows, so the loop stops.
			for (Bounds[] next; (next = level.Where(b => b.min.x <= end + 0.01f && b.max.x > end).ToArray()).Length > 0; ) end = next.Max(b => b.max.x);
			sb.Append(" edge in " + F(end - pos.x));
		}
		else if (level.Any(b => b.min.x > pos.x)) sb.Append(" gap, roof in " + F(level.Where(b => b.min.x > pos.x).Min(b => b.min.x) - pos.x));
		// Only boxes with enabled colliders and beams whose collider is enabled are counted, so
		// smashed ones no longer show.
		Near(sb, "box", EngineHost.AllGameObjects.Select(g => g.GetComponent<BoxScript>()).Where(b => b != null && b.collider.enabled && b.gameObject.activeInHierarchy)
			.Select(b => b.transform.position), pos);
		Near(sb, "narrow", EngineHost.AllGameObjects.Select(g => g.GetComponent<Narrow>()).Where(n => n != null && n.importantBoxCol.enabled && n.gameObject.activeInHierarchy)
			.Select(n => n.importantBox.transform.position), pos);
		sb.AppendLine();
	}

	static void Near(StringBuilder sb, string what, IEnumerable<Vector3> at, Vector3 pos)
	{
		// Only things ahead of the runner, less than 60 units on and within 8 vertically, count;
		// the nearest one's distance is printed.
		float[] d = at.Where(a => a.x > pos.x && a.x < pos.x + 60f && Mathf.Abs(a.y - pos.y) < 8f).Select(a => a.x - pos.x).ToArray();
		if (d.Length > 0) sb.Append(", " + what + " in " + F(d.Min()));
	}

	// Texts, bars and buttons under root: alone when directly under it, else one line per parent; [Name] is a button.
	static void Describe(Transform root, StringBuilder sb)
	{
		List<Transform> order = new List<Transform>();
		Dictionary<Transform, List<string>> parts = new Dictionary<Transform, List<string>>();
		// The result of GetComponentsInChildren includes root itself, which is skipped.
		foreach (Transform t in root.GetComponentsInChildren<Transform>())
		{
			if (t == root) continue;
			bool button = IsButton(t);
			// An item gets its object name as a prefix only when it is grouped under a parent, so
			// a loose "TimeBar" prints as "373" while a bar inside a group prints as "Bar=50".
			string item = Item(t, !button && t.parent != root);
			if (item == null && !button) continue;
			// Buttons and direct children of root form their own group; anything deeper is grouped
			// under its parent. Labels on a button therefore print on the button's line, as in
			// "[Play] 2a_PlayButton1 | 2a_PlayButton2".
			Transform g = button || t.parent == root ? t : t.parent;
			if (!parts.ContainsKey(g))
			{
				parts[g] = new List<string>();
				// order keeps the first appearance of each group, so the lines follow the order in
				// which GetComponentsInChildren returns the transforms.
				order.Add(g);
			}
			if (item != null) parts[g].Add(item);
		}
		foreach (Transform g in order)
		{
			List<string> p = parts[g];
			// When every item is a single character they join with nothing between them: six digit
			// texts "0" give "Distance: 000000" and three strike points give "***".
			string items = string.Join(p.All(s => s.Length == 1) ? "" : " | ", p);
			// A button with no items prints alone as "[Pause]"; any other group always has at
			// least one item, since a group is only made for a button or an item.
			sb.AppendLine(IsButton(g) ? "[" + g.name + "]" + (items != "" ? " " + items : "") : g.name + ": " + items);
		}
	}

	static bool IsButton(Transform t)
	{
		// A disabled tk2dButton is not treated as a button, here or in Press.
		tk2dButton b = t.GetComponent<tk2dButton>();
		return b != null && b.enabled;
	}

	static string Item(Transform t, bool named)
	{
		tk2dTextMesh text = t.GetComponent<tk2dTextMesh>();
		// Empty text is skipped; a trailing newline is dropped and inner newlines become " / ".
		if (text != null) return text.text == "" ? null : text.text.TrimEnd('\n').Replace("\n", " / ");
		Renderer r = t.GetComponent<Renderer>();
		// A disabled renderer hides the object whatever else it carries.
		if (r != null && !r.enabled) return null;
		// A StrikePoint with an enabled renderer prints "*".
		if (r != null && t.name.StartsWith("StrikePoint")) return "*";
		tk2dSlicedSprite bar = t.GetComponent<tk2dSlicedSprite>();
		// A bar prints its width rounded to a whole number, which is how Scene's bars carry their
		// value.
		if (bar != null && t.name.Contains("Bar")) return (named ? t.name + "=" : "") + ((int)Math.Round(bar.dimensions.x)).ToString(Inv);
		// Quiz markers print right or wrong by whether the sprite name contains "Blue".
		if (bar != null && t.name == "Marker" && r != null) return bar.CurrentSpriteName.Contains("Blue") ? "right" : "wrong";
		// A White sprite whose colour is not plain white prints "selected".
		if (bar != null && t.name == "White" && !bar.color.Equals(Color.white)) return "selected";
		Animation anim = t.GetComponent<Animation>();
		// A playing clip prints its name, except the clip called "nothing".
		if (anim != null && anim.playingClip != null && anim.playingClip != "nothing") return (named ? t.name + "=" : "") + anim.playingClip;
		return null;
	}
}
