// App start, register, tutorial alerts, boards, game start, power-up selector, block screen, week, links.
using System;
using System.Linq;
using PowerUp;
using UnityEngine;
using Xunit;

public class JobsMenuTests : GameTest
{
	[Fact]
	public void AppStart_ShowsSplashThenRegisterOrTheVerifiedUsersMain()
	{
		// The first dump lists both the splash and the Register screen. Waiting 4.1 seconds is
		// enough for the splash to go without a tap.
		string s = Do();
		Assert.Contains("splash", s);
		Assert.Contains("screen: Register", s);
		Assert.DoesNotContain("splash", Do("wait 4.1"));
		// Starting the app stores the current absolute game week. Later week-change checks compare
		// against this value.
		Assert.Equal(WeekManager.GameWeekNumberAbsolute, Settings.Instance.CurrentGameWeek);
		RegisterAndGoToMain("ANNA");

		// Once a user is registered, a restart shows the splash again. A tap dismisses it at once,
		// and the verified user ends on Main, which lists the Quiz button.
		Assert.Contains("splash", Restart());
		Assert.DoesNotContain("splash", Do("tap"));
		Assert.Contains("[Quiz] Quiz", Until("screen: Main"));

		// The start check fails for an id the server has no player for. Later brings the alert
		// back on the next check. Register again resets the id to -1 and opens Register.
		Settings.Instance.UserId = 987654;
		Restart();
		Assert.Contains("alert: Server error | Your runner was not found on the server. Try again later or register again. [Later] [Register again]", Until("alert:"));
		Do("alert Later");
		Until("alert:");
		Do("alert Register again");
		Until("screen: Register");
		Assert.Equal(-1, Settings.Instance.UserId);
	}

	[Fact]
	public void Register_ChecksTheNameCreatesThePlayerOrKeepsItUntilOnline()
	{
		// A 2-character name is rejected locally, and so is one of 31 characters, the first length
		// past 30. Each alert must be dismissed with OK before the next attempt.
		Do("tap", "press Name", "type ab", "press Ok");
		Assert.Contains("alert: Error | Your name must have at least 3 characters. [OK]", Do());
		Do("alert OK", "press Name", "type " + new string('x', 31), "press Ok");
		Assert.Contains("Your name must not have more than 30 characters.", Do());
		// The stand-in answers an unknown path with an error, as the server does a request it rejects.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server + "player/");
		// With the base URL pointing at a path the server rejects, registration shows the generic
		// error alert and stores no user id.
		Do("alert OK", "press Name", "type erik", "press Ok");
		Assert.Contains("alert: ERROR | Sorry, a server error occured. Please try again later. [OK]", Until("alert:"));
		Assert.Equal(-1, Settings.Instance.UserId);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
		// Offline, the name is kept as a prepared user with id -1, and the player still reaches
		// Main.
		Do("alert OK", "offline", "press Name", "type dora", "press Ok");
		Until("screen: Main");
		Assert.True(Settings.Instance.HasPreparedUser);
		Assert.Equal(-1, Settings.Instance.UserId);

		// Back online, the restart sends the prepared user. The loop waits at most 100 steps of
		// 0.1 for an id, and the server then holds the name in upper case.
		Do("online");
		Restart();
		Until("screen: Main");
		for (int i = 0; i < 100 && Settings.Instance.UserId < 0; i++) Do("wait 0.1");
		Assert.False(Settings.Instance.HasPreparedUser);
		Assert.Equal("DORA", Get("player/" + Settings.Instance.UserId + "/").GetProperty("nickname").GetString());

		// After the user data is cleared, an online registration creates the player straight away,
		// again in upper case.
		Settings.Instance.CleanUserData();
		Restart();
		Do("tap", "press Name", "type carla", "press Ok");
		Until("screen: Main");
		Assert.Equal("CARLA", Get("player/" + Settings.Instance.UserId + "/").GetProperty("nickname").GetString());
	}

