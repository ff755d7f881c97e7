// Stand-in for the Etcetera Android plug-in's alert: a plain stand-in; nothing reaches a real
// service. The alert that is up is kept for the host to read, and stays up until the host answers
// it with ClickAlertButton, as a person would.

public static class EtceteraAndroid
{
	public static bool AlertShowing { get; private set; }
	public static string AlertTitle { get; private set; }
	public static string AlertMessage { get; private set; }
	public static string AlertPositiveButton { get; private set; }
	public static string AlertNegativeButton { get; private set; }

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		AlertShowing = true;
		AlertTitle = title;
		AlertMessage = message;
		AlertPositiveButton = positiveButton;
		AlertNegativeButton = negativeButton;
	}

	/// <summary>
	/// For the host: presses the button with this text, which closes the alert and raises
	/// alertButtonClickedEvent with the text.
	/// </summary>
	public static void ClickAlertButton(string buttonText)
	{
		AlertShowing = false;
		EtceteraAndroidManager.RaiseAlertButtonClicked(buttonText);
	}
}

public static class EtceteraAndroidManager
{
	public delegate void EtceteraAndroidStringDelegate(string value);

	public static event EtceteraAndroidStringDelegate alertButtonClickedEvent;

	internal static void RaiseAlertButtonClicked(string buttonText)
	{
		if (alertButtonClickedEvent != null)
			alertButtonClickedEvent(buttonText);
	}
}
