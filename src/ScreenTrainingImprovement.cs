/*
 * Shows and saves the attribute gains from a finished training run. UpdateContent reads the four
 * collectible counts from the current TrainingGame and adds the gain already banked this week,
 * converted back to collectibles. It caps each count at the weekly limit and draws it as an
 * improvement bar. Then it adds only this run's collectibles to the saved attributes, capped at
 * the week value plus 0.8 and at 9. After saving, it draws the new totals, the cap bars, the rank
 * and the rotating attribute of the week.
 */
using UnityEngine;

public class ScreenTrainingImprovement : AbstractScreen
{
	/// <summary>
	/// Largest gain any of the four attributes may reach above its week value.
	/// </summary>
	private const float MAX_INC_PER_WEEK = 0.8f;

	const int BAR_IMP_MIN = 15;
	const int BAR_IMP_MAX = 240;

	const int BAR_TOTAL_MIN = 15;
	const int BAR_TOTAL_MAX = 390;
	
	public tk2dTextMesh collectedSpeedImp;
	public tk2dTextMesh labelSpeedImp;
	public tk2dSlicedSprite barSpeedImp;
	
	public tk2dTextMesh collectedReactionImp;
	public tk2dTextMesh labelReactionImp;
	public tk2dSlicedSprite barReactionImp;
	
	public tk2dTextMesh collectedStaminaImp;
	public tk2dTextMesh labelStaminaImp;
	public tk2dSlicedSprite barStaminaImp;
	
	public tk2dTextMesh collectedAgilityImp;
	public tk2dTextMesh labelAgilityImp;
	public tk2dSlicedSprite barAgilityImp;
	
	public tk2dTextMesh labelSpeedTotal;
	public tk2dSlicedSprite barSpeedTotal;
	public tk2dSlicedSprite barSpeedMaxTotal;
	
	public tk2dTextMesh labelReactionTotal;
	public tk2dSlicedSprite barReactionTotal;
	public tk2dSlicedSprite barReactionMaxTotal;
	
	public tk2dTextMesh labelStaminaTotal;
	public tk2dSlicedSprite barStaminaTotal;
	public tk2dSlicedSprite barStaminaMaxTotal;
	
	public tk2dTextMesh labelAgilityTotal;
	public tk2dSlicedSprite barAgilityTotal;
	public tk2dSlicedSprite barAgilityMaxTotal;
	public tk2dTextMesh rankCategory;

	public tk2dTextMesh weekNumber;
	public tk2dTextMesh attributeOfTheWeekText;
	public tk2dSlicedSprite attributOfTheWeekBar;
	private string[] weekAttrRotator={"SPEED", "REACTION", "STAMINA", "AGILITY"};
	
	override public void InitScreen (UI ui)
	{
		base.InitScreen (ui);
		UpdateContent ();
	}
	
