// Stand-in for the Chartboost SDK: after init, caching an interstitial reports it cached, and showing a cached one reports it closed.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public enum CBImpressionError { NoAdFound, SessionNotStarted }

	public static class CBExternal
	{
		internal static bool started;

		public static void init(string appId, string appSignature)
		{
			started = true;
			Debug.Log("Chartboost: started app " + appId);
		}

		// The SDK reports back to the named object; here the events are raised directly instead.
		public static void setGameObjectName(string name) { }
	}

	public class Chartboost : MonoBehaviour
	{
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

		static bool cached;

		/// <summary>
		/// Both events fire inside the call here, whereas the real SDK raises them later: cached
		/// once the ad has downloaded, and closed once the player dismisses the shown ad.
		/// </summary>
		public static void cacheInterstitial(CBLocation location)
		{
			if (!CBExternal.started)
			{
				Debug.Log("Chartboost: interstitial at " + location + " failed: session not started");
				if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.SessionNotStarted);
				return;
			}
			cached = true;
			Debug.Log("Chartboost: interstitial cached at " + location);
			if (didCacheInterstitial != null) didCacheInterstitial(location);
		}

		public static void showInterstitial(CBLocation location)
		{
			if (!cached)
			{
				Debug.Log("Chartboost: no interstitial cached at " + location);
				if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
				return;
			}
			cached = false;
			Debug.Log("Chartboost: interstitial shown at " + location + " and closed");
			if (didCloseInterstitial != null) didCloseInterstitial(location);
		}
	}
}
