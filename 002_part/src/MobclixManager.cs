using UnityEngine;

/// <summary>
/// One component per ad type. The static flags are shared by every instance, so the banner is
/// created once and the load and refresh state is common to all.
/// </summary>
public class MobclixManager : MonoBehaviour {

	public enum AdTypes
	{
		BANNER_300x250,
		BANNER_320x50,
		BANNER_120x600,
		FULL_SCREEN,
	};

	public AdTypes m_AdType = AdTypes.FULL_SCREEN;
	public UIPanel m_PanelTransitionForFullScreen; // Transition in panel before showing ad
	public UIPanel m_PanelForBannerCloseButton; // Panel with close button for banner ads
	public UIPanel m_PanelForBannerFrame; // Background panel to show behind banner ad

	public float m_TransitionPanelDuration = 2f;
	public float m_DefaultInterstitialDuration = -1; // Only used when required to set a default duration; does not apply for manual calls to hide ad
	public float m_DelayOnCloseButtonForBanner = 2; 
	public bool m_ForcePanelsInactiveAtStart = true;
	public float m_AdTimeout = 5;
	public float m_ForceAdRefresh = 45; // Sets time between attempts to refresh modal ads
	
	private int m_AdWidth;
	private int m_AdHeight;
	
	private int m_AdPositionX;
	private int m_AdPositionY;
	
	private float m_ScreenDensity;

	private bool m_AdRequested;
	private static bool s_BannerCreated = false;
	private static bool s_WaitingForAd = false;
	private static float s_LastAdTime;

	// Initialization
	public void Start()
	{
		DeactivatePanels();
		switch ( m_AdType )
		{
			case AdTypes.FULL_SCREEN:
				// Requested up front so the ad can be ready by the time DoShowAd runs.
				// m_AdRequested then keeps DoShowAd from requesting a second time until it is shown.
				MobclixAndroid.requestFullScreenAd();
				m_AdRequested = true;
				break;
			case AdTypes.BANNER_300x250:
				m_AdWidth = 300;
				m_AdHeight = 250;
				break;
			case AdTypes.BANNER_320x50:
				m_AdWidth = 320;
				m_AdHeight = 50;
				break;
			case AdTypes.BANNER_120x600:
				m_AdWidth = 120;
				m_AdHeight = 600;
				break;
		}
		
		// Banners are created hidden and are revealed only by DoShowAd through hideBanner(false).
		if ( m_AdType != AdTypes.FULL_SCREEN )
		{
			CalculateAdPosition();
			CreateBanner();
			
			// Hide the banner
			MobclixAndroid.hideBanner( true );
		}
	}
	
	// Set up listeners
	public void OnEnable()
	{
		Messenger.AddListener( gameObject, "ShowInterstitialAd", new Callback( OnShowInterstitialAd ));
		Messenger.AddListener( gameObject, "HideBanner", new Callback( OnHideBanner ));
	}
	
	// Remove listeners
	public void OnDisable()
	{
		Messenger.RemoveListener( gameObject, "ShowInterstitialAd", new Callback( OnShowInterstitialAd ));
		Messenger.RemoveListener( gameObject, "HideBanner", new Callback( OnHideBanner ));
	}

	// Before displaying the ads, you should first pause anything interactive so the player doesn't accidentally press something while the ads are showing. 
	public void OnShowInterstitialAd()
	{
		if ( null != m_PanelTransitionForFullScreen )
		{
			m_PanelTransitionForFullScreen.BringIn();
			// The delegate fires once, when BringIn completes. DoShowAd then waits a further
			// m_TransitionPanelDuration.
			m_PanelTransitionForFullScreen.AddTempTransitionDelegate( OnPanelTransitionBringInComplete );
		}
		else
		{
			DoShowAd();
		}
	}
	
	protected virtual void OnPanelTransitionBringInComplete( UIPanelBase panel, EZTransition transition )
	{
		Invoke("DoShowAd", m_TransitionPanelDuration );
	}
	
	protected virtual void OnPanelTransitionDismissComplete( UIPanelBase panel, EZTransition transition )
	{
		// InterstitialAdComplete is only sent once the transition panel has finished dismissing.
		Messenger.BroadcastToAllListeners("InterstitialAdComplete");
	}
	
