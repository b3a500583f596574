// Stand-in for the ad and analytics services (not rebuilt): it logs each request with what it was asked.
using UnityEngine;

public class AdsHandler
{
	public static readonly AdsHandler Instance = new AdsHandler();

	public void LogEventGoogleAnalytic(string eventName) { Debug.Log("AdsHandler: analytics event " + eventName); }
	public void ShowChartboost() { Debug.Log("AdsHandler: ShowChartboost"); }
	public void hideAdMob() { Debug.Log("AdsHandler: hideAdMob"); }
	public void InitializeAdmobInterstitial() { Debug.Log("AdsHandler: InitializeAdmobInterstitial"); }
	public void ShowAdmobInterstitial() { Debug.Log("AdsHandler: ShowAdmobInterstitial"); }
}
