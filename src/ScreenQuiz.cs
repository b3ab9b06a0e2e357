/*
 * Runs the timed quiz round: each question is shown with shuffled choices and the player has 25
 * seconds to tap one. A correct answer leads to the next question; a wrong answer or a timeout
 * ends the round. Update counts down only while is_running is set. TK2D_OnAnswer clears it,
 * reveals the colored markers for 2.5 seconds, then either calls DisplayQuestion, which restarts
 * the timer, or GameOver. Correct answers also fill a power-up bar that calls EarnedPowerup when
 * it reaches the trigger count and is emptied after the next reveal, while GameOver stores the
 * best combo, adds Education and opens the result screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenQuiz : AbstractScreen
{
	/// <summary>
	/// Seconds the answer markers stay visible before the next question or the end of the round.
	/// </summary>
	const float REVEAL_TIME = 2.5f;

	/// <summary>
	/// Gates the countdown in Update; it is cleared while an answer is revealed and after GameOver,
	/// so the timer cannot expire twice.
	/// </summary>
	private bool is_running;

	public tk2dTextMesh question_text;
	public tk2dTextMesh choice1;
	public tk2dTextMesh choice2;
	public tk2dTextMesh choice3;

	public tk2dSlicedSprite marker1;
	public tk2dSlicedSprite marker2;
	public tk2dSlicedSprite marker3;
	public tk2dSlicedSprite timeBar;
	public tk2dSlicedSprite puBar;

	private PowerUp.PUManager pm;
	/// <summary>
	/// Correct answers counted toward the next power-up; only ResetPuBar sets it back to 0.
	/// </summary>
	private int qCntNextPowerup;
	/// <summary>
	/// Full width of the power-up bar; TK2D_OnAnswer compares the bar width with it to tell that
	/// the bar is full.
	/// </summary>
	private int puBarMaxDim = 328;

	private float timeRemaining;

	/////////////////////
	//  SOUNDS
	private SoundMachine sm;
	private GameObject cam;
	//
	////////////////////


	override public void InitScreen (UI ui)
	{
		base.InitScreen (ui);

		//-----TUT-------
		Tutorial.Instance.ShowTutorial( new int[][] { new int[] { 12, 0 }, new int[] { 16, 0 } } );
		//---------------



		//adjust ipad3
		float aspect_ratio=((float)Screen.width/Screen.height);
		

		// A 4:3 screen (1.333) falls under the 1.35 limit and the whole screen is shrunk to 85%;
		// wider ones such as 16:9 (1.78) keep full scale.
		if (aspect_ratio<=1.35f) {
			transform.localScale=new Vector3(.85f,.85f,1);
		}

		pm = PowerUp.PUManager.Instance;
		UpdatePuBar ();

		// The quiz state is reset before the first question is fetched, so each entry to this
		// screen starts a new round.
		Quiz.Instance.Reset();
		DisplayQuestion ();

		timeRemaining = 25.0f;
		is_running = true;

		cam = GameObject.Find ("MainCamera");
		if (cam) { // is false if in the editor
			// sm stays null when no camera is found, and every sound call checks it first.
			sm = cam.GetComponent ("SoundMachine") as SoundMachine;
		}
	}

	public void Update ()
	{
		if (is_running) {
			timeRemaining-=Time.deltaTime;

			UpdateTimebar ();

			// GameOver clears is_running, so this branch and its analytics event run once per
			// timeout.
			if (timeRemaining <= 0.0f) {
				GameOver();
				CydaNix.AnalyticsCommon.GUAEventHit( CydaNix.AnalyticsCommon.GUA_EV_QUIZ_TIMEOUT );
			}
		}
	}

	private void DisplayQuestion ()
	{
		Question question = Quiz.Instance.GetQuestion();

		// scramble answers
		question.Reshuffle ();

		// Choices are read after Reshuffle, so each slot shows the shuffled order and the markers
		// below are set to match it.
		question_text.text = question.question_text;
		question_text.Commit ();
		choice1.text = question.choices [0].text;
		choice1.Commit ();
		choice2.text = question.choices [1].text;
		choice2.Commit ();
		choice3.text = question.choices [2].text;
		choice3.Commit ();

		// Each marker is hidden and given the blue sprite if its slot holds the correct choice,
		// red otherwise; TK2D_OnAnswer makes all three visible at once.
		marker1.renderer.enabled = false;
		int spriteId;
		if (question.choices [0].is_correct) {
			spriteId = marker1.GetSpriteIdByName ("ExpandableBlueHighlight");
		} else {
			spriteId = marker1.GetSpriteIdByName ("ExpandableRedHighlight");
		}
		marker1.spriteId = spriteId;

		marker2.renderer.enabled = false;
		if (question.choices [1].is_correct) {
			spriteId = marker2.GetSpriteIdByName ("ExpandableBlueHighlight");
		} else {
			spriteId = marker2.GetSpriteIdByName ("ExpandableRedHighlight");
		}
		marker2.spriteId = spriteId;

		marker3.renderer.enabled = false;
		if (question.choices [2].is_correct) {
			spriteId = marker3.GetSpriteIdByName ("ExpandableBlueHighlight");
		} else {
			spriteId = marker3.GetSpriteIdByName ("ExpandableRedHighlight");
		}
		marker3.spriteId = spriteId;

		// enable buttons
		choice1.transform.parent.GetComponent<tk2dButton>().enabled = true;
		choice2.transform.parent.GetComponent<tk2dButton>().enabled = true;
		choice3.transform.parent.GetComponent<tk2dButton>().enabled = true;

		// reset time
		timeBar.dimensions = new Vector2(373f, 34f);
		timeRemaining = 25.0f;
		is_running = true;
	}

	/// <summary>
	/// Width scales from 373 at 25 seconds down to 0; with 10 seconds left it is round(0.4 * 373) =
	/// 149.
	/// </summary>
	private void UpdateTimebar ()
	{
		// bar expands from left to right
		timeBar.dimensions = new Vector2(Mathf.Round((timeRemaining / 25.0f) * 373.0f), 34.0f);
	}

	private void GameOver ()
	{
		is_running = false;

		// highest combo always resettable
		if (Quiz.Instance.Score > Settings.Instance.QuizHighestCombo) {
			Settings.Instance.QuizHighestCombo = Quiz.Instance.Score;
		}

		// education boost
		// attributes improve by max 0.005 per points every game
		Attributes attributes = Settings.Instance.LoadAttributes ();
		// Each point adds 0.025 Education, so a combo of 4 adds 0.1; the attributes are loaded,
		// changed and saved back.
		attributes.Education += Quiz.Instance.Score * 0.005f * 5f;
		Settings.Instance.SaveAttributes (attributes);

		UI.Instance.ShowScreen (UI.Screens.QuizResult);
	}

	public IEnumerator TK2D_OnAnswer (List<string> args)
	{
		// Stopping the timer first keeps a timeout from firing during the reveal delay.
		is_running = false;

		marker1.renderer.enabled = true;
		marker2.renderer.enabled = true;
		marker3.renderer.enabled = true;

	   	// Buttons stay disabled until DisplayQuestion re-enables them, so a second tap cannot
	   	// start another answer coroutine.
	   	choice1.transform.parent.GetComponent<tk2dButton>().enabled = false;
		choice2.transform.parent.GetComponent<tk2dButton>().enabled = false;
		choice3.transform.parent.GetComponent<tk2dButton>().enabled = false;

		// The argument is the slot index 0 to 2 supplied by OnChoice1 to OnChoice3.
		int answer = int.Parse(args [0]);
		bool result = Quiz.Instance.ProcessAnswer (answer);

		if (result) {
			// The power-up is earned on the answer that fills the bar, before the reveal delay.
			IncreasePuBar();
		}

		yield return new WaitForSeconds (REVEAL_TIME);

		if (result) {
			// A full bar is emptied only after the reveal, so the player sees it full for 2.5
			// seconds.
			if (puBar.dimensions.x == puBarMaxDim) {
				ResetPuBar ();
			}
			DisplayQuestion ();

			if (sm) {
				sm.StartExternalSoundPlay (13);
			}
		} else {
			GameOver();
			if (sm) {
				sm.StartExternalSoundPlay (14);
			}
		}
	}

	/// <summary>
	/// Each OnChoice handler wraps its slot index in a list and runs TK2D_OnAnswer as a coroutine
	/// so it can wait out the reveal.
	/// </summary>
	public void OnChoice1 ()
	{
		List<string> args = new List<string> ();
		args.Add ("0");
		StartCoroutine (TK2D_OnAnswer (args));
	}

	public void OnChoice2 ()
	{
		List<string> args = new List<string>();
		args.Add ("1");
		StartCoroutine (TK2D_OnAnswer (args));
	}

	public void OnChoice3 ()
	{
		List<string> args = new List<string>();
		args.Add ("2");
		StartCoroutine (TK2D_OnAnswer (args));
	}

// Powerup
	private void UpdatePuBar ()
	{
		// bar expands from left to right
		puBar.dimensions = new Vector2( (int)(puBarMaxDim * ((float)qCntNextPowerup / pm.PuEarnStorage.NumTriggerQuestions)), 34.0f);
	}

	/// <summary>
	/// Width is (int)(328 * count / NumTriggerQuestions); with 5 trigger questions and 2 counted
	/// that is 131. EarnedPowerup runs when the count reaches the trigger number exactly.
	/// </summary>
	private void IncreasePuBar() {
		qCntNextPowerup++;
		UpdatePuBar();
		if (pm.PuEarnStorage.NumTriggerQuestions == qCntNextPowerup) {
			pm.EarnedPowerup();
		}
	}

	/// <summary>
	/// Empties the count and the bar so progress toward the next power-up starts over.
	/// </summary>
	private void ResetPuBar() {
		qCntNextPowerup=0;
		UpdatePuBar();
	}
}
