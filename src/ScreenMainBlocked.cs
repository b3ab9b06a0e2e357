/*
 * Counts down to the end of the user's block, read from Settings as Unix seconds and compared with
 * UTC now. Between InitScreen and CleanUpScreen, Update redraws whenever the seconds component
 * changes. With more than a minute left it shows days, hours and minutes, and in the last minute
 * only seconds. Once the block has passed it returns to the main screen.
 */
using UnityEngine;
using System;
using Localization;

public class ScreenMainBlocked : AbstractScreen
{
	public tk2dTextMesh blockedDD;
	public tk2dTextMesh blockedHH;
	public tk2dTextMesh blockedMM;
	public tk2dTextMesh blockedSS;
	private DateTime blockedUntil;
	private int lastSeconds;
	private bool runUpdate;

	public override void InitScreen(UI ui)
	{
		base.InitScreen(ui);
		Tutorial.Instance.ShowTutorial(new int[][] {new int[] {14, 0}});
		blockedSS.text = "60S";
		blockedSS.Commit();
		blockedSS.gameObject.active = false;
		// An earlier final minute hid these.
		blockedDD.gameObject.active = true;
		blockedHH.gameObject.active = true;
		blockedMM.gameObject.active = true;

		double blockedUntilUnixTime = Settings.Instance.UserBlockedUntilTime;
		blockedUntil = ServerManager.DateTimeFromUnixTimestampSeconds(blockedUntilUnixTime);
		// The block end is in UTC, so it is compared with UTC now.
		TimeSpan delta = blockedUntil - System.DateTime.UtcNow;
		UpdateTime(delta);
		runUpdate=true;
	}

	public override void CleanUpScreen(UI ui)
	{
		runUpdate=false;
	}

	void Update()
	{
		if (runUpdate)
		{
			TimeSpan delta = blockedUntil - System.DateTime.UtcNow;
			if (lastSeconds != delta.Seconds)
			{
				UpdateTime(delta);
			}
		}
	}

	void UpdateTime(TimeSpan timeSpan)
	{
		lastSeconds = timeSpan.Seconds;
		// For example, 1 day, 2 hours, 3 minutes and 4 seconds left gives "1D", "02H" and "03M".
		// At 60 seconds or less, the seconds label takes over.
		if (timeSpan.TotalSeconds > 60)
        {
            blockedDD.text = timeSpan.Days.ToString("0")+"D";
			blockedDD.Commit();
			blockedHH.text = timeSpan.Hours.ToString("00")+"H";
			blockedHH.Commit();
			blockedMM.text = timeSpan.Minutes.ToString("00")+"M";
			blockedMM.Commit();
		}
		else
		{
			blockedDD.gameObject.active = false;
			blockedHH.gameObject.active = false;
			blockedMM.gameObject.active = false;
			blockedSS.gameObject.active = true;
			blockedSS.text = timeSpan.Seconds.ToString("00")+"S";
			blockedSS.Commit();

			// FORCE END
			if (timeSpan.Seconds < 0)
			{
				runUpdate=false;
				UI.Instance.ShowScreen(UI.Screens.Main);
			}

		}
	}
}
