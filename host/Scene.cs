// Start program: builds in code the scene the Unity editor would hold, with blank art.
using System.Collections.Generic;
using UnityEngine;
using S = UI.Screens;

/// <summary>
/// Builds the whole scene in code, fills the public fields Driver reads, and keeps static build
/// state while each screen is being assembled.
/// </summary>
public static class Scene
{
	// Roofs the runner lands on (for the printout), the splash while it shows.
	public static readonly List<BoxCollider> Roofs = new List<BoxCollider>();
	/// <summary>
	/// The splash root, read by Driver to print "splash".
	/// </summary>
	public static GameObject Splash;
	// The older runner component on a long roof of its own, started by the first `char` command.
	public static RoofRunnerChar RoofRunner;

	const float ROOF = 55f, TUT_ROOF = 46.9f; 	// roof tops in building space (buildings sit at y = -45): y 10 and 1.9
	/// <summary>
	/// Labels created since the current screen began; FinishScreen hands them to that screen, and
	/// BuildScreens also reads the last two entries directly.
	/// </summary>
	static List<tk2dTextMesh> loc = new List<tk2dTextMesh>();
	/// <summary>
	/// The screen under construction, or null between screens.
	/// </summary>
	static AbstractScreen screen;
	/// <summary>
	/// The UI root, parent of every screen; its children are turned into screenTransforms at the
	/// end of BuildScreens.
	/// </summary>
	static Transform ui;
	/// <summary>
	/// explosion is the particle prefab handed to boxes and beams; gameGo is the root of the
	/// player, pool buildings and tutorial parts.
	/// </summary>
	static GameObject explosion, gameGo;
	static GameManager gm;
	static Player player;
	static UI uiScript;
	static SoundMachine sm;

	#region helpers

