/*
 * A pause screen that shows the global position, or "--" until Settings reports a submitted score.
 */
using UnityEngine;

public class ScreenGamePause : AbstractScreen
{
	public tk2dTextMesh currentPosText;

	public override void InitScreen(UI ui)
	{
		base.InitScreen(ui);
		string s = Localization.LocalizationManager.getLocalizedString("3f_Position", "---");
		if (Settings.Instance.AtLeastOneScoreSubmitted)
		{
			currentPosText.text = s + ": " + ScoreManager.Instance.GlobalRank.ToString();
		}
		else
		{
			currentPosText.text = s + ": --";
		}
		currentPosText.Commit();
	}
}
