/*
 * Declares the in-game store catalogue for the Soomla store: one virtual currency, three packs of
 * it sold through the platform market, four single-use goods bought with that currency, and a
 * lifetime ad-removal item bought through the market. All items are static fields built once, when
 * the class is first used, and the IStoreAssets getters hand them to the store. The ID constants
 * are how other code looks these items up, as the store event handler does when it compares a
 * currency's ItemId.
 */
using UnityEngine;
using Soomla.Store;
using System.Collections.Generic;

public class RumbleStoreAssets : IStoreAssets {

    /// <summary>
    /// Item and product ID strings; the currency, pack and good definitions below must use the same
    /// strings for lookups by ID to match.
    /// </summary>
    public const string KPS_CURRENCY_ITEM_ID = "currency_kps";
    public const string KPS_5000_PACK_PRODUCT_ID = "pack_kps_1";
    public const string KPS_15000_PACK_PRODUCT_ID = "pack_kps_2";
    public const string KPS_50000_PACK_PRODUCT_ID = "pack_kps_3";

    public const string MUFFINCAKE_ITEM_ID = "fruit_cake";
    public const string PAVLOVA_ITEM_ID = "pavlova";
    public const string CHOCLATECAKE_ITEM_ID = "chocolate_cake";
    public const string CREAMCUP_ITEM_ID = "cream_cup";

    public const string NO_ADS_LIFETIME_PRODUCT_ID = "remove_ads";

    #region Virtual Currencies Initialization
    /// <summary>
    /// The single virtual currency; all four goods and all three packs are tied to it through the
    /// "currency_kps" item ID.
    /// </summary>
    public static VirtualCurrency KPS_CURRENCY = new VirtualCurrency(
        "KPS",
        string.Empty,
        "currency_kps"
    );
    #endregion

    #region Virtual Currency Packs Initialization
    /// <summary>
    /// The first pack passes its product ID and currency ID as literal strings rather than the
    /// constants, so those literals must be kept equal to KPS_5000_PACK_PRODUCT_ID and
    /// KPS_CURRENCY_ITEM_ID.
    /// </summary>
    public static VirtualCurrencyPack KPS_5000_PACK = new VirtualCurrencyPack(
        "5000 KPS",
        "A pack of 5000 KPS.",
        "pack_kps_1",
        5000,
        "currency_kps",
        new PurchaseWithMarket(KPS_5000_PACK_PRODUCT_ID, 0.99)
    );

    /// <summary>
    /// The packs scale in price unevenly: 5000 for 0.99, 15000 for 1.99 and 50000 for 4.99, so the
    /// largest pack gives the most currency per unit of price.
    /// </summary>
    public static VirtualCurrencyPack KPS_15000_PACK = new VirtualCurrencyPack(
        "15000 KPS",
        "A pack of 15000 KPS.",
        KPS_15000_PACK_PRODUCT_ID,
        15000,
        KPS_CURRENCY_ITEM_ID,
        new PurchaseWithMarket(KPS_15000_PACK_PRODUCT_ID, 1.99)
    );

    public static VirtualCurrencyPack KPS_50000_PACK = new VirtualCurrencyPack(
        "50000 KPS",
        "A pack of 50000 KPS.",
        KPS_50000_PACK_PRODUCT_ID,
        50000,
        KPS_CURRENCY_ITEM_ID,
        new PurchaseWithMarket(KPS_50000_PACK_PRODUCT_ID, 4.99)
    );
    #endregion

    #region Virtual Goods Initialization
    /// <summary>
    /// SingleUseVG goods are bought with the virtual currency; each purchase deducts the amount
    /// given in PurchaseWithVirtualItem, 225 for this one.
    /// </summary>
    public static VirtualGood MUFFINCAKE_GOOD = new SingleUseVG(
        "Fruit Cake", // Name
        "Customers buy a double portion on each purchase of this cake", // Description
        MUFFINCAKE_ITEM_ID, // Item id
        new PurchaseWithVirtualItem(
            KPS_CURRENCY_ITEM_ID, // the currency associated with this virtual item
            225 // Currency amount
        )
    );

    public static VirtualGood PAVLOVA_GOOD = new SingleUseVG(
        "Pavlova", // Name
        "Gives customers a sugar rush and they call their friends", // Description
        PAVLOVA_ITEM_ID, // Item id
        new PurchaseWithVirtualItem(
            KPS_CURRENCY_ITEM_ID, // the currency associated with this virtual item
            175 // Currency amount
        )
    );

    public static VirtualGood CHOCLATECAKE_GOOD = new SingleUseVG(
        "Chocolate Cake", // Name
        "A classic cake to maximize customer satisfaction", // Description
        CHOCLATECAKE_ITEM_ID, // Item id
        new PurchaseWithVirtualItem(
            KPS_CURRENCY_ITEM_ID, // the currency associated with this virtual item
            250 // Currency amount
        )
    );

    public static VirtualGood CREAMCUP_GOOD = new SingleUseVG(
        "Cream Cup", // Name
        "Increase bakery reputation with this original pastry", // Description
        CREAMCUP_ITEM_ID, // Item id
        new PurchaseWithVirtualItem(
            KPS_CURRENCY_ITEM_ID, // the currency associated with this virtual item
            50 // Currency amount
        )
    );

    /// <summary>
    /// Groups the four single-use goods by their item ID literals, which must match the ID
    /// constants; the ad-removal item is not in this category.
    /// </summary>
    public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
        "General", new List<string>(new string[] {
			"fruit_cake","pavlova","chocolate_cake","cream_cup"
    }));

    /// <summary>
    /// A LifetimeVG bought through the market rather than with virtual currency, listed among the
    /// goods that GetGoods returns.
    /// </summary>
    public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
        "Remove Ads", // name
        "No More Ads!", // description
        NO_ADS_LIFETIME_PRODUCT_ID,  // item id
        new PurchaseWithMarket(NO_ADS_LIFETIME_PRODUCT_ID, 1.99)
    );
    #endregion

    /// <summary>
    /// A fixed catalogue version number reported to the store.
    /// </summary>
    public int GetVersion() {
        return 1;
    }

    /// <summary>
    /// Each getter builds a new array on every call, but the elements are the same static instances
    /// each time.
    /// </summary>
    public VirtualCurrency[] GetCurrencies() {
        return new VirtualCurrency[]{ KPS_CURRENCY };
    }

    /// <summary>
    /// Returns five goods: the four cakes and the ad-removal item.
    /// </summary>
    public VirtualGood[] GetGoods() {
        return new VirtualGood[]{ MUFFINCAKE_GOOD, PAVLOVA_GOOD, CHOCLATECAKE_GOOD, CREAMCUP_GOOD, NO_ADS_LTVG };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks() {
        return new VirtualCurrencyPack[]{ KPS_5000_PACK, KPS_15000_PACK, KPS_50000_PACK };
    }

    public VirtualCategory[] GetCategories() {
        return new VirtualCategory[] { GENERAL_CATEGORY };
    }
}