	// A child (or an inactive root, activated at the end) at a local position.
	static GameObject Go(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		// A root is made inactive at once so its components do not wake until Build activates the
		// roots in its chosen order; children follow their parent.
		GameObject go = new GameObject(name);
		if (parent == null) go.SetActive(false);
		else go.transform.parent = parent;
		// Set after parenting, so coordinates are local to the parent.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	static tk2dTextMesh Text(Transform p, string name, string text = "")
	{
		tk2dTextMesh t = Add<tk2dTextMesh>(Go(name, p));
		t.text = text;
		return t;
	}

	// A text named by its localization key; the screen localizes it.
	static tk2dTextMesh Label(Transform p, string key)
	{
		// The object's name and its first text are both the key, which is what the printout shows
		// until the screen localizes it.
		tk2dTextMesh t = Text(p, key, key);
		loc.Add(t);
		return t;
	}

	// A label and a value text grouped under one name.
	static tk2dTextMesh Pair(Transform p, string name, string key)
	{
		GameObject g = Go(name, p);
		Label(g.transform, key);
		// Returns the value text; the label sits beside it under the same group, so the printout
		// gives one line such as "Worldwide: 3a_WorldwidePosition".
		return Text(g.transform, "Value");
	}

	// A button; labels key+"1" and key+"2" as a designer would put on it.
	static tk2dButtonBTR Button(Transform p, string name, S show, GameObject target, string message, string key, params string[] args)
	{
		// Every button is a tk2dButtonBTR: it may show a screen, send a message with string
		// arguments to a target, or both.
		tk2dButtonBTR b = Add<tk2dButtonBTR>(Go(name, p));
		b.messageShowScreen = show;
		b.targetObject = target;
		b.messageName = message;
		b.messageArguments = new List<string>(args);
		if (key != null)
		{
			// These two labels are the last two added to loc, which BuildScreens relies on for the
			// game start button.
			Label(b.transform, key + "1");
			Label(b.transform, key + "2");
		}
		return b;
	}

	/// <summary>
	/// Only shows a screen: no target and no message.
	/// </summary>
	static tk2dButtonBTR Nav(Transform p, string name, S show, string key) { return Button(p, name, show, null, null, key); }

	static tk2dSlicedSprite Bar(Transform p, string name, float width = 50f)
	{
		tk2dSlicedSprite s = Add<tk2dSlicedSprite>(Go(name, p));
		// Height is fixed at 34. The width is the bar's value, and Driver prints it rounded.
		s.dimensions = new Vector2(width, 34);
		return s;
	}

	static MeshRenderer Rend(Transform p, string name, float x = 0, float y = 0, float z = 0)
	{
		return Add<MeshRenderer>(Go(name, p, x, y, z));
	}

	static MeshRenderer[] Rends(Transform p, string name, int n)
	{
		MeshRenderer[] r = new MeshRenderer[n];
		// Names are numbered from 1: Fan1 to Fan9.
		for (int i = 0; i < n; i++) r[i] = Rend(p, name + (i + 1));
		return r;
	}

	static BoxCollider Box(GameObject go, float cx, float cy, float sx, float sy, bool trigger, float cz = 0f, float sz = 1f)
	{
		BoxCollider c = Add<BoxCollider>(go);
		// Centre and size in the object's local space; depth defaults to 1 unit.
		c.center = new Vector3(cx, cy, cz);
		c.size = new Vector3(sx, sy, sz);
		c.isTrigger = trigger;
		return c;
	}

	// A trigger box child carrying T (bottom at y), in the runner's lane or, deep, in every lane.
	static T Trigger<T>(Transform p, string name, float x, float y, float width, float height, float depth = 1f) where T : Component
	{
		GameObject go = Go(name, p, x, y);
		// The box centre is raised by half the height, so the bottom sits at the given y. A depth
		// of 4 is what the comment above calls every lane.
		Box(go, 0, height / 2, width, height, true, 0, depth);
		return Add<T>(go);
	}

	static Animation Anim(GameObject go, float length, params string[] clips)
	{
		Animation a = Add<Animation>(go);
		// Every clip gets the same length.
		foreach (string c in clips) a.AddClip(c, length);
		return a;
	}

	static ParticleSystem Particles(Transform p, string name)
	{
		GameObject go = Go(name, p);
		// A child named "Particle System" gets a particle system too, but the parent's is
		// returned.
		Add<ParticleSystem>(Go("Particle System", go.transform));
		return Add<ParticleSystem>(go);
	}

	/// <summary>
	/// Textures are 4 by 4 unless a size is given.
	/// </summary>
	static Texture2D Tex(string name, int w = 4, int h = 4) { return new Texture2D(w, h) { name = name }; }

	static void Roof(Transform b, float x0, float x1, float top)
	{
		// The object sits at x0 and the box centre at half the width, so the roof spans x0 to x1,
		// 1 thick, with its top at `top`. Roof(start, -20, 40, 55) spans -20 to 40 with its top at
		// 55 in building space.
		BoxCollider c = Box(Go("Roof", b, x0), (x1 - x0) / 2, top - 0.5f, x1 - x0, 1, false, 0, 4);
		// Every roof is registered for Driver's edge and gap printout.
		Roofs.Add(c);
	}

	static NextStepTrigger NextStep(Transform b, float x, float bottom, float height, string tutorialName = null)
	{
		// The trigger is 1 wide and 4 deep, with its bottom at `bottom`.
		NextStepTrigger n = Trigger<NextStepTrigger>(b, "NextStep", x, bottom, 1, height, 4);
		// Any non-null name, "" included, marks a tutorial trigger. Part passes endName ?? "", so
		// every tutorial part's trigger is a tutorial trigger.
		n.isTutorialtrigger = tutorialName != null;
		n.tutorialtriggername = tutorialName;
		return n;
	}

	static T Screen<T>(string name) where T : AbstractScreen
	{
		// Finishing the previous screen first gives each screen exactly the labels created after
		// it started.
		FinishScreen();
		// Every screen starts at local x 100 under the UI root, so none counts as shown until it
		// is moved to x 0.
		screen = Add<T>(Go(name, ui, 100));
		return (T)screen;
	}

	static void FinishScreen()
	{
		// The collected labels become the screen's localizations, and a fresh list starts for the
		// next screen.
		if (screen != null) screen.localizations = loc.ToArray();
		loc = new List<tk2dTextMesh>();
		screen = null;
	}

	#endregion

	public static void Build()
	{
		// Roofs is static, so it is cleared so that a second Build does not keep the first one's
		// roofs.
		Roofs.Clear();
		GameObject shell = Go("Shell", null);
		Shell shellScript = Add<Shell>(shell);

		GameObject cam = Go("MainCamera", null, 10.5f, 12.35f, -13f);
		cam.tag = "MainCamera";
		Add<Camera>(cam);
		SmoothCam smoothCam = Add<SmoothCam>(cam);
		sm = Add<SoundMachine>(cam);
		shellScript.sm = sm;
		sm.Track1 = Add<AudioSource>(cam);
		sm.Track2 = Add<AudioSource>(cam);
		sm.MusicTrack = Add<AudioSource>(cam);
		// Music clip 0 is MenuMusic and clip 1 is RunMusic, each with a volume of 1.
		sm.music = new[] { new AudioClip { name = "MenuMusic", length = 60 }, new AudioClip { name = "RunMusic", length = 60 } };
		sm.musicvolume = new[] { 1f, 1f };
		// One clip per name, each 0.5 long.
		string[] sfx = { "TimePickup", "DopePickup", "UseDope", "Start", "Jump", "Land", "Hop", "Slide", "Dash", "Smash", "TimeIsUp", "FallDown", "Effect12", "RightAnswer", "WrongAnswer", "Effect15" };
		sm.sfx = new AudioClip[sfx.Length];
		for (int i = 0; i < sfx.Length; i++) sm.sfx[i] = new AudioClip { name = sfx[i], length = 0.5f };
		// The volumes array matches the clip count and, being new, holds 0 for every clip.
		sm.sfxvolume = new float[sfx.Length];

		explosion = Go("Explosion", null);
		Add<ParticleSystem>(explosion);
		Add<DestroyTimed>(explosion).destroytime = 1f;
		// Registered under "Explosion" in Resources as well as handed to each box and beam.
		Resources.Register("Explosion", explosion);

		// Banners: parked off screen, shown at (0, 1, -7) while their animation plays.
		GameObject alert = Go("Alert_Generic", null, -1000, -1000, -7);
		// The generic banner gets title and body texts and an icon whose Foreground sprite name
		// Driver prints.
		AlertGeneric alertGeneric = Add<AlertGeneric>(alert);
		Anim(alert, 2f, "Baranimation");
		alertGeneric.GenericAlertText1 = Text(alert.transform, "Title");
		alertGeneric.GenericAlertText2 = Text(alert.transform, "Text");
		alertGeneric.GenericIcon = Go("Icon", alert.transform);
		Add<tk2dSlicedSprite>(Go("Foreground", alertGeneric.GenericIcon.transform));
		GameObject dopeEffect = Go("DopeEffect", null, -1000, -1000, -7);
		GameObject highEffect = Go("HighEffect", null, -1000, -1000, -7);

		gameGo = Go("Game", null);
		gm = Add<GameManager>(gameGo);
		ObjectPool pool = Add<ObjectPool>(gameGo);
		TutorialPool tp = Add<TutorialPool>(gameGo);
		// The player must exist before the camera can follow it on the next line.
		BuildPlayer(smoothCam);
		smoothCam.playerGO = player.gameObject;

		// The dope and high banners are driven by the GameManager through these fields.
		gm.DopeEffect = Anim(dopeEffect, 2f, "Baranimation");
		gm.DopeEffectText1 = Text(dopeEffect.transform, "Dope");
		gm.DopeEffectText2 = Text(dopeEffect.transform, "Effect");
		gm.HighEffect = Anim(highEffect, 2f, "Baranimation");
		gm.HighEffectText1 = Text(highEffect.transform, "Distance");
		gm.HighEffectText2 = Text(highEffect.transform, "Text");

		// The start building: the run's roof above the tutorial's, fans.
		GameObject start = Go("BuildingStart", gameGo.transform, 0, -45);
		// The run roof, top at 55 (world 10), ends at 40. The tutorial roof below it, at 46.9
		// (world 1.9), reaches 45.
		Roof(start.transform, -20, 40, ROOF);
		Roof(start.transform, -20, 45, TUT_ROOF);
		// At y 40 and 25 tall, this trigger spans 40 to 65 and so covers both roof levels.
		NextStepTrigger startTrigger = NextStep(start.transform, 10, 40, 25);
		for (int i = 0; i < 2; i++)
		{
			// Fans at x 5 and 25, each tagged "fan".
			FansShower f = Fans(start.transform, 5 + 20 * i);
			f.gameObject.tag = "fan";
		}
		// The GameManager, the pool and the tutorial pool all share this one start trigger.
		gm.startingtrigger = pool.buildingStartTrigger = tp.buildingStartTrigger = startTrigger;

		// Pool: two buildings of each size, roofs leaving a 4.5 gap to the next placed part.
		Building.SizeType[] sizes = { Building.SizeType.S, Building.SizeType.M, Building.SizeType.L, Building.SizeType.XL };
		DopePickup.Dope[] dopes = { DopePickup.Dope.Amphetamine, DopePickup.Dope.Anabolika, DopePickup.Dope.EPO, DopePickup.Dope.Narcotic };
		pool.pool = new Transform[8];
		// sizes[i / 2] gives two buildings per size, variant i % 2, and dope (i + i / 2) % 4. i =
		// 0 to 7 yields dopes 0, 1, 3, 0, 2, 3, 1, 2, so each dope appears on two buildings of
		// different sizes.
		for (int i = 0; i < 8; i++) pool.pool[i] = PoolBuilding(sizes[i / 2], i % 2, dopes[(i + i / 2) % 4]);

		BuildTutorial(tp);
		GameObject backgrounds = BuildBackgrounds();

		// Parked at y -1000 with a trigger 40 tall and 4 deep.
		GameObject marker = Go("HighscoreMarker", null, 0, -1000);
		Box(marker, 0, 10, 1, 40, true, 0, 4);
		gm.highscoreTrackMarker = Add<HighscoreTrackMarker>(marker).transform;

		GameObject bridge = Go("TopLevelBridge", null, 0, -1000, -0.4f);
		// A deck 200 long whose top is level with the run roof; its end trigger sits at x 195.
		Box(Go("Deck", bridge.transform), 100, ROOF - 0.5f, 200, 1, false, -0.85f, 1);
		Box(Go("PUTopLevelBridgeEnd", bridge.transform, 195, ROOF), 0, 6, 1, 12, true, -0.85f, 4);
		gm.puTopLevelBridge = bridge.transform;

		GameObject uiGo = Go("UI", null);
		ui = uiGo.transform;
		uiScript = Add<UI>(uiGo);
		uiScript.gm = gm;
		uiScript.sm = sm;
		// Screens are built after the UI component exists and the GameManager is set, and the
		// AlertView prefab after them.
		BuildScreens(tp);
		BuildAlertView();

		Splash = Go("Splash", null);
		SplashScreen splash = Add<SplashScreen>(Splash);
		// A 1024 by 512 splash texture; the blocker gets a renderer of its own.
		splash.splashelladex = Tex("Splash", 1024, 512);
		splash.blocker = Go("SplashBlocker", null);
		Add<MeshRenderer>(splash.blocker);

		// Textures Tutorial01 to Tutorial17, named with two digits.
		for (int i = 1; i <= 17; i++) Resources.Register("Tutorial" + i.ToString("00"), Tex("Tutorial" + i.ToString("00"), 256, 256));
		Resources.Register("Trail/PULeadTrail", new Material { name = "PULeadTrail" });

		// A separate root at y 200 with a roof from -5 to 2000 whose top is 1 below it. It is not
		// in the activation list, so it stays inactive until Driver's first char command.
		GameObject rr = Go("RoofRunner", null, 0, 200);
		Roof(rr.transform, -5, 2000, -1f);
		GameObject body = Go("Body", rr.transform);
		// Same run values as the player's.
		RoofRunner = Add<RoofRunnerChar>(body);
		RoofRunner.charcont = Add<CharacterController>(body);
		RoofRunner.desiredspeed = new Vector3(10, 0, 0);
		RoofRunner.acceleration = new Vector3(0.5f, 0, 0);
		RoofRunner.jumpforce = new Vector3(0, 12.5f, 0);
		RoofRunner.dashforce = new Vector3(25, 0, 0);

		// Activation order: each Awake finds what it looks up.
		GameObject server = Go("ServerManager", null), pum = Go("PUManager", null);
		Add<ServerManager>(server);
		Add<PowerUp.PUManager>(pum);
		// Roots are activated in this order; the AlertView root and the RoofRunner root are absent
		// and stay inactive.
		foreach (GameObject root in new[] { shell, cam, alert, dopeEffect, highEffect, marker, bridge, backgrounds, gameGo, uiGo, server, pum, Splash, splash.blocker })
		{
			root.SetActive(true);
		}
	}

	static void BuildPlayer(SmoothCam smoothCam)
	{
		// The player is placed as a child of the game root.
		GameObject p = Go("Player", gameGo.transform, 1.5196f, 12.3496f);
		p.tag = "Player";
		Add<CharacterController>(p);
		player = Add<Player>(p);
		// Model 0, Runner, is the default look; the others follow the dope names.
		string[] looks = { "Runner", "RunnerAmphetamine", "RunnerNarcotic", "RunnerAnabolika", "RunnerEPO" };
		player.PlayerModels = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			player.PlayerModels[i] = Go(looks[i], p.transform);
			Add<MeshRenderer>(player.PlayerModels[i]);
			// Every model gets the same set of half-second clips.
			Anim(player.PlayerModels[i], 0.5f, "Start", "Run", "Jump", "Land", "Dash", "Hop", "Slide", "SlideRun", "Crash", "Taumel", "Smash");
		}
		// Run values: about 11 units/s at speed 3, a tap jump of about 9 units, a dash of about 9.
		player.desiredspeed = new Vector3(10, 0, 0);
		player.acceleration = new Vector3(0.5f, 0, 0);
		player.jumpforce = new Vector3(0, 12.5f, 0);
		player.dashforce = new Vector3(25, 0, 0);
		// A gravity of 30 with the jump force of 12.5 gives the jump in the comment above.
		player.gravity = 30f;
		player.theeffects = new ParticleSystem[5];
		for (int i = 0; i < 5; i++) player.theeffects[i] = Add<ParticleSystem>(Go("Effect" + i, p.transform));
		player.thecamera = smoothCam;
		player.sm = sm;
		// The exclamation mark sits 1.5 above the player and starts hidden; Driver prints "!"
		// while its renderer is enabled.
		player.exclam = Rend(p.transform, "Exclamation", 0, 1.5f).gameObject;
		player.exclam.renderer.enabled = false;
	}

