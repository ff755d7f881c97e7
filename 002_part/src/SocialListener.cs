/*
 * Each public method opens one leaderboard or achievement screen through a social service
 * interface. The board-specific calls pass a fixed board identifier.
 */
using UnityEngine;

public class SocialListener : MonoBehaviour
{
	public void OnGameCenterDisplayLeaderboard()
	{
        GameCenterInterface.ShowLeaderboard("distance");
	}

	public void OnGameCenterDisplayAchievements()
	{
        GameCenterInterface.ShowAchievements();
	}

	public void OnOpenFeintDisplayCurrentLeaderboard()
	{
	    OpenFeintInterface.ShowLeaderboards();
	}

	public void OnOpenFeintDisplayLeaderboard()
	{
	    OpenFeintInterface.ShowLeaderboard( "969466" );
	}

	public void OnOpenFeintDisplayAchievements()
	{
	    OpenFeintInterface.ShowAchievements();
	}

	public void OnPapayaDisplayCurrentLeaderboard()
	{
		
	}

	public void OnPapayaDisplayLeaderboard()
	{
		
	}

	public void OnPapayaDisplayAchievements()
	{
		
	}

}
