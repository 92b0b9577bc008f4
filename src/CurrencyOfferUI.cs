/*
 * A single persistent popup offering credit packs: it survives scene loads and starts hidden.
 * While it is shown, input goes through its own UI camera. Show activates it; one frame later the
 * other cameras' states are saved and disabled and its first navigable control is selected.
 * Dismiss restores those cameras and the earlier selection, then hides the popup.
 */
using UnityEngine;
using System.Collections;

public class CurrencyOfferUI : OverlayManager {
	public static CurrencyOfferUI instance;
	public UICamera popupCamera;
	public UISprite darkBackground;
	
	void Awake(){
		if(instance == null){
			instance = this;
			DontDestroyOnLoad(this.gameObject);
			popupCamera.enabled = false;
			popupCamera.cachedCamera.enabled = false;
			popupCamera.cachedCamera.gameObject.SetActive(false);
		}else{
			Destroy(gameObject);
		}
	}
	
	void Start () {
		gameObject.SetActive(false);
	}
	
	void OnDestroy(){
		if(instance==this){
			instance=null;
		}
	}
	
	public void Show(){
		gameObject.SetActive(true);
		StartCoroutine(ShowContent());
	}
	
	IEnumerator ShowContent(){
		// Waits one frame after activation before switching cameras.
		yield return 0;
		popupCamera.cachedCamera.gameObject.SetActive(true);
		// If the popup camera is still on from an earlier showing, the saved states are put back
		// first so they are not saved again in their disabled form.
		if(popupCamera.enabled){
			ReturnCameraStates();
		}
		if(UINavigationHelper.instance!=null){
			UINavigationHelper.instance.MarkSelection();
		}
		darkBackground.enabled=true;
		SaveCameraStates();
		DisableSavedCameras();
		popupCamera.enabled=true;
		popupCamera.cachedCamera.enabled = true;
		UICamera.selectedObject=GetComponentInChildren<UIKeyNavigation>().gameObject;
	}
	
	public void Dismiss(){
		ReturnCameraStates();
		popupCamera.cachedCamera.enabled = false;
		popupCamera.enabled=false;
		popupCamera.cachedCamera.gameObject.SetActive(false);
		if(UINavigationHelper.instance!=null){
			UICamera.selectedObject=UINavigationHelper.instance.GetMarkedKeyNavigationSelected();
			UINavigationHelper.instance.UpdateSelection();
		}
		gameObject.SetActive(false);
	}
	
	public void BuyPack01(){
		Soomla.Store.SoomlaStore.BuyMarketItem("pack_kps_1",string.Empty);
	}
	
	public void BuyPack02(){
		Soomla.Store.SoomlaStore.BuyMarketItem("pack_kps_2",string.Empty);
	}
	
	public void BuyPack03(){
		Soomla.Store.SoomlaStore.BuyMarketItem("pack_kps_3",string.Empty);
	}
}
