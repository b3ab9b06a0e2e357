/*
 * Persistent singleton component that starts the app's managers, shows a modal alert and hands out
 * a week-seeded random sequence. Awake keeps the object across scene loads, publishes it through
 * Instance, sets up localization and starts an analytics session. Start then checks the game week
 * and the user, and resuming from pause repeats the week check and submits any cached score.
 * Showing an alert saves the time scale, nearly freezes time and raises AlertViewEvent with
 * IsActive true; hiding it destroys the view, raises the event with false and puts the saved time
 * scale back.
 */
using UnityEngine;
using System;
using Localization;

public sealed class Shell : MonoBehaviour {

	public class AlertViewEventArgs : EventArgs {
		public AlertViewEventArgs()
		{
		}
		
		public bool IsActive{get; set;}
	}

	public event EventHandler AlertViewEvent;
	
	private GameObject _viewController = null;
	private GameObject alertView = null;

	private AudioSource musicplayer;

	public SoundMachine sm;

	private static Shell _instance;
	
	private FastRandom randomGen;

	private float storedTimescale;

	
	private void Awake() {
		DontDestroyOnLoad(this);
		_instance = this;
		LocalizationManager.InitWith(Application.systemLanguage);
		CydaNix.AnalyticsCommon.startSession();
	} 

	private void Start() {
		StartApp();
		
	} //Start

	void OnDestroy(){
		CleanUpApp();
	}



	private void StartApp() {

		// Kick off the game
		GameDataManager gameData = GameDataManager.Instance;

		WeekManager.Instance.CheckForNewGameWeek();

		ServerManager.Instance.CheckUser();		
	} // StartApp

	private void OnApplicationPause(bool pauseStatus) {
		// resuming app?
		if (!pauseStatus) {
			WeekManager.Instance.CheckForNewGameWeek();

			OfflineManager.Instance.SubmitCachedScore();
		}
	} // OnApplicationPause

	private void CleanUpApp() {
		GameDataManager.Instance.CleanUp();
	} // CleanUpApp

	public void ShowAlertView(string keyHeadline, string keyText, Texture2D image, Action<string> buttonAction) {
		// An alert already on screen is hidden first, which restores the earlier time scale, so
		// the value saved next is the one from before any alert and not the near-zero one.
		if (alertView) {
			HideAlertView();
		}	

		storedTimescale = Time.timeScale;

		Shell.AlertViewEventArgs eventArgs = new Shell.AlertViewEventArgs();
		eventArgs.IsActive = true;
		if (AlertViewEvent != null) {
			AlertViewEvent(this, eventArgs);
		}
		
		Time.timeScale = 0.0001f;

		alertView = Instantiate(Resources.Load("AlertView")) as GameObject;
		AlertView alertViewScript = alertView.GetComponent("AlertView") as AlertView;

		alertViewScript.SetContent(
						keyHeadline, keyText,
						LocalizationManager.getLocalizedString("ALERT_OkButton1", "---") ,
						LocalizationManager.getLocalizedString("ALERT_OkButton2", "---"),
						image, buttonAction);
	}
	
	public void HideAlertView() {
		if (alertView) {
			Destroy(alertView);
			alertView = null;
			Resources.UnloadUnusedAssets();

			Shell.AlertViewEventArgs eventArgs = new Shell.AlertViewEventArgs();
			eventArgs.IsActive = false;
			if (AlertViewEvent != null) {
				AlertViewEvent(this, eventArgs);
			}

			// Restores the time scale stored when the alert was shown.
			Time.timeScale = storedTimescale;
		}		
	}
	
	public double GetRandomNumber() {
		if (randomGen == null) {
			// The generator is created on first use, with a seed that depends only on the absolute
			// game week: week 5 gives 5 times 10,000,000, so 50,000,000.
			ulong seedFactor = 10000000;
			randomGen = new FastRandom((ulong)WeekManager.GameWeekNumberAbsolute * seedFactor );
		}
		
		return randomGen.NextDouble();
	}
	
	/// <summary>
	/// Restarts the generator from the current week's seed, creating it if it does not exist yet.
	/// </summary>
	public void ResetRandomNumberGen() {
		if (randomGen == null) {
			ulong seedFactor = 10000000;
			randomGen = new FastRandom((ulong)WeekManager.GameWeekNumberAbsolute * seedFactor );
		} else {
			ulong seedFactor = 10000000;
			randomGen.Reinitialise((ulong)WeekManager.GameWeekNumberAbsolute * seedFactor);
		}
	}

	public static Shell Instance {
		get { return _instance; }
	}
	
	
}
