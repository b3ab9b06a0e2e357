// Test base: one game server per process; before each test a fresh scene, empty PlayerPrefs and a new Driver.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	static readonly HttpClient http = new HttpClient();
	protected static readonly string server;
	protected Driver driver;

	static GameTest()
	{
		// Server answers come on pool threads while a test blocks one and steps frames on another; without
		// spare threads an answer can wait past the game's timeout, which counts in frame time.
		ThreadPool.SetMinThreads(16, 16);
		server = GameServer.Start(0).BaseUrl;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		UnityEngine.Debug.Enabled = false;
	}

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
		EngineHost.KeepPace = false;
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
		EtceteraAndroid.OpenAlert = null;
		lock (GoogleAnalyticsV3.Hits) GoogleAnalyticsV3.Hits.Clear();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Restart();
	}

	// The app started again: a new scene on the PlayerPrefs kept so far.
	protected string Restart()
	{
		EngineHost.Reset();
		Settings.Instance.InitPlayerPrefs();
		Tutorial.Instance.InitPlayerPrefs();
		UnityEngine.Time.timeScale = 1f;
		Scene.Build();
		driver = new Driver();
		return Do();
	}

	// Plays the commands; returns the screen printed after the last one.
	protected string Do(params string[] commands)
	{
		string s = commands.Length == 0 ? driver.Execute("look") : null;
		foreach (string c in commands) s = driver.Execute(c);
		return s;
	}

	// Presses a button, then OK on every tutorial AlertView that comes up.
	protected string Press(string button)
	{
		Assert.DoesNotContain("no button", Do("press " + button));
		return Dismiss();
	}

	protected string Dismiss()
	{
		string s = Do();
		for (int i = 0; i < 10 && s.Contains("alertview:"); i++) s = Do("press Ok");
		return s;
	}

	// Waits (game time, short steps that let server answers arrive; tutorial AlertViews answered) until the screen shows the text.
	protected string Until(string text, float seconds = 30f)
	{
		string s = Do();
		for (float t = 0; t < seconds && !s.Contains(text); t += 0.1f)
		{
			Thread.Sleep(1);
			s = Do(s.Contains("alertview:") ? "press Ok" : "wait 0.1");
		}
		Assert.Contains(text, s);
		return s;
	}

	protected string RegisterAndGoToMain(string name, bool liveTutorial = false)
	{
		if (!liveTutorial) Settings.Instance.ShowLiveTutorial = false;
		Do("tap", "press Name", "type " + name, "press Ok");
		Until("screen: Main");
		return Dismiss();
	}

	// Main -> game start -> power-up selector -> run.
	protected string StartRun(string powerUp = null)
	{
		Press("Play");
		Press("Play");
		if (powerUp != null) Press("Box" + powerUp);
		return Press("Play");
	}

	// Plays the run as a player would: hops at "!", slides under narrow passages, jumps gaps; logs each screen.
	protected readonly StringBuilder log = new StringBuilder();

	protected string Pilot(float seconds, Func<string, bool> stop = null, string jump = "tap")
	{
		string s = Do();
		for (float t = 0; t < seconds && s.Contains("run:") && (stop == null || !stop(s)); t += 0.05f)
		{
			string run = Line(s, "run:");
			bool ground = run.Contains("Running") || run.Contains("Sliding");
			float edge = Ahead(run, "edge"), narrow = Ahead(run, "narrow"), box = Ahead(run, "box");
			if (run.Contains(" !")) s = Do("tap");
			else if (run.Contains("Running") && narrow < 4f) s = Do("swipe down");
			else if (ground && edge < 2.5f) s = Do(jump);
			else
			{
				float w = Mathf.Clamp((Math.Min(edge, Math.Min(box, narrow)) - 6f) / 25f, 0.05f, 0.5f);
				s = Do("wait " + w.ToString("0.00", CultureInfo.InvariantCulture));
				t += w;
			}
			log.AppendLine(s);
		}
		return s;
	}

	// The distance to what the run line names ("edge", "box", "narrow"), or far away.
	protected static float Ahead(string s, string what)
	{
		Match m = Regex.Match(s ?? "", what + " in (-?[0-9.]+)");
		return m.Success ? float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : 999f;
	}

	protected static float Num(string s, string pattern)
	{
		return float.Parse(Regex.Match(s, pattern).Groups[1].Value, CultureInfo.InvariantCulture);
	}

	protected static string Line(string screen, string start)
	{
		return screen.Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith(start));
	}

	protected static JsonElement Get(string path)
	{
		return JsonDocument.Parse(http.GetStringAsync(server + path).Result).RootElement;
	}

	protected static JsonElement Post(string path, string form)
	{
		StringContent body = new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
		return JsonDocument.Parse(http.PostAsync(server + path, body).Result.Content.ReadAsStringAsync().Result).RootElement;
	}

	// The player's own highscore entry on the server, or null.
	protected static JsonElement? ServerEntry(int id)
	{
		JsonElement p = Get("highscore/?player=" + id).GetProperty("player");
		return p.ValueKind == JsonValueKind.Null ? null : p;
	}

	// Waits until the server holds the player's score (and the game had time to read the answer); returns the entry.
	protected JsonElement Submitted()
	{
		for (int i = 0; i < 100 && ServerEntry(Settings.Instance.UserId) == null; i++) Do("wait 0.1");
		Do("wait 0.5");
		return ServerEntry(Settings.Instance.UserId).Value;
	}

	protected static string[] Hits()
	{
		lock (GoogleAnalyticsV3.Hits) return GoogleAnalyticsV3.Hits.ToArray();
	}
}
