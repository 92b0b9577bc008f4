using UnityEngine;

/// <summary>
/// Text entry box over the other UI, kept across scene loads like PopupManager. The typed text is
/// held in labelInput; the device's keyboard (or the host) types it through SetText.
/// </summary>
public class TextboxManager : OverlayManager
{
	public static TextboxManager instance;

	public delegate void ConfirmText(string text);

	// UI Components
	public UICamera textboxCamera;
	public UILabel labelMessage;
	public UILabel labelInput;

	private ConfirmText onConfirm;
	// The keys' and pad's selection before the box opened, given back when it closes.
	private GameObject m_selectionBefore;

	void Awake()
	{
		if(instance == null)
		{
			instance = this;

			DontDestroyOnLoad(gameObject);

			textboxCamera.enabled = false;
			textboxCamera.cachedCamera.enabled = false;

			textboxCamera.cachedCamera.gameObject.SetActive(false);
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

	public void Open(string message, ConfirmText onOk, string defaultText = "")
	{
		textboxCamera.cachedCamera.gameObject.SetActive(true);
		// Opened again while open: the saved states are the ones from before the first opening.
		if(textboxCamera.enabled)
			ReturnCameraStates();
		else
			m_selectionBefore = UICamera.selectedObject;

		onConfirm = onOk;
		labelMessage.text = message;
		labelInput.text = defaultText;

		SaveCameraStates();
		DisableSavedCameras();

		textboxCamera.enabled = true;
		textboxCamera.cachedCamera.enabled = true;
		// Keys and pad start on the box's first button (OK).
		UICamera.selectedObject = textboxCamera.GetComponentInChildren<UIKeyNavigation>().gameObject;
	}

	public void SetText(string text)
	{
		labelInput.text = text;
	}

	/// <summary>
	/// OK button: closes the box, then hands over the text.
	/// </summary>
	public void Confirm()
	{
		ConfirmText action = onConfirm;
		string text = labelInput.text;
		Dismiss();
		if(action != null)
			action(text);
	}

	public void Cancel()
	{
		Dismiss();
	}

	void Dismiss()
	{
		ReturnCameraStates();
		onConfirm = null;

		textboxCamera.cachedCamera.enabled = false;
		textboxCamera.enabled = false;

		textboxCamera.cachedCamera.gameObject.SetActive(false);
		UICamera.selectedObject = m_selectionBefore;
	}
}
