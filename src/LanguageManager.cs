/*
 * Runs the language picker, which persists across scenes. With a language already saved, Start
 * applies it and loads the initialization scene without showing anything. Otherwise Show saves the
 * default and opens the panel on the popup camera with the other cameras off, and the arrows cycle
 * the known languages. Confirm stores a changed choice and reloads the current level, or loads the
 * initialization scene when there is no transition manager. Dismiss restores the saved camera
 * states and hides the picker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LanguageManager : OverlayManager {

	public static LanguageManager instance;
	public GameObject panel;
	public UICamera popupCamera;

	[SerializeField]
	private FontSwitcher m_fontSwitcher;

	private int current_language;

	void Awake()
	{
		instance = this;
		// -1 means no language chosen yet. With one saved, the popup camera is switched off.
		if(GameKeys.GetSelectedLanguage() != -1)
		{
			popupCamera.enabled = false;
			popupCamera.cachedCamera.enabled = false;
		}
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		if(GameKeys.GetSelectedLanguage() != -1)
		{
			Localization.language = Localization.knownLanguages[GameKeys.GetSelectedLanguage()];
			Application.LoadLevel("InitializationScene");
			gameObject.SetActive(false);
		}
		else
		{
			Show();
			// Runs after Show, which has set current_language to the saved language (on a first
			// launch, the default it has just saved).
			Localization.language = Localization.knownLanguages[current_language];
		}

	}

	public void Show()
	{
		gameObject.SetActive(true);
		SaveCameraStates();
		if(GameKeys.GetSelectedLanguage() == -1)
		{
			GameKeys.SetSelectedLanguage(GameConstants.DefaultLanguage);
		}
		current_language = GameKeys.GetSelectedLanguage();
		panel.SetActive(true);
		DisableSavedCameras();
		popupCamera.enabled = true;
		popupCamera.cachedCamera.enabled =  true;
		// After one frame, gives key or pad focus to the first UIKeyNavigation child, if any.
		StartCoroutine(AutoSelectButton());
	}

	IEnumerator AutoSelectButton()
	{
		yield return null;
		UIKeyNavigation nav = GetComponentInChildren<UIKeyNavigation>();
		if(nav != null) UICamera.selectedObject = nav.gameObject;
	}

	public void NextLanguage()
	{
		// Wraps at both ends: with 3 languages, 2 goes to 0, and PreviousLanguage takes 0 to 2.
		// Each step applies the language and font at once, before confirming.
		if(current_language < Localization.knownLanguages.Length - 1)
		{
			current_language++;
		}
		else
		{
			current_language = 0;
		}
		Localization.language = Localization.knownLanguages[current_language];
		m_fontSwitcher.SelectFont(current_language);
	}

	public void PreviousLanguage()
	{
		if(current_language > 0)
		{
			current_language--;
		}
		else
		{
			current_language = Localization.knownLanguages.Length - 1;
		}
		Localization.language = Localization.knownLanguages[current_language];
		m_fontSwitcher.SelectFont(current_language);
	}

	void Confirm()
	{
		Dismiss();
		// Show started from the saved language, so confirming that language counts as unchanged.
		if(GameKeys.GetSelectedLanguage() != current_language)
		{
			GameKeys.SetSelectedLanguage(current_language);
			if(UITransitionManager.instance != null)
			{
				UITransitionManager.instance.BringLevel(Application.loadedLevelName);
			}
			else
			{
				Application.LoadLevel("InitializationScene");
			}
		}
		else
		{
			// With no transition manager, the picker still moves on to the initialization scene
			// even when nothing changed.
			if(UITransitionManager.instance == null)
				Application.LoadLevel("InitializationScene");
		}
	}

	public void Dismiss()
	{
		ReturnCameraStates();
		
		panel.SetActive(false);
		popupCamera.enabled = false;
		popupCamera.cachedCamera.enabled =  false;

		gameObject.SetActive(false);
	}
}
