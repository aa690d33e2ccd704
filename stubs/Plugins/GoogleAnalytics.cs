// Stand-in for the Google Analytics wrapper (class Google with its static tracker "analytics"):
// page views and events are recorded in a public list instead of being sent.
using System.Collections.Generic;

public class Google
{
	public static GoogleAnalytics analytics = new GoogleAnalytics();
}

public class GoogleAnalytics
{
	/// <summary>Everything logged, in order: "page:&lt;page&gt;" or "event:&lt;category&gt;|&lt;action&gt;|&lt;label&gt;|&lt;value&gt;" (with the page first).</summary>
	public readonly List<string> Logged = new List<string>();

	public void logPageView(string page)
	{
		Logged.Add("page:" + page);
	}

	public void logEvent(string page, string category, string action, string label, int value)
	{
		Logged.Add("event:" + page + "|" + category + "|" + action + "|" + label + "|" + value);
	}
}
