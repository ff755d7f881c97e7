/*
 * Waits for the PlayerAchievementsLoaded message, then loads the scene named by m_StartMenuScene.
 */
using UnityEngine;

public class PreStartMenuListener : MonoBehaviour 
{
	public string m_StartMenuScene = "Start-Menu";
	
	#region Unity Members
	
	void OnEnable()
	{
		Messenger.AddListener( gameObject, "PlayerAchievementsLoaded", OnPlayerAchievementsLoaded );
	}
	
    void OnDisable() 
	{
		// Unregistering here keeps a disabled object from loading the scene when achievements
		// arrive later.
		Messenger.RemoveListener( gameObject, "PlayerAchievementsLoaded", OnPlayerAchievementsLoaded );
	}
	
	#endregion // Unity Members
	
	#region Event Handling
	
	void OnPlayerAchievementsLoaded()
	{
		Application.LoadLevel( m_StartMenuScene );
	}
	
	#endregion // Event Handling
}
