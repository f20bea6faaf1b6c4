// Stand-in for the ConsoliAds ad service: it shows no ads and prints what it would show.
using System;

public class ConsoliAds
{
	public static readonly ConsoliAds Instance = new ConsoliAds ();
	// The one setting: the store address that rating the game opens.
	public string rateUsURL = "market://details?id=com.example.carchase";

	public void HideBanner () => Console.WriteLine ("ad: banner hidden");
	public void LogScreen (string screenName) => Console.WriteLine ("ad log: " + screenName);
	public string RateUsURL () => rateUsURL;

	// Shows no video and reports it watched at once.
	public void ShowRewardedVideo (Action onWatched)
	{
		Console.WriteLine ("ad: rewarded video watched");
		onWatched ();
	}
}

public static class ConsoliGSSUtills
{
	public static void showAd (int sceneIndex) => Console.WriteLine ("ad: interstitial " + sceneIndex);
}
