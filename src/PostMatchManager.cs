/*
 * Drives the end-of-match screen. It reveals the result, shows the next-step buttons after a
 * delay, and displays credit or piece rewards when asked. The class is a singleton for the current
 * scene only. In duel mode, credit rewards are skipped and a market button appears.
 */
using UnityEngine;

public class PostMatchManager : MonoBehaviour 
{
	public static PostMatchManager instance;

	public GameObject pivot;

	public GameObject rewardCreditsGroup;
	public GameObject rewardPieceGroup;
	public GameObject continueGroup;

	public UISprite rewardPieceIcon;

	public GameObject resultWinner;

	public GameObject resultLoser;

	public GameObject retryButton;

	public UILabel labelCreditsReward;
	public UILabel labelPieceRewardName;

	public TweenPosition tweenUp;

	public AudioClip audioCongratulation;

	public GameObject openMarketButton;

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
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
	
	public void ShowPostMatcth(bool victory)
	{
		pivot.SetActive(true);
		
		if(victory)
		{
			resultWinner.SetActive(true);
			// Winners see the result at once and the continue group 5.5 seconds later. Losers see
			// nothing until the loser group appears after 5.5 seconds.
			Invoke("ShowContinue",5.5f);
		}
		else
		{
			Invoke("ShowLoser",5.5f);
		}
		
		tweenUp.PlayForward();

		if(GameConstants.DuelMode)
		{
			openMarketButton.SetActive(true);
		}
	}

	public void ShowPostMatchAd()
	{
		AdManager.ShowBanner();
	}

	public void ShowContinue()
	{
		continueGroup.SetActive(true);
		
		UIKeyNavigation selection = continueGroup.GetComponentInChildren<UIKeyNavigation>();
		// Focuses the first key-navigable child so a controller can act on it.
		if (selection != null)
			UICamera.selectedObject = selection.gameObject;
	}

	public void ShowLoser()
	{
		resultLoser.SetActive(true);

		if(GameSettings.instance.isMultiplayer)
		{
			// Retry is hidden in multiplayer matches.
			retryButton.SetActive(false);
		}
		
		UIKeyNavigation selection = resultLoser.GetComponentInChildren<UIKeyNavigation>();
		if (selection != null)
			UICamera.selectedObject = selection.gameObject;
	}

	public void ShowRewardCredits(int credits)
	{
		if(GameConstants.DuelMode) return;

		// For 150 credits this reads as the localized reward word, a space, then 150 KPS.
		labelCreditsReward.text = Localization.Get("reward") + " " + credits.ToString() + " KPS";
		
		rewardCreditsGroup.SetActive(true);
	}

	public void ShowRewardPiece(string piecePath)
	{
		RewardManager.instance.UnlockReward(piecePath,true);
		
		AudioManager.instance.PlaySound(gameObject,Vector3.zero,audioCongratulation,0.0f,false,false);
	}

	public void OpenMarketURL()
	{
		Application.OpenURL(GameConstants.MarketURL);
	}
}
