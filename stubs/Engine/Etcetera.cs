// Stand-in for the EtceteraAndroid plugin: the native alert dialog, held open for the host to show and answer.
using System;

public static class EtceteraAndroid
{
	public class Alert
	{
		public string title, message, positiveButton, negativeButton;
	}

	// The open alert, or null.
	public static Alert OpenAlert;

	public static void showAlert(string title, string message, string positiveButton)
	{
		showAlert(title, message, positiveButton, null);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		OpenAlert = new Alert { title = title, message = message, positiveButton = positiveButton, negativeButton = negativeButton };
	}

	// For the host: closes the open alert and raises alertButtonClickedEvent with the pressed button's text.
	public static bool PressAlertButton(string buttonText)
	{
		Alert a = OpenAlert;
		if (a == null || (buttonText != a.positiveButton && buttonText != a.negativeButton)) return false;
		OpenAlert = null;
		EtceteraAndroidManager.alertButtonClicked(buttonText);
		return true;
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void alertButtonClicked(string buttonText)
	{
		if (alertButtonClickedEvent != null) alertButtonClickedEvent(buttonText);
	}
}
