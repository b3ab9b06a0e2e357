/*
 * Sends the play button to the tutorial game or to game start, depending on the live-tutorial
 * flag.
 */
using UnityEngine;

public class ScreenMain : AbstractScreen {
	public tk2dButtonBTR playButton;

	public override void InitScreen(UI ui)
	{
		base.InitScreen(ui);
		if (Settings.Instance.ShowLiveTutorial)
			playButton.messageShowScreen = UI.Screens.TutorialGame;
		else
			playButton.messageShowScreen = UI.Screens.GameStart;
		
		Tutorial.Instance.ShowTutorial(new int[][] {new int[] {0, 0}});
	}
}
