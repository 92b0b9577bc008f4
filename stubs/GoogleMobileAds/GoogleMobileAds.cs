// Stand-in for the Google Mobile Ads Unity plugin API (AdSize, AdRequest, BannerView, InterstitialAd); ads are only recorded.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView
	{
		// The last banner made, so a test can see what the game's handler shows.
		public static BannerView last;

		public bool isShown;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { last = this; }

		// As in the plugin, a loaded banner shows itself.
		public void LoadAd(AdRequest request) { isShown = true; }

		public void Show() { isShown = true; }

		public void Hide() { isShown = false; }
	}

	public class InterstitialAd
	{
		// Interstitials shown by all instances, for tests.
		public static int totalShown;

		bool mLoaded;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) { mLoaded = true; }

		public bool IsLoaded() { return mLoaded; }

		public void Show()
		{
			if (mLoaded) totalShown++;
		}

		public void Destroy() { mLoaded = false; }
	}
}
