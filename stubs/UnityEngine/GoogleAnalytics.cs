// Stand-in for the analytics service (GoogleAnalytics): records the calls the game makes and sends nothing.
using System.Collections.Generic;

public static class GoogleAnalytics
{
	public enum AnalyticsCategories { Player, Enemy, Misc }

	/// <summary>Every call made, as "TrackSession: True", "Screen: ...", "Event: Category/action/label".</summary>
	public static readonly List<string> Calls = new List<string>();

	public static bool sessionActive { get; private set; }

	public static void TrackSession(bool start)
	{
		sessionActive = start;
		Calls.Add("TrackSession: " + start);
	}

	public static void LogScreenTracking(string screen)
	{
		Calls.Add("Screen: " + screen);
	}

	public static void LogEvent(AnalyticsCategories category, string action, string label)
	{
		Calls.Add("Event: " + category + "/" + action + "/" + label);
	}
}