	[Fact]
	public void TutorialAlerts_SlowTimeAndAreShownUntilOkOnce()
	{
		// Hiding any alert view left from setup lets the test start from a time scale of 1.
		Shell.Instance.HideAlertView();
		Assert.Equal(1f, UnityEngine.Time.timeScale);
		Do("tap", "press Name", "type emil", "press Ok");
		// While the welcome tip is shown, time runs below 0.01. OK restores 1 and stores 0 under
		// the tip's key. The default 1 in GetInt would show up if the key were missing.
		Assert.Contains("Headline: WELCOME", Until("alertview:"));
		Assert.True(UnityEngine.Time.timeScale < 0.01f);
		Assert.DoesNotContain("alertview:", Do("press Ok"));
		Assert.Equal(1f, UnityEngine.Time.timeScale);
		Assert.Equal(0, PlayerPrefs.GetInt("TUTORIAL_0_KEY", 1));

		// The attributes screen chains two tips, each OK moving to the next. After the last one
		// its key is 0, and neither going back nor a restart shows a tip again.
		Assert.Contains("Text: These are your attributes", Do("press Attributes"));
		Assert.Contains("Text: Each week an attribute can grow by up to 0.8.", Do("press Ok"));
		Assert.DoesNotContain("alertview:", Do("press Ok"));
		Assert.Equal(0, PlayerPrefs.GetInt("TUTORIAL_13_KEY", 1));
		Assert.DoesNotContain("alertview:", Do("press Back"));
		Assert.DoesNotContain("alertview:", Restart() + Until("screen: Main"));

		// A chain whose next tip was seen before ends with the OK of the current one.
		PlayerPrefs.SetInt("TUTORIAL_16_KEY", 0);
		// InitPlayerPrefs reloads the tip flags so the key set above takes effect. The quiz tip
		// then closes with a single OK and time runs at 1 again.
		Tutorial.Instance.InitPlayerPrefs();
		Assert.Contains("Headline: QUIZ", Do("press Quiz", "press Play"));
		Assert.DoesNotContain("alertview:", Do("press Ok"));
		Assert.Equal(1f, UnityEngine.Time.timeScale);
	}

	[Fact]
	public void Highscores_ShowTheServersGlobalAndDomesticLists()
	{
		// Two players in different countries are posted with scores one apart. Both appear in the
		// global list, in score order.
		int hans = Post("player/", "country=DE&nickname=HANS").GetProperty("id").GetInt32();
		int sepp = Post("player/", "country=AT&nickname=SEPP").GetProperty("id").GetInt32();
		Post("highscore/", "player=" + hans + "&score=900001&timestamp=1");
		Post("highscore/", "player=" + sepp + "&score=900000&timestamp=1");
		RegisterAndGoToMain("FRIDA");
		Press("Highscores");
		// Until waits for the global list to arrive. Each row reads rank, nickname and score.
		string s = Until("HANS");
		Assert.Contains("Row01: 1 | HANS | 900001", s);
		Assert.Contains("Row02: 2 | SEPP | 900000", s);
		// The domestic list arrives after the global one; the player presses the tab again until it shows.
		s = Do("press MyCountry");
		for (int i = 0; i < 50 && !s.Contains("Row01: 1 | SEPP"); i++) s = Do("wait 0.1", "press MyCountry");
		Assert.Contains("Row01: 1 | SEPP | 900000", s);
		// The domestic list holds only the AT player, so the higher-scoring DE player is absent.
		Assert.DoesNotContain("HANS", s);
	}

	[Fact]
	public void GameStart_ShowsNoRanksBeforeAScoreThenTheServersRanks()
	{
		RegisterAndGoToMain("GUSTAV");
		// Before any score exists, both ranks on the start screen show --.
		string s = Press("Play");
		Assert.Contains("Worldwide: Worldwide | --", s);
		Assert.Contains("MyCountry: My country | --", s);
		Assert.Contains("screen: PUSelector", Press("Play"));
		Press("Play");
		Until("screen: GameResults", 60);
		var me = Submitted();
		Press("Quit");
		s = Press("Play");
		// After a finished run, the start screen shows the global and country ranks the server
		// returned for the submitted score.
		Assert.Contains("Worldwide: Worldwide | " + me.GetProperty("rank_global").GetInt32(), s);
		Assert.Contains("MyCountry: My country | " + me.GetProperty("rank").GetInt32(), s);
	}

	[Fact]
	public void PowerUpSelector_CountsSelectsAndUsesUpTheChosenPowerUp()
	{
		RegisterAndGoToMain("HEDI");
		PUManager pum = PUManager.Instance;
		// Two Lead and one Clear track give counts of 2X and 1X. The unowned bridge shows 0X and
		// has no button to press.
		pum.CHEAT_ADD_PU(new PULead());
		pum.CHEAT_ADD_PU(new PULead());
		pum.CHEAT_ADD_PU(new PUClearTrack());
		Press("Play");
		string s = Press("Play");
		Assert.Contains("[BoxLead] Lead | 2X", s);
		Assert.Contains("[BoxClearTrack] Clear track | 1X", s);
		Assert.Contains("BoxTopLevelBridge: Top-level bridge | 0X", s);
		Assert.Contains("no button", Do("press BoxTopLevelBridge"));
		// Selecting a box marks it, and selecting another moves the mark. Pressing the marked box
		// again clears it.
		Assert.Contains("[BoxLead] Lead | 2X | selected", Do("press BoxLead"));
		s = Do("press BoxClearTrack");
		// Carriage returns are removed so the newline check works on either line ending. The
		// newline right after 2X shows Lead lost its selected suffix.
		Assert.Contains("[BoxLead] Lead | 2X\n", s.Replace("\r", ""));
		Assert.Contains("Clear track | 1X | selected", s);
		Assert.DoesNotContain("selected", Do("press BoxClearTrack"));
		// Clear track is selected again before play, which gives a Consume button in the run.
		Do("press BoxClearTrack");
		Assert.Contains("[Consume]", Press("Play"));
		Do("press Pause");
		Press("Quit");
		Press("Play");
		s = Press("Play");
		// Starting the run with Clear track selected used it up without Consume being pressed. The
		// unselected Lead count stays at 2.
		Assert.Contains("BoxClearTrack: Clear track | 0X", s);
		Assert.Contains("[BoxLead] Lead | 2X", s);
	}

