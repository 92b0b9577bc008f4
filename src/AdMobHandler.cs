using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Kept across scene loads. AdManager decides when; this shows the AdMob banner and
/// interstitial. An interstitial is shown once, so the next one is loaded after each show.
/// </summary>
public class AdMobHandler : MonoBehaviour
{
	public static AdMobHandler instance;

	private BannerView banner;
	private InterstitialAd interstitial;
	// The last one shown stays until the next show, as destroying it would close it.
	private InterstitialAd shownInterstitial;

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			// Made once a launch in InitializationScene (a reload keeps this one), so it counts the launch.
			GameKeys.AddPlayerSession();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}

	void Start()
	{
		if(GameConstants.EnableAds && GameConstants.EnableAdMob)
			RequestInterstitial();
	}

	/// <summary>
	/// The banner is made on first use; a loaded banner shows itself.
	/// </summary>
	public void ShowBanner()
	{
		if(banner == null)
		{
			banner = new BannerView(GameConstants.AdMobBannerUnitId, AdSize.Banner, AdPosition.Bottom);
			banner.LoadAd(new AdRequest.Builder().Build());
		}
		else
		{
			banner.Show();
		}
	}

	public void HideBanner()
	{
		if(banner != null)
			banner.Hide();
	}

	public void ShowInterstitial()
	{
		if(interstitial == null)
			RequestInterstitial();
		if(!interstitial.IsLoaded())
			return;
		if(shownInterstitial != null)
			shownInterstitial.Destroy();
		interstitial.Show();
		shownInterstitial = interstitial;
		RequestInterstitial();
	}

	private void RequestInterstitial()
	{
		interstitial = new InterstitialAd(GameConstants.AdMobInterstitialUnitId);
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}
}
