/*
 * Tutorial run mode with a countdown shown as a bar. The countdown is set to 20 seconds and only
 * runs after EnableTutorialTimebar; each update subtracts the frame time and stops at 0, and
 * AddTimeBonus adds 3 seconds, capped at 30.
 */
using UnityEngine;
using CydaNix;

public class TutorialGame : GenericGame {
	
	private const float TIME_BONUS = 3f;
	private const float RUNNING_TIME = 30f;
	private const int TIMEBAR_MAX_X = 373;
	
	private tk2dSlicedSprite timeBar;
	private float timeRemaining;
	private bool timebarEnabled;
	
	private int [] collectibleSum = new int[4];

	public TutorialGame(GameManager gm, Player player, tk2dSlicedSprite timeBar) : base(gm, player) {
		this.timeBar = timeBar;
	} // TutorialGame
	
	public override void OnUpdate() {
		if (timebarEnabled) {
			timeRemaining -= Time.deltaTime;
			if (timeRemaining <= 0) {
				timebarEnabled = false;
				timeRemaining = 0;
			}
			UpdateTimeBar();
		}
	} // OnUpdate
	
	public override void PrepareGame() {
		ResetTutorialTimebar();
		AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_TUTORIAL_STARTED);
	} // PrepareGame
	
	public override void GameOver(float finalDistance) {
		AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_TUTORIAL_ENDED);
	} // GameOver
	
	public void AddTimeBonus() {
		timeRemaining += TIME_BONUS;
		timeRemaining = Mathf.Min(timeRemaining, RUNNING_TIME);
		UpdateTimeBar();
	} // AddTimeBonus
	
	public void EnableTutorialTimebar() {
		ResetTutorialTimebar();
		timebarEnabled = true;
	} // EnableTutorialTimebar
	
	private void ResetTutorialTimebar() {
		timeRemaining = 20;
		UpdateTimeBar();
	}
	
	private void UpdateTimeBar() {
		// Bar width is the remaining share of 30 seconds times 373, rounded, at a fixed height of
		// 34; 20 seconds gives round(248.67), so 249.
		timeBar.dimensions = new Vector2(Mathf.Round((timeRemaining / RUNNING_TIME) * TIMEBAR_MAX_X), 34);
	} // UpdateTimeBar
}
