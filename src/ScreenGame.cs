/*
 * The in-game HUD screen. On entry it either resumes a paused GameManager, or resets the camera
 * and background and starts a new run with these HUD elements. The consume button is shown only
 * when the chosen power-up is consumable.
 */
using UnityEngine;

public class ScreenGame : AbstractScreen {
	public GameManager gm;
	public tk2dTextMesh[] distanceChars;
	public tk2dSlicedSprite timeBar, dashBar;
	public GameObject dopeButtonGO;
	public DopeIndicator dopeIndicator;
	public GameObject puConsumeButton;
	public PUIndicator puConsumeIndicator;

	public override void InitScreen(UI ui)
	{
		base.InitScreen(ui);
		dopeButtonGO.SetActiveRecursively(false);
		dopeIndicator.Init();
		
		puConsumeIndicator.Init();

		if (!gm) Debug.LogWarning("GAME MANAGER LINKAGE BROKEN IN ScreenGame.cs");

		if (!gm.IsPaused)
		{
			GameObject.Find("MainCamera").GetComponent<SmoothCam>().ResetCam();
			gm.ResetBackgroundLayersPosition();
			gm.StartGame(distanceChars, timeBar, dashBar, dopeButtonGO, dopeIndicator);
	
			PowerUp.IPowerUp pu = gm.ChosenPowerup;
			if (pu != null && pu.IsConsumable)
			{
				// Strips the "PowerUp.PU" prefix from the full type name, so PowerUp.PUX becomes
				// "X". That suffix picks the icon sprite and the indicator.
				string puType = pu.GetType().ToString().Remove(0, "PowerUp.PU".Length);
				tk2dSlicedSprite puConsumeIcon = puConsumeButton.GetComponent<tk2dSlicedSprite>();
				puConsumeIcon.spriteId = puConsumeIcon.GetSpriteIdByName("PU_Icon_" + puType);
				puConsumeButton.SetActive(true);
				puConsumeIndicator.Enable(puType);
			}
			else
			{
				puConsumeButton.SetActive(false);
				puConsumeIndicator.Disable();
			}
		}
		else
		{
			gm.Resume();
		}
	}

	/// <summary>
	/// The button is hidden before consuming, so it cannot be pressed again until the next
	/// InitScreen shows it.
	/// </summary>
	public void TK2D_ConsumePU()
	{
		puConsumeButton.SetActive(false);
		puConsumeIndicator.Disable();
		gm.PowerUpConsume();
	}

	public override void CleanUpScreen(UI ui)
	{
		base.CleanUpScreen(ui);
	}
}
