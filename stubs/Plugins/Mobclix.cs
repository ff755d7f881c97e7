// Stand-in for the Mobclix Android ad plug-in: a plain stand-in; nothing reaches a real service.
// Banners are created, shown and hidden as state the host can read; a requested full-screen ad is
// ready at once, and once displayed it is dismissed after a few seconds of game time.
using System;
using UnityEngine;

// adDidFailEvent: no ad fails to load here.
#pragma warning disable 0067

/// <summary>
/// The banner kinds the game asks for: AdUnit for its 300x250 banner, AdNetwork for its 320x50.
/// </summary>
public enum MobclixAndroidAd
{
	AdUnit,
	AdNetwork,
}

public static class MobclixAndroid
{
	/// <summary>
	/// Game seconds a displayed full-screen ad stays up before it is dismissed.
	/// </summary>
	public const float FullScreenAdSeconds = 3.0f;

	static bool s_FullScreenAdReady;
	static MobclixFullScreenAdTimer s_Timer;

	public static bool BannerCreated { get; private set; }
	public static bool BannerHidden { get; private set; }

	public static bool FullScreenAdShowing
	{
		get { return s_Timer != null && s_Timer.m_DismissAt >= 0.0f; }
	}

	/// <summary>
	/// The banner shows at once and loads its first ad.
	/// </summary>
	public static void createBanner(MobclixAndroidAd ad, int x, int y)
	{
		BannerCreated = true;
		BannerHidden = false;
		MobclixAndroidManager.RaiseAdDidLoad();
	}

	public static void destroyBanner()
	{
		BannerCreated = false;
	}

	public static void hideBanner(bool hide)
	{
		BannerHidden = hide;
	}

	public static void getAd()
	{
		MobclixAndroidManager.RaiseAdDidLoad();
	}

	public static void requestFullScreenAd()
	{
		s_FullScreenAdReady = true;
	}

	public static bool isFullScreenAdReady()
	{
		return s_FullScreenAdReady;
	}

	public static void displayFullScreenAd()
	{
		if (!s_FullScreenAdReady)
		{
			MobclixAndroidManager.RaiseFullScreenAdDidFail("stand-in: no full-screen ad ready");
			return;
		}
		s_FullScreenAdReady = false;
		if (s_Timer == null)
		{
			GameObject go = new GameObject("MobclixAndroid stand-in");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_Timer = go.AddComponent<MobclixFullScreenAdTimer>();
		}
		s_Timer.m_DismissAt = Time.time + FullScreenAdSeconds;
	}

	public static void requestAndDisplayFullScreenAd()
	{
		requestFullScreenAd();
		displayFullScreenAd();
	}

	public static float getScreenDensity()
	{
		return 1.0f;
	}
}

public static class MobclixAndroidManager
{
	public static event Action adDidLoadEvent;
	public static event Action<string> adDidFailEvent;
	public static event Action fullScreenAdDismissedEvent;
	public static event Action<string> fullScreenAdDidFailEvent;

	internal static void RaiseAdDidLoad()
	{
		if (adDidLoadEvent != null)
			adDidLoadEvent();
	}

	internal static void RaiseFullScreenAdDismissed()
	{
		if (fullScreenAdDismissedEvent != null)
			fullScreenAdDismissedEvent();
	}

	internal static void RaiseFullScreenAdDidFail(string error)
	{
		if (fullScreenAdDidFailEvent != null)
			fullScreenAdDidFailEvent(error);
	}
}

/// <summary>
/// Hidden, kept across loads: dismisses the full-screen ad when its time is up.
/// </summary>
class MobclixFullScreenAdTimer : MonoBehaviour
{
	internal float m_DismissAt = -1.0f;

	void Update()
	{
		if (m_DismissAt < 0.0f || Time.time < m_DismissAt)
			return;
		m_DismissAt = -1.0f;
		MobclixAndroidManager.RaiseFullScreenAdDismissed();
	}
}
