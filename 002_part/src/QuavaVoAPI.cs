using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The backend client. It lives in the start-up scene and is kept across loads. At start it loads
/// the options with the user's values and the news from the host, then broadcasts
/// "EndAPI:PreloadComplete" (also when the host cannot be reached, so the game still starts), and
/// answers the "EndAPI:*" messages from what it holds.
/// </summary>
public class QuavaVoAPI : MonoBehaviour
{
	public string m_ApiHost = "http://api.example/";

	private const string s_UserOptionsKey = "UserOptions";
	private static string s_ApiHost = string.Empty;

	private Dictionary<int, QuavaVoAPIModels.Option> m_Options = new Dictionary<int, QuavaVoAPIModels.Option>();
	private List<QuavaVoAPIModels.NewsItem> m_News = new List<QuavaVoAPIModels.NewsItem>();
	private Dictionary<int, List<QuavaVoAPIModels.LeaderboardItem>> m_Leaderboards = new Dictionary<int, List<QuavaVoAPIModels.LeaderboardItem>>();

	/// <summary>
	/// The host address, ending in '/', that links and requests are built on.
	/// </summary>
	public static string GetApiHost()
	{
		return s_ApiHost;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		s_ApiHost = m_ApiHost;
	}

	void OnEnable()
	{
		Messenger<int, QuavaVoAPIModels.Option>.AddListener(gameObject, "EndAPI:GetOption", OnGetOption);
		Messenger<int, bool>.AddListener(gameObject, "EndAPI:HasOption", OnHasOption);
		Messenger<int, int, float>.AddListener(gameObject, "EndAPI:SetOption", OnSetOption);
		Messenger.AddListener(gameObject, "EndAPI:SaveUserOptions", OnSaveUserOptions);
		Messenger<List<QuavaVoAPIModels.NewsItem>>.AddListener(gameObject, "EndAPI:GetAllNews", OnGetAllNews);
		Messenger<int, QuavaVoAPIModels.NewsItem>.AddListener(gameObject, "EndAPI:GetCurrentNews", OnGetCurrentNews);
		Messenger<int, QuavaVoAPIModels.NewsItem>.AddListener(gameObject, "EndAPI:GetNextNews", OnGetNextNews);
		Messenger<int, QuavaVoAPIModels.NewsItem>.AddListener(gameObject, "EndAPI:GetPreviousNews", OnGetPreviousNews);
		Messenger<int, string[], List<QuavaVoAPIModels.LeaderboardItem>>.AddListener(gameObject, "EndAPI:GetAllLeaderboards", OnGetAllLeaderboards);
		Messenger<int, float, string, string>.AddListener(gameObject, "EndAPI:ReportScore", OnReportScore);
		Messenger.AddListener(gameObject, "UpdateLeaderboards", OnUpdateLeaderboards);
	}

	void OnDisable()
	{
		Messenger<int, QuavaVoAPIModels.Option>.RemoveListener(gameObject, "EndAPI:GetOption", OnGetOption);
		Messenger<int, bool>.RemoveListener(gameObject, "EndAPI:HasOption", OnHasOption);
		Messenger<int, int, float>.RemoveListener(gameObject, "EndAPI:SetOption", OnSetOption);
		Messenger.RemoveListener(gameObject, "EndAPI:SaveUserOptions", OnSaveUserOptions);
		Messenger<List<QuavaVoAPIModels.NewsItem>>.RemoveListener(gameObject, "EndAPI:GetAllNews", OnGetAllNews);
		Messenger<int, QuavaVoAPIModels.NewsItem>.RemoveListener(gameObject, "EndAPI:GetCurrentNews", OnGetCurrentNews);
		Messenger<int, QuavaVoAPIModels.NewsItem>.RemoveListener(gameObject, "EndAPI:GetNextNews", OnGetNextNews);
		Messenger<int, QuavaVoAPIModels.NewsItem>.RemoveListener(gameObject, "EndAPI:GetPreviousNews", OnGetPreviousNews);
		Messenger<int, string[], List<QuavaVoAPIModels.LeaderboardItem>>.RemoveListener(gameObject, "EndAPI:GetAllLeaderboards", OnGetAllLeaderboards);
		Messenger<int, float, string, string>.RemoveListener(gameObject, "EndAPI:ReportScore", OnReportScore);
		Messenger.RemoveListener(gameObject, "UpdateLeaderboards", OnUpdateLeaderboards);
	}

