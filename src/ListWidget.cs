/*
 * Drives one entry of an NGUI list. SetupWidget fills in the sprite, name, price and level, and it
 * stores an index and a receiver object. Presses and clicks report that index to the receiver
 * through SendMessage, using configurable event names. Selection is shown by swapping background
 * and text colors between the captured standard colors and the pressed ones, and SetInEvidence
 * plays or resets the highlight tweens.
 */
using UnityEngine;

public class ListWidget : MonoBehaviour
{
#region Variable Declare
    //List Widget
    public UISprite texture;
	public UILabel labelName;
	public UILabel labelPrice;
	public UISlider levelSlider;

	public string prefabName;

#endregion 

	public int m_index;
	private GameObject m_eventReceiver;
	public string m_pressedEvent = "SetPressed";
	public string m_draggingEvent = "SetDragging";
	
	public UIDragScrollView dragPanelContents;
	
	private Color colorBackgroundStandard;
	public Color colorBackgroundPressed = Color.white;
	private Color colorTextStandard;
	public Color colorTextPressed = Color.black;
	
	public UISprite backgroundPressed;
	public UITweener[] tweenEvidence;

	private bool m_pressed;

    void Awake ()
	{
		// Standard colors are captured from the initial colors so that Unselect and
		// SetSelected(false) can restore them.
		colorBackgroundStandard = backgroundPressed.color;
		colorTextStandard = labelName.color;
        // When no joystick names are reported, the UICenterOnSelect component among the children
        // is destroyed.
        if(Input.GetJoystickNames().Length == 0)
        {
            UICenterOnSelect center = GetComponentInChildren<UICenterOnSelect>();
            if(center != null)
            {
                Destroy(center);
            }
                
        }
    }
	public void SetupWidget(int index, string mTex, string mName, int mPrice, int level, string mPrefabName, GameObject eventReceiver)
	{
		m_index = index;
        
		m_eventReceiver = eventReceiver;

		texture.spriteName = mTex;
        texture.MakePixelPerfect();
        // MakePixelPerfect sizes the sprite to its source, and the scale then halves it on x and
        // y.
        texture.cachedTransform.localScale = new Vector3(0.5f, 0.5f, 1);
        labelName.text = mName;
		prefabName = mPrefabName;

		if (labelPrice != null) {
			labelPrice.text = "$"+mPrice+"";
		}
		if (levelSlider!= null) {
			// The slider value is level/5, so level 5 fills it and level 2 gives 0.4.
			levelSlider.value = level/5.0f;
		}
	}

	private void OnPress(bool pressed)	
	{		
		// Without a receiver, presses are ignored. A press sends the dragging event with the
		// index, while a release only records the state.
		if (m_eventReceiver == null) return;

		if (pressed) {
			m_eventReceiver.SendMessage(m_draggingEvent, m_index , SendMessageOptions.DontRequireReceiver);			
		}
		
		m_pressed = pressed;
	}

	public void Select()
	{		
		backgroundPressed.color = colorBackgroundPressed;
		labelName.color = colorTextPressed;	
		
	}

	public void Unselect()
	{		
		backgroundPressed.color = colorBackgroundStandard;
		labelName.color = colorTextStandard;
	}

	private void OnClick()
	{
        Select();

        if (m_eventReceiver) {
			m_eventReceiver.SendMessage(m_pressedEvent, m_index,  SendMessageOptions.DontRequireReceiver);			
		}
	}

	private void OnSelect(bool isSelected)
	{
		if (isSelected) {
			
		}
	}

	public void SetSelected(bool active)
	{
		if (active) {
			// Selecting resets and disables the highlight tweens before the pressed colors are
			// applied.
			SetInEvidence(false);
			backgroundPressed.color = colorBackgroundPressed;
			labelName.color = colorTextPressed;
		}else{
			backgroundPressed.color = colorBackgroundStandard;
			labelName.color = colorTextStandard;
		}
	}

	public void SetInEvidence(bool evidence)
	{
		if (tweenEvidence == null || tweenEvidence.Length == 0) return;

		if (evidence) {
			for (int i = 0; i < tweenEvidence.Length; i++) {
				tweenEvidence[i].PlayForward();
			}
		}else{
			for (int i = 0; i < tweenEvidence.Length; i++) {
				tweenEvidence[i].ResetToBeginning();
				tweenEvidence[i].enabled = false;
			}
		}
	}

	public void Upgrade()
	{
		OnSelect(true);
		// These calls don't check m_eventReceiver, so SetupWidget must have run first. The
		// receiver gets the index before CheckUpgrade.
		m_eventReceiver.SendMessage(m_pressedEvent, m_index,  SendMessageOptions.DontRequireReceiver);
		m_eventReceiver.SendMessage("CheckUpgrade",  SendMessageOptions.DontRequireReceiver);
	}

	public void BuyShop()
	{
		OnSelect(true);
		m_eventReceiver.SendMessage("BuyShop",  SendMessageOptions.DontRequireReceiver);
	}
}
