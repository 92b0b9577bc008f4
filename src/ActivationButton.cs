using UnityEngine;

/// <summary>
/// On each HUD weapon button: a press fires the player's piece in its slot and the release stops
/// it. Touches, keys and the pad all arrive as OnPress (InputHandler sends it for keys and pad).
/// </summary>
public class ActivationButton : MonoBehaviour
{
	public int slot;

	private bool m_pressed;

	void OnPress(bool pressed)
	{
		// Repeated presses or releases (one per frame from InputHandler) count once.
		if(pressed == m_pressed)
			return;
		m_pressed = pressed;
		if(InputHandler.instance == null || InputHandler.instance.ControlledCore == null)
			return;
		if(pressed)
			InputHandler.instance.ActivatePiece(slot);
		else
			InputHandler.instance.DeactivatePiece(slot);
	}
}
