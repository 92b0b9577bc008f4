using UnityEngine;

/// <summary>
/// On the KPS offer popup: its buttons call CurrencyOfferManager, a plain class a button cannot
/// target, through these methods.
/// </summary>
public class CurrencyOfferActions : MonoBehaviour
{
	public void ShowRewardedVideo()
	{
		CurrencyOfferManager.ShowRewardedVideo();
	}

	public void OfferKPS()
	{
		CurrencyOfferManager.OfferKPS();
	}
}
