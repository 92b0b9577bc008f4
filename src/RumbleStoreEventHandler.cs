/*
 * Starts the Soomla store with the game's catalogue when the scene starts and copies currency
 * balance changes into the game's own credit storage.
 */
using UnityEngine;
using Soomla.Store;

public class RumbleStoreEventHandler : MonoBehaviour {

    void Start() {
        // The catalogue is handed over before subscribing, so only balance changes raised after
        // initialization reach the handler.
        SoomlaStore.Initialize(new RumbleStoreAssets());
        StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
    }

    /// <summary>
    /// Only the KPS currency is forwarded, and only amountAdded (the change) is passed on, not the
    /// new total in amount.
    /// </summary>
    void OnCurrencyBalanceChanged(VirtualCurrency currency, int amount, int amountAdded) {
       
        if (currency.ItemId.Equals(RumbleStoreAssets.KPS_CURRENCY_ITEM_ID))
        {
            GameKeys.SetPlayerCredits(amountAdded, false);    
        }

    }
}
