/*
 * Turns the total goal score into ranks. Each entry in _ranks needs its requiredScore on top of
 * the scores of all earlier entries, and each rank's reward is paid once. UpdateRank runs at Start
 * and on each GoalComplete. It compares the ranks reached with the count read from GetSavedRank,
 * rewards only the new ranks and stores the new count through SetSavedRank. Two query handlers
 * give the rank for a score and the progress toward the next rank.
 */
using UnityEngine;
using System;

[AddComponentMenu("Push-a-Nut/Player/Player Rank Listener")]
public class PlayerRankListener : MonoBehaviour
{
	[System.Serializable]
	public class SRank
	{
		public string name;
		public int requiredScore;
		public int rewardNuts;
		public int rewardOptionID;
	}
	
	public SRank[] _ranks;
	
	void Start()
	{
		int totalGoalScore = 0;
		Messenger<int>.BroadcastToAllListeners("GetTotalGoalScore", ref totalGoalScore);
		UpdateRank(totalGoalScore);
	}
	
	void OnEnable()
	{
		Messenger<int, SRank>.AddListener(gameObject, "GetRankFromScore", OnGetRankFromScore);
		Messenger<int, SRank, int>.AddListener(gameObject, "GetNextRank", OnGetNextRank);
		Messenger<int, int, int>.AddListener(gameObject, "GoalComplete", OnGoalComplete);
	}
	
	void OnDisable()
	{
		Messenger<int, SRank>.RemoveListener(gameObject, "GetRankFromScore", OnGetRankFromScore);
		Messenger<int, SRank, int>.RemoveListener(gameObject, "GetNextRank", OnGetNextRank);
		Messenger<int, int, int>.RemoveListener(gameObject, "GoalComplete", OnGoalComplete);
	}
	
	void OnGetRankFromScore(ref int curScore, ref SRank rank)
	{
		int requiredTotalScore = 0;
		
		// Returns the highest rank whose running total the score reaches, or null for none.
		// With steps 10 and 20, a score of 35 returns rank 1.
		rank = null;
		for (int i = 0; i < _ranks.Length; ++i)
		{
			requiredTotalScore += _ranks[i].requiredScore;
			if (curScore >= requiredTotalScore)
			{
				rank = _ranks[i];
			}
		}
	}
	
	/// <summary>
	/// Subtracts each rank's step in turn; with steps 10 and 20, a score of 25 gives rank 1 with
	/// progress 15. A score past every rank gives the last rank with full progress, and with no
	/// ranks the ref values are left unchanged.
	/// </summary>
	void OnGetNextRank(ref int curScore, ref SRank rank, ref int progressIntoRank)
	{
		int remainingScore = curScore;
		for (int i = 0; i < _ranks.Length; ++i)
		{
			if (remainingScore < _ranks[i].requiredScore)
			{
				progressIntoRank = remainingScore;
				rank = _ranks[i];
				return;
			}
			
			remainingScore -= _ranks[i].requiredScore;
		}
		
		if (_ranks.Length > 0)
		{
			int maxRank = _ranks.Length-1;
			rank = _ranks[maxRank];
			progressIntoRank = _ranks[maxRank].requiredScore;
		}
	}
	
	void OnGoalComplete(ref int goalID, ref int prevTotalGoalScore, ref int newTotalGoalScore)
	{
		UpdateRank(newTotalGoalScore);
	}
	
	void OnGivePlayerRankReward(ref SRank rank)
	{
		// Zero or negative rewards grant nothing, and an option reward adds one unit through
		// AddOption.
		if (rank.rewardNuts > 0)
		{
			Messenger<int>.BroadcastToAllListeners("AddNuts", ref rank.rewardNuts);
		}
		
		if (rank.rewardOptionID > 0)
		{
			int count = 1;
			Messenger<int, int>.BroadcastToAllListeners("AddOption", ref rank.rewardOptionID, ref count);
		}
	}
	
	void UpdateRank(float TotalGoalScore)
	{
		int savedRank = 0;
		
		// Get saved rank
		Messenger<int>.BroadcastToAllListeners("GetSavedRank", ref savedRank);
		
		// rankIndex counts the ranks already rewarded. With saved rank 1, steps 10, 20 and 30, and
		// a score of 35, ranks 0 and 1 are passed, only rank 1 is rewarded, and 2 is saved.
		int rankIndex = savedRank;
		
		int requiredTotalScore = 0;
		for (int i = 0; i < _ranks.Length; ++i)
		{
			requiredTotalScore += _ranks[i].requiredScore;
			if (requiredTotalScore > TotalGoalScore)
			{
				break;
			}

			if (i >= rankIndex)
			{
				OnGivePlayerRankReward(ref _ranks[i]);
				rankIndex++;
			}
		}

		if (rankIndex != savedRank)
		{
			// save current rank
			// Send message to save player data
			Messenger<int>.BroadcastToAllListeners("SetSavedRank", ref rankIndex);
			
		}
	}
}