	/// <summary>
	/// Options from the host, or the copy last saved here when the host cannot be reached; then
	/// the news.
	/// </summary>
	IEnumerator Start()
	{
		WWW OptionsRequest = new WWW(m_ApiHost + "api/Options?user=" + Uri.EscapeDataString(SystemInfo.deviceUniqueIdentifier));
		yield return OptionsRequest;
		string OptionsText = OptionsRequest.error == null ? OptionsRequest.text : Utilities.Load<string>(s_UserOptionsKey);
		if (OptionsRequest.error != null)
			Debug.LogWarning("Options from the host failed: " + OptionsRequest.error);
		ParseOptions(OptionsText);

		WWW NewsRequest = new WWW(m_ApiHost + "api/News");
		yield return NewsRequest;
		if (NewsRequest.error == null)
			ParseNews(NewsRequest.text);
		else
			Debug.LogWarning("News from the host failed: " + NewsRequest.error);

		Messenger.BroadcastToAllListeners("EndAPI:PreloadComplete");
	}

	void ParseOptions(string Text)
	{
		XMLNode Root = new XMLParser().Parse(Text);
		XMLNodeList Nodes = null == Root ? null : Root.GetNodeList("ArrayOfOption>0>option");
		for (int Index = 0; null != Nodes && Index < Nodes.Count; ++Index)
		{
			XMLNode Node = (XMLNode)Nodes[Index];
			QuavaVoAPIModels.Option Option = new QuavaVoAPIModels.Option();
			Option.IgcCost = float.Parse(Node.GetValue("igccost>0>_text"), CultureInfo.InvariantCulture);
			XMLNodeList Values = Node.GetNodeList("uservalues>0>value");
			for (int ValueIndex = 0; null != Values && ValueIndex < Values.Count; ++ValueIndex)
			{
				QuavaVoAPIModels.UserOption Value = new QuavaVoAPIModels.UserOption();
				Value.Progress = float.Parse(((XMLNode)Values[ValueIndex]).GetValue("_text"), CultureInfo.InvariantCulture);
				Option.UserValues.Add(Value);
			}
			m_Options[Node.GetValueAsInt("id>0>_text")] = Option;
		}
	}

	void ParseNews(string Text)
	{
		XMLNode Root = new XMLParser().Parse(Text);
		XMLNodeList Nodes = null == Root ? null : Root.GetNodeList("ArrayOfNews>0>news");
		m_News.Clear();
		for (int Index = 0; null != Nodes && Index < Nodes.Count; ++Index)
		{
			XMLNode Node = (XMLNode)Nodes[Index];
			QuavaVoAPIModels.NewsItem Item = new QuavaVoAPIModels.NewsItem();
			Item.NewsID = Node.GetValueAsInt("id>0>_text");
			Item.Subject = Node.GetValue("subject>0>_text");
			Item.Body = Node.GetValue("body>0>_text");
			Item.Extra = Node.GetValue("extra>0>_text");
			m_News.Add(Item);
		}
	}

	/// <summary>
	/// Hands out the live option, so a count read after a SetOption sees the change. An id the
	/// host did not list gives an empty option while the player holds it, and otherwise leaves
	/// Option as it was.
	/// </summary>
	void OnGetOption(ref int OptionID, ref QuavaVoAPIModels.Option Option)
	{
		QuavaVoAPIModels.Option Found;
		if (m_Options.TryGetValue(OptionID, out Found))
			Option = Found;
		else if (PlayerHolds(OptionID))
			Option = new QuavaVoAPIModels.Option();
	}

