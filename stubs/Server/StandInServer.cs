// Stand-in for the game's servers (the store, the news, the jumptap conversion tracker and the
// backend API): a small HTTP server on 127.0.0.1 that answers GET requests from the sample data in
// Data/ and keeps what the game sends in memory. Nothing reaches a real service.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

public class StandInServer : IDisposable
{
	public record Conversion(string Hid, string App, string Event, string Date);

	record Report(int LeaderboardID, float Score, string Data, string Facebook);

	private HttpListener m_Listener = new HttpListener();
	private object m_Lock = new object();
	private List<Conversion> m_Conversions = new List<Conversion>();
	private List<Report> m_Reports = new List<Report>();
	// Values saved per user, then per option id.
	private Dictionary<string, Dictionary<int, List<float>>> m_UserValues = new Dictionary<string, Dictionary<int, List<float>>>();
	private string m_Store = ReadData("store.xml");
	private string m_Options = ReadData("options.xml");
	private string m_News = ReadData("news.xml");

	public string BaseUrl { get; private set; }

	/// <summary>
	/// The conversions recorded so far, oldest first.
	/// </summary>
	public Conversion[] Conversions
	{
		get { lock (m_Lock) return m_Conversions.ToArray(); }
	}

	/// <summary>
	/// Port 0 picks a free port.
	/// </summary>
	public StandInServer(int Port = 0)
	{
		if (0 == Port)
		{
			TcpListener Probe = new TcpListener(IPAddress.Loopback, 0);
			Probe.Start();
			Port = ((IPEndPoint)Probe.LocalEndpoint).Port;
			Probe.Stop();
		}
		BaseUrl = "http://127.0.0.1:" + Port + "/";
		m_Listener.Prefixes.Add(BaseUrl);
		m_Listener.Start();
		new Thread(Serve) { IsBackground = true, Name = "StandInServer" }.Start();
	}

	public void Dispose()
	{
		m_Listener.Close();
	}

	static string ReadData(string Name)
	{
		using (StreamReader Reader = new StreamReader(typeof(StandInServer).Assembly.GetManifestResourceStream(Name), Encoding.UTF8))
			return Reader.ReadToEnd();
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext Context;
			try
			{
				Context = m_Listener.GetContext();
			}
			catch (Exception)
			{
				return; // closed by Dispose
			}
			string Type = "text/xml";
			string Text;
			lock (m_Lock)
				Text = Answer(Context.Request, ref Type);
			Context.Response.StatusCode = null == Text ? 404 : 200;
			byte[] Body = Encoding.UTF8.GetBytes(Text ?? "Not found");
			Context.Response.ContentType = Type + "; charset=utf-8";
			Context.Response.ContentLength64 = Body.Length;
			Context.Response.OutputStream.Write(Body, 0, Body.Length);
			Context.Response.Close();
		}
	}

	/// <summary>
	/// The answer's text, or null for an unknown path. Called under the lock.
	/// </summary>
	string Answer(HttpListenerRequest Request, ref string Type)
	{
		NameValueCollection Query = Request.QueryString;
		switch (Request.Url.AbsolutePath.TrimStart('/'))
		{
			case "store/UserGetOptions":
				return m_Store;
			case "news/UserGetNews":
			case "api/News":
				return m_News;
			case "jumptap/conversion":
				m_Conversions.Add(new Conversion(Query["hid"], Query["app"], Query["event"], Query["date"]));
				Type = "text/plain";
				return "OK";
			case "api/Options":
				return Options(Query["user"] ?? string.Empty);
			case "api/SaveUserOptions":
				SaveUserOptions(Query["user"] ?? string.Empty, Query["values"] ?? string.Empty);
				Type = "text/plain";
				return "OK";
			case "api/ReportScore":
				m_Reports.Add(new Report(int.Parse(Query["lid"]), float.Parse(Query["score"], CultureInfo.InvariantCulture), Query["data"] ?? string.Empty, Query["fb"] ?? string.Empty));
				Type = "text/plain";
				return "OK";
			case "api/Leaderboard":
				return Leaderboard(int.Parse(Query["lid"]));
		}
		return null;
	}

	/// <summary>
	/// The option list with this user's saved values in each option's uservalues.
	/// </summary>
	string Options(string User)
	{
		Dictionary<int, List<float>> Saved;
		m_UserValues.TryGetValue(User, out Saved);
		XDocument Document = XDocument.Parse(m_Options);
		foreach (XElement Option in Document.Root.Elements("option"))
		{
			List<float> Values;
			if (null != Saved && Saved.TryGetValue((int)Option.Element("id"), out Values))
				Option.Element("uservalues").Add(Values.Select(Value => new XElement("value", Value.ToString(CultureInfo.InvariantCulture))));
		}
		return Document.ToString();
	}

	/// <summary>
	/// Values reads "87:0,0;12:100": option ids, each with its values; "87:" is an id with none.
	/// </summary>
	void SaveUserOptions(string User, string Values)
	{
		Dictionary<int, List<float>> Saved;
		if (!m_UserValues.TryGetValue(User, out Saved))
			m_UserValues[User] = Saved = new Dictionary<int, List<float>>();
		foreach (string Entry in Values.Split(';', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] Parts = Entry.Split(':');
			Saved[int.Parse(Parts[0])] = Parts[1].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(Value => float.Parse(Value, CultureInfo.InvariantCulture)).ToList();
		}
	}

	/// <summary>
	/// One row per reporting user with the best score and that report's data, highest first; each
	/// report without a token is an anonymous player of its own. The stand-in cannot ask the
	/// sign-in service whose token it is, so the token serves as both fbid and handle
	/// ("Anonymous" when there is none).
	/// </summary>
	string Leaderboard(int LeaderboardID)
	{
		List<Report> Best = new List<Report>();
		foreach (Report Each in m_Reports.Where(Each => Each.LeaderboardID == LeaderboardID))
		{
			int Index = Each.Facebook.Length == 0 ? -1 : Best.FindIndex(Row => Row.Facebook == Each.Facebook);
			if (Index < 0)
				Best.Add(Each);
			else if (Each.Score > Best[Index].Score)
				Best[Index] = Each;
		}
		return new XElement("ArrayOfLeaderboardItem", Best.OrderByDescending(Row => Row.Score).Select(Row => new XElement("item",
			new XElement("handle", Row.Facebook.Length == 0 ? "Anonymous" : Row.Facebook),
			new XElement("score", Row.Score.ToString(CultureInfo.InvariantCulture)),
			new XElement("fbid", Row.Facebook),
			new XElement("data", Row.Data)))).ToString();
	}
}