	static FansShower Fans(Transform p, float x)
	{
		// Nine fan renderers at roof height.
		GameObject f = Go("Fans", p, x, ROOF);
		FansShower fs = Add<FansShower>(f);
		fs.fans = Rends(f.transform, "Fan", 9);
		return fs;
	}

	static TimePickup TimeItem(Transform p, float x, float y)
	{
		// A 1 by 1.5 trigger with a sprite and a pickup effect as children.
		TimePickup t = Trigger<TimePickup>(p, "TimePickup", x, y, 1, 1.5f);
		Add<tk2dSprite>(Go("NewSprite", t.transform));
		Add<ParticleSystem>(Go("PickupEffectTime", t.transform));
		return t;
	}

	static Obstacle Obstacle(Transform p, float x, float roof)
	{
		GameObject o = Go("Obstacle", p, x, roof);
		Obstacle ob = Add<Obstacle>(o);
		GameObject box = Go("Box", o.transform);
		// The box is 1 unit square, resting on the roof.
		Box(box, 0, 0.5f, 1, 1, true);
		BoxScript bs = Add<BoxScript>(box);
		bs.box = Add<tk2dSprite>(box);
		Add<MeshRenderer>(box);
		bs.explode = Particles(box.transform, "Explode");
		bs.exploasionPrefab = explosion;
		GameObject zone = Go("Boxtrigger", o.transform);
		// The approach zone runs from 6 before the obstacle to 1.5 after it, and 3 high.
		Box(zone, -2.25f, 1.5f, 7.5f, 3, true);
		Add<BoxTrigger>(zone);
		return ob;
	}

