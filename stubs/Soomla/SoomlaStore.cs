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
		// Test switch: when true, market purchases are paid and delivered.
		public static bool PayForTests = false;

		static Dictionary<string, VirtualItem> mItems = new Dictionary<string, VirtualItem>();
		static Dictionary<string, int> mBalances = new Dictionary<string, int>();
		static VirtualCategory[] mCategories = new VirtualCategory[0];

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init() { UnityEngine.Player.ResetHook += Reset; }

		// An engine reset is a fresh program: no listeners of the last run's objects, no catalog, no balances.
		static void Reset()
		{
			StoreEvents.OnCurrencyBalanceChanged = delegate { };
			mItems.Clear();
			mBalances.Clear();
		}

		public static bool Initialize(IStoreAssets assets)
		{
			mItems.Clear();
			foreach (VirtualCurrency c in assets.GetCurrencies()) mItems[c.ItemId] = c;
			foreach (VirtualCurrencyPack p in assets.GetCurrencyPacks()) mItems[p.ItemId] = p;
			foreach (VirtualGood g in assets.GetGoods()) mItems[g.ItemId] = g;
			mCategories = assets.GetCategories();
			return true;
		}

		public static void BuyMarketItem(string productId, string payload)
		{
			if (!PayForTests) return;
			foreach (VirtualItem item in mItems.Values)
			{
				PurchasableVirtualItem p = item as PurchasableVirtualItem;
				PurchaseWithMarket market = p != null ? p.PurchaseType as PurchaseWithMarket : null;
				if (market == null || market.ProductId != productId) continue;
				VirtualCurrencyPack pack = p as VirtualCurrencyPack;
				if (pack == null) { AddBalance(p.ItemId, 1); return; }
				VirtualItem currency;
				if (!mItems.TryGetValue(pack.CurrencyItemId, out currency)) return;
				int balance = AddBalance(currency.ItemId, pack.CurrencyAmount);
				if (StoreEvents.OnCurrencyBalanceChanged != null)
					StoreEvents.OnCurrencyBalanceChanged((VirtualCurrency)currency, balance, pack.CurrencyAmount);
				return;
			}
		}

		static int AddBalance(string itemId, int amount)
		{
			int balance;
			mBalances.TryGetValue(itemId, out balance);
			mBalances[itemId] = balance + amount;
			return balance + amount;
		}
	}
}