	/// <summary>
	/// The user has an option that the host holds values of, or that the player holds in
	/// PlayerGoodies, where a purchase in the shop puts it.
	/// </summary>
	void OnHasOption(ref int OptionID, ref bool HasOption)
	{
		QuavaVoAPIModels.Option Found;
		HasOption = (m_Options.TryGetValue(OptionID, out Found) && Found.UserValues.Count > 0) || PlayerHolds(OptionID);
	}

	static bool PlayerHolds(int OptionID)
	{
		int Count = 0;
		Messenger<int, int>.BroadcastToAllListeners("GetOptionCount", ref OptionID, ref Count);
		return Count > 0;
	}

	/// <summary>
	/// Index -1 adds a value for the purchased progress and takes one off for the used progress,
	/// so UserValues.Count is what the user holds. Another index sets that value's progress, or
	/// adds one past the end.
	/// </summary>
	void OnSetOption(ref int OptionID, ref int Index, ref float Progress)
	{
		QuavaVoAPIModels.Option Option;
		if (!m_Options.TryGetValue(OptionID, out Option))
			return;
		if (-1 == Index && Progress == QuavaVoAPIModels.UserOption.s_ProgressUsed)
		{
			if (Option.UserValues.Count > 0)
				Option.UserValues.RemoveAt(0);
		}
		else if (Index >= 0 && Index < Option.UserValues.Count)
		{
			Option.UserValues[Index].Progress = Progress;
		}
		else
		{
			QuavaVoAPIModels.UserOption Value = new QuavaVoAPIModels.UserOption();
			Value.Progress = Progress;
			Option.UserValues.Add(Value);
		}
	}

	/// <summary>
	/// Keeps the options with the user's values here, for a start without the host, and sends the
	/// values to the host.
	/// </summary>
	void OnSaveUserOptions()
	{
		XElement List = new XElement("ArrayOfOption");
		List<string> Sent = new List<string>();
		foreach (KeyValuePair<int, QuavaVoAPIModels.Option> Pair in m_Options)
		{
			XElement Values = new XElement("uservalues");
			List<string> Progress = new List<string>();
			foreach (QuavaVoAPIModels.UserOption Value in Pair.Value.UserValues)
			{
				Values.Add(new XElement("value", Value.Progress.ToString(CultureInfo.InvariantCulture)));
				Progress.Add(Value.Progress.ToString(CultureInfo.InvariantCulture));
			}
			List.Add(new XElement("option", new XElement("id", Pair.Key), new XElement("igccost", Pair.Value.IgcCost.ToString(CultureInfo.InvariantCulture)), Values));
			Sent.Add(Pair.Key + ":" + string.Join(",", Progress.ToArray()));
		}
		Utilities.Save<string>(s_UserOptionsKey, List.ToString());
		StartCoroutine(Send("api/SaveUserOptions?user=" + Uri.EscapeDataString(SystemInfo.deviceUniqueIdentifier) + "&values=" + Uri.EscapeDataString(string.Join(";", Sent.ToArray()))));
	}

	IEnumerator Send(string Request)
	{
		WWW Sending = new WWW(m_ApiHost + Request);
		yield return Sending;
		if (Sending.error != null)
			Debug.LogWarning("Sending to the host failed: " + Sending.error);
	}

	void OnGetAllNews(ref List<QuavaVoAPIModels.NewsItem> News)
	{
		News = new List<QuavaVoAPIModels.NewsItem>(m_News);
	}

	/// <summary>
	/// The cursor is an index into the news; with no news the item is left as it was.
	/// </summary>
	void OnGetCurrentNews(ref int Cursor, ref QuavaVoAPIModels.NewsItem Item)
	{
		if (m_News.Count == 0)
			return;
		Cursor = Mathf.Clamp(Cursor, 0, m_News.Count - 1);
		Item = m_News[Cursor];
	}

