// Stand-in for the analytics service behind MetricsInterface: a plain stand-in; nothing reaches a
// real service. Each event is written to the log and counted; a save is a log line.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class AnalyticsService
{
	public static string SessionKey { get; private set; }
	public static int EventCount { get; private set; }

	public static void StartSession(string apiKey)
	{
		SessionKey = apiKey;
		Debug.Log("Analytics stand-in: session started");
	}

	public static void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		EventCount++;
		StringBuilder line = new StringBuilder("Analytics stand-in: " + eventName);
		foreach (KeyValuePair<string, string> p in parameters)
			line.Append(" " + p.Key + "=" + p.Value);
		Debug.Log(line.ToString());
	}

	public static void Save()
	{
		Debug.Log("Analytics stand-in: saved, " + EventCount + " events logged");
	}
}
