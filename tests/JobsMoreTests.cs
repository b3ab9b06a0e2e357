// Training, quiz, tutorial run, sound, the older runner, analytics.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PowerUp;
using UnityEngine;
using Xunit;

public class JobsMoreTests : GameTest
{
	[Fact]
	public void Training_ShowsAttributesRunsFasterAndSavesTheCollectedGain()
	{
		// A fresh player has every attribute at 3, giving Bar=185 from 15+509*3/9. MaxBar=230
		// comes from the cap of 3.8.
		RegisterAndGoToMain("SARA");
		string s = Press("Attributes");
		Assert.Contains("Rank: Rank | Beginner", s);
		Assert.Contains("Fans: Fans | 327", s);
		Assert.Contains("Speed: Speed | 3.000 | Bar=185 | MaxBar=230", s);
		Assert.Contains("run: Training Running", Press("Train"));
		s = Pilot(12);
		// The log shows the training run went at time scale 1.0.
		Assert.Contains("timescale 1.0", log.ToString());
		// For at most 300 steps, the runner slides when something narrow is less than 4 ahead on
		// the run line and waits 0.2 otherwise. The loop stops when the improvement screen shows.
		for (int i = 0; i < 300 && !s.Contains("screen: TrainingImprovement"); i++) s = Do(Ahead(Line(s, "run:"), "narrow") < 4 ? "swipe down" : "wait 0.2");
		Attributes a = Settings.Instance.LoadAttributes();
		float[] saved = { a.Speed, a.Reaction, a.Stamina, a.Agility };
		string[] names = { "Speed", "Reaction", "Stamina", "Agility" };
		int total = 0;
		for (int i = 0; i < 4; i++)
		{
			// Each row gives a pickup count, the gain and the new value. Each pickup is worth
			// 0.005, so 12 pickups read +0.060 and 3.060, and the saved attribute must match.
			Match m = Regex.Match(s, names[i] + @": \w+ \| (\d+)x \| \+([\d.]+) \| GainBar=\d+ \| ([\d.]+) \|");
			int n = int.Parse(m.Groups[1].Value);
			total += n;
			Assert.Equal((n * 0.005f).ToString("0.000"), m.Groups[2].Value);
			Assert.Equal((3f + n * 0.005f).ToString("0.000"), m.Groups[3].Value);
			Assert.Equal(3f + n * 0.005f, saved[i], 4);
		}
		// At least one pickup must be counted, since with all counts at 0 the row checks hold
		// trivially.
		Assert.True(total > 0, s);
	}

	// Answers the shown question right or wrong, as a player who knows the answer.
	string Answer(bool right)
	{
		Question q = Quiz.Instance.GetQuestion();
		return Do("press Choice" + (1 + q.choices.FindIndex(c => c.is_correct == right)));
	}

	[Fact]
	public void Quiz_EarnsAPowerUpRaisesEducationAndShortensTheBlock()
	{
		RegisterAndGoToMain("TONI");
		// The player is blocked first so the quiz can be seen shortening the block.
		Settings.Instance.BlockUser();
		double blockedUntil = Settings.Instance.UserBlockedUntilTime;
		string s = Press("Quiz");
		Assert.Contains("BestStreak: Best streak | 0", s);
		Assert.Contains("Fans: Fans | 327", s);
		// With a block active, the ban line shows a time instead of --.
		Assert.DoesNotContain("Ban left | --", s);
		// The answer timer bar starts in the 360s or 370s.
		Assert.Matches("TimeBar: 3[67]\\d", Press("Play"));
		IPowerUp earn = PUManager.Instance.PuEarnStorage;
		// NumTriggerQuestions right answers in a row earn the stored power-up. The bar fills in
		// integer steps of 328*i/n; for example, with n=4 it reads 82, 164, 246, 328.
		int n = earn.NumTriggerQuestions;
		for (int i = 1; i <= n; i++)
		{
			s = Answer(true);
			Assert.Contains("| right", s);
			Assert.Contains("PowerUpBar=" + 328 * i / n, s);
			// When the next question arrives, Choice1 is listed as a button, not as a plain entry.
			if (i < n) Assert.DoesNotContain("Choice1: ", Until("[Choice1]"));
		}
		// The icon name drops the first two letters of the type name, so PULead gives
		// PU_Icon_Lead.
		string icon = "PU_Icon_" + earn.GetType().Name.Substring(2);
		Assert.Contains("banner: NEW POWER-UP | YOU EARNED A POWER-UP! | " + icon, s + Do("wait 0.1"));
		// After the earn, the bar starts again from 0. A wrong answer then ends the quiz.
		Assert.Contains("PowerUpBar=0", Until("[Choice1]"));
		Answer(false);
		s = Until("screen: QuizResult");
		Assert.Contains("RightAnswers: Right answers | " + n, s);
		// Each right answer takes one hour off the block and adds 0.025 education to the starting
		// 1. For example, 4 answers show -4 H, +0.1 and 1.100.
		Assert.Contains("BanLeft: Ban left | -" + n + " H", s);
		Assert.Contains("Education gained | +" + (0.025f * n) + " | " + n + "x", s);
		Assert.Contains("EducationNow: Education now | " + (1 + 0.025f * n).ToString("0.000"), s);
		Assert.Equal(blockedUntil - n * 3600, Settings.Instance.UserBlockedUntilTime, 3);
		// The streak becomes the best combo. The earned power-up appears in the inventory exactly
		// once.
		Assert.Equal(n, Settings.Instance.QuizHighestCombo);
		Assert.Single(PUManager.Instance.Inventory, p => p == earn);
	}

