// The rules the jobs rest on: attributes, offline score hash, block, dash refill, dopes, training cap,
// quiz pool, power-up inventory, object pool, training pickup weighting, touch gestures and locks, query string.
using System;
using System.Collections.Generic;
using System.Linq;
using PowerUp;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
	[Fact]
	public void Attributes_AcceptOnly1To9AndRoundTripThroughSettings()
	{
		// Values outside 1 to 9 leave the default 3 and raise no event. Each accepted set raises
		// one, so five sets give 5.
		Attributes a = new Attributes();
		int updates = 0;
		a.UpdateEvent += (s, e) => updates++;
		a.Speed = 0.99f;
		a.Reaction = 9.01f;
		Assert.Equal(3f, a.Speed);
		Assert.Equal(3f, a.Reaction);
		Assert.Equal(0, updates);
		a.Speed = 1f;
		a.Reaction = 9f;
		a.Stamina = 4.25f;
		a.Agility = 7.5f;
		a.Education = 2.125f;
		Assert.Equal(5, updates);
		// The serialized order is speed, reaction, stamina, agility, education, joined by &.
		// Education starts at 1.
		Assert.Equal("3&3&3&3&1", new Attributes().Serialize());
		// With nothing saved, loading gives the defaults.
		Assert.Equal(3f, Settings.Instance.LoadAttributes().Speed);
		Settings.Instance.SaveAttributes(a);
		Attributes b = Settings.Instance.LoadAttributes();
		Assert.Equal(new[] { 1f, 9f, 4.25f, 7.5f, 2.125f }, new[] { b.Speed, b.Reaction, b.Stamina, b.Agility, b.Education });
	}

	[Fact]
	public void OfflineScore_StoresTheFirstKeepsTheBestAndDropsATamperedValue()
	{
		Settings s = Settings.Instance;
		Assert.Null(s.LoadOfflineScore());
		// The first score is stored. A lower one is ignored, and a higher one replaces it along
		// with its timestamp.
		s.SaveOfflineScore(new OfflineScore { Score = 120, Timestamp = 1400000000 });
		Assert.Equal(120, s.LoadOfflineScore().Score);
		s.SaveOfflineScore(new OfflineScore { Score = 100, Timestamp = 1400000100 });
		Assert.Equal(120, s.LoadOfflineScore().Score);
		s.SaveOfflineScore(new OfflineScore { Score = 150, Timestamp = 1400000200 });
		Assert.Equal(1400000200, s.LoadOfflineScore().Timestamp);
		// A stored value that no longer matches its hash loads as null, and both keys are deleted.
		// A missing hash also loads as null.
		PlayerPrefs.SetString("OFFLINE_SCORES_STORAGE_KEY", "9999|1400000200");
		Assert.Null(s.LoadOfflineScore());
		Assert.False(PlayerPrefs.HasKey("OFFLINE_SCORES_STORAGE_KEY") || PlayerPrefs.HasKey("OFFLINE_SCORES_HASH"));
		s.SaveOfflineScore(new OfflineScore { Score = 7, Timestamp = 1 });
		PlayerPrefs.DeleteKey("OFFLINE_SCORES_HASH");
		Assert.Null(s.LoadOfflineScore());
	}

	[Fact]
	public void Block_LastsFiveDaysFlushesScoresAndEndsWhenDeductedAway()
	{
		Settings s = Settings.Instance;
		// Registered offline: the player waits for the server until the app is online again.
		Do("offline", "tap", "press Name", "type nina", "press Ok");
		Until("screen: Main");
		// A cached score and a global rank are set so the block can be seen clearing both.
		s.SaveOfflineScore(new OfflineScore { Score = 50, Timestamp = 1 });
		ScoreManager.Instance.GlobalRank = 5;
		// The device's zone is not UTC; the block is counted in Unix time all the same.
		Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
		// ClearCachedData makes the runtime pick up the new TZ. The finally restores the zone even
		// if blocking throws.
		TimeZoneInfo.ClearCachedData();
		double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
		try { s.BlockUser(); }
		finally
		{
			Environment.SetEnvironmentVariable("TZ", null);
			TimeZoneInfo.ClearCachedData();
		}
		Assert.True(s.HasPreparedUser);
		Assert.True(s.UserBlocked);
		// Five days is 432000 seconds. One extra second covers the time between reading now and
		// blocking.
		Assert.InRange(s.UserBlockedUntilTime - now, 432000, 432001);
		Assert.Null(s.LoadOfflineScore());
		Assert.Equal(0, ScoreManager.Instance.GlobalRank);
		// InitPlayerPrefs reloads from PlayerPrefs, so the block is shown to be stored.
		s.InitPlayerPrefs();
		Assert.True(s.UserBlocked);
		double until = s.UserBlockedUntilTime;
		// Each hour deducts 3600 seconds. 2 hours plus 118 more makes 120, the full five days,
		// which ends the block and zeroes the stored flag.
		s.DeductUserBlock(2);
		Assert.Equal(until - 7200, s.UserBlockedUntilTime);
		Assert.True(s.UserBlocked);
		Assert.Contains("event Block/Deduct/Deducted", Hits());
		s.DeductUserBlock(118);
		Assert.False(s.UserBlocked);
		Assert.Equal(0, PlayerPrefs.GetInt("USER_BLOCKED_KEY"));
		s.InitPlayerPrefs();
		Assert.False(s.UserBlocked);
	}

	[Fact]
	public void DashBar_RefillsInATimeSetByStaminaAndStaysFullOnEpo()
	{
		RegisterAndGoToMain("XAVER");
		// With Stamina 9, a dash leaves the bar at 2 or less and a second dash 0.6 later fails.
		// The bar is full again, at 34, between 2.1 and 2.6.
		Settings.Instance.SaveAttributes(new Attributes { Stamina = 9 });
		StartRun();
		GameManager gm = GameManager.Instance;
		string s = Do("swipe right");
		Assert.Contains("Game Dashing", s);
		Assert.True(Num(s, @"DashBar: (\d+)") <= 2, s);
		Assert.DoesNotContain("Dashing", Do("wait 0.6", "swipe right"));
		Do("wait 1.5");
		Assert.False(gm.CanDash);
		s = Do("wait 0.5");
		Assert.True(gm.CanDash);
		Assert.Contains("DashBar: 34", s);

		Settings.Instance.SaveAttributes(new Attributes { Stamina = 3 });
		Do("press Pause");
		Press("Restart");
		Press("Play");
		gm.Dash();
		// With Stamina 3, the bar is only at 17 after 2.45. Dash(true) leaves dashing available.
		Assert.Contains("DashBar: 17", Do("wait 2.45"));
		Assert.False(gm.CanDash);
		gm.Dash(true);
		Assert.True(gm.CanDash);
	}

	[Fact]
	public void Dopes_ApplyTheirEffectAndComeDownInGameTimeThenRaiseCameDownOnTheMainThread()
	{
		RegisterAndGoToMain("YVONNE");
		StartRun();
		// Each dope writes its boost into the first record and its damage into the second. Each
		// came-down event stores the thread it ran on.
		IDope[] dopes = { new Amphetamine(), new Narcotic(), new Anabolika(), new EPO() };
		Attributes[] a = new Attributes[4], lt = new Attributes[4];
		List<int> cameDownOn = new List<int>();
		for (int i = 0; i < 4; i++)
		{
			a[i] = new Attributes();
			lt[i] = new Attributes();
			dopes[i].ApplyDope(ref a[i], ref lt[i]);
			dopes[i].CameDownEvent += (s, e) => cameDownOn.Add(Environment.CurrentManagedThreadId);
		}
		// Amphetamine gives speed 9 with damage to 2.8, and narcotics agility 9, 2.75 and time
		// scale 0.75. Anabolika damages reaction to 2.7 and EPO stamina to 2.5, and all damage
		// also reaches the week baseline.
		Assert.Equal(new[] { 9f, 2.8f }, new[] { a[0].Speed, lt[0].Speed });
		Assert.Equal(new[] { 9f, 2.75f, 0.75f }, new[] { a[1].Agility, lt[1].Agility, UnityEngine.Time.timeScale });
		Assert.Equal(2.7f, lt[2].Reaction, 4);
		Assert.Equal(2.5f, lt[3].Stamina);
		Assert.True(Player.Instance.IsOnAnabolika && Player.Instance.IsOnEPO);
		Attributes week = Settings.Instance.LoadCurrentGameWeekAttributes();
		Assert.Equal(new[] { 2.8f, 2.75f, 2.7f, 2.5f }, new[] { week.Speed, week.Agility, week.Reaction, week.Stamina }.Select(v => (float)Math.Round(v, 4)));

		float start = UnityEngine.Time.time;
		// Come-down runs in game time. By 2.6, three dopes have ended with agility 2, reaction 1
		// and stamina 1.5, while amphetamine speed is still between 3.5 and 8.
		foreach (IDope d in dopes) d.ComeDown();
		while (UnityEngine.Time.time - start < 2.6f) Do("wait 0.05");
		Assert.InRange(a[0].Speed, 3.5f, 8f);
		Assert.Equal(2f, a[1].Agility);
		Assert.Equal(1f, a[2].Reaction, 4);
		Assert.Equal(1.5f, a[3].Stamina);
		Assert.False(Player.Instance.IsOnAnabolika || Player.Instance.IsOnEPO);
		Assert.Equal(3, cameDownOn.Count);
		// The fourth event arrives only after 4.9 of game time and leaves speed at 2.5. All four
		// ran on the test's own thread.
		for (int i = 0; i < 200 && cameDownOn.Count < 4; i++) Do("wait 0.05");
		Assert.True(UnityEngine.Time.time - start >= 4.9f);
		Assert.Equal(Enumerable.Repeat(Environment.CurrentManagedThreadId, 4), cameDownOn);
		Assert.Equal(2.5f, a[0].Speed);
	}

	[Fact]
	public void Training_GainIsCappedAtTheWeeksBaselinePlusPoint8AndAt9()
	{
		RegisterAndGoToMain("ZORA");
		// The week baseline is stamina 8.5 with the rest at 3, so caps are speed 3.8, and stamina
		// min(9.3, 9) = 9.
		Settings.Instance.UpdateCurrentGameWeekAttributes(new Attributes { Stamina = 8.5f });
		Settings.Instance.SaveAttributes(new Attributes { Speed = 3.7f, Stamina = 8.9f });
		Press("Attributes");
		Press("Train");
		GameManager gm = GameManager.Instance;
		for (int i = 0; i < 30; i++)
		{
			gm.AddCollectible(TrainingPickup.Collectible.Speed);
			gm.AddCollectible(TrainingPickup.Collectible.Stamina);
		}
		gm.AddCollectible(TrainingPickup.Collectible.Reaction);
		gm.AddCollectible(TrainingPickup.Collectible.Reaction);
		string s = Until("screen: TrainingImprovement", 60);
		Assert.Contains("Speed: Speed | 160x | +0.800", s);
		Assert.Contains("Stamina: Stamina | 110x | +0.550", s);
		Attributes a = Settings.Instance.LoadAttributes();
		// The results are speed 3.7 capped at 3.8, stamina 8.9+0.55 capped at 9, and reaction
		// 3+2*0.005 = 3.01.
		Assert.Equal(new[] { 3.8f, 3.01f, 9f, 3f }, new[] { a.Speed, a.Reaction, a.Stamina, a.Agility }.Select(v => (float)Math.Round(v, 4)));
	}

	[Fact]
	public void Quiz_AsksEachQuestionOncePerRoundThenRefillsThePool()
	{
		// GetQuestion returns the same question until it is answered. Each round asks every
		// question once, and the pool then refills for the next round.
		Quiz quiz = new Quiz();
		int total = GameDataManager.Instance.GetQuizQuestions().Count;
		Assert.True(total >= 3);
		for (int round = 0; round < 2; round++)
		{
			HashSet<string> asked = new HashSet<string>();
			for (int i = 0; i < total; i++)
			{
				Question q = quiz.GetQuestion();
				Assert.Same(q, quiz.GetQuestion());
				Assert.True(asked.Add(q.question_text));
				quiz.ProcessAnswer(q.choices.FindIndex(c => c.is_correct == (i % 2 == 0)));
			}
		}
		Assert.Equal(total, quiz.Score);
		// Reset sets the quiz score back to 0.
		quiz.Reset();
		Assert.Equal(0, quiz.Score);
	}

	[Fact]
	public void PowerUpInventory_SelectsTakesOutOneAndEarnsTheDrawnOne()
	{
		PUManager pum = PUManager.Instance;
		// Selecting a type not in the inventory fails. GetSelectedPU hands out the selection once
		// and removes it, so a second call gives null and the count falls to 2.
		Assert.False(pum.SelectPU(typeof(PULead)));
		Assert.Null(pum.GetSelectedPU());
		PULead lead = new PULead();
		pum.CHEAT_ADD_PU(lead);
		pum.CHEAT_ADD_PU(new PULead());
		pum.CHEAT_ADD_PU(new PUClearTrack());
		Assert.True(pum.SelectPU(typeof(PULead)));
		Assert.Same(lead, pum.GetSelectedPU());
		Assert.Null(pum.GetSelectedPU());
		Assert.Equal(2, pum.Inventory.Count);
		Assert.True(pum.SelectPU(typeof(PUClearTrack)));
		// ClearSelectedPU drops a selection without taking it out of the inventory.
		pum.ClearSelectedPU();
		Assert.Null(pum.GetSelectedPU());
		Assert.False(pum.SelectPU(typeof(PUTopLevelBridge)));
		Assert.Equal(2, pum.Inventory.Count);

		IPowerUp earn = pum.PuEarnStorage;
		// EarnedPowerup appends the stored earn power-up and shows the earn banner.
		pum.EarnedPowerup();
		Assert.Same(earn, pum.Inventory.Last());
		Assert.Contains("banner: NEW POWER-UP | YOU EARNED A POWER-UP!", Do());
	}

	[Fact]
	public void ObjectPool_PlacesPartsEdgeToEdgeKeepsThreeRecyclesAndRepeatsTheWeeksCourse()
	{
		RegisterAndGoToMain("ADAM");
		StartRun();
		Do("press Pause");
		ObjectPool pool = GameManager.Instance.GetComponent<ObjectPool>();
		// Reset rebuilds the course. The pickup disabled here is enabled again once its part is
		// reused.
		pool.Reset();
		TimePickup taken = pool.usedElements.Peek().timePickups[0];
		taken.Disable();
		Func<string> course = () =>
		{
			List<string> names = new List<string>();
			for (int i = 0; i < 6; i++)
			{
				float at = pool.nextElementPosition;
				pool.PlaceNewPart();
				PoolElement e = pool.usedElements.Last();
				Assert.Equal(new Vector3(at, -45, 0), e.pTransform.position);
				// Parts sit at y -45, edge to edge: each moves the next position by
				// sizeType*4.75+9.5, so size 2 adds 19. The distinct parts in use grow 2, 3, then
				// stay at 3.
				Assert.Equal(at + (int)e.building.sizeType * 4.75f + 9.5f, pool.nextElementPosition);
				Assert.Equal(Math.Min(3, i + 2), pool.usedElements.Select(u => u.pTransform).Distinct().Count());
				names.Add(e.pTransform.name);
			}
			return string.Join(",", names);
		};
		string first = course();
		Assert.True(taken.collider.enabled);
		// Parts not in use are parked at y 1000.
		foreach (Transform t in pool.pool.Where(t => !pool.usedElements.Any(u => u.pTransform == t))) Assert.Equal(1000f, t.position.y);
		pool.Reset();
		// After Reset the same six parts come in the same order.
		Assert.Equal(first, course());
	}

	[Fact]
	public void TrainingPickups_FavourTheAttributeOfTheWeekShownOnScreen()
	{
		RegisterAndGoToMain("BERTA");
		Press("Attributes");
		Press("Train");
		Do("press Pause");
		ObjectPool pool = GameManager.Instance.GetComponent<ObjectPool>();
		// 40 resets of 24 pickups make 960. The week's type gets 62 to 78 percent and each other
		// type 5 to 16 percent. Index 0 is not counted.
		int[] count = new int[5];
		for (int i = 0; i < 40; i++)
		{
			pool.Reset();
			foreach (TrainingPickup p in pool.GetComponentsInChildren<TrainingPickup>(true)) count[(int)p.type]++;
		}
		int week = WeekManager.GameWeekNumberAbsolute % 4 + 1;
		Assert.InRange(count[week] / 960f, 0.62f, 0.78f);
		for (int t = 1; t <= 4; t++) if (t != week) Assert.InRange(count[t] / 960f, 0.05f, 0.16f);
	}

	[Fact]
	public void Touch_TapsSwipesAndCornersMakeTheMovesTutorialLocksAllow()
	{
		RegisterAndGoToMain("CHRIS");
		StartRun();
		GameManager gm = GameManager.Instance;
		// apex returns the highest y seen over the command and eight waits of 0.05.
		Func<string, float> apex = cmd =>
		{
			float top = Num(Do(cmd), @",(-?[\d.]+)");
			for (int i = 0; i < 8; i++) top = Math.Max(top, Num(Do("wait 0.05"), @",(-?[\d.]+)"));
			return top;
		};
		float tap = apex("tap");
		Assert.Contains("Game Running", Do("wait 0.3"));
		Assert.True(apex("hold 0.4") > tap + 1);
		// A tap at 1000,700 does not jump, while 50,50 does. On EPO, 50,50 does not jump and
		// 500,50 does.
		Assert.DoesNotContain("Jumping", Do("wait 0.6", "tapat 1000 700"));
		Assert.Contains("Jumping", Do("tapat 50 50"));

		Func<string> again = () => { Do("press Pause"); Press("Restart"); return Press("Play"); };
		again();
		gm.AddDope(DopePickup.Dope.EPO);
		Assert.DoesNotContain("Jumping", Do("wait 0.3", "tapat 50 50"));
		Assert.Contains("Jumping", Do("tapat 500 50"));
		// Lock 0 blocks jumps and lock 1 allows only jumps. Lock 2 adds slides, with a right swipe
		// also sliding, and lock 3 allows dashing.
		gm.tutoriallock = 0;
		Assert.DoesNotContain("Jumping", Do("wait 1", "tap"));
		gm.tutoriallock = 1;
		Assert.DoesNotContain("Sliding", Do("swipe down"));
		Assert.DoesNotContain("Dashing", Do("swipe right"));
		Assert.Contains("Jumping", Do("tap"));
		gm.tutoriallock = 2;
		Assert.Contains("Sliding", Do("wait 1", "swipe down"));
		Assert.Contains("Sliding", Do("swipe right"));

		again();
		gm.tutoriallock = 2;
		Assert.DoesNotContain("Dashing", Do("swipe right"));
		gm.tutoriallock = 3;
		Assert.Contains("Dashing", Do("swipe right"));
	}

	[Fact]
	public void QueryString_JoinsPairsInOrderUnescaped()
	{
		ServerManager sm = ServerManager.Instance;
		// Pairs keep insertion order and values are not escaped, so a space stays. An empty
		// dictionary gives an empty string.
		Assert.Equal("player=5&limit=20&country=AT", sm.ToQueryString(new Dictionary<string, object> { { "player", 5 }, { "limit", 20 }, { "country", "AT" } }));
		Assert.Equal("name=A B", sm.ToQueryString(new Dictionary<string, object> { { "name", "A B" } }));
		Assert.Equal("", sm.ToQueryString(new Dictionary<string, object>()));
	}
}
