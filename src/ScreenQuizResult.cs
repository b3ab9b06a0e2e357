using UnityEngine;

/// <summary>
/// Shows the finished quiz run: score, hours taken off a block, education gained and the current
/// education bar.
/// </summary>
public class ScreenQuizResult : AbstractScreen
{
	const int BAR_SMALL_MIN = 0;
	const int BAR_SMALL_MAX = 240;

	const int BAR_MIN = 15;
	const int BAR_MAX = 390;

	public tk2dTextMesh combo;
	public tk2dTextMesh fans;
	public tk2dTextMesh penalty;
	public tk2dTextMesh educationImprovementTimes;
	public tk2dTextMesh educationImprovementValue;
	public tk2dTextMesh educationCurrent;

	public tk2dSlicedSprite barEducationImprovement;
	public tk2dSlicedSprite barEducationCurrent;

	override public void InitScreen (UI ui)
	{
		base.InitScreen (ui);
		UpdateContent ();
	}

	private void UpdateContent ()
	{		
		combo.text = Quiz.Instance.Score.ToString();
		combo.Commit();

		Attributes attributes = Settings.Instance.LoadAttributes ();

		/// show penalty of how many hours sb has to wait it for the next run
		if (Settings.Instance.UserBlocked) {
			penalty.text = "-" + Quiz.Instance.Score + " H";
		} else {
			penalty.text ="--";
		}
		penalty.Commit();
		//deduct the hours from the current block
		Settings.Instance.DeductUserBlock(Quiz.Instance.Score);

		// Shows the Education gain ScreenQuiz adds: 0.025 a point (0.005 times 5).
		educationImprovementTimes.text = Quiz.Instance.Score.ToString() + "x";
		educationImprovementTimes.Commit();
		educationImprovementValue.text = "+" + (Quiz.Instance.Score * 0.025f).ToString();
		educationImprovementValue.Commit();
		// Shows fans as Education gain times 327, e.g. score 4 gives round(0.1 * 327) = 33.
		fans.text = "+" + Mathf.Round(Quiz.Instance.Score * 0.005f * 5f * Settings.MAX_FANS).ToString();
		fans.Commit();

		Vector2 dimensions = barEducationImprovement.dimensions;
		if (Quiz.Instance.Score > 0) {
			// The ratio is clamped to 1, e.g. 3 / 5 gives 0.6 and 5 / 3 gives 1.
			dimensions.x = Mathf.Lerp(BAR_SMALL_MIN, BAR_SMALL_MAX, Mathf.Min(1.0f, (float) Settings.Instance.QuizHighestCombo / Quiz.Instance.Score));
		} else {
			dimensions.x = BAR_SMALL_MIN;
		}
		barEducationImprovement.dimensions = dimensions;

		educationCurrent.text = attributes.Education.ToString("0.000");
		educationCurrent.Commit();
		dimensions = barEducationCurrent.dimensions;
		// Education is mapped from the 0 to 9 range onto 15 to 390 pixels.
		dimensions.x = Mathf.Lerp(BAR_MIN, BAR_MAX, attributes.Education / 9.0f);
		barEducationCurrent.dimensions = dimensions;
	}
}
