/*
 * Shows a rate-this-app prompt once enough launches and enough time since install have passed,
 * keeping the launch counter and the install time in PlayerPrefs. Awake keeps one persistent
 * instance. CheckPopup runs one frame after Start and again on each resume, and a due or forced
 * popup goes through OnPopupRateThisApp. The alert's button reply arrives in OnRateApp, which
 * opens the store page and records the rating version so the prompt stops appearing.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class RateThisApp : MonoBehaviour
{
	public string m_AppID = string.Empty;

	public string m_RateUrl = "http://www.quavavo.example/mobileapi/rate/%s?device=%s";

	public string m_AndroidURI = "market://details?id=net.quavavo.bounce";

	public string m_AmazonURL = "http://www.amazon.com/gp/mas/dl/android?p=net.quavavo.bounce";

	public string m_MessageTitle = "Enjoying this game?";

	public string m_Message = "If so, please rate our app with 5 stars to share the love!";

	public int m_LaunchesBeforePopup = 15;

	public int m_LaunchesThereafter = 5;

	public int m_TimeBeforePopup = 86400;

	public int m_RatingVersion = 1;

	public bool m_AutoPopupOnLaunchCounter;

	public bool m_DEBUGForceAlwaysRating;

	private int m_CurrentLaunchCounter;

	private const string c_RateThisInstallTime = "RateThisInstallTime";

	private const string c_RateThisLaunchCounter = "CurrentLaunchCounter";

	/// <summary>
	/// Shared by all instances: the first to wake keeps itself across scene loads and listens for
	/// "PopupRateThisApp", and later copies destroy themselves.
	/// </summary>
	private static bool m_Init;

	private void Awake()
	{
		if (!RateThisApp.m_Init)
		{
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			RateThisApp.m_Init = true;
			Messenger.AddListener(base.gameObject, "PopupRateThisApp", new Callback(this.OnPopupRateThisApp));
		}
		else
		{
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}

	public IEnumerator Start()
	{
		yield return null;
		this.CheckPopup();
		yield break;
	}

	private void CheckPopup()
	{
		// Removing before adding keeps a single handler when CheckPopup runs again on resume.
		EtceteraAndroidManager.alertButtonClickedEvent -= new EtceteraAndroidManager.EtceteraAndroidStringDelegate(this.OnRateApp);
		EtceteraAndroidManager.alertButtonClickedEvent += new EtceteraAndroidManager.EtceteraAndroidStringDelegate(this.OnRateApp);
		if (!PlayerPrefs.HasKey(c_RateThisInstallTime))
		{
			PlayerPrefs.SetString(c_RateThisInstallTime, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
		}
		// The install time is saved and parsed in the invariant culture's format, so a change of
		// the device's language or region reads it the same.
		DateTime installTime = DateTime.Parse(PlayerPrefs.GetString(c_RateThisInstallTime, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		this.m_CurrentLaunchCounter = PlayerPrefs.GetInt(c_RateThisLaunchCounter, 0);
		if (this.m_AutoPopupOnLaunchCounter)
		{
			this.m_CurrentLaunchCounter++;
			TimeSpan timeBeforePopup = new TimeSpan(0, 0, this.m_TimeBeforePopup);
			bool popupDue = this.m_CurrentLaunchCounter >= this.m_LaunchesBeforePopup && DateTime.UtcNow - installTime >= timeBeforePopup;
			if (popupDue)
			{
				// Both values push the next popup back. With 15 launches before and 5 thereafter,
				// the counter is stored as 9, so the sixth later check reaches 15 again. The
				// stored install time is set so that elapsed time meets m_TimeBeforePopup only
				// 82800 seconds from now.
				this.m_CurrentLaunchCounter = this.m_LaunchesBeforePopup - 1 - this.m_LaunchesThereafter;
				TimeSpan timeBeforeNextPopup = new TimeSpan(0, 0, 82800);
				PlayerPrefs.SetString(c_RateThisInstallTime, (DateTime.UtcNow - timeBeforePopup + timeBeforeNextPopup).ToString(CultureInfo.InvariantCulture));
			}
			PlayerPrefs.SetInt(c_RateThisLaunchCounter, this.m_CurrentLaunchCounter);
			PlayerPrefs.Save();
			if (popupDue || this.m_DEBUGForceAlwaysRating)
			{
				this.OnPopupRateThisApp();
			}
		}
	}

	private void OnApplicationPause(bool Paused)
	{
		if (!Paused)
		{
			this.CheckPopup();
		}
	}

	private void OnPopupRateThisApp()
	{
		// The debug flag skips the alert and the already-rated check, opening the store page
		// directly.
		if (this.m_DEBUGForceAlwaysRating)
		{
			if (PlatformExtraInfo.IsAmazonStore())
			{
				Application.OpenURL(this.m_AmazonURL);
			}
			else
			{
				Application.OpenURL(this.m_AndroidURI);
			}
		}
		else
		{
			// Raising m_RatingVersion above the saved "RatedApp" value makes the prompt show
			// again.
			bool alreadyRated = PlayerPrefs.GetInt("RatedApp", 0) >= this.m_RatingVersion;
			if (!alreadyRated)
			{
				EtceteraAndroid.showAlert(this.m_MessageTitle, this.m_Message, "Rate Now!", "Later");
			}
		}
	}

	private void OnRateApp(string BtnText)
	{
		// The text must match the button label passed to showAlert; any other button, such as
		// "Later", changes nothing.
		if ("Rate Now!" == BtnText)
		{
			if (PlatformExtraInfo.IsAmazonStore())
			{
				Application.OpenURL(this.m_AmazonURL);
			}
			else
			{
				Application.OpenURL(this.m_AndroidURI);
			}
			PlayerPrefs.SetInt("RatedApp", this.m_RatingVersion);
			PlayerPrefs.Save();
		}
	}
}
