/*
 * Training run mode that counts four kinds of collected pickups and shows each count as a label
 * such as "3x". PrepareGame zeroes the counts, logs the training start and starts the game;
 * AddCollectible raises one count, and game over switches to the training improvement screen.
 */
using UnityEngine;
using CydaNix;

public class TrainingGame : GenericGame {

	tk2dTextMesh[] collectibleText;
	
	int[] collectibleSum = new int[4];

	public TrainingGame(GameManager gm, Player player, tk2dTextMesh[] collectibleText) : base(gm, player) {
		this.collectibleText = collectibleText;

		TrainingPickup.SetGameManager(gm);
	} // TrainingGame
	
	public override void PrepareGame() {
		ResetCollectibles();
		AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_TRAINING_STARTED);

		StartGame();
	} // PrepareGame

	public void AddCollectible(TrainingPickup.Collectible type) {
		UpdateCollectibles(type);
	} // AddCollectible

	public override void GameOver(float finalDistance) {
		UI.Instance.ShowScreen(UI.Screens.TrainingImprovement);
	} // GameOver

	void UpdateCollectibles(TrainingPickup.Collectible type) {
		// The pickup type's value minus one picks the slot, so a value of 1 updates slot 0; values
		// outside 1 to 4 throw IndexOutOfRangeException.
		int index = (int)type -1;
		collectibleSum[index]++;
		collectibleText[index].text = collectibleSum[index].ToString() + "x";
		collectibleText[index].Commit();
	} // UpdateCollectibles

	void ResetCollectibles() {
		for (int i=0; i<4; i++) {
			collectibleSum[i] = 0;
			collectibleText[i].text = "0x";
			collectibleText[i].Commit();
		}
	} // ResetCollectibles

	/// <summary>
	/// Returns the counting array itself, so callers see later changes and writes to it change the
	/// counts.
	/// </summary>
	public int[] CollectiblesSum {
		get { return collectibleSum; }
	} // CollectiblesSum
}