	[Fact]
	public void TutorialRun_TeachesEveryMoveBehindGestureLocksAndEndsInTheMainMenu()
	{
		// The extra argument leaves the live tutorial on, so Play opens the training track instead
		// of the start screen.
		RegisterAndGoToMain("UTE", true);
		string s = Press("Play");
		Assert.Contains("Explanation: Welcome to the training track! Tap to go on.", s);
		s = Do("tap");
		Assert.Contains("Explanation: Your runner runs by himself.", s);
		Assert.Contains("run: Tutorial Running", s);
		s = Do("tap", "tap");
		Assert.Contains("Explanation: Jump over the gaps!", s);
		// At this stage dash and slide are locked, so both swipes are ignored.
		Assert.DoesNotContain("Dashing", Do("wait 0.5", "swipe right"));
		Assert.DoesNotContain("Sliding", Do("swipe down"));
		var seen = new System.Collections.Generic.List<string>();
		// Each explanation read is answered: tap prompts get a tap, and practice texts are piloted
		// with hold, swipe right or tap until the text changes. A text seen twice in a row stops
		// the loop.
		for (int i = 0; i < 60 && !s.Contains("[End]"); i++)
		{
			string text = Line(s, "Explanation:");
			if (seen.Count > 0 && seen.Last() == text) break;
			seen.Add(text);
			if (text.EndsWith("Tap to go on.") || text.EndsWith("Tap to try it.")) s = Do("tap");
			else s = Pilot(60, x => Line(x, "Explanation:") != text, text.Contains("long") ? "hold 0.4" : text.Contains("Dash") ? "swipe right" : "tap");
		}
		Assert.Contains("Explanation: You are ready! Press Finish to start your career.", s);
		string[] practice = { "Jump over the gaps!", "Hold for the long jumps!", "Make the short jumps!", "Hop over the obstacles!", "Slide under the obstacles!", "Dash across the wide gaps!", "Collect all the clocks!" };
		// Substring(13) drops the 13-character "Explanation: " prefix. The distinct practice texts
		// must come in exactly this order.
		Assert.Equal(practice, seen.Where(t => !t.Contains("Tap to")).Select(t => t.Substring(13)).Distinct());
		// During the tutorial the log must have shown slide and dash states, a reward, a strike
		// and the amphetamine banner.
		foreach (string shown in new[] { "Tutorial Sliding", "Tutorial Dashing", "reward: great", "Strikes: *", "banner: Amphetamine | Top speed!" })
			Assert.Contains(shown, log.ToString());
		Assert.NotNull(GameObject.Find("Pill"));
		s = Press("End");
		Assert.Contains("screen: Main", s);
		// Finishing turns the live tutorial off both in memory and in PlayerPrefs, so Play now
		// leads to the normal start screen.
		Assert.False(Settings.Instance.ShowLiveTutorial);
		Assert.Equal(0, PlayerPrefs.GetInt("SHOW_LIVE_TUTORIAL"));
		Assert.Contains("screen: GameStart", Press("Play"));
	}