	// If you need to be able to respond to the ad being tapped for your app, use an AdWasClicked event.
	public void OnAdWasClickedEvent()
	{
		Debug.LogWarning("OnAdDidFailEvent");
	}
	
	public void OnAdDidLoadEvent()
	{
		Debug.Log("Added loaded:" + s_WaitingForAd);
		// A load that arrives while waiting (the first banner or a forced refresh) is hidden, so
		// it cannot appear outside DoShowAd. s_LastAdTime drives the refresh interval.
		if (s_WaitingForAd)
		{
			MobclixAndroid.hideBanner(true);
		}
		s_LastAdTime = Time.time;
		s_WaitingForAd = false;
	}
	
	public void OnFullScreenAdFailed(string error)
	{
		Debug.LogWarning("Mobclix Ad Failed, error: " + error);
		// Failures that arrive when no ad is awaited are only logged.
		if (s_WaitingForAd)
		{
			OnFullScreenAdFinished();
		}
	}
	
	public void OnBannerFailed(string error)
	{
		Debug.LogWarning("Mobclix Ad Failed, error: " + error);
		OnBannerFinished();
	}

	public void OnFullScreenAdLoaded()
	{
		if (s_WaitingForAd)
		{
			MobclixAndroid.displayFullScreenAd();
		}
	}
	
	public void OnFullScreenAdFinished()
	{
		// DoShowAd subscribes on every full-screen call. Each -= removes one subscription, which
		// keeps handlers from piling up.
		MobclixAndroidManager.fullScreenAdDismissedEvent -= OnFullScreenAdFinished;
		MobclixAndroidManager.fullScreenAdDidFailEvent -= OnFullScreenAdFailed;
		
		AdFinished();
		s_WaitingForAd = false;
		// The request is used up; the next full-screen ad asks for a new one.
		m_AdRequested = false;
	}
	
	// Finished event handler for banner, so we can do some cleanup
	private void OnBannerFinished()
	{
		MobclixAndroidManager.adDidFailEvent -= OnBannerFailed;
	
		AdFinished();
		// A new banner is requested only if none is pending and the last load is older than
		// m_ForceAdRefresh. For example, a load at 10s, a refresh setting of 45 and a current time
		// of 60s gives 50 > 45, so a refresh is requested.
		if (!s_WaitingForAd && (Time.time - s_LastAdTime > m_ForceAdRefresh))
		{
			s_WaitingForAd = true;
			Debug.Log("Force ad refresh");
			MobclixAndroid.getAd();
		}
		
		MobclixAndroid.hideBanner(true);
		Messenger.BroadcastToAllListeners("ShowAfterInterstitialAd");
	}
	
	public void AdFinished()
	{
		// Cancels every pending Invoke on this component: the timeout, the delayed DoShowAd, the
		// delayed close button and the timed OnHideBanner.
		CancelInvoke();
		if ( null != m_PanelTransitionForFullScreen )
		{
			m_PanelTransitionForFullScreen.Dismiss();
			m_PanelTransitionForFullScreen.AddTempTransitionDelegate( OnPanelTransitionDismissComplete );
		}
		else
		{
			Messenger.BroadcastToAllListeners("InterstitialAdComplete");
		}
	}
	
	public void OnHideBanner()
	{
		if ( null != m_PanelForBannerCloseButton )
		{
			m_PanelForBannerCloseButton.Dismiss();
		}
		
		if ( null != m_PanelForBannerFrame )
		{
			m_PanelForBannerFrame.Dismiss();
		}
		
		OnBannerFinished();	
	}
	
