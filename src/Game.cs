/*
 * Runs one timed round of a running game: a countdown that ends the round at zero, a six-digit
 * distance readout, a time bar sized to the remaining time, a highscore marker on the track, and a
 * single stored dope pickup. PrepareGame puts the round on hold and resets the clock, and
 * StartGame releases the hold so that OnUpdate starts counting down. Dope passes from AddDope
 * (store and show the button) to UseDope (build the effect and start the manager's animation) to
 * UseDopePart2 (apply it and schedule ComeDown). The CameDown event only sets a flag, which
 * OnUpdate turns into cleanup. GameOver draws a random doping test and either plays a highscore
 * animation or calls GameOver2.
 */
using CydaNix;
using UnityEngine;
using System.Collections;

public class Game: GenericGame
{
	
	private const float TIME_BONUS = 1.5f;
	/// <summary>
	/// Length of a round in seconds, and also the cap that time bonuses cannot exceed.
	/// </summary>
	private const float RUNNING_TIME = 30f;	
	/// <summary>
	/// Width of the time bar when the full running time remains.
	/// </summary>
	private const int TIMEBAR_MAX_X = 373;
	
	private tk2dTextMesh[] distanceChars;
	private tk2dSlicedSprite timeBar;	
	
	private GameObject dopeButtonGO;
	private DopeIndicator dopeIndicator;
	
	//Time
	private float timeRemaining;
	private bool _hasDoped;
	/// <summary>
	/// isOnDope is true from UseDope until cleanup; stopIsOnDope is raised by OnCameDown and acted
	/// on in OnUpdate.
	/// </summary>
	private bool isOnDope, stopIsOnDope;
	/// <summary>
	/// A single slot, so a new pickup overwrites any dope already stored.
	/// </summary>
	private DopePickup.Dope _dopeStore;
		
	private bool isOnEPO;
	private bool isOnAnabolika;
	
	/// <summary>
	/// Whole seconds since the 1970 epoch, passed to ScoreManager with the final distance.
	/// </summary>
	private double gameStartTimestamp;
	public float lastrundistance;
	
	// status
	private bool _onHold;

	
	/**************************************************** Init ***************************************************/
	
	public Game(GameManager gm, Player player, tk2dTextMesh[] distanceChars, tk2dSlicedSprite timeBar, GameObject dopeButtonGO, DopeIndicator dopeIndicator) : base(gm, player) {
		
		
		this.distanceChars = distanceChars;
		this.timeBar = timeBar;
		this.dopeButtonGO = dopeButtonGO;
		this.dopeIndicator = dopeIndicator;
		
		TimePickup.SetGameManager(gm);
		DopePickup.SetGameManager(gm);
		
		isOnEPO = false;
		player.IsOnEPO = false;
		isOnAnabolika = false;
		player.IsOnAnabolika = false;
		
		isOnDope = false;
		stopIsOnDope = false;
		_hasDoped = false;
		_dopeStore = DopePickup.Dope.None;
			
	}
	
	
	
	/**************************************************** Game states ***************************************************/
	
