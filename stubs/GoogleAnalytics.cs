// Stand-in for the analytics plug-in: nothing is sent anywhere. It writes each screen name it is
// given as one line to standard output.
using System;

public class GoogleAnalytics
{
	public static readonly GoogleAnalytics instance = new GoogleAnalytics();

	public void LogScreen(string title) => Console.WriteLine(title);
}
