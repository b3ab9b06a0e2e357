/*
 * A results screen showing the current score and ranks, plus the last score when score2 is linked.
 * It subscribes to PlayerRanksUpdated on entry and unsubscribes on exit, so late rank data
 * refreshes the labels. Removing with a new delegate works because delegates for the same method
 * and target compare equal.
 */
using UnityEngine;

public class ScreenGameResults : AbstractScreen
{
	public tk2dTextMesh score;
	public tk2dTextMesh score2;
	public tk2dTextMesh localRank;
	public tk2dTextMesh globalRank;

	public override void InitScreen(UI ui)
	{
		base.InitScreen(ui);
		score.text = ScoreManager.Instance.CurrentScore.ToString() + " " + Localization.LocalizationManager.getLocalizedString("METER_ABBREV", "---");
		score.Commit();

		// The bool test skips score2 when it is unassigned or destroyed.
		if (score2)
		{
			score2.text = ScoreManager.Instance.LastScore.ToString() + " " + Localization.LocalizationManager.getLocalizedString("METER_ABBREV", "---");
			score2.Commit();
		}
		UpdateRanks();
		ScoreManager.Instance.PlayerRanksUpdated += new System.EventHandler(OnPlayerRanksUpdated);
	}

	public override void CleanUpScreen(UI ui)
	{
		ScoreManager.Instance.PlayerRanksUpdated -= new System.EventHandler(OnPlayerRanksUpdated);
		score.text = string.Empty;
		score.Commit();
		globalRank.text = string.Empty;
		globalRank.Commit();
		localRank.text = string.Empty;
		localRank.Commit();
		base.CleanUpScreen(ui);
	}

	void OnPlayerRanksUpdated(object sender, System.EventArgs e)
	{
		UpdateRanks();
	}

	void UpdateRanks()
	{
		// got into issues w/ unparsed values of "0" in text
		int globalRankValue = ScoreManager.Instance.GlobalRank;
		string globalRankText;
		// A rank of zero or below shows "--" instead of a number.
		if (globalRankValue>0) 
			globalRankText = globalRankValue.ToString();
		else 
			globalRankText = "--";
		globalRank.text = globalRankText;
		globalRank.Commit();


		int localRankValue = ScoreManager.Instance.LocalRank;
		string localRankText;
		if (localRankValue>0)
			localRankText = localRankValue.ToString();
		else 
			localRankText = "--";
		localRank.text = localRankText;
		localRank.Commit();
	}
}
