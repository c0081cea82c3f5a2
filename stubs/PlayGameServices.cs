// Stand-in for the Play Game Services plug-in (a sign-in service), plain: it prints what it is asked.
// Interactive sign-in succeeds; silent sign-in succeeds only after an earlier sign-in in this run.
using System;

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;

	internal static void SignedIn()
	{
		Console.WriteLine("play games: signed in");
		if (authenticationSucceededEvent != null)
			authenticationSucceededEvent("player");
	}
}

public static class PlayGameServices
{
	static bool itsSignedIn;

	public static bool isSignedIn()
	{
		return itsSignedIn;
	}

	public static void authenticate()
	{
		itsSignedIn = true;
		GPGManager.SignedIn();
	}

	public static void attemptSilentAuthentication()
	{
		if (itsSignedIn)
			GPGManager.SignedIn();
		else
			Console.WriteLine("play games: silent sign-in failed");
	}

	public static void showLeaderboards()
	{
		Console.WriteLine("play games: show leaderboards");
	}

	public static void submitScore(string theLeaderboardId, long theScore)
	{
		Console.WriteLine("play games: submit score " + theScore + " to " + theLeaderboardId);
	}
}
