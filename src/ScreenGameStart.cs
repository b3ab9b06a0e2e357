/*
 * A pre-game screen that resets the camera and background and prepares the GameManager. It points
 * the play button at the power-up selector and shows the ranks. It listens to UpdatedScores
 * between InitScreen and CleanUpScreen, so the ranks refresh when new scores arrive.
 */
using UnityEngine;

public class ScreenGameStart : AbstractScreen
{
	public GameManager gm;
	public tk2dTextMesh globalRank;
	public tk2dTextMesh localRank;
	public tk2dButtonBTR playButton;
	public tk2dTextMesh playButtonTitle;
	public tk2dTextMesh playButtonDesc;

	public override void InitScreen(UI ui)
	{
		base.InitScreen(ui);
		UpdateRanks();
		ScoreManager.Instance.UpdatedScores += new System.EventHandler(OnScoresUpdated);

		if (!gm)
			Debug.LogWarning("GAME MANAGER LINKAGE BROKEN IN ScreenGameStart.cs");
		
		GameObject.Find("MainCamera").GetComponent<SmoothCam>().ResetCam();
		gm.ResetBackgroundLayersPosition();
		gm.Prepare();

		playButton.messageShowScreen = UI.Screens.PUSelector;

		string title = Localization.LocalizationManager.getLocalizedString("3a_StartButton1_PU");
		string desc = Localization.LocalizationManager.getLocalizedString("3a_StartButton2_PU");
		playButtonTitle.text = title;
		playButtonTitle.Commit();
		playButtonDesc.text = desc;
		playButtonDesc.Commit();
	}

	public override void CleanUpScreen(UI ui)
	{
		ScoreManager.Instance.UpdatedScores -= new System.EventHandler(OnScoresUpdated);
		globalRank.text = string.Empty;
		globalRank.Commit();
		localRank.text = string.Empty;
		localRank.Commit();
		base.CleanUpScreen(ui);
	}

	void OnScoresUpdated(object sender, System.EventArgs e)
	{
		UpdateRanks();
	}
	
	void UpdateRanks()
	{
		// Ranks appear only after the first submitted score, and before that both labels read
		// "--". A rank of 0 is printed as a number, unlike on the results screen.
		if (Settings.Instance.AtLeastOneScoreSubmitted)
		{
			globalRank.text = ScoreManager.Instance.GlobalRank.ToString();
			localRank.text = ScoreManager.Instance.LocalRank.ToString();
		}
		else
		{
			globalRank.text = "--";
			localRank.text = "--";	
		}
		globalRank.Commit();
		localRank.Commit();
	}
}