	// A beam at head height (slide under it) with its approach zone, smashed on Anabolika.
	static void NarrowPassage(Transform p, float x, float roof)
	{
		GameObject n = Go("Narrow", p, x, roof);
		// The Narrow zone covers the 4 units before the passage, 3 high.
		Box(n, -2, 1.5f, 4, 3, true);
		Narrow narrow = Add<Narrow>(n);
		narrow.importantBox = Go("Beam", n.transform, 0.5f);
		Add<MeshRenderer>(narrow.importantBox);
		// The beam's collider runs from 1.3 to 5.0 above the roof, leaving 1.3 of room under it;
		// Driver reads this collider's enabled flag.
		narrow.importantBoxCol = Box(narrow.importantBox, 0, 3.15f, 1, 3.7f, false);
		narrow.explosion = Particles(n.transform, "Explosion");
		narrow.exploasionPrefab = explosion;
	}

	static Transform PoolBuilding(Building.SizeType size, int variant, DopePickup.Dope dope)
	{
		// Width grows by 4.75 per step of the size's underlying value, from 5; an underlying value
		// of 2 gives a width of 14.5.
		float w = (int)size * 4.75f + 5f;
		// Pool buildings are parked at y 1000.
		GameObject b = Go("Building" + size + variant, gameGo.transform, 0, 1000);
		Transform t = b.transform;
		Add<Building>(b).sizeType = size;
		Roof(t, 0, w, ROOF);
		NextStep(t, 2, ROOF, 12);
		// Pickups and fans are placed at fractions of the roof width, so they scale with size.
		TimeItem(t, w * 0.25f, ROOF + 0.5f);
		// The comparison uses the enum's order: sizes from L up get a second time pickup.
		if (size >= Building.SizeType.L) TimeItem(t, w * 0.9f, ROOF + 0.5f);
		DopePickup d = Trigger<DopePickup>(t, "DopePickup", w * 0.7f, ROOF + 0.5f, 1, 1.5f);
		d.type = dope;
		Add<MeshRenderer>(d.gameObject);
		for (int i = 0; i < 3; i++)
		{
			TrainingPickup tr = Trigger<TrainingPickup>(t, "TrainingPickup", w * (0.2f + 0.28f * i), ROOF + 0.5f, 1, 1.5f);
			Add<tk2dSprite>(Go("Sprite", tr.transform));
		}
		Fans(t, w * 0.1f);
		// Every building gets an obstacle except variant 0 of size S.
		if (variant == 1 || size != Building.SizeType.S) Obstacle(t, w * 0.5f, ROOF);
		// Only variant 1 of sizes other than S gets a beam.
		if (variant == 1 && size != Building.SizeType.S) NarrowPassage(t, w * 0.85f, ROOF);
		return t;
	}

	// Tutorial parts, in building space at the lower level; gaps pairs (start, end).
	static Transform Part(int i, float w, string endName, params float[] gaps)
	{
		// Parts are parked at x -1000, y -45.
		GameObject b = Go("TutorialPart" + i, gameGo.transform, -1000, -45);
		Add<Building>(b);
		float x = 0;
		// Gaps are read in pairs. Each pair ends the current roof at its start, puts a reset
		// trigger under the gap, and starts the next roof at its end.
		for (int g = 0; g < gaps.Length; g += 2)
		{
			Roof(b.transform, x, gaps[g], TUT_ROOF);
			// The reset trigger fills the gap's width, 2 tall, from 4 below the roof top. For
			// Part(4, 60, ..., 25, 30), it is centred at 27.5 and 5 wide, between roofs 0 to 25
			// and 30 to 60.
			TutorialReset r = Trigger<TutorialReset>(b.transform, "TutorialReset", (gaps[g] + gaps[g + 1]) / 2, TUT_ROOF - 4, gaps[g + 1] - gaps[g], 2);
			// Resets put the runner back at x 3, 1.2 above the roof.
			r.resetposition = Go("ResetPosition", b.transform, 3, TUT_ROOF + 1.2f).transform;
			x = gaps[g + 1];
		}
		Roof(b.transform, x, w, TUT_ROOF);
		// Each part ends with its next-step trigger 5 before its right end.
		NextStep(b.transform, w - 5, TUT_ROOF, 12, endName ?? "");
		return b.transform;
	}

