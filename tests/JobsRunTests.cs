// The timed run, doping, power-ups, pause, doping control, results, score submission.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PowerUp;
using UnityEngine;
using Xunit;

public class JobsRunTests : GameTest
{
	[Fact]
	public void MainRun_FallsOrRunsOutOfTimeWithStumblesHopsPickupsAndHighscoreMarker()
	{
		RegisterAndGoToMain("LENA");
		// A new run starts at zero distance with a time bar of 365 to 373.
		string s = StartRun();
		Assert.Contains("Distance: 000000", s);
		Assert.Matches("TimeBar: 3(6[5-9]|7[0-3])", s);
		// Left alone, the runner falls. The run ends between 31 and 80 m with a fall-down reason.
		s = Until("screen: GameResults", 60);
		Submitted();
		int first = (int)Num(s, @"ThisRun: This run \| (\d+) m");
		Assert.InRange(first, 31, 80);
		Assert.Contains("event GameOver/Reason/FallDown", Hits());

		Press("Replay");
		Press("Play");
		// The replay is piloted until the " !" marker shows, and the new-highscore banner follows
		// within 0.6.
		s = Pilot(10, x => x.Contains(" !"));
		Assert.Contains("banner: GREAT! | NEW HIGHSCORE!", Do("wait 0.6"));
		Until("Game Taumel", 5);
		s = Pilot(60);
		string all = log.ToString();
		Assert.Contains("Game Hopping", all);
		Assert.Contains("Game Jumping", all);
		// Time bar values are collected from the whole log. At least one rise shows a pickup added
		// time.
		int[] bar = Regex.Matches(all, @"TimeBar: (\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
		Assert.Contains(Enumerable.Range(1, bar.Length - 1), i => bar[i] > bar[i - 1]);
		s = Until("screen: GameResults", 60);
		// The second run must end by timeout past 200 m and become the best. Its banner pads the
		// distance to six digits, so 245 reads 000245 m.
		Assert.Contains("event GameOver/Reason/Timeout", Hits());
		int second = (int)Num(s, @"ThisRun: This run \| (\d+) m");
		Assert.True(second > 200);
		Assert.Contains("Best: Best | " + second + " m", s);
		Assert.Contains("banner: " + second.ToString("000000") + " m | New highscore!", log.ToString() + s);
	}

	[Fact]
	public void Doping_PickupButtonBannerEffectComeDownAndSavedDamage()
	{
		RegisterAndGoToMain("MARA");
		StartRun();
		// The run is piloted until a Dope button appears. The indicator line names the dope picked
		// up, and its index selects the matching look and effect.
		string s = Pilot(20, x => x.Contains("[Dope]"));
		string[] names = { "Amphetamine", "Anabolic steroids", "EPO", "Narcotics" }, looks = { "Amphetamine", "Anabolika", "EPO", "Narcotic" };
		string[] fx = { "Top speed!", "Smash through obstacles!", "Endless dash!", "Time slows down!" };
		int d = Array.FindIndex(names, n => Line(s, "DopeIndicator:") == "DopeIndicator: " + n + " | TRY ME!");
		Assert.True(d >= 0, s);
		s = Do("press Dope");
		Assert.Contains("banner: " + names[d] + " | " + fx[d], s);
		Assert.DoesNotContain("[Dope]", s);
		s = Pilot(5, x => !x.Contains("banner"));
		Assert.Contains("look Runner" + looks[d], s);
		// Only narcotics change the time scale, to 0.75.
		if (d == 3) Assert.Contains("timescale 0.75", s);
		// Piloting for the dope's duration minus 3 brings the effect near its end. Up to 25 more
		// then pass until the look is gone.
		Pilot(new IDope[] { new Amphetamine(), new Anabolika(), new EPO(), new Narcotic() }[d].GetTimeDope() - 3f);
		s = Pilot(25, x => !x.Contains("look Runner"));
		Assert.Contains("run: Game", s);
		Assert.DoesNotContain("look Runner", s);
		Assert.DoesNotContain("timescale", s);
		// Waits at most 200 steps of 0.5 for the run to end.
		for (int i = 0; i < 200 && s.Contains("run:"); i++) s = Do("wait 0.5");
		Attributes a = Settings.Instance.LoadAttributes(), week = Settings.Instance.LoadCurrentGameWeekAttributes();
		float[] now = { a.Speed, a.Reaction, a.Stamina, a.Agility }, baseline = { week.Speed, week.Reaction, week.Stamina, week.Agility };
		// Damage is listed in the same order as the names. The doped attribute drops from 3 by it
		// in both the saved and the week baseline; EPO leaves 2.5.
		float[] damage = { 0.2f, 0.3f, 0.5f, 0.25f };
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(i == d ? 3f - damage[d] : 3f, now[i], 3);
			Assert.Equal(i == d ? 3f - damage[d] : 3f, baseline[i], 3);
		}
	}

