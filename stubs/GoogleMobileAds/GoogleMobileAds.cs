// Stand-in for the Google Mobile Ads Unity plugin API (AdSize, AdRequest, BannerView, InterstitialAd); ads are only recorded.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);
		public static readonly AdSize SmartBanner = new AdSize(0, 0);

		public int Width;
		public int Height;

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}

	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";
		public List<string> TestDevices;

		AdRequest(Builder builder) { TestDevices = new List<string>(builder.testDevices); }

		public class Builder
		{
			internal List<string> testDevices = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				testDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build() { return new AdRequest(this); }
		}
	}

	public class BannerView
	{
		// The last banner made, so a test can see what the game's handler shows.
		public static BannerView last;

		public string adUnitId;
		public AdSize adSize;
		public AdPosition position;
		public bool isLoaded;
		public bool isShown;
		public bool isDestroyed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.adSize = adSize;
			this.position = position;
			last = this;
		}

		// As in the plugin, a loaded banner shows itself.
		public void LoadAd(AdRequest request)
		{
			if (isDestroyed) return;
			isLoaded = true;
			isShown = true;
		}

		public void Show() { if (!isDestroyed) isShown = true; }

		public void Hide() { isShown = false; }

		public void Destroy()
		{
			isShown = false;
			isDestroyed = true;
		}
	}

	public class InterstitialAd
	{
		// Interstitials shown by all instances, for tests.
		public static int totalShown;

		public string adUnitId;
		public int shownCount;
		bool mLoaded;
		bool mDestroyed;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) { mLoaded = !mDestroyed; }

		public bool IsLoaded() { return mLoaded; }

		public void Show()
		{
			if (!mLoaded) return;
			shownCount++;
			totalShown++;
		}

		public void Destroy()
		{
			mLoaded = false;
			mDestroyed = true;
		}
	}
}