	static void BuildTutorial(TutorialPool tp)
	{
		tp.gm = gm;
		Transform[] parts = new Transform[13];
		// Parts 0 to 3 are plain 40-unit roofs without an end name.
		for (int i = 0; i < 4; i++) parts[i] = Part(i, 40, null);
		parts[4] = Part(4, 60, "SequenceOneEnd", 25, 30);		// jump
		parts[5] = Part(5, 60, "SequenceTwoEnd", 25, 35);		// long jump (hold)
		parts[6] = Part(6, 60, "SequenceThreeEnd", 25, 28.5f);	// short jump
		parts[7] = Part(7, 60, "SequenceFourEnd");				// hop over a box
		parts[8] = Part(8, 60, "SequenceFiveEnd");				// slide under a beam
		parts[9] = Part(9, 60, "SequenceSixEnd", 25, 32);		// dash
		parts[10] = Part(10, 60, "SequenceSevenEnd", 40, 44);	// time pickups, dope
		parts[11] = Part(11, 40, null, 25, 29);
		parts[12] = Part(12, 40, null, 25, 29);
		// Rewards go on parts 4, 5, 6, 8, 9 and 12, at 38, or at 32 on part 12.
		for (int i = 0; i < 13; i++)
			if (i >= 4 && i != 7 && i != 10 && i != 11) Trigger<TutorialReward>(parts[i], "TutorialReward", i == 12 ? 32 : 38, TUT_ROOF, 1, 6);

		Obstacle ob = Obstacle(parts[7], 30, TUT_ROOF);
		// The box reset trigger at 36 sits past the box at 30.
		TutorialBoxReset boxReset = Trigger<TutorialBoxReset>(parts[7], "TutorialBoxReset", 36, TUT_ROOF, 1, 6);
		boxReset.resetposition = Go("ResetPosition", parts[7], 3, TUT_ROOF + 1.2f).transform;
		// The box scripts are gathered including inactive ones, and the first box's sprite is the
		// graphic to restore.
		boxReset.pickupgroupscripts = ob.GetComponentsInChildren<BoxScript>(true);
		boxReset.pickupgraphic = new[] { boxReset.pickupgroupscripts[0].box };

		NarrowPassage(parts[8], 30, TUT_ROOF);
		// This reset sits just before the beam, between 1.2 and 2.6 above the roof.
		TutorialReset low = Trigger<TutorialReset>(parts[8], "TutorialReset", 29.15f, TUT_ROOF + 1.2f, 1.5f, 1.4f);
		low.resetposition = Go("ResetPosition", parts[8], 3, TUT_ROOF + 1.2f).transform;

		TimePickup[] times = new TimePickup[3];
		for (int i = 0; i < 3; i++)
		{
			// Time pickups at 8, 12 and 16, with their reset trigger after them at 20.
			times[i] = TimeItem(parts[10], 8 + 4 * i, TUT_ROOF + 0.5f);
			times[i].tutgm = gm;
		}
		TutorialTimeReset timeReset = Trigger<TutorialTimeReset>(parts[10], "TutorialTimeReset", 20, TUT_ROOF, 1, 6);
		timeReset.pickupgroup = times;
		timeReset.resetposition = Go("ResetPosition", parts[10], 3, TUT_ROOF + 1.2f).transform;
		// The dope step at 26 uses dope type 1 and the GameManager's dope banner.
		TutorialUseDope useDope = Trigger<TutorialUseDope>(parts[10], "TutorialUseDope", 26, TUT_ROOF, 1, 6);
		useDope.gm = gm;
		useDope.pl = player;
		useDope.dopetype = 1;
		useDope.dopeGraphic = Rend(parts[10], "Pill", 26, TUT_ROOF + 1).gameObject;
		useDope.DopeEffect = gm.DopeEffect;
		useDope.DopeEffectText1 = gm.DopeEffectText1;
		useDope.DopeEffectText2 = gm.DopeEffectText2;
		// The dash hint at 37 comes just before the gap from 40 to 44.
		Trigger<TutorialDash>(parts[10], "TutorialDash", 37, TUT_ROOF, 2, 3).playr = player;
		for (int i = 11; i < 13; i++)
		{
			// Parts 11 and 12 each get a jump hint at 23.5 before their gap at 25, and a go
			// trigger at 5.
			Trigger<TutorialJump>(parts[i], "TutorialJump", 23.5f, TUT_ROOF, 3, 3).playr = player;
			Trigger<TutorialGo>(parts[i], "TutorialGo", 5, TUT_ROOF, 1, 6);
		}
		tp.tutpool = parts;
		// These widths must match the w passed to Part, in the same order.
		tp.tutpoolwidths = new float[] { 40, 40, 40, 40, 60, 60, 60, 60, 60, 60, 60, 40, 40 };
	}

	static GameObject BuildBackgrounds()
	{
		GameObject bg = Go("Backgrounds", null);
		// Sky and suns sit at depths 80 and 70, behind the layers at 30 to 50.
		gm.Background4 = Rend(bg.transform, "Sky", 0, 10, 80);
		gm.TwoSuns = new Renderer[] { Rend(bg.transform, "SunDay", 0, 25, 70), Rend(bg.transform, "SunDawn", 0, 5, 70) };
		gm.backgroundLayers = new BackgroundLayers[3];
		Renderer[][] layers = new Renderer[3][];
		for (int l = 0; l < 3; l++)
		{
			GameObject layer = Go("Layer" + (l + 1), bg.transform);
			BackgroundLayers bl = gm.backgroundLayers[l] = Add<BackgroundLayers>(layer);
			bl.bgLayers = new Transform[2];
			layers[l] = new Renderer[2];
			for (int i = 0; i < 2; i++)
			{
				// Two panels per layer, 60 apart; each image is scaled 60 by 40 and placed deeper
				// for later layers.
				GameObject panel = Go("Panel" + (i + 1), layer.transform, 60 * i);
				MeshRenderer r = Rend(panel.transform, "Image", 0, 10, 30 + 10 * l);
				r.transform.localScale = new Vector3(60, 40, 1);
				// Each panel's trigger at x 30 spans y -40 to 50, 4 deep, and knows its layer,
				// panel and renderer.
				BgNextStepTrigger t = Trigger<BgNextStepTrigger>(panel.transform, "BgNextStep", 30, -40, 1, 90, 4);
				t.script = bl;
				t.bgContainer = panel.transform;
				t.polyRenderer = r;
				bl.bgLayers[i] = panel.transform;
				layers[l][i] = r;
			}
		}
		gm.Backgrounds1 = layers[0];
		gm.Backgrounds2 = layers[1];
		gm.Backgrounds3 = layers[2];
		string[] kinds = { "Day", "Dawn", "Training" };
		Texture2D[][] tex = new Texture2D[3][];
		for (int k = 0; k < 3; k++)
		{
			tex[k] = new Texture2D[4];
			// Four textures per kind, named Day1 to Day4, Dawn1 to Dawn4 and Training1 to
			// Training4.
			for (int i = 0; i < 4; i++) tex[k][i] = Tex(kinds[k] + (i + 1));
		}
		gm.dayTextures = tex[0];
		gm.dawnTextures = tex[1];
		gm.trainingTextures = tex[2];
		return bg;
	}

	static Blackboard Board(Transform t, int rows)
	{
		Blackboard bb = Add<Blackboard>(Go("Board", t));
		for (int r = 1; r <= rows; r++)
		{
			// Rows are named Row01 upward, each with Nr, Name and Points texts.
			GameObject row = Go("Row" + r.ToString("00"), bb.transform);
			Add<BlackboardRow>(row);
			Text(row.transform, "Nr");
			Text(row.transform, "Name");
			Text(row.transform, "Points");
		}
		// Both score buttons send their message to the screen that holds the board.
		tk2dButtonBTR w = Button(t, "Worldwide", S.NONE, t.gameObject, "TK2D_ShowGlobalScores", null);
		Label(w.transform, "2b_Worldwide");
		bb.globalButton = Add<tk2dSlicedSprite>(w.gameObject);
		tk2dButtonBTR d = Button(t, "MyCountry", S.NONE, t.gameObject, "TK2D_ShowDomesticScores", null);
		bb.domesticButton = Add<tk2dSlicedSprite>(d.gameObject);
		bb.domesticButtonLabel = Text(d.transform, "Country");
		return bb;
	}