	[Fact]
	public void PowerUps_LeadClearTrackBridgeAndAutodashInTheRun()
	{
		RegisterAndGoToMain("NINO");
		foreach (IPowerUp pu in new IPowerUp[] { new PULead(), new PUClearTrack(), new PUTopLevelBridge(), new PUAutodashBoost() }) PUManager.Instance.CHEAT_ADD_PU(pu);
		// With Lead chosen, the run opens with the head-start banner and AutoMove.
		string s = StartRun("Lead");
		Assert.Contains("banner: POWER-UP | HEAD START! | PU_Icon_Lead", s);
		// The x gained over 0.3 in AutoMove is kept as the lead pace, to compare with the autodash
		// later.
		float x = Num(Until("Game AutoMove"), @"at ([\d.]+),");
		s = Do("wait 0.3");
		Assert.Contains("Game AutoMove", s);
		float lead = Num(s, @"at ([\d.]+),") - x;
		s = Until("Game Running");
		// When control returns, the head start has put the runner at 300 or more with the time bar
		// still at least 365.
		Assert.True(Num(s, @"Distance: (\d+)") >= 300, s);
		Assert.True(Num(s, @"TimeBar: (\d+)") >= 365, s);
		Do("press Pause");
		Press("Quit");

		s = StartRun("ClearTrack");
		Assert.Contains("PUIndicator: CLEARTRACK", s);
		s = Do("press Consume");
		Assert.Contains("banner: POWER-UP | TRACK CLEARED! | PU_Icon_ClearTrack", s);
		Assert.DoesNotContain("[Consume]", s);
		// After clearing, no box enters in the next 18. A box enters again within 12 more.
		Pilot(18);
		Assert.DoesNotContain("box in", log.ToString());
		Assert.Contains("box in", Pilot(12, x => x.Contains("box in")));
		Do("press Pause");
		Press("Quit");

		s = StartRun("TopLevelBridge");
		s = Do("wait 0.5", "press Consume");
		Assert.Contains("banner: POWER-UP | BRIDGE AHEAD! | PU_Icon_TopLevelBridge", s);
		Assert.Contains("Game RemoteControlled", s);
		// Output from every tap during the bridge is collected. None of it may show a jump, and
		// the runner ends past x 150 and above y 10.5.
		string taps = "";
		for (int i = 0; i < 100 && !s.Contains("Game Running"); i++) taps += s = Do("tap", "wait 0.1");
		Assert.DoesNotContain("Game Jumping", taps);
		Assert.True(Num(s, @"at ([\d.]+),") > 150 && Num(s, @",([\d.]+)") > 10.5f, s);
		Do("press Pause");
		Press("Quit");

		// With Speed 9, autodash starts between 500 and 520 distance. It moves within 30 percent
		// of the lead pace and hands back control at 750 or more.
		Settings.Instance.SaveAttributes(new Attributes { Speed = 9 });
		StartRun("AutodashBoost");
		s = Pilot(40, x => x.Contains("AUTODASH"));
		Assert.Contains("banner: POWER-UP | AUTODASH! | PU_Icon_AutodashBoost", s);
		Assert.InRange(Num(s, @"Distance: (\d+)"), 500, 520);
		x = Num(Until("Game AutoMove"), @"at ([\d.]+),");
		s = Do("wait 0.3");
		Assert.Contains("Game AutoMove", s);
		Assert.InRange(Num(s, @"at ([\d.]+),") - x, 0.7f * lead, 1.3f * lead);
		s = Until("Game Running");
		Assert.True(Num(s, @"Distance: (\d+)") >= 750, s);
	}

	[Fact]
	public void Pause_FreezesResumesRestartsAndQuits()
	{
		RegisterAndGoToMain("OLGA");
		StartRun();
		// Pause shows no position rank. x stays within 1 over a wait of 2, and after Resume it
		// moves more than 5 in 1.
		Do("wait 1");
		string s = Do("press Pause");
		Assert.Contains("screen: GamePause", s);
		Assert.Contains("Position: --", s);
		float x = Num(s, @"at ([\d.]+),");
		Assert.Equal(x, Num(Do("wait 2"), @"at ([\d.]+),"), 1);
		s = Do("press Resume", "wait 1");
		Assert.Contains("screen: Game", s);
		Assert.True(Num(s, @"at ([\d.]+),") > x + 5, s);
		Do("press Pause");
		// Restart from pause returns to the selector, and the new run starts below x 3. Quit goes
		// to Main, leaving no run line.
		Assert.Contains("screen: PUSelector", Press("Restart"));
		s = Press("Play");
		Assert.True(Num(s, @"at ([\d.]+),") < 3, s);
		Do("press Pause");
		Assert.Contains("screen: Main", Press("Quit"));
		Assert.DoesNotContain("run:", Do("wait 1"));

		// Restart during training starts a fresh training run straight away, near x 0.
		Press("Attributes");
		Press("Train");
		Do("wait 1");
		Do("press Pause");
		s = Do("press Restart", "wait 0.2");
		Assert.Contains("screen: TrainingGame", s);
		Assert.Contains("run: Training Running", s);
		Assert.True(Num(s, @"at ([\d.]+),") < 5, s);
	}

