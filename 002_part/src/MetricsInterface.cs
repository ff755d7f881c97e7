using System.Collections.Generic;

/// <summary>
/// The game's metrics: one session, events with their parameters, and a save. Everything goes to
/// the analytics service.
/// </summary>
public static class MetricsInterface
{
	public static void init(string ApiKey)
	{
		AnalyticsService.StartSession(ApiKey);
	}

	public static void logEventWithParameters(string EventName, Dictionary<string, string> Parameters)
	{
		AnalyticsService.LogEvent(EventName, Parameters);
	}

	public static void save()
	{
		AnalyticsService.Save();
	}
}
