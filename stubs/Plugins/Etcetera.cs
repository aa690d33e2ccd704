// Stand-in for the Prime31 Etcetera plug-ins (iOS EtceteraBinding, Android EtceteraAndroid):
// native web pages and alert boxes, recorded instead of shown.
using System.Collections.Generic;

public class EtceteraBinding
{
	/// <summary>Every web page the game asked to open.</summary>
	public static readonly List<string> ShownWebPages = new List<string>();

	public static void showWebPage(string url)
	{
		ShownWebPages.Add(url);
	}
}

public class EtceteraAndroid
{
	/// <summary>Every alert shown: title, message and button text.</summary>
	public static readonly List<string[]> ShownAlerts = new List<string[]>();

	public static void showAlert(string title, string message, string positiveButton)
	{
		ShownAlerts.Add(new string[] { title, message, positiveButton });
	}
}
