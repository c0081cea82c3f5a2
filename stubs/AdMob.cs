// Stand-in for the AdMob plug-in (an ad service), plain: it prints what it is asked. A requested
// interstitial loads at once and raises interstitialReceivedAdEvent.
using System;

public enum AdMobAndroidAd { smartBanner }

public enum AdMobAdPlacement { BottomCenter }

public static class AdMobAndroidManager
{
	public static event Action interstitialReceivedAdEvent;

	internal static void Received()
	{
		if (interstitialReceivedAdEvent != null)
			interstitialReceivedAdEvent();
	}
}

public static class AdMobAndroid
{
	public static bool itsBannerShown;

	public static void createBanner(string theUnitId, AdMobAndroidAd theType, AdMobAdPlacement thePlacement)
	{
		Console.WriteLine("ads: banner created " + theType + " " + thePlacement);
	}

	public static void hideBanner(bool theHide)
	{
		itsBannerShown = !theHide;
		Console.WriteLine(theHide ? "ads: banner hidden" : "ads: banner shown");
	}

	public static void requestInterstital(string theUnitId)
	{
		Console.WriteLine("ads: interstitial requested");
		AdMobAndroidManager.Received();
	}

	public static void displayInterstital()
	{
		Console.WriteLine("ads: interstitial shown");
	}
}
