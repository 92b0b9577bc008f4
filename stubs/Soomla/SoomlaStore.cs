// Stand-in for the Soomla Store billing API (SoomlaStore, StoreEvents); no market here, purchases go unpaid unless a test pays.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class StoreEvents
	{
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
	}

	public static class SoomlaStore
	{
		// Test switch: when true, market purchases of currency packs are paid and delivered.
		public static bool PayForTests = false;

		static Dictionary<string, VirtualCurrency> mCurrencies = new Dictionary<string, VirtualCurrency>();
		static List<VirtualCurrencyPack> mPacks = new List<VirtualCurrencyPack>();
		static Dictionary<string, int> mBalances = new Dictionary<string, int>();

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init() { UnityEngine.Player.ResetHook += Reset; }

		// An engine reset is a fresh program: no listeners of the last run's objects, no catalog, no balances.
		static void Reset()
		{
			StoreEvents.OnCurrencyBalanceChanged = delegate { };
			mCurrencies.Clear();
			mPacks.Clear();
			mBalances.Clear();
		}

		public static void Initialize(IStoreAssets assets)
		{
			mCurrencies.Clear();
			foreach (VirtualCurrency c in assets.GetCurrencies()) mCurrencies[c.ItemId] = c;
			mPacks = new List<VirtualCurrencyPack>(assets.GetCurrencyPacks());
		}

		public static void BuyMarketItem(string productId, string payload)
		{
			if (!PayForTests) return;
			foreach (VirtualCurrencyPack pack in mPacks)
			{
				PurchaseWithMarket market = pack.PurchaseType as PurchaseWithMarket;
				if (market == null || market.ProductId != productId) continue;
				VirtualCurrency currency;
				if (!mCurrencies.TryGetValue(pack.CurrencyItemId, out currency)) return;
				int balance;
				mBalances.TryGetValue(currency.ItemId, out balance);
				balance += pack.CurrencyAmount;
				mBalances[currency.ItemId] = balance;
				StoreEvents.OnCurrencyBalanceChanged(currency, balance, pack.CurrencyAmount);
				return;
			}
		}
	}
}
