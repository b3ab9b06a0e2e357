/*
 * Shows the current score with an " M" suffix beside a highscore board that opens on the global
 * list. The two handlers switch tabs.
 */
using UnityEngine;

public class ScreenGameQuickHighscores : AbstractScreen
{
	public Blackboard blackboard;
	public tk2dTextMesh score;

	public override void InitScreen(UI ui)
	{
		base.InitScreen(ui);
		score.text = ScoreManager.Instance.CurrentScore.ToString() + " M";
		score.Commit();
		blackboard.ShowScores(HighscoreType.Global);
	}

	private void TK2D_ShowGlobalScores()
	{
		blackboard.ShowScores(HighscoreType.Global);
	}

	private void TK2D_ShowDomesticScores()
	{
		blackboard.ShowScores(HighscoreType.Domestic);
	}
}