	static void BuildScreens(TutorialPool tp)
	{
		GameObject uiGo = ui.gameObject;
		// The order of these Screen calls is the child order of the UI root, and so the order of
		// screenTransforms, which Driver maps to UI.Screens by index.
		ScreenRegister reg = Screen<ScreenRegister>("ScreenRegister");
		Transform t = reg.transform;
		Label(t, "1c_Title");
		reg.playerName = Text(t, "PlayerName");
		// The Name button opens the keyboard and carries only a hint label.
		Label(Button(t, "Name", S.NONE, reg.gameObject, "TK2D_OpenKeyboard", null).transform, "1c_Playername_Hint");
		Button(t, "Ok", S.NONE, reg.gameObject, "TK2D_ValidateInput", "1c_OkButton");

		ScreenMain main = Screen<ScreenMain>("ScreenMain");
		t = main.transform;
		main.playButton = Nav(t, "Play", S.GameStart, "2a_PlayButton");
		Nav(t, "Highscores", S.Highscores, "2a_HighscoreButton");
		Nav(t, "Attributes", S.TrainingAttributes, "2a_AttributesButton");
		Nav(t, "Quiz", S.QuizBeginning, "2a_QuizButton");

		ScreenHighscores hs = Screen<ScreenHighscores>("ScreenHighscores");
		t = hs.transform;
		Label(t, "2b_Title");
		hs.blackboard = Board(t, 10);
		Button(t, "Website", S.NONE, uiGo, "TK2D_OpenWebsite", "2b_WebButton");
		Nav(t, "Back", S.Main, "2b_BackButton");

		ScreenMainBlocked mb = Screen<ScreenMainBlocked>("ScreenMainBlocked");
		t = mb.transform;
		Label(t, "2c_Title");
		Label(t, "2c_Text");
		mb.blockedDD = Text(t, "Days");
		mb.blockedHH = Text(t, "Hours");
		mb.blockedMM = Text(t, "Minutes");
		mb.blockedSS = Text(t, "Seconds");
		Nav(t, "Quiz", S.QuizBeginning, "2c_QuizButton");
		Nav(t, "Highscores", S.Highscores, "2a_HighscoreButton");
		Nav(t, "Attributes", S.TrainingAttributes, "2a_AttributesButton");

		ScreenGameStart gs = Screen<ScreenGameStart>("ScreenGameStart");
		t = gs.transform;
		gs.gm = gm;
		Label(t, "3a_Title");
		gs.globalRank = Pair(t, "Worldwide", "3a_WorldwidePosition");
		gs.localRank = Pair(t, "MyCountry", "3a_MyCountryPosition");
		gs.playButton = Button(t, "Play", S.NONE, null, null, "3a_StartButton");
		// The last two labels in loc are 3a_StartButton1 and 3a_StartButton2, added by the Button
		// call above.
		gs.playButtonTitle = loc[loc.Count - 2];
		gs.playButtonDesc = loc[loc.Count - 1];
		Nav(t, "Back", S.Main, "2b_BackButton");

		ScreenGame sg = Screen<ScreenGame>("ScreenGame");
		t = sg.transform;
		sg.gm = gm;
		Label(t, "3b_Time");
		Label(t, "3b_Dash");
		Label(t, "3b_Distance");
		GameObject digits = Go("Distance", t);
		sg.distanceChars = new tk2dTextMesh[6];
		// Digits are created from 5 down to 0, so Digit5 is the first child and the printout reads
		// them left to right in that order.
		for (int i = 5; i >= 0; i--) sg.distanceChars[i] = Text(digits.transform, "Digit" + i, "0");
		sg.timeBar = Bar(t, "TimeBar", 373);
		sg.dashBar = Bar(t, "DashBar", 34);
		tk2dButtonBTR dope = Button(t, "Dope", S.NONE, uiGo, "TK2D_UseDope", null);
		Label(dope.transform, "3b_DopeButton");
		Add<tk2dSlicedSprite>(dope.gameObject);
		sg.dopeButtonGO = dope.gameObject;
		DopeIndicator di = sg.dopeIndicator = Add<DopeIndicator>(Go("DopeIndicator", t));
		di.dopes = new GameObject[4];
		string[] dopeNames = { "Amphetamine", "Anabolika", "EPO", "Narcotic" };
		for (int i = 0; i < 4; i++) di.dopes[i] = Add<tk2dSprite>(Go(dopeNames[i], di.transform)).gameObject;
		di.spikes = new[] { Go("Spike1", di.transform), Go("Spike2", di.transform) };
		di.dopeName = Text(di.transform, "DopeName");
		di.tryMe = Text(di.transform, "TryMe", "TRY ME!");
		tk2dButtonBTR consume = Button(t, "Consume", S.NONE, sg.gameObject, "TK2D_ConsumePU", null);
		Label(consume.transform, "3b_ConsumePU");
		Add<tk2dSlicedSprite>(consume.gameObject);
		sg.puConsumeButton = consume.gameObject;
		PUIndicator pi = sg.puConsumeIndicator = Add<PUIndicator>(Go("PUIndicator", t));
		pi.particles = Add<ParticleSystem>(Go("Particles", pi.transform)).gameObject;
		pi.spikes = new[] { Go("Spike1", pi.transform), Go("Spike2", pi.transform) };
		pi.puName = Text(pi.transform, "PUName");
		// The pause button's object is also handed to the GameManager.
		gm.pauseButtonGO = Button(t, "Pause", S.NONE, uiGo, "TK2D_TogglePause", null).gameObject;

		ScreenGameDoping gd = Screen<ScreenGameDoping>("ScreenGameDoping");
		t = gd.transform;
		Label(t, "3c_DopingControl");
		Label(t, "3c_DopingText");
		gd.console = Text(t, "Console");
		gd.barsParent = Go("Samples", t).transform;
		for (int i = 1; i <= 8; i++)
		{
			tk2dSlicedSprite s = Bar(gd.barsParent, "Sample" + i, 20);
			// Samples are resized to 20 by 10 after Bar sets them to 20 by 34.
			s.dimensions = new Vector2(20, 10);
			Add<DopeControlBarAnimation>(s.gameObject);
		}
		gd.verdict = Text(t, "Verdict");

		ScreenGameResults gr = Screen<ScreenGameResults>("ScreenGameResults");
		t = gr.transform;
		Label(t, "3d_Result");
		gr.score = Pair(t, "Best", "3d_Best");
		gr.score2 = Pair(t, "ThisRun", "3d_LastRun");
		gr.globalRank = Pair(t, "Worldwide", "3d_WorldwidePosition");
		gr.localRank = Pair(t, "MyCountry", "3d_MyCountryPosition");
		Nav(t, "Quit", S.Main, "3d_MainmenuButton");
		Button(t, "Replay", S.NONE, uiGo, "TK2D_ReplayGame", "3d_RestartButton");
		Nav(t, "Scores", S.GameQuickHighscores, "3d_ScoresButton");

		ScreenGameQuickHighscores qh = Screen<ScreenGameQuickHighscores>("ScreenGameQuickHighscores");
		t = qh.transform;
		Label(t, "3e_Title");
		qh.score = Text(t, "Best");
		qh.blackboard = Board(t, 7);
		Nav(t, "Back", S.GameResults, "3e_BackButton");

		ScreenGamePause gp = Screen<ScreenGamePause>("ScreenGamePause");
		t = gp.transform;
		Label(t, "3f_GamePaused");
		gp.currentPosText = Text(t, "Rank");
		Button(t, "Resume", S.NONE, uiGo, "TK2D_TogglePause", "3f_ResumeButton");
		Button(t, "Restart", S.NONE, uiGo, "TK2D_RestartGame", "3f_RestartButton");
		Nav(t, "Quit", S.Main, "3f_QuitButton");

		ScreenTrainingAttributes ta = Screen<ScreenTrainingAttributes>("ScreenTrainingAttributes");
		t = ta.transform;
		Label(t, "4a_Title");
		ta.nickname = Pair(t, "Runner", "4a_PlayernameText");
		ta.rankCategory = Pair(t, "Rank", "4a_RankText");
		ta.fans = Pair(t, "Fans", "4a_FansText");
		tk2dTextMesh[] values = new tk2dTextMesh[5];
		tk2dSlicedSprite[] bars = new tk2dSlicedSprite[10];
		string[] attrs = { "Speed", "Reaction", "Stamina", "Agility", "Education" };
		for (int i = 0; i < 5; i++)
		{
			values[i] = Pair(t, attrs[i], "4a_" + attrs[i]);
			// Bar and MaxBar sit in the attribute's group, so the printout shows them on its line
			// as Bar= and MaxBar= widths.
			bars[2 * i] = Bar(values[i].transform.parent, "Bar");
			bars[2 * i + 1] = Bar(values[i].transform.parent, "MaxBar");
		}
		ta.labelSpeed = values[0]; ta.barSpeed = bars[0]; ta.barSpeedMax = bars[1];
		ta.labelReaction = values[1]; ta.barReaction = bars[2]; ta.barReactionMax = bars[3];
		ta.labelStamina = values[2]; ta.barStamina = bars[4]; ta.barStaminaMax = bars[5];
		ta.labelAgility = values[3]; ta.barAgility = bars[6]; ta.barAgilityMax = bars[7];
		ta.labelEducation = values[4]; ta.barEducation = bars[8]; ta.barEducationMax = bars[9];
		ta.trainButton = Nav(t, "Train", S.TrainingGame, "4a_TrainingButton");
		Button(t, "Education", S.NONE, uiGo, "TK2D_OpenEducation", "4a_EducateButton");
		Nav(t, "Back", S.Main, "4a_BackButton");

		ScreenTrainingGame tg = Screen<ScreenTrainingGame>("ScreenTrainingGame");
		t = tg.transform;
		tg.gm = gm;
		Label(t, "4b_Collected");
		Label(t, "4b_Dash");
		tg.collectiblesText = new tk2dTextMesh[4];
		// Collected counts exist only for the first four attributes; Education has none.
		for (int i = 0; i < 4; i++) tg.collectiblesText[i] = Text(t, attrs[i]);
		tg.dashBar = Bar(t, "DashBar", 34);
		Button(t, "Pause", S.NONE, uiGo, "TK2D_TogglePause", null);

		ScreenTrainingImprovement ti = Screen<ScreenTrainingImprovement>("ScreenTrainingImprovement");
		t = ti.transform;
		Label(t, "4c_Title");
		Label(t, "4c_WeeklyImprovement");
		Label(t, "4c_Total");
		ti.weekNumber = Pair(t, "Week", "4c_Week");
		ti.attributeOfTheWeekText = Pair(t, "AttributeOfTheWeek", "4c_AttributeOfTheWeek");
		ti.attributOfTheWeekBar = Add<tk2dSlicedSprite>(Go("Icon", ti.attributeOfTheWeekText.transform.parent));
		ti.rankCategory = Pair(t, "Rank", "4c_RankText");
		// Per attribute: three texts (collected, gain, total) and three bars (gain, total, max),
		// three slots apart.
		tk2dTextMesh[] imp = new tk2dTextMesh[12];
		tk2dSlicedSprite[] ib = new tk2dSlicedSprite[12];
		for (int i = 0; i < 4; i++)
		{
			Transform g = Go(attrs[i], t).transform;
			Label(g, "4a_" + attrs[i]);
			imp[3 * i] = Text(g, "Collected");
			imp[3 * i + 1] = Text(g, "Gain");
			ib[3 * i] = Bar(g, "GainBar");
			imp[3 * i + 2] = Text(g, "Total");
			ib[3 * i + 1] = Bar(g, "TotalBar");
			ib[3 * i + 2] = Bar(g, "MaxBar");
		}
		ti.collectedSpeedImp = imp[0]; ti.labelSpeedImp = imp[1]; ti.labelSpeedTotal = imp[2];
		ti.barSpeedImp = ib[0]; ti.barSpeedTotal = ib[1]; ti.barSpeedMaxTotal = ib[2];
		ti.collectedReactionImp = imp[3]; ti.labelReactionImp = imp[4]; ti.labelReactionTotal = imp[5];
		ti.barReactionImp = ib[3]; ti.barReactionTotal = ib[4]; ti.barReactionMaxTotal = ib[5];
		ti.collectedStaminaImp = imp[6]; ti.labelStaminaImp = imp[7]; ti.labelStaminaTotal = imp[8];
		ti.barStaminaImp = ib[6]; ti.barStaminaTotal = ib[7]; ti.barStaminaMaxTotal = ib[8];
		ti.collectedAgilityImp = imp[9]; ti.labelAgilityImp = imp[10]; ti.labelAgilityTotal = imp[11];
		ti.barAgilityImp = ib[9]; ti.barAgilityTotal = ib[10]; ti.barAgilityMaxTotal = ib[11];
		Nav(t, "Replay", S.TrainingGame, "4c_ReplayButton");
		Nav(t, "Back", S.Main, "4c_BackButton");

		ScreenQuizBeginning qb = Screen<ScreenQuizBeginning>("ScreenQuizBeginning");
		t = qb.transform;
		Label(t, "5a_Title");
		Label(t, "5a_Text");
		qb.highestCombo = Pair(t, "BestStreak", "5a_HighestCombo");
		qb.fans = Pair(t, "Fans", "5a_Fans");
		qb.penalty = Pair(t, "BanLeft", "5a_Penalty");
		Nav(t, "Play", S.Quiz, "5a_StartButton");
		Nav(t, "Back", S.Main, "5a_BackButton");

		ScreenQuiz q = Screen<ScreenQuiz>("ScreenQuiz");
		t = q.transform;
		Label(t, "5b_Title");
		q.question_text = Text(t, "Question");
		tk2dTextMesh[] answers = new tk2dTextMesh[3];
		tk2dSlicedSprite[] markers = new tk2dSlicedSprite[3];
		for (int i = 0; i < 3; i++)
		{
			// Each choice sends OnChoice1, OnChoice2 or OnChoice3 to the quiz screen.
			tk2dButtonBTR c = Button(t, "Choice" + (i + 1), S.NONE, q.gameObject, "OnChoice" + (i + 1), null);
			answers[i] = Text(c.transform, "Answer");
			markers[i] = Bar(c.transform, "Marker");
			// The renderer lets Driver print the marker as right or wrong.
			Add<MeshRenderer>(markers[i].gameObject);
		}
		q.choice1 = answers[0]; q.choice2 = answers[1]; q.choice3 = answers[2];
		q.marker1 = markers[0]; q.marker2 = markers[1]; q.marker3 = markers[2];
		q.timeBar = Bar(t, "TimeBar", 373);
		GameObject next = Go("NextPowerUp", t);
		Label(next.transform, "5b_NextPU");
		// The power-up bar starts 0 wide.
		q.puBar = Bar(next.transform, "PowerUpBar", 0);

		ScreenQuizResult qr = Screen<ScreenQuizResult>("ScreenQuizResult");
		t = qr.transform;
		Label(t, "5c_Title");
		qr.combo = Pair(t, "RightAnswers", "5c_Combo");
		qr.fans = Pair(t, "Fans", "5c_Fans");
		qr.penalty = Pair(t, "BanLeft", "5c_Penalty");
		qr.educationImprovementValue = Pair(t, "EducationGained", "5c_EducationImprovement");
		qr.educationImprovementTimes = Text(qr.educationImprovementValue.transform.parent, "Times");
		qr.barEducationImprovement = Bar(qr.educationImprovementValue.transform.parent, "Bar");
		qr.educationCurrent = Pair(t, "EducationNow", "5c_EducationCurrent");
		qr.barEducationCurrent = Bar(qr.educationCurrent.transform.parent, "Bar");
		Nav(t, "Replay", S.Quiz, "5c_ReplayButton");
		Nav(t, "Back", S.Main, "5c_BackButton");

		ScreenTutorial st = Screen<ScreenTutorial>("ScreenTutorial");
		t = st.transform;
		st.gm = gm;
		st.timeBar = Bar(t, "TimeBar", 373);
		st.dashBar = Bar(t, "DashBar", 34);
		// The tutorial pool gets renderers on the time and dash bars.
		tp.timebar = new Renderer[] { Add<MeshRenderer>(st.timeBar.gameObject) };
		tp.dashbar = new Renderer[] { Add<MeshRenderer>(st.dashBar.gameObject) };
		tp.Thetext = Text(t, "Explanation");
		// Clips 1000 long keep playing, so Driver shows the current explanation; "nothing" is the
		// clip it ignores.
		tp.explenations = Anim(Go("Explanations", t), 1000f, "nothing", "jumpbasic", "jumplong", "jumpshort", "jumphop", "slide", "dash");
		tp.continuer = Anim(Go("Continue", t), 1000f, "nothing", "blinking");
		tp.ready = Anim(Go("Ready", t), 1f, "ready", "end");
		GameObject reward = Go("reward", t);
		Anim(reward, 1f, "trygain", "great");
		tp.greattext = Text(reward.transform, "Great");
		tp.trytext = Text(reward.transform, "TryAgain");
		// Great and TryAgain start hidden.
		tp.greattext.gameObject.SetActive(false);
		tp.trytext.gameObject.SetActive(false);
		Anim(Go("threestrikes", t), 1f, "go");
		GameObject strikes = Go("Strikes", t);
		tp.strikebacks = Rends(strikes.transform, "StrikeBack", 3);
		// Objects named StrikePoint print as "*" while their renderers are enabled.
		tp.strikepoints = Rends(strikes.transform, "StrikePoint", 3);
		tp.EndButton = Button(t, "End", S.NONE, gameGo, "TK2D_ResetTutorial", "6a_EndButton").gameObject;

		ScreenPUSelector ps = Screen<ScreenPUSelector>("ScreenPUSelector");
		t = ps.transform;
		ps.gm = gm;
		Label(t, "3g_Title");
		Label(t, "3g_Text");
		Transform inv = Go("Inventory", t).transform;
		string[] pus = { "Lead", "ClearTrack", "TopLevelBridge", "AutodashBoost" };
		string[] puKeys = { "PU_LEAD", "PU_CLEARTRACK", "PU_TOPLEVELBRIDGE", "PU_AUTODASH" };
		ps.puBoxes = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Each box sends TK2D_SelectPU with its power-up name as the argument.
			tk2dButtonBTR box = Button(inv, "Box" + pus[i], S.NONE, ps.gameObject, "TK2D_SelectPU", null, pus[i]);
			Label(box.transform, puKeys[i] + "_Name");
			Text(box.transform, "PUCount");
			Add<tk2dSprite>(Go("Disabler", box.transform));
			// A CHEAT button is built in each box and deactivated at once.
			Button(box.transform, "CHEAT", S.NONE, ps.gameObject, "TK2D_PU_CHEAT", null, pus[i]).gameObject.SetActive(false);
			// White's colour is what Driver reads to print "selected".
			Add<tk2dSlicedSprite>(Go("White", box.transform));
			ps.puBoxes[i] = box.gameObject;
		}
		Nav(t, "Play", S.Game, "3g_PlayButton");
		Button(t, "None", S.NONE, ps.gameObject, "TK2D_ClearSelectedPU", "3g_ClearButton");
		Nav(t, "Back", S.Main, "2b_BackButton");
		FinishScreen();

