using System.Collections.Generic;

/// <summary>
/// The data the backend hands out: options with the values the user holds of them, leaderboard
/// rows and news items.
/// </summary>
public class QuavaVoAPIModels
{
	public class Option
	{
		public float IgcCost;
		public List<UserOption> UserValues = new List<UserOption>();
	}

	/// <summary>
	/// One of an option the user holds; Progress says whether it was bought or used.
	/// </summary>
	public class UserOption
	{
		public static readonly float s_ProgressPurchased = 0.0f;
		public static readonly float s_ProgressUsed = 100.0f;

		public float Progress;
	}

	public class LeaderboardItem
	{
		public string handle;
		public float score;
		public string fbID;
		public string data;
	}

	public class NewsItem
	{
		public int NewsID;
		public string Subject;
		public string Body;
		public string Extra;
	}
}