	public override void OnUpdate() {
		// While on hold nothing advances: no countdown, no distance update and no dope cleanup.
		if (!_onHold) {
			//Time
			timeRemaining -= Time.deltaTime;
			if(timeRemaining <= 0) {
				player.TimeIsUp();
				gm.GameOver();
				
				AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAMEOVER_TIMEOUT);
			}			
			UpdateTimeBar();
			

			//Distance
			UpdateDistance();
			
			
			//Dope
			
			
			if(isOnDope && stopIsOnDope){
				// Both flags are cleared before cleanup, so the cleanup runs once per dose.
				isOnDope = stopIsOnDope = false;
				CleanUpDopeUse();
			}
		
		}
	}
	
	public override void PrepareGame() {
		SetGameOnHold();
		gameStartTimestamp = System.Math.Round((System.DateTime.Now - new System.DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds);
		
		dopeButtonGO.SetActiveRecursively(false);
		dopeIndicator.Disable();
		
		//Time state
		timeRemaining = RUNNING_TIME;
		
		//text variables
		UpdateDistance(0);
		UpdateTimeBar();
		UpdateHighscoreTrackMarker();
		AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAME_STARTED);
	}
	
	public override void StartGame() {
		ReleaseGameOnHold();
	}
	
	public void SetGameOnHold() {
		_onHold = true;
	}
	
	public void ReleaseGameOnHold() {
		_onHold = false;
	}

	/**************************************************** Time ***************************************************/
	
	public void AddTimeBonus() {
		timeRemaining += TIME_BONUS;
		// Clamps to the running time, e.g. 29 + 1.5 = 30.5 becomes 30.
		timeRemaining = Mathf.Min(timeRemaining, RUNNING_TIME);
		UpdateTimeBar();
	}
	
	
	/***************************************************  Dope ***************************************************/
	
	public void AddDope (DopePickup.Dope collectedDope){
		_dopeStore = collectedDope;
		// During an active dose the button stays hidden; CleanUpDopeUse shows the stored dope
		// afterwards.
		if(!isOnDope){
			dopeButtonGO.SetActiveRecursively(true);
			( ( tk2dSlicedSprite ) dopeButtonGO.GetComponent("tk2dSlicedSprite") ).spriteId = ( ( tk2dSlicedSprite ) dopeButtonGO.GetComponent("tk2dSlicedSprite") ).GetSpriteIdByName("ExpandableClear");
			dopeIndicator.Enable(collectedDope);
			
		}
	}
	
	public override void GameOver(float finalDistance) {
		
		// The integer Range excludes 100, giving 0 to 99, so the setting acts as a percentage.
		var willHaveTest = Random.Range(0, 100) < Settings.DOPING_CHECK_PROBABILITY;

		lastrundistance = finalDistance;

		ResetHighscoreTrackMarker();

		// The doping flag is reported only when a test happens and the player has doped.
		var newHighscore = ScoreManager.Instance.GameFinishedWith((int)finalDistance, gameStartTimestamp, (willHaveTest && _hasDoped));
		if(newHighscore) {
			// The distance is truncated and zero-padded, e.g. 1234.7 gives "001234".
			gm.StartCoroutine(gm.PlayHighAnimation(((int)finalDistance).ToString("000000"), willHaveTest));
		}
		else {
			GameOver2(willHaveTest);
		}
	}
	
	public void GameOver2(bool willHaveTest) {
		
		ResetHighscoreTrackMarker();

		if(willHaveTest) {
			UI.Instance.ShowScreen(UI.Screens.GameDoping);
		}
		else {
			UI.Instance.ShowScreen(UI.Screens.GameResults);
		}
		
		if(_hasDoped) {
			AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAMEOVER_HAS_DOPED);
		}
		else {
			AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAMEOVER_HAS_NOT_DOPED);
		}
		AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_GAME_ENDED);
	}
	
	
	/**************************************************** Distance ***************************************************/
	
	private void UpdateDistance(float dist) {
		
		// Formatting a float rounds it, e.g. 42.6 gives "000043".
		string paddedDistance = dist.ToString("000000");
		
		for(int i = 0; i < distanceChars.Length; i++) {
			// The characters are filled in reverse, so distanceChars[0] gets the last digit: for
			// "000043", [0] is "3" and [1] is "4".
			distanceChars[i].text = paddedDistance[(distanceChars.Length - 1) - i].ToString();
			distanceChars[i].Commit();
		}
		
	}
	
	public void UpdateDistance() {
		UpdateDistance(gm.Distance);
	}

	/**************************************************** Time ***************************************************/
	
	private void UpdateTimeBar() {
		// The width is proportional to the remaining time, e.g. 15 of 30 seconds gives 186.5,
		// which Mathf.Round turns into 186; the height stays 34.
		timeBar.dimensions = new Vector2(Mathf.Round(timeRemaining / RUNNING_TIME * TIMEBAR_MAX_X), 34f);
	}
	
	private void UpdateHighscoreTrackMarker() {
		// The marker is shown only once a score exists and the current score is above 30;
		// otherwise it is parked off the track.
		if(Settings.Instance.AtLeastOneScoreSubmitted && ScoreManager.Instance.CurrentScore > 30) {
			Vector3 markerPosition = gm.highscoreTrackMarker.position;
			// The marker's x is the current score offset by 1.5196.
			markerPosition.x = 1.5196f + ScoreManager.Instance.CurrentScore;
			markerPosition.y = 0.0f;
   			gm.highscoreTrackMarker.position = markerPosition;

		} else {
			Debug.Log("No scores submitted / recieved yet");
			ResetHighscoreTrackMarker();
		}
	}

	private void ResetHighscoreTrackMarker() {
		// Moves the marker far below the visible track.
		gm.highscoreTrackMarker.position = new Vector3(0.0f, -1000.0f, 0.0f);
	}

	/**************************************************** Dope ***************************************************/

	public void SetEPOFlag(bool val = true) {
		isOnEPO = val;
		player.IsOnEPO = val;
	}

	public void SetAnabolikaFlag(bool val = true) {
		isOnAnabolika = val;
		player.IsOnAnabolika = val;
	}

	
	public void UseDope() {
		// Counts as doped as soon as the button is used, even if no effect matches.
		_hasDoped = true;
		
		dopeButtonGO.SetActiveRecursively(false);
		dopeIndicator.Disable();
		
		
		IDope dope = null;
		// For None or any unmatched value the dope stays null, so no animation starts and the
		// button stays hidden.
		switch(_dopeStore){
		case DopePickup.Dope.Amphetamine: 
			dope = new Amphetamine();
			break;
		case DopePickup.Dope.Anabolika:   
			dope = new Anabolika();
			break;
		case DopePickup.Dope.EPO:        
			dope = new EPO();
			break;
		case DopePickup.Dope.Narcotic:    
			dope = new Narcotic();
			break;
		default: Debug.Log("no matching dope found for " + _dopeStore);
			break;
		}
		// Cleared as the dose is taken, so a pickup collected during the dope animation is kept.
		_dopeStore = DopePickup.Dope.None;
		
		if(dope != null){
			stopIsOnDope = false;
			isOnDope = true;
			// Subscribing before the animation starts ensures the come-down is heard.
			dope.CameDownEvent += OnCameDown;
			gm.StartCoroutine(gm.PlayDopeAnimation(dope));
		}
	}
	
	/// <summary>
	/// Applies the effect to the player, then waits GetTimeDope seconds before calling
	/// player.ComeDown.
	/// </summary>
	public void UseDopePart2(IDope dope){
		player.UseDope(dope);
		gm.StartCoroutine(ComeDown(dope));
	}
	
	private IEnumerator ComeDown(IDope dope){
		yield return new WaitForSeconds(dope.GetTimeDope());
		
		player.ComeDown(dope);
	}
	
	/// <summary>
	/// The handler is removed on its first call, and it only sets a flag so that OnUpdate performs
	/// the cleanup.
	/// </summary>
	public void OnCameDown(object sender, System.EventArgs ev) {
		(sender as IDope).CameDownEvent -= OnCameDown;
		stopIsOnDope = true;
	}
   
	private void CleanUpDopeUse() {
		isOnEPO = false;
		player.IsOnEPO = false;
		isOnAnabolika = false;
		player.IsOnAnabolika = false;
		
		Debug.Log("x1");
		// Puts the global time scale back to normal speed.
		Time.timeScale = 1;
		
		// A pickup collected during the dose is offered right away.
		if(_dopeStore != DopePickup.Dope.None){
			dopeButtonGO.SetActiveRecursively(true);
			dopeIndicator.Enable(_dopeStore);
		} else {
			dopeButtonGO.SetActiveRecursively(false);
			dopeIndicator.Disable();
		}
		
		player.CleanUpDopeUse();
		
	}
	
	public bool HasDoped { get { return _hasDoped; } }
	public bool HasDopeStored { get {
			Debug.Log(_dopeStore>DopePickup.Dope.None);
			// True for any dope value ordered above None.
			return _dopeStore>DopePickup.Dope.None; } }
	
}
