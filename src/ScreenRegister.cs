/*
 * Lets the player pick a name with the touch keyboard and registers it with the server. Update
 * mirrors the keyboard text, uppercased, into userName and shows it on the label once input is
 * done. TK2D_ValidateInput trims the name, checks the 3 to 30 character range, and either shows an
 * alert or starts registration. The registering flag and the event subscriptions last until the
 * server raises UserCreated or UserCreationFailed, whose handlers both unsubscribe and clear the
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenRegister : AbstractScreen
{
	public tk2dTextMesh playerName;

	private string userName;
	private TouchScreenKeyboard keyboard;
	private bool registering;

	override public void InitScreen (UI ui)
	{
		base.InitScreen (ui);
		// Starts empty so the keyboard opens blank and an untouched name fails the 3-character
		// check.
		userName = string.Empty;
	}
	
	private void Update ()
	{
		if (keyboard != null) {
			if (keyboard.done) {
				playerName.text = userName;
				playerName.Commit ();
			}

			if (keyboard.active) {
				userName = keyboard.text.ToUpper ();
			}
		}
	}

	private void AwaitKeyboardInput ()
	{
		// Opens the keyboard prefilled with the current name: no autocorrection, single line, not
		// secure, alert style, with a localized placeholder.
		keyboard = TouchScreenKeyboard.Open (userName, TouchScreenKeyboardType.Default, false, false, false, true, Localization.LocalizationManager.getLocalizedString("1c_Playername_Hint","---"));
	}

	public void TK2D_OpenKeyboard (List<string> arg)
	{
		AwaitKeyboardInput ();
	}

	public void TK2D_ValidateInput (List<string> arg)
	{
		// Trimming first means a name of spaces alone counts as empty.
		userName=userName.Trim();
		if (userName.Length>=3 && userName.Length<=30) {
			// register, once until the server has answered
			if (registering) return;
			registering = true;
			// Handlers are attached before the request so that a reply raised during the call
			// still reaches them.
			ServerManager.Instance.UserCreated += OnUserCreated;
			ServerManager.Instance.UserCreationFailed += OnUserCreationFailed;
			ServerManager.Instance.CreateUserFromRegistration (userName);

		} else if (userName.Length<3) {

			string title = Localization.LocalizationManager.getLocalizedString ("SYS_ERR_TITLE", "ERROR");
			string message = Localization.LocalizationManager.getLocalizedString ("SYS_UNAME_MIN_3", "Name must be at least 3 characters long.");
			string btn = Localization.LocalizationManager.getLocalizedString ("SYS_BTN_OK", "OK");
			EtceteraAndroid.showAlert (title, message, btn);

		} else if (userName.Length>30) {

			string title = Localization.LocalizationManager.getLocalizedString ("SYS_ERR_TITLE", "ERROR");
			string message = Localization.LocalizationManager.getLocalizedString ("SYS_UNAME_MAX_30", "Name must not exceed 30 characters.");
			string btn = Localization.LocalizationManager.getLocalizedString ("SYS_BTN_OK", "OK");
			EtceteraAndroid.showAlert (title, message, btn);
		}
	}

	private void OnUserCreated (object sender, System.EventArgs e)
	{
		// Both events are unhooked so that a later attempt does not run these handlers twice.
		ServerManager.Instance.UserCreated -= OnUserCreated;
		ServerManager.Instance.UserCreationFailed -= OnUserCreationFailed;
		registering = false;

		ServerManager.Instance.LoadScores (HighscoreType.None);

		UI.Instance.ShowScreen (UI.Screens.Main);
	}

	private void OnUserCreationFailed (object sender, System.EventArgs e)
	{
		ServerManager.Instance.UserCreated -= OnUserCreated;
		ServerManager.Instance.UserCreationFailed -= OnUserCreationFailed;
		registering = false;
		// On failure the screen stays open and the name can be submitted again.
		print (sender);
		print (e);
	}
}
