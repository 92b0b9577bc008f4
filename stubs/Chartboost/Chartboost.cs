// Stand-in for the Chartboost SDK (Chartboost, CBLocation, CBImpressionError); no ad network here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError
	{
		Internal,
		InternetUnavailable,
		NetworkFailure,
		NoAdFound,
		SessionNotStarted,
		UserCancellation
	}

	public class CBLocation
	{
		static Dictionary<string, CBLocation> mLocations = new Dictionary<string, CBLocation>();
		readonly string mName;

		CBLocation(string name) { mName = name; }

		public static CBLocation locationFromName(string name)
		{
			CBLocation location;
			if (!mLocations.TryGetValue(name, out location))
			{
				location = new CBLocation(name);
				mLocations[name] = location;
			}
			return location;
		}

		public override string ToString() { return mName; }
	}

	public class Chartboost : MonoBehaviour
	{
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

		// Test switch: when set, rewarded videos complete with this reward instead of failing to load.
		public static int? RewardForTests = null;
		public static List<CBLocation> cachedInterstitials = new List<CBLocation>();
		public static List<CBLocation> shownInterstitials = new List<CBLocation>();

		public static void cacheInterstitial(CBLocation location)
		{
			if (!cachedInterstitials.Contains(location)) cachedInterstitials.Add(location);
		}

		public static void showInterstitial(CBLocation location)
		{
			shownInterstitials.Add(location);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			if (RewardForTests.HasValue)
			{
				if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, RewardForTests.Value);
			}
			else if (didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
		}
	}
}
