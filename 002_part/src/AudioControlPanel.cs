/*
 * Mirrors the global mute settings on two toggle buttons. Each toggle broadcasts a flip to the
 * global settings object, then RefreshControls reads both flags back through ref broadcasts and
 * redraws the buttons. The music controls are hidden while all audio is muted.
 */
using UnityEngine;

public class AudioControlPanel : MonoBehaviour
{
	public UIStateToggleBtn m_MuteAudioToggleButton;
	
	public UIStateToggleBtn m_MuteMusicToggleButton;
	
	public SpriteText m_MuteMusicSpriteText;
	
	public void Awake()
	{
		// Makes sure the global settings object exists before Start's first refresh queries it.
		GlobalSettings.SetUpGlobalGameSettingsGameObject ();
	}
	
	// Use this for initialization
	public void Start ()
	{
		RefreshControls();	
	}
	
	private void ToggleAudioMute()
	{
		Messenger.Broadcast(GlobalSettings.GetGlobalSettingsGameObject(), "ToggleIsAudioMuted");
		RefreshControls();
	}
	
	private void ToggleMusicMute()
	{
		Messenger.Broadcast(GlobalSettings.GetGlobalSettingsGameObject(), "ToggleIsMusicMuted");
		RefreshControls();
	}
	
	private void RefreshControls ()
	{
		bool isAudioMute = false;
		// isAudioMute starts false and is written through the ref by the listener on the settings
		// object.
		Messenger<bool>.Broadcast(GlobalSettings.GetGlobalSettingsGameObject(), "GetIsAudioMuted", ref isAudioMute);
		
		if (null != m_MuteAudioToggleButton)
		{
			// Muted maps to toggle state 0 and unmuted to state 1.
			m_MuteAudioToggleButton.SetToggleState(isAudioMute ? 0 : 1);
		}
		
		HideMusicControls(isAudioMute);
		
		if (null != m_MuteMusicToggleButton)
		{
			bool isMusicMute = false;
			
			Messenger<bool>.Broadcast(GlobalSettings.GetGlobalSettingsGameObject(), "GetIsMusicMuted", ref isMusicMute);
			
			m_MuteMusicToggleButton.SetToggleState(isMusicMute ? 0 : 1);
		
		}
	}
	
	//
	// HideMusicControls
	//
	// Toggle if hide/show music control gui - music is turned off when game audio is muted.
	//
	void HideMusicControls ( bool DoHide )
	{
		if ( null != m_MuteMusicToggleButton ) 
		{
			m_MuteMusicToggleButton.Hide(DoHide);
		}
		
		if (null != m_MuteMusicSpriteText)
		{
			m_MuteMusicSpriteText.Hide(DoHide);
		}
	}
}