	[Fact]
	public void DopingControl_CatchesADopedRunnerBlocksAndTellsTheServer()
	{
		RegisterAndGoToMain("PAUL");
		StartRun();
		string s = "";
		// Each try dopes and waits for the run to end. It replays until a doping control screen
		// appears, for at most 80 runs.
		for (int i = 0; i < 80 && !s.Contains("screen: GameDoping"); i++)
		{
			if (i > 0) { Press("Replay"); Press("Play"); }
			Pilot(20, x => x.Contains("[Dope]"));
			s = Do("press Dope");
			for (int j = 0; j < 200 && !s.Contains("screen: GameResults") && !s.Contains("screen: GameDoping"); j++) s = Do("wait 0.5");
		}
		Assert.Contains("Console: Sample A received", Until("Console:"));
		Assert.Contains("Comparing with athlete profile / Result ready", Until("Verdict: Positive", 60));
		// A positive verdict leads to MainBlocked with a block of five days. The server's
		// banned_until equals the block end formatted from the UTC time.
		Assert.Contains("screen: MainBlocked", Until("screen: MainBlocked", 10));
		Assert.True(Settings.Instance.UserBlocked);
		DateTime until = ServerManager.DateTimeFromUnixTimestampSeconds(Settings.Instance.UserBlockedUntilTime);
		Assert.InRange((until - DateTime.UtcNow).TotalDays, 4.99, 5.01);
		Assert.Equal(until.ToString("yyyy-MM-dd HH:mm:ss"), Get("player/" + Settings.Instance.UserId + "/").GetProperty("banned_until").GetString());
	}

	[Fact]
	public void Results_ShowScoreRanksQuickBoardAndReplay()
	{
		RegisterAndGoToMain("QUIRIN");
		StartRun();
		Until("screen: GameResults", 60);
		var me = Submitted();
		// The result shows the run as the best, matching the submitted score and the server's
		// ranks.
		string s = Do();
		int score = (int)Num(s, @"ThisRun: This run \| (\d+) m");
		Assert.Contains("Best: Best | " + score + " m", s);
		Assert.Equal(score, me.GetProperty("score").GetInt32());
		Assert.Contains("Worldwide: Worldwide | " + me.GetProperty("rank_global").GetInt32(), s);
		Assert.Contains("MyCountry: My country | " + me.GetProperty("rank").GetInt32(), s);
		s = Press("Scores");
		Assert.Contains("Best: " + score + " M", s);
		var list = Get("highscore/?limit=20").GetProperty("scores").EnumerateArray().ToArray();
		// Up to rows 0 to 6 of the server's top list are checked. The start moves to row 2 when it
		// holds more than 8 entries, so a 20-entry list checks rows 2 to 6.
		for (int i = list.Length > 8 ? 2 : 0; i < Math.Min(7, list.Length); i++)
			Assert.Contains(list[i].GetProperty("rank_global").GetInt32() + " | " + list[i].GetProperty("nickname").GetString() + " | " + list[i].GetProperty("score").GetInt32(), s);
		Assert.Contains("screen: GameResults", Press("Back"));
		Press("Replay");
		Assert.Contains("run: Game Running", Press("Play"));
	}

	[Fact]
	public void OfflineScore_IsCachedAndSentWhenTheAppResumesOnline()
	{
		RegisterAndGoToMain("RITA");
		int id = Settings.Instance.UserId;
		// Offline, the run's score is cached and the server has no entry. Going online between
		// pause and resume sends it and empties the cache.
		Do("offline");
		StartRun();
		string s = Until("screen: GameResults", 60);
		int score = (int)Num(s, @"ThisRun: This run \| (\d+) m");
		Assert.Equal(score, Settings.Instance.LoadOfflineScore().Score);
		Assert.Null(ServerEntry(id));
		Do("pause", "online", "resume");
		Assert.Equal(score, Submitted().GetProperty("score").GetInt32());
		Assert.Null(Settings.Instance.LoadOfflineScore());
	}
}