	public void DoShowAd()
	{
		switch ( m_AdType )
		{
			case AdTypes.FULL_SCREEN:
				Debug.Log("Showing Ad");
				MobclixAndroidManager.fullScreenAdDismissedEvent += OnFullScreenAdFinished;
				MobclixAndroidManager.fullScreenAdDidFailEvent += OnFullScreenAdFailed;
				
				if (MobclixAndroid.isFullScreenAdReady())
				{
					MobclixAndroid.displayFullScreenAd();
				}
				else
				{
					// Waits for the ad requested in Start, or requests one. If nothing answers
					// within m_AdTimeout, OnFullScreenAdTimeout finishes the ad.
					if (!m_AdRequested)
						MobclixAndroid.requestAndDisplayFullScreenAd();
					s_WaitingForAd = true;
					Invoke("OnFullScreenAdTimeout", m_AdTimeout);
				}
				
				break;
			default:
				// While a banner load is pending, nothing is shown. The ad is finished at once, so
				// listeners still get InterstitialAdComplete.
				if (!s_WaitingForAd)
				{
					if ( null != m_PanelForBannerCloseButton ) 
					{
						// OnBannerFailed is only subscribed when a close-button panel exists.
						MobclixAndroidManager.adDidFailEvent += OnBannerFailed;
						if ( m_DelayOnCloseButtonForBanner > 0f )
						{
							Invoke("OnDelayedPanelBannerCloseButtonBringIn", m_DelayOnCloseButtonForBanner );
						}
						else
						{
							m_PanelForBannerCloseButton.BringIn();
						}
					
						if ( null != m_PanelForBannerFrame ) 
						{
							m_PanelForBannerFrame.BringIn();
						}
					}
					
					// A value of zero or less leaves the banner up until a HideBanner message
					// arrives.
					if ( m_DefaultInterstitialDuration > 0f )
					{
						Invoke( "OnHideBanner", m_DefaultInterstitialDuration );
					}
					
					MobclixAndroid.hideBanner(false);
				}
				else
				{
					Debug.Log("Skipping ad - wasn't ready");
					OnBannerFinished();
				}
				break;
		}
	}
	
	protected void OnDelayedPanelBannerCloseButtonBringIn()
	{
		if ( null != m_PanelForBannerCloseButton ) 
		{
			m_PanelForBannerCloseButton.BringIn();
		}
	}
	
	protected void OnFullScreenAdTimeout()
	{
		if (s_WaitingForAd)
		{
			Debug.LogWarning("Mobclix Ad Timeout expired.");
			OnFullScreenAdFinished();
		}
	}
	
	protected void CreateBanner()
	{
		// Runs once per process. BANNER_120x600 only logs an error, but the flag is still set, so
		// no retry follows.
		if (!s_BannerCreated)
		{
			MobclixAndroidManager.adDidLoadEvent += OnAdDidLoadEvent;
			// Banners are skipped in DoShowAd until the first load clears this flag.
			s_WaitingForAd = true;
			switch ( m_AdType )
			{
				case AdTypes.BANNER_300x250:
					MobclixAndroid.createBanner( MobclixAndroidAd.AdUnit, m_AdPositionX, m_AdPositionY );
					break;
				case AdTypes.BANNER_320x50:
					MobclixAndroid.createBanner( MobclixAndroidAd.AdNetwork, m_AdPositionX, m_AdPositionY );
					break;
				default:
					Debug.LogError("m_AdType: " + m_AdType + " not supported by plugin currently.");
					break;
			}
		}
		s_BannerCreated = true;
	}
	
	protected void DestroyBanner()
	{
		MobclixAndroid.destroyBanner();
	}
	
	protected void CalculateAdPosition()
	{
		// Centres the ad in device pixels. For example, on a 1280x720 screen with density 2, a
		// 320x50 ad becomes 640x100, so X = 640-320 = 320 and Y = 360-50 = 310.
		int horzMid = Screen.width / 2;
		int vertMid = Screen.height / 2;

		m_ScreenDensity = MobclixAndroid.getScreenDensity();
		
		float screenSpaceWidth = m_ScreenDensity * m_AdWidth;
		float screenSpaceHeight = m_ScreenDensity * m_AdHeight;

		m_AdPositionX = horzMid - (int)(screenSpaceWidth * 0.5f);
		m_AdPositionY = vertMid - (int)(screenSpaceHeight * 0.5f);
	}
	
	protected void DeactivatePanels()
	{
		if ( m_ForcePanelsInactiveAtStart )
		{
			if ( null != m_PanelTransitionForFullScreen )
			{
				m_PanelTransitionForFullScreen.gameObject.SetActiveRecursively( false );
			}
			
			if ( null != m_PanelForBannerCloseButton )
			{
				m_PanelForBannerCloseButton.gameObject.SetActiveRecursively( false );
			}
			
			if ( null != m_PanelForBannerFrame )
			{
				m_PanelForBannerFrame.gameObject.SetActiveRecursively( false );
			}
		}
	}
}
