using GoogleMobileAds.Common;

namespace GoogleMobileAds.Common
{
	using GoogleMobileAds.Api;
	
	// Defines methods that must be implemented to create BannerViews.
	internal interface IGoogleMobileAdsBannerClient
	{
		// Creates a banner view.
		void CreateBannerView(string adUnitId,
		                      AdSize adSize,
		                      AdPosition position);
		
		// Loads the ad in the banner view.
		void LoadAd(AdRequest request);
		
		// Shows the banner view.
		void ShowBannerView();
		
		// Hides the banner view.
		void HideBannerView();
		
		// Destroys the banner view.
		void DestroyBannerView();
	}
	
	// Defines methods that must be implemented to create InterstitialAds.
	internal interface IGoogleMobileAdsInterstitialClient
	{
		// Creates an Interstitial.
		void CreateInterstitialAd(string adUnitId);
		
		// Loads the interstitial with the request.
		void LoadAd(AdRequest request);
		
		// Returns a bool on whether the Interstitial load is complete & is ready to display.
		bool IsLoaded();
		
		// Displays an Interstitial.
		void ShowInterstitial();
		
		// Destroys an Interstitial.
		void DestroyInterstitial();
	}

	// Listens to InterstitialAd events from GoogleMobileAdsPlugin.
	internal interface IAdListener
	{
		// Called when an ad request has successfully loaded.
		void FireAdLoaded();
		
		// Called when an ad request failed to load.
		void FireAdFailedToLoad(string message);
		
		// Called when an ad call is activated.
		void FireAdOpened();
		
		// Called when an ad is returning to the App.
		void FireAdClosing();
		
		// Called when the action triggered by ad call is complete.
		void FireAdClosed();
		
		// Called when action will take the user out of the App.
		void FireAdLeftApplication();
	}
}