	[Fact]
	public void Sound_MusicFadesPerScreenAndEffectsPlayPerAction()
	{
		RegisterAndGoToMain("VERA");
		// Menu music reaches full volume on Main and drops to 0 on the start screen. Run music
		// rises once the run begins, and jumps and landings play their effects.
		Assert.Contains("music: MenuMusic 1.0", Do("wait 1.5"));
		Press("Play");
		Assert.Contains("music: MenuMusic 0.0", Do("wait 1.5"));
		Press("Play");
		Press("Play");
		Assert.Contains("music: RunMusic 1.0", Do("wait 1.5"));
		Assert.Contains("sound: Jump", Do("tap"));
		Assert.Contains("sound: Land", Until("sound: Land", 3));
		// Without a sound machine a banner and the dope animation still play and give the time back.
		GameManager gm = GameManager.Instance;
		gm.sm = GameObject.Find("Alert_Generic").GetComponent<AlertGeneric>().sm = null;
		gm.ShowInGameHighscoreAlert();
		Do("wait 2.5");
		Assert.Equal(1f, UnityEngine.Time.timeScale);
		// PlayDopeAnimation runs as a coroutine, so it is started through the game manager. The
		// EPO it applies stays active afterwards.
		gm.StartCoroutine(gm.PlayDopeAnimation(new EPO()));
		Do("wait 2.5");
		Assert.Equal(1f, UnityEngine.Time.timeScale);
		Assert.True(Player.Instance.IsOnEPO);
		Until("screen: GameResults", 60);
		// Results fade the run music out, and quitting brings the menu music back.
		Assert.Contains("music: RunMusic 0.0", Do("wait 1.5"));
		Press("Quit");
		Assert.Contains("music: MenuMusic 1.0", Do("wait 1.5"));
	}

	[Fact]
	public void RoofRunnerChar_RunsJumpsDashesWithCooldownSlidesAndStumbles()
	{
		// After setting values 5 5 3 3 and resetting, the grounded runner runs at 12 with dash
		// ready.
		string s = Do("char values 5 5 3 3", "char reset", "wait 2");
		Assert.Contains("speed 12.0 grounded dash ready", s);
		// The y taken from the position line must pass 1 within 0.2 of a jump.
		Assert.True(Num(Do("char jump", "wait 0.2"), @"char: at [\d.]+,([\d.]+)") > 1);
		Assert.Contains("grounded", Do("wait 2"));
		// A dash lifts speed into the 20s. It is still cooling after 4.6 and ready again by 5.4.
		Assert.Matches(@"speed 2[0-9.]+ air dashing", Do("char dash"));
		Assert.Contains("dash in", Do("wait 4.6"));
		Assert.Contains("dash ready", Do("wait 0.8"));
		// A slide halves the y scale and a reset restores 1. A second slide still shows sliding at
		// 2.5 and has ended by 3.1.
		Do("char slide", "wait 1", "char reset", "wait 0.5");
		Assert.Equal(1f, Scene.RoofRunner.transform.localScale.y);
		Do("char slide");
		Assert.Equal(0.5f, Scene.RoofRunner.transform.localScale.y);
		Assert.Contains("sliding", Do("wait 2.5"));
		Assert.DoesNotContain("sliding", Do("wait 0.6"));
		Assert.Equal(1f, Scene.RoofRunner.transform.localScale.y);
		// A stumble drops speed into the range 4.8 to 7.5.
		Assert.InRange(Num(Do("char stumble"), @"speed ([\d.]+)"), 4.8f, 7.5f);
		// A jump while a hop is awaited clears the hop flag and gives no upward movement.
		Scene.RoofRunner.awaitingHopInput = true;
		Do("char jump");
		Assert.False(Scene.RoofRunner.awaitingHopInput);
		Assert.True(Scene.RoofRunner.moveDirection.y <= 0);
		// With the third value at 10, dashtimemax is 4.8. A reset sets it back to 2.
		Do("char values 5 5 10 3");
		Assert.Equal(4.8f, Scene.RoofRunner.dashtimemax, 3);
		Do("char reset");
		Assert.Equal(2f, Scene.RoofRunner.dashtimemax, 3);
	}

	[Fact]
	public void Analytics_RecordsScreensAndGameEventsOnceTheSessionStarted()
	{
		RegisterAndGoToMain("WILL");
		// Registering starts the analytics session, after which screen views are recorded as hits.
		Assert.True(GoogleAnalyticsV3.getInstance().SessionStarted);
		Press("Highscores");
		Assert.Contains("screen Highscores", Hits());
		Press("Back");
		StartRun();
		Until("screen: GameResults", 60);
		string[] h = Hits();
		Assert.Contains("screen GameStart", h);
		Assert.Contains("screen PUSelector", h);
		// The regular start event must come before the fall-down reason. The doping flag must come
		// before the end event.
		int started = Array.IndexOf(h, "event Game/Regular/Started");
		Assert.True(started >= 0 && started < Array.IndexOf(h, "event GameOver/Reason/FallDown"));
		Assert.True(Array.IndexOf(h, "event GameOver/HasDoped/NO") < Array.IndexOf(h, "event Game/Regular/Ended"));
		Press("Quit");
		Press("Attributes");
		Press("Train");
		// Starting training records its own start event.
		Assert.Contains("event Game/Training/Started", Hits());
	}
}