	override public void CleanUpScreen (UI ui)
	{
		base.CleanUpScreen (ui);
	}
	
	
	private void UpdateContent ()
	{		
		
		// Indices 0 to 3 are speed, reaction, stamina and agility; these raw counts are used again
		// when the gain is saved.
		int[] collected = (GameManager.Instance.Game as TrainingGame).CollectiblesSum;
		

		int collectedSpeedTotal = collected [0];
		int collectedReactionTotal = collected [1]; 
		int collectedStaminaTotal = collected [2]; 
		int collectedAgilityTotal = collected [3]; 


		
		Attributes attributes = Settings.Instance.LoadAttributes ();
		Attributes maxAttributes = Settings.Instance.LoadCurrentGameWeekAttributes ();
		
		// find the queried attributes
		collectedSpeedTotal += Mathf.RoundToInt((attributes.Speed - maxAttributes.Speed) / Settings.TRAINING_INCREASE);
		collectedReactionTotal += Mathf.RoundToInt((attributes.Reaction - maxAttributes.Reaction) / Settings.TRAINING_INCREASE);
		collectedStaminaTotal += Mathf.RoundToInt((attributes.Stamina - maxAttributes.Stamina) / Settings.TRAINING_INCREASE);
		collectedAgilityTotal += Mathf.RoundToInt((attributes.Agility - maxAttributes.Agility) / Settings.TRAINING_INCREASE);

		//0.8f are maxchange of 160 collectibles
		int barMax = Mathf.RoundToInt(MAX_INC_PER_WEEK / Settings.TRAINING_INCREASE);
		// barMax is the count worth 0.8 (80 at 0.01 each); larger totals are cut to it so the
		// labels and bars never pass the weekly limit.
		collectedSpeedTotal=Mathf.Min(collectedSpeedTotal,barMax);
		collectedReactionTotal=Mathf.Min(collectedReactionTotal,barMax);
		collectedStaminaTotal=Mathf.Min(collectedStaminaTotal,barMax);
		collectedAgilityTotal=Mathf.Min(collectedAgilityTotal,barMax);

			int gameWeek = Settings.Instance.CurrentGameWeek + 1;
			weekNumber.text = gameWeek.ToString ();
			weekNumber.Commit ();
			// The four attributes cycle week by week: game week 6 gives (6 - 1) % 4 = 1, REACTION,
			// and sprite ExpandableStats2. C# keeps the dividend's sign in %, so week 0 gives -1,
			// which becomes 3.
			int weekAttributeIndex=(gameWeek-1)%4;
			if (weekAttributeIndex<0) {
				weekAttributeIndex+=4;
			}
			attributeOfTheWeekText.text=weekAttrRotator[weekAttributeIndex];
			attributeOfTheWeekText.Commit ();
			attributOfTheWeekBar.spriteId =attributOfTheWeekBar.GetSpriteIdByName("ExpandableStats"+(weekAttributeIndex+1));

		// The count is padded to two digits, e.g. 07x, next to the gain it adds.
		collectedSpeedImp.text = collectedSpeedTotal.ToString ("00") + "x";
		collectedSpeedImp.Commit ();
		labelSpeedImp.text = "+" + (collectedSpeedTotal * Settings.TRAINING_INCREASE).ToString ("0.000");
		labelSpeedImp.Commit ();
		Vector2 dimensions = barSpeedImp.dimensions;
		// A full count gives t = 1 and width 240; half of it gives 15 + 0.5 * 225 = 127.5.
		dimensions.x = Mathf.Lerp (BAR_IMP_MIN, BAR_IMP_MAX, collectedSpeedTotal * Settings.TRAINING_INCREASE / MAX_INC_PER_WEEK);
		barSpeedImp.dimensions = dimensions;
		// Rounding lets a full bar whose float width lands just below 240 still switch to the
		// full-bar sprite.
		if (Mathf.RoundToInt (dimensions.x) >= BAR_IMP_MAX) {
			UpdateBarColor (barSpeedImp, 16);//Barcolor WHITE
		} else {
			UpdateBarColor (barSpeedImp, 5);//INCRED Barcolor Speed
		}

		collectedReactionImp.text = collectedReactionTotal.ToString ("00") + "x";
		collectedReactionImp.Commit ();
		labelReactionImp.text = "+" + (collectedReactionTotal * Settings.TRAINING_INCREASE).ToString ("0.000");
		labelReactionImp.Commit ();
		dimensions = barReactionImp.dimensions;
		dimensions.x = Mathf.Lerp (BAR_IMP_MIN, BAR_IMP_MAX, collectedReactionTotal * Settings.TRAINING_INCREASE / MAX_INC_PER_WEEK);
		barReactionImp.dimensions = dimensions;
		if (Mathf.RoundToInt (dimensions.x) >= BAR_IMP_MAX) {
			UpdateBarColor (barReactionImp, 16);//Barcolor WHITE
		} else {
			UpdateBarColor (barReactionImp, 8);//INCRED Barcolor Reaction
		}
		
		collectedStaminaImp.text = collectedStaminaTotal.ToString ("00") + "x";
		collectedStaminaImp.Commit ();
		labelStaminaImp.text = "+" + (collectedStaminaTotal * Settings.TRAINING_INCREASE).ToString ("0.000");
		labelStaminaImp.Commit ();
		dimensions = barStaminaImp.dimensions;
		dimensions.x = Mathf.Lerp (BAR_IMP_MIN, BAR_IMP_MAX, collectedStaminaTotal * Settings.TRAINING_INCREASE / MAX_INC_PER_WEEK);
		barStaminaImp.dimensions = dimensions;
		if (Mathf.RoundToInt (dimensions.x) >= BAR_IMP_MAX) {
			UpdateBarColor (barStaminaImp, 16);//Barcolor WHITE
		} else {
			UpdateBarColor (barStaminaImp, 7);//INCRED Barcolor Stamina
		}
		
		collectedAgilityImp.text = collectedAgilityTotal.ToString ("00") + "x";
		collectedAgilityImp.Commit ();
		labelAgilityImp.text = "+" + (collectedAgilityTotal * Settings.TRAINING_INCREASE).ToString ("0.000");
		labelAgilityImp.Commit ();
		dimensions = barAgilityImp.dimensions;
		dimensions.x = Mathf.Lerp (BAR_IMP_MIN, BAR_IMP_MAX, collectedAgilityTotal * Settings.TRAINING_INCREASE / MAX_INC_PER_WEEK);
		barAgilityImp.dimensions = dimensions;
		if (Mathf.RoundToInt (dimensions.x) >= BAR_IMP_MAX) {
			UpdateBarColor (barAgilityImp, 16);//Barcolor WHITE
		} else {
			UpdateBarColor (barAgilityImp, 6);//INCRED Barcolor Agility
		}
		
		
		// Adds this run's collectibles only, not the combined count above, then caps at the week
		// value plus 0.8 and at 9. For example, week 3.0, saved 3.7 and 20 more at 0.01 gives
		// min(9, min(3.8, 3.9)) = 3.8.
		attributes.Speed = Mathf.Min (9.0f, Mathf.Min (maxAttributes.Speed + MAX_INC_PER_WEEK, attributes.Speed + collected [0] * Settings.TRAINING_INCREASE));
		attributes.Reaction = Mathf.Min (9.0f, Mathf.Min (maxAttributes.Reaction + MAX_INC_PER_WEEK, attributes.Reaction + collected [1] * Settings.TRAINING_INCREASE));
		attributes.Stamina = Mathf.Min (9.0f, Mathf.Min (maxAttributes.Stamina + MAX_INC_PER_WEEK, attributes.Stamina + collected [2] * Settings.TRAINING_INCREASE));
		attributes.Agility = Mathf.Min (9.0f, Mathf.Min (maxAttributes.Agility + MAX_INC_PER_WEEK, attributes.Agility + collected [3] * Settings.TRAINING_INCREASE));
		// Saving happens before the total bars are drawn, so they and the labels show the capped,
		// stored values.
		Settings.Instance.SaveAttributes (attributes);

		
		dimensions = barSpeedTotal.dimensions;
		// Total bars span 15 to 390 over the 0 to 9 range.
		dimensions.x = Mathf.Lerp (BAR_TOTAL_MIN, BAR_TOTAL_MAX, attributes.Speed / 9.0f);
		barSpeedTotal.dimensions = dimensions;
		
		dimensions = barReactionTotal.dimensions;
		dimensions.x = Mathf.Lerp (BAR_TOTAL_MIN, BAR_TOTAL_MAX, attributes.Reaction / 9.0f);
		barReactionTotal.dimensions = dimensions;

		dimensions = barStaminaTotal.dimensions;
		dimensions.x = Mathf.Lerp(BAR_TOTAL_MIN, BAR_TOTAL_MAX, attributes.Stamina / 9.0f);
		barStaminaTotal.dimensions = dimensions;
		
		dimensions = barAgilityTotal.dimensions;
		dimensions.x = Mathf.Lerp(BAR_TOTAL_MIN, BAR_TOTAL_MAX, attributes.Agility / 9.0f);
		barAgilityTotal.dimensions = dimensions;
		
		// max changes are +0.8f
		
		dimensions = barSpeedMaxTotal.dimensions;
		// Marks the most this attribute can reach this week.
		dimensions.x = Mathf.Lerp(BAR_TOTAL_MIN, BAR_TOTAL_MAX, (maxAttributes.Speed + MAX_INC_PER_WEEK) / 9.0f);
		barSpeedMaxTotal.dimensions = dimensions;
		
		dimensions = barReactionMaxTotal.dimensions;
		dimensions.x = Mathf.Lerp(BAR_TOTAL_MIN, BAR_TOTAL_MAX, (maxAttributes.Reaction + MAX_INC_PER_WEEK) / 9.0f);
		barReactionMaxTotal.dimensions = dimensions;
		
		dimensions = barStaminaMaxTotal.dimensions;
		dimensions.x = Mathf.Lerp(BAR_TOTAL_MIN, BAR_TOTAL_MAX, (maxAttributes.Stamina + MAX_INC_PER_WEEK) / 9.0f);
		barStaminaMaxTotal.dimensions = dimensions;
		
		dimensions = barAgilityMaxTotal.dimensions;
		dimensions.x = Mathf.Lerp(BAR_TOTAL_MIN, BAR_TOTAL_MAX, (maxAttributes.Agility + MAX_INC_PER_WEEK) / 9.0f);
		barAgilityMaxTotal.dimensions = dimensions;

		// Education is not changed here but still counts in the five-way average used for the
		// rank.
		float overall = (attributes.Speed + attributes.Reaction + attributes.Stamina + attributes.Agility + attributes.Education) / 5f;
		rankCategory.text = ScoreManager.Instance.GetCharGradeRank (overall);
		rankCategory.Commit ();
		
		labelSpeedTotal.text = attributes.Speed.ToString("0.000");
		labelSpeedTotal.Commit ();
		labelReactionTotal.text = attributes.Reaction.ToString("0.000");
		labelReactionTotal.Commit ();
		labelStaminaTotal.text = attributes.Stamina.ToString("0.000");
		labelStaminaTotal.Commit ();
		labelAgilityTotal.text = attributes.Agility.ToString("0.000");
		labelAgilityTotal.Commit ();
	}
	
	/// <summary>
	/// Swaps the bar's sprite; the id chooses which colored sprite is shown.
	/// </summary>
	public void UpdateBarColor (tk2dSlicedSprite sprite, int id)
	{
		sprite.spriteId = id;		
	}
	

}
