/*
 * Keeps one persistent instance. On Start it optionally runs the notification setup and starts the
 * metrics interface when a key is set, and it saves metrics when the app pauses or quits.
 */
using UnityEngine;

public class StartupSettingsManager : MonoBehaviour
{
	public string m_FlurryAPIKey;

	public bool m_RegisterAppleNotifications;

	private static bool m_Init;

	private void Start()
	{
		if (this.m_RegisterAppleNotifications)
		{
			this.RegisterForPushNotifications();
		}
		if (!string.IsNullOrEmpty(this.m_FlurryAPIKey))
		{
			MetricsInterface.init(this.m_FlurryAPIKey);
		}
	}

	private void Awake()
	{
		if (!StartupSettingsManager.m_Init)
		{
			Object.DontDestroyOnLoad(base.gameObject);
			StartupSettingsManager.m_Init = true;
		}
		else
		{
			Object.DestroyImmediate(base.gameObject);
		}
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			MetricsInterface.save();
		}
	}

	private void OnApplicationQuit()
	{
		MetricsInterface.save();
	}

	private void RegisterForPushNotifications()
	{
		// Only broadcasts "NotificationSetupDone" with an empty string to its listeners.
		string empty = string.Empty;
		Messenger<string>.BroadcastToAllListeners("NotificationSetupDone", ref empty);
	}
}