		uiScript.screenTransforms = new Transform[18];
		// Taken by child index from the UI root, which holds exactly the 18 screens created above.
		for (int i = 0; i < 18; i++) uiScript.screenTransforms[i] = ui.GetChild(i);
	}

	// The AlertView prefab Shell.ShowAlertView loads and copies.
	static void BuildAlertView()
	{
		// Built as an inactive root, never activated here, and registered as a prefab under
		// "AlertView".
		GameObject av = Go("AlertView", null, 0, 0, 0.01f);
		AlertView a = Add<AlertView>(av);
		Transform t = av.transform;
		a.pageTitle = Text(t, "PageTitle");
		a.headline = Text(t, "Headline");
		a.text = Text(t, "Text");
		a.btn = Button(t, "Ok", S.NONE, av, "TK2D_OnBtnOkPressed", null);
		a.btnTitle = Text(a.btn.transform, "Title");
		a.btnText = Text(a.btn.transform, "Description");
		a.image = Rend(t, "Image");
		a.Material1Ren = Rends(t, "FrameA", 3);
		a.Material2Ren = Rends(t, "FrameB", 3);
		a.Material3Ren = Rends(t, "FrameC", 3);
		a.Material4Ren = Rends(t, "FrameD", 3);
		a.Material1 = new Material { name = "AlertMaterial1" };
		a.Material2 = new Material { name = "AlertMaterial2" };
		a.Material3 = new Material { name = "AlertMaterial3" };
		a.Material4 = new Material { name = "AlertMaterial4" };
		Resources.Register("AlertView", av);
	}
}
