/*
 * Builds the leaderboard list, places the player's own score among the others and reports a new
 * best to the server. Start waits one frame and then broadcasts "UpdateLeaderboards". A
 * "FinishProcessLeaderboard" notice redraws with a score of 0, while "ShowLeaderboard" passes in
 * the current score. Each redraw clears the list, fetches leaderboard 1 through an
 * "EndAPI:GetAllLeaderboards" query, adds one row per entry in descending score order plus a "Me"
 * row, and scrolls to that row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using System.Linq;

public class Leaderboards : MonoBehaviour
{
	public UIScrollList _scoreList;
	public LeaderboardDisplay _scorePrefab;

	IEnumerator Start()
	{
		yield return null;
		Messenger.BroadcastToAllListeners("UpdateLeaderboards");
		
	}
	
	void OnEnable()
	{
		//Register for Messages
		Messenger<float>.AddListener(gameObject, "ShowLeaderboard", OnShowLeaderboard);
		Messenger.AddListener(gameObject, "FinishProcessLeaderboard", OnLeaderboard);
	}
	
	void OnDisable()
	{
		//Unregister for Messages
		Messenger<float>.RemoveListener(gameObject, "ShowLeaderboard", OnShowLeaderboard);
		Messenger.RemoveListener(gameObject, "FinishProcessLeaderboard", OnLeaderboard);
	}
	
	void OnLeaderboard()
	{
		float myVal = 0;
		// A score of 0 never raises a stored score or triggers a report, so this call only
		// redraws.
		OnShowLeaderboard(ref myVal);
	}
	
	void OnShowLeaderboard(ref float myVal)
	{
		_scoreList.ClearList(true);
		
		/////////////////////////
		////NEW LEADERBOARD
		////////////////////////
		//Get leaderboards from quavavo
		List<QuavaVoAPIModels.LeaderboardItem> leaderboard = null;
		string[] extraData = null;
		int lid = 1; //our one and only leaderboard
		
		Messenger<int, string[], List<QuavaVoAPIModels.LeaderboardItem>>.BroadcastToAllListeners("EndAPI:GetAllLeaderboards", ref lid, ref extraData, ref leaderboard);
		
		bool hasMe = false;
		bool foundMeInScores = false;
		float myOldScore = 0;
		
		IUIListObject me = null;
		
		if (leaderboard != null && leaderboard.Count > 0)
		{
			// Finds the player's entry by Facebook ID, renames it "Me", and raises its score in
			// the fetched list if the new value is higher; myOldScore keeps the previous value for
			// the report check below.
			foreach (QuavaVoAPIModels.LeaderboardItem p in leaderboard)
			{
				if (p.fbID == SocialNetworkInterface.FacebookID)
				{
					foundMeInScores = true;
					myOldScore = p.score;
					hasMe = true;
					p.handle = "Me";
					//update our score only if it's greater
					if (myVal > p.score)
					{
						p.score = myVal;
					}
					break;
				}
			}
			
			
			
			//LINQ sorts list
			foreach (QuavaVoAPIModels.LeaderboardItem p in leaderboard.OrderByDescending(p => p.score))
			{
				//Doesn't exist in leaderboard yet, because you are higher than all other scores
				if (!hasMe && myVal > p.score && !foundMeInScores)
				{
					// Inserts a "Me" row before the first lower entry when the player is not on
					// the board. With scores 90, 50 and 20 and a score of 60, the rows read 90, Me
					// 60, 50, 20.
					hasMe = true;
					
					me = _scoreList.CreateItem(_scorePrefab.gameObject);
					LeaderboardDisplay myScoreObj = me.gameObject.GetComponent<LeaderboardDisplay>();
					
					myScoreObj._Name.Text = "Me";
					myScoreObj._Description.Text = myVal.ToString("N1");
					UpdateIcon(myScoreObj._IconObject, null, PlayerSelection.GetSelectedPlayerOptionID());
				}
				
				IUIListObject newScore = _scoreList.CreateItem(_scorePrefab.gameObject);
				
				if (p.fbID == SocialNetworkInterface.FacebookID)
				{
					me = newScore;
				}
				
				LeaderboardDisplay scoreObj = newScore.gameObject.GetComponent<LeaderboardDisplay>();
				scoreObj._Name.Text = p.handle;
				scoreObj._Description.Text = p.score.ToString("N1");
				UpdateIcon(scoreObj._IconObject, p, -1);
			}
		}
		
		//If we didn't find this persons score or their current high is less than their earlier score, update now
		if (!foundMeInScores || (myOldScore > 0 && myVal > myOldScore))
		{
			// Together with the enclosing test, a score is reported when the player was missing or
			// beat a stored positive score, and only when logged in with a score above 0.
			if (SocialNetworkInterface.IsLoggedInToFacebook && myVal > 0)
			{
				Debug.Log("Updating missing score to " + myVal + " LID:" + lid + " Oldval:" + myOldScore);
				
				int leaderboardID = lid;
				float score = myVal;
				string facebookAuth = SocialNetworkInterface.Facebook_GetAuth();
				string data = string.Empty;
				Messenger<int, float, string, string>.BroadcastToAllListeners("EndAPI:ReportScore", ref leaderboardID, ref score, ref data, ref facebookAuth);
			}
		}
		
		//If I still don't exist, put me at the very end!
		if (!hasMe)
		{
			// Reached when the player is absent and scored no higher than anyone, or when the
			// board came back empty; the "Me" row goes last.
			me = _scoreList.CreateItem(_scorePrefab.gameObject);
			LeaderboardDisplay scoreObj = me.gameObject.GetComponent<LeaderboardDisplay>();
			
			scoreObj._Name.Text = "Me";
			scoreObj._Description.Text = myVal.ToString("N1");
			UpdateIcon(scoreObj._IconObject, null, PlayerSelection.GetSelectedPlayerOptionID());
		}
		
		
		if (me != null)
		{
			 _scoreList.ScrollToItem(me, .2f);
		}
		
	}
	
	/// <summary>
	/// Takes the icon option from the player's selection for the "Me" rows, or otherwise from the
	/// entry's data string; Convert.ToInt32 throws if that data is not numeric. Option -1 makes the
	/// sprite fully transparent.
	/// </summary>
	private void UpdateIcon(GameObject iconHolder, QuavaVoAPIModels.LeaderboardItem item, int myPlayerOption)
	{
		SimpleSprite spr = iconHolder.GetComponent<SimpleSprite>();
		if (null != spr) 
		{
			int iconOption = -1;
			if (item == null)
			{
				iconOption = myPlayerOption;
			} 
			else 
			{
				if (item.data != null && item.data.Length > 0)
				{
					iconOption = Convert.ToInt32(item.data);
				}
			}
			
			// If no texture comes back for the option, the sprite keeps its previous look.
			if (iconOption != -1)
			{
				Texture2D tex = null;
				Messenger<Texture2D, int>.BroadcastToAllListeners("GetPlayerIcon", ref tex, ref iconOption);
				
				if(null != tex)
				{
					spr.SetTexture(tex);
					// Maps the sprite onto the whole texture, width by height, starting from its
					// lower-left corner.
					spr.SetLowerLeftPixel(0, tex.height);
					spr.SetPixelDimensions(tex.width, tex.height);
					spr.UpdateUVs();
				}
			} else {
				spr.Color = new Color(0, 0, 0, 0);
			}
		}
	}
	
}
