/*
 * Starts or resumes the training run when its screen opens. A paused game is resumed; otherwise
 * the camera and background layers are reset and the game manager starts training with this
 * screen's collectible labels and dash bar.
 */
using UnityEngine;

public class ScreenTrainingGame : AbstractScreen
{
	public GameManager gm;
	public tk2dTextMesh[] collectiblesText;
	
	public tk2dSlicedSprite dashBar;
	
	override public void InitScreen (UI ui)
	{
		base.InitScreen (ui);

		if (!gm) {
			Debug.LogWarning ("GAME MANAGER LINKAGE BROKEN IN ScreenTrainingGame.cs");
		}

		if (!gm.IsPaused) {

			// prevent camera effect
			GameObject.Find ("MainCamera").GetComponent<SmoothCam> ().ResetCam ();
			gm.ResetBackgroundLayersPosition ();
			
			gm.StartTrainingGame (collectiblesText, dashBar);
		} else {
			gm.Resume();
		}
	}
	
	override public void CleanUpScreen (UI ui)
	{
		base.CleanUpScreen (ui);
	}
}
