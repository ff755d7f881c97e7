/*
 * Hides the listed objects while an interstitial ad is shown and reactivates them afterward. Both
 * actions are driven by messages addressed to this object, and listeners exist only while the
 * component is enabled.
 */
using UnityEngine;

public class HideOnInterstitialAd : MonoBehaviour 
{
		
	public GameObject[] 	m_ObjectsToHide;
	
	public void OnEnable()
	{
		Messenger.AddListener(gameObject, "HideOnInterstitialAd", OnHideOnInterstitialAd);
		Messenger.AddListener(gameObject, "ShowAfterInterstitialAd", OnShowAfterInterstitialAd);
	}
	
	public void OnDisable()
	{
		Messenger.RemoveListener(gameObject, "HideOnInterstitialAd", OnHideOnInterstitialAd);
		Messenger.RemoveListener(gameObject, "ShowAfterInterstitialAd", OnShowAfterInterstitialAd);
	}

	public void OnHideOnInterstitialAd()
	{
		// Every slot must hold an object, or the loop throws and leaves later objects untouched.
		foreach (GameObject go in m_ObjectsToHide)
		{
			go.SetActiveRecursively(false);
		}
	}

	public void OnShowAfterInterstitialAd()
	{
		foreach (GameObject go in m_ObjectsToHide)
		{
			go.SetActiveRecursively(true);
		}
	}
}
