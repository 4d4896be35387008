// Plain stand-ins of the ad services the game calls (not the real SDKs): each request writes one
// line naming it and shows nothing.
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBLocation { Default }

	public static class Chartboost
	{
		public static void cacheInterstitial(CBLocation location) { Debug.Log("ad: Chartboost cacheInterstitial " + location); }
		public static void showInterstitial(CBLocation location) { Debug.Log("ad: Chartboost showInterstitial " + location); }
	}
}

public static class admobnew
{
	public static void removebannernative() { Debug.Log("ad: admob removebannernative"); }
	public static void showinerstial() { Debug.Log("ad: admob showinerstial"); }
}
