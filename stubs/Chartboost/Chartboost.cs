// Stand-in for the Chartboost SDK (Chartboost, CBLocation, CBImpressionError); no ad network here, shown interstitials are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError
	{
		NoAdFound
	}

	public class CBLocation
	{
		readonly string mName;

		CBLocation(string name) { mName = name; }

		public static CBLocation locationFromName(string name) { return new CBLocation(name); }

		public override string ToString() { return mName; }
	}

	public class Chartboost : MonoBehaviour
	{
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

		// Test switch: when set, rewarded videos complete with this reward instead of failing to load.
		public static int? RewardForTests = null;
		public static List<CBLocation> shownInterstitials = new List<CBLocation>();

		public static void cacheInterstitial(CBLocation location) { }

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
