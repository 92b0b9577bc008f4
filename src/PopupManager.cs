/*
 * Shows a single modal message box with up to two buttons, held by a singleton that survives scene
 * loads. Show hands the drawing to a coroutine that waits three frames. It then switches every
 * UICamera off and turns only the popup camera back on, so the popup alone takes input. Dismiss
 * restores those cameras and the earlier navigation focus. Button handlers are attached on each
 * call and dropped at the next showing.
 */
using UnityEngine;
using System.Collections;

public class PopupManager : OverlayManager 
{
	public static PopupManager instance;

	// UI Components
	public UICamera popupCamera;
	public UILabel labelMessage;
	public GameObject button01;
	public GameObject button02;
	public UILabel labelButton01;
	public UILabel labelButton02;
	public UISprite darkBackground;
	public Transform box;

	void Awake()
	{
		// The first instance persists across scenes, and later copies destroy themselves.
		if(instance == null)
		{
			instance = this;
			
			DontDestroyOnLoad(gameObject);

			popupCamera.enabled = false;
			popupCamera.cachedCamera.enabled = false;

			popupCamera.cachedCamera.gameObject.SetActive(false);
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

	public void Show(string message,ButtonAction button01Action,string button01Text,ButtonAction button02Action,string button02Text)
	{
		// Uses no offset and a dark background.
		Show(message, button01Action, button01Text, button02Action, button02Text, Vector3.zero, true);
	}

	public void Show(string message,ButtonAction button01Action,string button01Text,ButtonAction button02Action,string button02Text, Vector3 offset, bool darkBG)
	{
		StartCoroutine(ShowContent(message, button01Action, button01Text, button02Action, button02Text, offset, darkBG));
	}

	private IEnumerator ShowContent(string message,ButtonAction button01Action,string button01Text,ButtonAction button02Action,string button02Text, Vector3 offset, bool darkBG)
	{
		yield return null;
		yield return null;
		yield return null;

		popupCamera.cachedCamera.gameObject.SetActive(true);
		// An enabled popup camera means another popup is already up, so its saved camera states
		// are restored first. Otherwise the new save would record them all as disabled and Dismiss
		// could never turn them back on.
		if (popupCamera.enabled)
			ReturnCameraStates();
		if (UINavigationHelper.instance != null)
			UINavigationHelper.instance.MarkSelection();
		
		// Select dark background
		darkBackground.enabled = darkBG;
		box.localPosition = offset;
		
		// Clear events
		OnButton01Click = null;
		// Handlers from the previous popup are dropped so they cannot fire on this one.
		OnButton02Click = null;
		
		// Set message into window
		labelMessage.text = message;
		
		// Check for focus events and disable the current visible cameras
		SaveCameraStates();
		// This also switches off the popup camera itself, which is turned back on at the end.
		DisableSavedCameras();
		
		// Check if button-01 is being used
		if(!string.IsNullOrEmpty(button01Text))
		{
			// Activate button
			button01.SetActive(true);
			
			// Add events
			if(button01Action != null)
				OnButton01Click += button01Action;
			
			if(labelButton01 != null)
				labelButton01.text = button01Text;
		}
		else
		{
			// Empty text hides the button and attaches no handler.
			button01.SetActive(false);
		}
		
		// Check if button-02 is being used
		if(!string.IsNullOrEmpty(button02Text))
		{
			// Activate button
			button02.SetActive(true);
			
			if(labelButton02 != null)
				labelButton02.text = button02Text;
			
			// Add events
			if(button02Action != null)
				OnButton02Click += button02Action;
		}
		else
		{
			button02.SetActive(false);
		}
		
		// Re-active clicked camera
		popupCamera.enabled = true;
		popupCamera.cachedCamera.enabled = true;
		// Key navigation starts on the first button.
		UICamera.selectedObject = button01;
	}

	public void Dismiss()
	{
		// A Show still waiting to draw is dropped too.
		StopAllCoroutines();
		ReturnCameraStates();
		
		popupCamera.cachedCamera.enabled = false;
		popupCamera.enabled = false;
		
		popupCamera.cachedCamera.gameObject.SetActive(false);

		if (UINavigationHelper.instance != null) {
			// Returns key focus to the object marked when the popup opened.
			UICamera.selectedObject = UINavigationHelper.instance.GetMarkedKeyNavigationSelected();
			UINavigationHelper.instance.UpdateSelection();
		}
	}

	// Button actions

	public event ButtonAction OnButton01Click;
	public event ButtonAction OnButton02Click;

	void Button01()
	{
		// Dismiss does not clear the events, so the handler still fires after the box closes. A
		// handler that opens a new popup is not closed by this Dismiss.
		Dismiss();
		
		if(OnButton01Click != null)
			OnButton01Click();
	}
	
	void Button02()
	{
		Dismiss();
		
		if(OnButton02Click != null)
			OnButton02Click();
	}
	
	public delegate void ButtonAction();
}
