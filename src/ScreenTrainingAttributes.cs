/*
 * Shows the player's five attributes as three-decimal labels and bars. Each attribute gets a
 * second bar marking its week value plus the 0.8 weekly gain limit. The screen also shows the
 * nickname, a grade rank from the average of all five attributes, and the fan count. InitScreen
 * points the train button at the tutorial game while the live tutorial is still pending, and at
 * the regular training game otherwise.
 */
using UnityEngine;

public class ScreenTrainingAttributes : AbstractScreen
{
	/// <summary>
	/// Bar widths run from 15 for an attribute of 0 to 524 for 9; Mathf.Lerp clamps, so values
	/// outside 0 to 9 stay within that range.
	/// </summary>
	const int BAR_MIN = 15;
	const int BAR_MAX = 524;

	public tk2dButtonBTR trainButton;

	public tk2dTextMesh labelSpeed;
	public tk2dSlicedSprite barSpeed;
	public tk2dSlicedSprite barSpeedMax;

	public tk2dTextMesh labelReaction;
	public tk2dSlicedSprite barReaction;
	public tk2dSlicedSprite barReactionMax;

	public tk2dTextMesh labelStamina;
	public tk2dSlicedSprite barStamina;
	public tk2dSlicedSprite barStaminaMax;

	public tk2dTextMesh labelAgility;
	public tk2dSlicedSprite barAgility;
	public tk2dSlicedSprite barAgilityMax;

	public tk2dTextMesh labelEducation;
	public tk2dSlicedSprite barEducation;
	public tk2dSlicedSprite barEducationMax;
	public tk2dTextMesh nickname;
	public tk2dTextMesh rankCategory;
	public tk2dTextMesh fans;

	override public void InitScreen (UI ui)
	{
		base.InitScreen (ui);

		if (Settings.Instance.ShowLiveTutorial) {
			trainButton.messageShowScreen = UI.Screens.TutorialGame;
		} else {
			trainButton.messageShowScreen = UI.Screens.TrainingGame;
		}

		//-----TUT-------
		Tutorial.Instance.ShowTutorial( new int[][] { new int[] { 13, 0 }, new int[] { 13, 1 } } );
		//---------------
		UpdateContent ();
	}
	
	override public void CleanUpScreen (UI ui)
	{
		// The fan label is blanked before the base cleanup so no old count lingers until
		// UpdateContent refills it.
		fans.text = string.Empty;
		fans.Commit ();

		base.CleanUpScreen (ui);
	}	

	private void UpdateContent ()
	{		
		Attributes attributes = Settings.Instance.LoadAttributes ();

		labelSpeed.text = attributes.Speed.ToString ("0.000");
		labelSpeed.Commit ();
		labelReaction.text = attributes.Reaction.ToString ("0.000");
		labelReaction.Commit ();
		labelStamina.text = attributes.Stamina.ToString ("0.000");
		labelStamina.Commit ();
		labelAgility.text = attributes.Agility.ToString ("0.000");
		labelAgility.Commit ();
		labelEducation.text = attributes.Education.ToString ("0.000");
		labelEducation.Commit ();

		Vector2 dimensions = barSpeed.dimensions;
		// Example: Speed 4.5 gives t = 0.5 and a width of 15 + 0.5 * 509 = 269.5.
		dimensions.x = Mathf.Lerp (BAR_MIN, BAR_MAX, attributes.Speed / 9.0f);
		barSpeed.dimensions = dimensions;

		dimensions = barReaction.dimensions;
		dimensions.x = Mathf.Lerp (BAR_MIN, BAR_MAX, attributes.Reaction / 9.0f);
		barReaction.dimensions = dimensions;

		dimensions = barStamina.dimensions;
		dimensions.x = Mathf.Lerp (BAR_MIN, BAR_MAX, attributes.Stamina / 9.0f);
		barStamina.dimensions = dimensions;

		dimensions = barAgility.dimensions;
		dimensions.x = Mathf.Lerp (BAR_MIN, BAR_MAX, attributes.Agility / 9.0f);
		barAgility.dimensions = dimensions;

		dimensions = barEducation.dimensions;
		dimensions.x = Mathf.Lerp (BAR_MIN, BAR_MAX, attributes.Education / 9.0f);
		barEducation.dimensions = dimensions;
		
		Attributes maxAttributes = Settings.Instance.LoadCurrentGameWeekAttributes ();
		// max changes are +0.8f
		
		dimensions = barSpeedMax.dimensions;
		// The cap bar adds 0.8 to the week value: 3.2 gives 4.0 / 9 = 0.444 and a width of about
		// 241.
		dimensions.x = Mathf.Lerp (BAR_MIN, BAR_MAX, (maxAttributes.Speed + 0.8f) / 9.0f);
		barSpeedMax.dimensions = dimensions;
		
		dimensions = barReactionMax.dimensions;
		dimensions.x = Mathf.Lerp (BAR_MIN, BAR_MAX, (maxAttributes.Reaction + 0.8f) / 9.0f);
		barReactionMax.dimensions = dimensions;
		
		dimensions = barStaminaMax.dimensions;
		dimensions.x = Mathf.Lerp (BAR_MIN, BAR_MAX, (maxAttributes.Stamina + 0.8f) / 9.0f);
		barStaminaMax.dimensions = dimensions;
		
		dimensions = barAgilityMax.dimensions;
		dimensions.x = Mathf.Lerp (BAR_MIN, BAR_MAX, (maxAttributes.Agility + 0.8f) / 9.0f);
		barAgilityMax.dimensions = dimensions;
		
		dimensions = barEducationMax.dimensions;
		dimensions.x = Mathf.Lerp (BAR_MIN, BAR_MAX, (maxAttributes.Education + 0.8f) / 9.0f);
		barEducationMax.dimensions = dimensions;

		nickname.text = Settings.Instance.UserNickname;
		nickname.Commit ();

		// All five attributes weigh equally; 3, 3, 3, 3 and 4.5 average to 3.3.
		float overall = (attributes.Speed + attributes.Reaction + attributes.Stamina + attributes.Agility + attributes.Education) / 5f;
		rankCategory.text = ScoreManager.Instance.GetCharGradeRank (overall);
		rankCategory.Commit ();

		// Same fan formula as the quiz start screen: Education times MAX_FANS, rounded.
		fans.text = Mathf.Round(attributes.Education*Settings.MAX_FANS).ToString();
		fans.Commit();
	}
}