	[Fact]
	public void BlockedMain_CountsDownAndReleasesThePlayer()
	{
		RegisterAndGoToMain("IDA");
		// After BlockUser, leaving Main and coming back shows MainBlocked. Its countdown starts
		// just under five days, at 4D 23H 59M.
		Settings.Instance.BlockUser();
		Press("Highscores");
		string s = Press("Back");
		Assert.Contains("screen: MainBlocked", s);
		Assert.Contains("Days: 4D", s);
		Assert.Contains("Hours: 23H", s);
		Assert.Contains("Minutes: 59M", s);

		// Storing a block end 2.5 seconds ahead and restarting makes the countdown start at 0 to 2
		// seconds.
		PlayerPrefs.SetString("USER_BLOCKED_UNTIL_TIME_KEY", (ServerManager.GetCurrentUnixTimestampSeconds() + 2.5).ToString());
		PlayerPrefs.Save();
		Restart();
		s = Until("screen: MainBlocked");
		Assert.Matches("Seconds: 0[0-2]S", s);
		// With KeepPace on, the block runs out within the wait. Main then returns with the stored
		// block flag at 0.
		EngineHost.KeepPace = true;
		Until("screen: Main\n", 5f);
		Assert.False(Settings.Instance.UserBlocked);
		Assert.Equal(0, PlayerPrefs.GetInt("USER_BLOCKED_KEY"));
	}

	[Fact]
	public void NewGameWeek_StoresTheAttributeBaselineAndRotatesTheWeeksAttribute()
	{
		RegisterAndGoToMain("JAN");
		Attributes a = new Attributes { Speed = 4.5f };
		Settings.Instance.SaveAttributes(a);
		// Setting the stored week one behind, then pausing and resuming, triggers the week change.
		// It saves the current attributes, with Speed 4.5, as the week's baseline.
		Settings.Instance.CurrentGameWeek = WeekManager.GameWeekNumberAbsolute - 1;
		Do("pause", "resume");
		Assert.Equal(WeekManager.GameWeekNumberAbsolute, Settings.Instance.CurrentGameWeek);
		Assert.Equal(4.5f, Settings.Instance.LoadCurrentGameWeekAttributes().Speed);
		string s = Press("Attributes");
		// Bars lerp from 15 to 524 over the range 0 to 9. Speed 4.5 gives 269.5, shown rounded,
		// and MaxBar uses the weekly cap of baseline plus 0.8: 5.3 gives about 315.
		Assert.Contains("Speed: Speed | 4.500 | Bar=" + Mathf.Round(Mathf.Lerp(15, 524, 4.5f / 9)) + " | MaxBar=" + Mathf.Round(Mathf.Lerp(15, 524, 5.3f / 9)), s);

		Press("Train");
		s = Until("screen: TrainingImprovement");
		string[] week = { "SPEED", "REACTION", "STAMINA", "AGILITY" };
		// The attribute of the week cycles by the absolute week number modulo 4. For example, week
		// 10 gives index 2, STAMINA.
		Assert.Contains("AttributeOfTheWeek: Attribute of the week | " + week[WeekManager.GameWeekNumberAbsolute % 4], s);
	}

	[Fact]
	public void Links_OpenTheWebsiteAndTheEducationPage()
	{
		RegisterAndGoToMain("KURT");
		Press("Highscores");
		// Website opens the site root and Education opens a page under the player's country code.
		// The log then holds exactly these two URLs.
		Assert.Contains("url: http://www.game-site.example/", Do("press Website"));
		Press("Back");
		Press("Attributes");
		Assert.Contains("url: http://www.game-site.example/education/AT/", Do("press Education"));
		Assert.Equal(2, EngineHost.OpenedUrls.Count);
	}
}
