/*
 * Shows a Facebook prompt at start when the player is logged out and was never prompted, or was
 * last prompted more than _DaysToCheck days ago. The prompt time is stored in PlayerPrefs as
 * local-time ticks, and a logged-in start also refreshes it. A click brings in the prompt when
 * logged out and the friends panel otherwise. A "FacebookLoggedIn" message moves from the prompt
 * to the friends panel.
 */
using UnityEngine;
using System;

public class FacebookCheck : MonoBehaviour
{
	const string cPrefKey = "ShownFBPrompt";
	
	public UIPanel _PromptPanel;
	public UIPanel _FriendsPanel;
	public UIPanelManager _PanelManager;
	
	public int _DaysToCheck = 5;
	
	void Start()
	{
		if (!SocialNetworkInterface.IsLoggedInToFacebook)
		{
			bool showPrompt = false;
			
			if (!PlayerPrefs.HasKey(cPrefKey))
				showPrompt = true;
			else
			{
				string timeTicks = PlayerPrefs.GetString(cPrefKey);
				// A stored string that is not a whole number makes Convert throw here.
				long storedTicks = Convert.ToInt64(timeTicks);
				// Ticks are 100-nanosecond units, so the difference becomes a TimeSpan directly;
				// with the default of 5, a prompt stored six days ago shows again.
				TimeSpan span = new TimeSpan (DateTime.Now.Ticks - storedTicks);
	            if (span.TotalDays > _DaysToCheck)
					showPrompt = true;
			}
			
			if (showPrompt)
			{
				_PanelManager.BringIn(_PromptPanel);
				PlayerPrefs.SetString(cPrefKey, DateTime.Now.Ticks.ToString());
			}
		}
		else
		{
			PlayerPrefs.SetString(cPrefKey, DateTime.Now.Ticks.ToString());
		}
	}
	
	void OnClicked()
	{
		bool bringPromptBecauseOfLogin = !SocialNetworkInterface.IsLoggedInToFacebook;
		
		// Need to call this because loging to faceboook acts differently
		// in editor than on a device.
		if (Application.isEditor)
			bringPromptBecauseOfLogin = UnityEngine.Random.Range(0, 2) > 0;
		
		if (bringPromptBecauseOfLogin)
		{
			_PanelManager.BringIn(_PromptPanel);
		}
		else
		{
			_PanelManager.BringIn(_FriendsPanel);
		}
	}
	
	void OnEnable()
	{
		Messenger.AddListener(gameObject, "FacebookLoggedIn", OnFBLoggedIn);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener(gameObject, "FacebookLoggedIn", OnFBLoggedIn);
	}
	
	void OnFBLoggedIn()
	{
		// handle case where user logs in from prompt
		if (_PanelManager.CurrentPanel == _PromptPanel)
		{
			_PanelManager.BringIn(_FriendsPanel);
		}
	}
}
