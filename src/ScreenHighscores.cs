/*
 * Opens on the global list and shows a tutorial step. Two handlers switch between the global and
 * domestic lists.
 */
using UnityEngine;

public class ScreenHighscores : AbstractScreen
{
	public Blackboard blackboard;

	public override void InitScreen(UI ui)
	{
		base.InitScreen(ui);
		TK2D_ShowGlobalScores();

		Tutorial.Instance.ShowTutorial(new int[][] {new int[] {11, 0}});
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
