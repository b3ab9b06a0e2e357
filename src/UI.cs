/*
 * Switches menu screens by sliding each screen's transform: the shown one to x 0 and the hidden
 * one to x 100, calling its AbstractScreen init and cleanup hooks. TK2D_ entry points take string
 * argument lists and drive screen changes, analytics hits, pause, restart and dope use on the
 * GameManager. Music is faded or swapped by which screen is entered, and the single static
 * instance survives scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;
using CydaNix;

public class UI : MonoBehaviour
{
	public GameManager gm;
	public SoundMachine sm;
	private static UI _instance;
	private GameDataManager gdm;

	public Transform[] screenTransforms;
	public enum Screens
	{
		NONE = -1,
		Register = 0,
		Main,
		Highscores,
		MainBlocked,
		GameStart,
		Game,
		GameDoping,
		GameResults,
		GameQuickHighscores,
		GamePause,
		TrainingAttributes,
		TrainingGame,
		TrainingImprovement,
		QuizBeginning,
		Quiz,
		QuizResult,
		TutorialGame,
		PUSelector
	};
	/// <summary>
	/// Index into screenTransforms, or -1 when no screen is shown; set to -1 in Awake and by
	/// HideCurrentScreen.
	/// </summary>
	private int currentScreen;

	void Awake()
	{
		DontDestroyOnLoad(this);
		_instance = this;
		gdm = GameDataManager.Instance;
		currentScreen = -1;
	}

	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void TK2D_ShowScreen(string arg)
	{
		List<string> args = new List<string>();
		args.Add(arg);

		TK2D_ShowScreen(args);
	}

	public void TK2D_ShowScreen(List<string> args)
	{
		// args[0] must hold a number; for example, "5" shows Screens.Game and logs the hit as
		// Screen/Show/Game.
		ShowScreen(Convert.ToInt32(args[0]));

		string name = ((Screens)Convert.ToInt32(args[0])).ToString();
		string[] levels = { "Screen", "Show", name };
		AnalyticsCommon.GUAScreenHit(levels);
	}

	public void TK2D_OpenEducation(List<string> args)
	{
		Application.OpenURL("http://www.game-site.example/education/AT/");
	}

	public void TK2D_OpenWebsite(List<string> args)
	{
		Application.OpenURL("http://www.game-site.example/");
	}

	public void TK2D_TogglePause(List<string> args)
	{
		if (!gm.IsPaused) {
			gm.Pause();
			// Pausing drops the music to 0.2 volume; resuming restores 1.0 and reopens the screen
			// for the current game type.
			sm.MusicTrack.volume = 0.2f;
			ShowScreen(Screens.GamePause);
		}
		else {
			if (gm.GameType == GameManager.Type.Game)
			{
				sm.MusicTrack.volume = 1.0f;
				ShowScreen(Screens.Game);
			}
			else
			{
				sm.MusicTrack.volume = 1.0f;
				ShowScreen(Screens.TrainingGame);
			}
		}
	}

	public void TK2D_RestartGame(List<string> args)
	{
		// Acts only while paused; the camera and background layers are reset before gm.Restart
		// runs.
		if (gm.IsPaused) {
			GameObject.Find("MainCamera").GetComponent<SmoothCam>().ResetCam();
			gm.ResetBackgroundLayersPosition();
			if (gm.GameType == GameManager.Type.Game)
			{
				ShowScreen(Screens.Game);
			}
			else
			{
				ShowScreen(Screens.TrainingGame);
			}
			gm.Restart();
		}
	}

	public void TK2D_ReplayGame(List<string> args)
	{
		GameObject.Find("MainCamera").GetComponent<SmoothCam>().ResetCam();
		gm.ResetBackgroundLayersPosition();
		ShowScreen(Screens.Game);
		gm.Restart();
	}

	public void TK2D_UseDope(List<string> args)
	{
		gm.UseDope();
	}

	public void ShowScreen(Screens screen)
	{
		ShowScreen((int)screen);
	}

	private void ShowScreen(int screen)
	{
		// Requesting the screen already shown does nothing, so no hide, music change or init runs.
		if (screen != currentScreen) {
			if (currentScreen >= 0) {
				HideCurrentScreen();
			}
			if (screen == (int)Screens.Main) {
				gm.DestroyGame();
				if (Settings.Instance.UserBlocked) {
					// The swap comes after the Main checks, so a blocked user still gets
					// DestroyGame and the menu music but is shown MainBlocked.
					screen = (int)Screens.MainBlocked;
				}
				if (sm.MusicTrack.clip != sm.music[0]) {
					StartCoroutine(sm.FadeAudio(1f, SoundMachine.Fade.In, sm.MusicTrack, sm.music[0]));
				}
			}
			if (screen == (int)Screens.GameStart) {
				StartCoroutine(sm.FadeAudio(1f, SoundMachine.Fade.Out, sm.MusicTrack, sm.music[0]));
			}
			if (screen == (int)Screens.Game || screen == (int)Screens.TrainingGame) {
				if (sm.MusicTrack.clip != sm.music[1]) {
					StartCoroutine(sm.FadeAudio(1f, SoundMachine.Fade.In, sm.MusicTrack, sm.music[1]));
				}
				else if (sm.MusicTrack.volume < 1.0f) {
					StartCoroutine(sm.FadeAudioVolume(0.3f, 1.0f, sm.MusicTrack));
				}
			}

			if (screen == (int)Screens.GameResults || screen == (int)Screens.GameDoping || screen == (int)Screens.TrainingImprovement) {
				if (sm.MusicTrack.volume != 0.0) {
					StartCoroutine(sm.FadeAudio(1.0f, SoundMachine.Fade.Out, sm.MusicTrack, sm.music[1]));
				}
			}

			// Only x is set to 0 to bring the screen into view; y and z stay as placed.
			Vector3 pos = screenTransforms[screen].position;
			pos.x = 0.0f;
			screenTransforms[screen].position = pos;
			currentScreen = screen;
			InitScreen(currentScreen);
		}
	}

	public void HideCurrentScreen()
	{
		if (currentScreen >= 0) {
			Vector3 pos = screenTransforms[currentScreen].position;
			pos.x = 100.0f;
			screenTransforms[currentScreen].position = pos;
			// Cleanup runs before currentScreen is cleared, and each screen object must carry an
			// AbstractScreen.
			screenTransforms[currentScreen].GetComponent<AbstractScreen>().CleanUpScreen(this);
			currentScreen = -1;
		}
	}

	private void InitScreen(int screen)
	{
		screenTransforms[screen].GetComponent<AbstractScreen>().InitScreen(this);
	}

	public static UI Instance { get { return _instance; } }
}
