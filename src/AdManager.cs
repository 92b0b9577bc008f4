/*
 * Static gatekeeper for ads: does nothing when ads are disabled or the player has fewer sessions
 * than required, then shows the banner via AdMobHandler and interstitials through AdMob or
 * Chartboost as chosen in GameConstants. Menu and post-match interstitials share one timestamp, so
 * together they appear at most once per 50 seconds of real time.
 */
using UnityEngine;

using ChartboostSDK;


public class AdManager
{
    private static int showMainMenuInterstitialCalls;

    private static float m_interstitialInterval = 50f;
    /// <summary>
    /// Starting at -50 lets the first interstitial through at startup: 0 - (-50) = 50 meets the
    /// interval.
    /// </summary>
    private static float m_lastInterstitialTime = -50f;

    public static void ShowBanner()
    {
        if (GameConstants.EnableAds == false || GameConstants.EnableBanner == false)
            return;

        if (GameKeys.GetPlayerSessions() < GameConstants.SessionsRequiredForAds)
            return;

        AdMobHandler.instance.ShowBanner();
    }

    /// <summary>
    /// No session check here, so hiding works whether or not a banner was shown.
    /// </summary>
    public static void HideBanner()
    {
        if (GameConstants.EnableAds == false)
            return;

        AdMobHandler.instance.HideBanner();
    }

    /// <summary>
    /// Prefetches the main_menu Chartboost interstitial only when Chartboost is the configured
    /// main-menu network.
    /// </summary>
    public static void CacheInterstitial()
    {
        if (GameConstants.EnableChartboost && GameConstants._MainMenuInsterstitial == GameConstants.ADTYPE_CHARTBOOST)
            Chartboost.cacheInterstitial(CBLocation.locationFromName("main_menu"));
    }

    public static void ShowMenuInterstitial()
    {
        if (GameConstants.EnableAds == false)
            return;

        if (GameKeys.GetPlayerSessions() < GameConstants.SessionsRequiredForAds)
            return;

        if (Time.realtimeSinceStartup - m_lastInterstitialTime >= m_interstitialInterval)
        {
			// if mainmenu interstitial is admob
            if (GameConstants.EnableAdMob && GameConstants._MainMenuInsterstitial == GameConstants.ADTYPE_ADMOB)
                AdMobHandler.instance.ShowInterstitial();
			// if mainmenu interstitial is chartboost
            else if (GameConstants.EnableChartboost && GameConstants._MainMenuInsterstitial == GameConstants.ADTYPE_CHARTBOOST)
                Chartboost.showInterstitial(CBLocation.locationFromName("main_menu"));

            // The cooldown restarts whenever the interval check passes, whichever branch ran.
            m_lastInterstitialTime = Time.realtimeSinceStartup;
        }
    }

    public static void ShowPostMatchInterstitial()
    {
        if (GameConstants.EnableAds == false)
            return;

        if (GameKeys.GetPlayerSessions() < GameConstants.SessionsRequiredForAds)
            return;

        if (Time.realtimeSinceStartup - m_lastInterstitialTime >= m_interstitialInterval)
        {
			// if endmatch interstitial is admob
            if (GameConstants._PostMatchInsterstitial == GameConstants.ADTYPE_ADMOB)
                AdMobHandler.instance.ShowInterstitial();
			// if endmatch interstitial is chartboost
            else if (GameConstants.EnableChartboost && GameConstants._PostMatchInsterstitial == GameConstants.ADTYPE_CHARTBOOST)
                Chartboost.showInterstitial(CBLocation.locationFromName("post_match"));

            m_lastInterstitialTime = Time.realtimeSinceStartup;
        }     
    }
}
