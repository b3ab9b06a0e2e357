/*
 * Fills the quiz start screen from saved settings: the best quiz combo, the fans derived from
 * Education, and, while the user is blocked, the local time the block ends, otherwise a dash.
 */
using UnityEngine;

public class ScreenQuizBeginning : AbstractScreen
{
	public tk2dTextMesh highestCombo;
	public tk2dTextMesh fans;
	public tk2dTextMesh penalty;

	override public void InitScreen (UI ui)
	{
		base.InitScreen (ui);
		UpdateContent ();
	}

	private void UpdateContent ()
	{		
		highestCombo.text = Settings.Instance.QuizHighestCombo.ToString();
		highestCombo.Commit();

		Attributes attributes= Settings.Instance.LoadAttributes();
		fans.text = Mathf.Round(attributes.Education*Settings.MAX_FANS).ToString();
		fans.Commit();

		if(Settings.Instance.UserBlocked){
			// The block end is stored as Unix seconds and shown in local time.
			penalty.text = ServerManager.DateTimeFromUnixTimestampSeconds(Settings.Instance.UserBlockedUntilTime).ToLocalTime().ToString();
		}else{
			penalty.text ="--";
		}
		penalty.Commit();
		
	}
}