	void OnGetNextNews(ref int Cursor, ref QuavaVoAPIModels.NewsItem Item)
	{
		if (m_News.Count == 0)
			return;
		Cursor = (Cursor + 1) % m_News.Count;
		Item = m_News[Cursor];
	}

	void OnGetPreviousNews(ref int Cursor, ref QuavaVoAPIModels.NewsItem Item)
	{
		if (m_News.Count == 0)
			return;
		Cursor = (Cursor + m_News.Count - 1) % m_News.Count;
		Item = m_News[Cursor];
	}

	/// <summary>
	/// Copies of the rows last fetched, since the leaderboard screen writes into them.
	/// </summary>
	void OnGetAllLeaderboards(ref int LeaderboardID, ref string[] ExtraData, ref List<QuavaVoAPIModels.LeaderboardItem> Leaderboard)
	{
		List<QuavaVoAPIModels.LeaderboardItem> Rows;
		if (!m_Leaderboards.TryGetValue(LeaderboardID, out Rows))
			return;
		Leaderboard = new List<QuavaVoAPIModels.LeaderboardItem>();
		foreach (QuavaVoAPIModels.LeaderboardItem Row in Rows)
		{
			QuavaVoAPIModels.LeaderboardItem Copy = new QuavaVoAPIModels.LeaderboardItem();
			Copy.handle = Row.handle;
			Copy.score = Row.score;
			Copy.fbID = Row.fbID;
			Copy.data = Row.data;
			Leaderboard.Add(Copy);
		}
	}

	void OnReportScore(ref int LeaderboardID, ref float Score, ref string Data, ref string FacebookAuth)
	{
		StartCoroutine(ReportScore(LeaderboardID, Score, Data, FacebookAuth));
	}

	IEnumerator ReportScore(int LeaderboardID, float Score, string Data, string FacebookAuth)
	{
		yield return StartCoroutine(Send("api/ReportScore?lid=" + LeaderboardID + "&score=" + Score.ToString(CultureInfo.InvariantCulture)
			+ "&data=" + Uri.EscapeDataString(Data ?? string.Empty) + "&fb=" + Uri.EscapeDataString(FacebookAuth ?? string.Empty)));
		yield return StartCoroutine(FetchLeaderboard(LeaderboardID));
	}

	void OnUpdateLeaderboards()
	{
		StartCoroutine(FetchLeaderboard(1));
	}

	/// <summary>
	/// The leaderboard from the host, then "FinishProcessLeaderboard"; the rows already held stay
	/// when the host cannot be reached.
	/// </summary>
	IEnumerator FetchLeaderboard(int LeaderboardID)
	{
		WWW Request = new WWW(m_ApiHost + "api/Leaderboard?lid=" + LeaderboardID);
		yield return Request;
		if (Request.error == null)
		{
			List<QuavaVoAPIModels.LeaderboardItem> Rows = new List<QuavaVoAPIModels.LeaderboardItem>();
			XMLNode Root = new XMLParser().Parse(Request.text);
			XMLNodeList Nodes = null == Root ? null : Root.GetNodeList("ArrayOfLeaderboardItem>0>item");
			for (int Index = 0; null != Nodes && Index < Nodes.Count; ++Index)
			{
				XMLNode Node = (XMLNode)Nodes[Index];
				QuavaVoAPIModels.LeaderboardItem Row = new QuavaVoAPIModels.LeaderboardItem();
				Row.handle = Node.GetValue("handle>0>_text");
				Row.score = float.Parse(Node.GetValue("score>0>_text"), CultureInfo.InvariantCulture);
				Row.fbID = Node.GetValue("fbid>0>_text");
				Row.data = Node.GetValue("data>0>_text");
				Rows.Add(Row);
			}
			m_Leaderboards[LeaderboardID] = Rows;
		}
		else
		{
			Debug.LogWarning("Leaderboard from the host failed: " + Request.error);
		}
		Messenger.BroadcastToAllListeners("FinishProcessLeaderboard");
	}
}
