/*
 * Static helpers that buy a credit pack through the Soomla store and show a Chartboost rewarded
 * video whose completion adds the reported reward to the player's credits.
 */
using UnityEngine;

public class CurrencyOfferManager {
	public static bool ChartboostEventSetup=false;
	public static void OfferKPS(){
		Soomla.Store.SoomlaStore.BuyMarketItem("pack_kps_3","kps_pack");
	}
	public static void ShowRewardedVideo(){
		// The flag makes the two handlers subscribe once, so repeated calls do not grant one
		// reward several times.
		if(!ChartboostEventSetup){
			ChartboostSDK.Chartboost.didCompleteRewardedVideo += RewardForVideo;
			ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += FailedToLoadVideo;
			ChartboostEventSetup=true;
		}
		ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.locationFromName("rewarded_video_kps"));
	}
	public static void RewardForVideo(ChartboostSDK.CBLocation location, int reward){
		GameKeys.SetPlayerCredits(reward,false);
	}
	public static void FailedToLoadVideo(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error){
		PopupManager.instance.Show("Failed to load video. "+error.ToString(), null, Localization.Get("ok"), null, string.Empty);
	}
}
