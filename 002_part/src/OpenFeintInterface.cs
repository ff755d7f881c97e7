using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Leaderboard interface with every call stubbed. Availability and login always report false, the
/// alias is always empty, and reports do nothing.
/// </summary>
public class OpenFeintInterface : MonoBehaviour {

	private static bool m_Init = false;
	
	// holds the game information - these are invalid values, make sure to set these in inspector
	public string _AppName = "Bounce";
	/// <summary>
	/// Placeholder credentials. Set them in the inspector.
	/// </summary>
	public string _Key = "YOUR_OPENFEINT_KEY";
	public string _Secret = "YOUR_OPENFEINT_SECRET";
	public string _ID = "YOUR_OPENFEINT_APP_ID";
	
	// store some data coming back from plugin
	[HideInInspector]
	public static Dictionary<string, GameCenterAchievement> m_PlayerAchievements;
	[HideInInspector]
	public static bool m_ReceivedPlayerAchievements = false;
	
	void Awake ()
	{	
		// The first instance survives scene loads. Copies in later scenes are destroyed
		// immediately, and the static flag is never reset.
		if (!m_Init)
		{
			DontDestroyOnLoad(gameObject);
			m_Init = true;
			InitOpenFeint();
		}
		else
		{
			DestroyImmediate(gameObject);	
		}
	}
	
	private void InitOpenFeint()
	{	
	}
	
	// Specific for android (fp seems to be first delegate throw in openfeint).
	public static void ApproveFeint() {}
	/// <summary>
	/// The feint approval callbacks do nothing.
	/// </summary>
	public static void DeclineFeint() {}
		
	//////////////////////////////////////////////////
	// interface to openfeint functions
	//////////////////////////////////////////////////
	
	// see if openfeint is up and running
	public static bool IsAvailable()
	{
		return false;
	}
	
	// report a score for a leaderboard
	public static void ReportScore(int score, string leaderboard)
	{
	}
	
	// show of dashboard
	public static void ShowDashboard()
	{
		EnsureUserLoggedIn();
	}
	
	// show leaderboards
	public static void ShowLeaderboards()
	{
		EnsureUserLoggedIn();
	}
	
	// update achievement progress
	public static void UpdateAchievement(int achievement, float progress)
	{
	}
	
	// unlock achievement
	public static void UnlockAchievement(int achievement)
	{
	}
	
	// show leaderboard
	public static void ShowLeaderboard( string leaderboard)
	{
		EnsureUserLoggedIn();
	}
	
	// show achievements
	public static void ShowAchievements()
	{
		EnsureUserLoggedIn();
	}
	
	// returns whether user is logged on
	public static bool IsLoggedOn()
	{	
		return false;
	}
	
	// returns nickname if logged on
	public static string GetAlias()
	{
		return string.Empty;
	}
	
	public static void EnsureUserLoggedIn()
	{
	}
}
