// Stand-in for the Soomla Store catalog types (IStoreAssets, virtual items and purchase types).
using System.Collections.Generic;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem
	{
		public string ItemId;

		protected VirtualItem(string itemId) { ItemId = itemId; }
	}

	public class VirtualCurrency : VirtualItem
	{
		/// <summary>
		/// Name and description are dropped here, unlike Soomla, which keeps them on the item.
		/// </summary>
		public VirtualCurrency(string name, string description, string itemId) : base(itemId) { }
	}

	public class VirtualCurrencyPack : VirtualItem
	{
		internal int CurrencyAmount;
		internal string CurrencyItemId;
		internal PurchaseType PurchaseType;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(itemId)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
			PurchaseType = purchaseType;
		}
	}

	// Goods are only listed: buying one changes nothing the game reads.
	public abstract class VirtualGood : VirtualItem
	{
		protected VirtualGood(string itemId) : base(itemId) { }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(itemId) { }
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(itemId) { }
	}

	public class VirtualCategory
	{
		public VirtualCategory(string name, List<string> goodItemIds) { }
	}

	public abstract class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType
	{
		internal string ProductId;

		/// <summary>
		/// The price is dropped here; Soomla's PurchaseWithMarket keeps it with the product.
		/// </summary>
		public PurchaseWithMarket(string productId, double price) { ProductId = productId; }
	}

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public PurchaseWithVirtualItem(string targetItemId, int amount) { }
	}
}
