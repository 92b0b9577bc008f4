// KPS packs through the store, AdManager's session and cooldown rules, the rewarded video, the promotion bridge.
using System.Reflection;
using ChartboostSDK;
using GoogleMobileAds.Api;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class StoreAdsTests : GameTest
{
	// A launch of the game on the same save file: a fresh engine and the statics a new process starts
	// with, then InitializationScene as the language picker loads it.
	static void Launch(int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			Player.Reset();
			Program.Register();
			typeof(AdManager).GetField("m_lastInterstitialTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -50f);
			GameKeys.SetTutorialEnabled("tutorial_menu", false);
			Load("InitializationScene");
		}
	}

	static void OpenCurrencyOffer()
	{
		Load(GameConstants.mainMenuSceneName);
		Click("KPSButton");
		Player.Frame();
	}

	[Fact]
	public void UnpaidPackLeavesCreditsAndPaidPackAddsItsAmount()
	{
		SoomlaStore.PayForTests = false;
		try
		{
			Launch();
			OpenCurrencyOffer();
			int credits = GameKeys.GetPlayerCredits();

			Click("BuyPack01Button");
			Assert.Equal(credits, GameKeys.GetPlayerCredits());

			// Paid: the pack adds its amount.
			SoomlaStore.PayForTests = true;
			Click("BuyPack01Button");
			Assert.Equal(credits + 5000, GameKeys.GetPlayerCredits());
			Assert.Equal((credits + 5000).ToString(), LadderDuelTests.Label("CreditsLabel"));
		}
		finally
		{
			SoomlaStore.PayForTests = false;
		}
	}

	[Fact]
	public void BannerShowsOnlyFromTheRequiredSessionOn()
	{
		Launch();
		// A reload of InitializationScene within a launch (language change) is not a new session.
		Load("InitializationScene");
		Launch();
		BannerView before = BannerView.last;
		Load("Duel");
		Assert.Same(before, BannerView.last);

		Launch();
		Load("Duel");
		Assert.NotSame(before, BannerView.last);
		Assert.True(BannerView.last.isShown);
	}

	[Fact]
	public void SecondInterstitialWithin50SecondsIsNotShown()
	{
		Launch(GameConstants.SessionsRequiredForAds);
		int menuAds = Chartboost.shownInterstitials.Count;
		int matchAds = InterstitialAd.totalShown;

		Load(GameConstants.mainMenuSceneName);
		Assert.Equal(menuAds + 1, Chartboost.shownInterstitials.Count);
		Assert.Equal("main_menu", Chartboost.shownInterstitials[menuAds].ToString());

		// The post-match screen within 50 s of the menu's interstitial: none.
		Click("ScrapCupButton");
		Player.Run(6f);
		LadderDuelTests.KnockOutChallenger();
		Player.Run(1f);
		Assert.True(GameObject.Find("PostMatchPanel") != null);
		Assert.Equal(matchAds, InterstitialAd.totalShown);

		// The next match's post-match screen, past the 50 s: shown.
		Player.Run(50f - Time.realtimeSinceStartup);
		Click("ContinueButton");
		Player.Run(6f);
		LadderDuelTests.KnockOutChallenger();
		Player.Run(1f);
		Assert.Equal(matchAds + 1, InterstitialAd.totalShown);
		Assert.Equal(menuAds + 1, Chartboost.shownInterstitials.Count);
	}

	[Fact]
	public void RewardedVideoFailureShowsPopupAndACompletedOneRewardsOnce()
	{
		Chartboost.RewardForTests = null;
		try
		{
			Launch();
			OpenCurrencyOffer();
			int credits = GameKeys.GetPlayerCredits();

			Click("WatchVideoButton");
			Player.Run(0.2f);
			Assert.Equal("Failed to load video. NoAdFound", LadderDuelTests.Label("PopupMessage"));
			Assert.Equal(credits, GameKeys.GetPlayerCredits());

			// The second call must not attach the handlers again.
			Chartboost.RewardForTests = 250;
			Click("WatchVideoButton");
			Assert.Equal(credits + 250, GameKeys.GetPlayerCredits());
		}
		finally
		{
			Chartboost.RewardForTests = null;
		}
	}

	[Fact]
	public void PromotionButtonsAndEscapeReachTheAndroidBridge()
	{
		string bridge = "com.ltad.core.Adunion4Unity.";
		string activity = "com.unity3d.player.UnityPlayer.currentActivity";
		new GameObject("AdunionEntry").AddComponent<AdunionEntry>();

		Player.guiClick = "Show 'promotion'";
		Player.Frame();
		Assert.Equal(bridge + "showPromotion(" + activity + ",3)", Player.javaCalls[Player.javaCalls.Count - 1]);

		Player.SetKey(KeyCode.Escape, true);
		Player.Frame();
		Assert.Equal(bridge + "destroyPromotion(" + activity + ")", Player.javaCalls[Player.javaCalls.Count - 1]);
		Assert.True(Player.quitRequested);

		// After destroyPromotion the bridge binds afresh.
		Player.SetKey(KeyCode.Escape, false);
		Player.guiClick = "Close 'promotion'";
		Player.Frame();
		Assert.Equal(bridge + "closePromotion(" + activity + ")", Player.javaCalls[Player.javaCalls.Count - 1]);
	}
}
