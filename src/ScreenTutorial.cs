/*
 * Starts or resumes the tutorial run the same way the training screen does, handing the game
 * manager its time and dash bars. It clears ShowLiveTutorial once a new tutorial starts, so the
 * attributes screen then sends the train button to regular training.
 */
using UnityEngine;

public class ScreenTutorial : AbstractScreen
{
	public GameManager gm;
	public tk2dSlicedSprite timeBar;
	public tk2dSlicedSprite dashBar;
	
	override public void InitScreen (UI ui)
	{
		base.InitScreen (ui);
		if (!gm) {
			Debug.LogWarning ("GAME MANAGER LINKAGE BROKEN IN ScreenTutorial.cs");
		}
		
		if (!gm.IsPaused) {
			
			// prevent camera effect
			GameObject.Find ("MainCamera").GetComponent<SmoothCam> ().ResetCam ();
			gm.ResetBackgroundLayersPosition ();

			gm.StartTutorialGame (timeBar,dashBar);
			Settings.Instance.ShowLiveTutorial=false;

		} else {
			gm.Resume();
		}
	}
	
	override public void CleanUpScreen (UI ui)
	{
		base.CleanUpScreen (ui);
	}
}
