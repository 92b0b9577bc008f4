using UnityEngine;

/// <summary>
/// Plays its steps once per save: each step's indicator and message, then clears the tutorial
/// flag named by key. A step without a button (cantSkip) or without a message moves on when
/// something else calls NextStep.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	public string key;
	public TutorialStep[] steps;

	// A blockInput step moves its clear-input colliders to stepInputLayer while it is shown, and
	// back to defaultInputLayer after.
	public int stepInputLayer;
	public int defaultInputLayer;

	private int m_index = -1;
	private bool m_running;
	private bool m_popupShown;

	public void CheckTutorial()
	{
		if(m_running || steps == null || steps.Length == 0)
			return;
		if(!GameKeys.GetTutorialEnabled(key))
			return;
		m_running = true;
		m_index = 0;
		PlayStep(steps[m_index]);
	}

	public void NextStep()
	{
		if(!m_running)
			return;
		LeaveStep(steps[m_index]);
		m_index++;
		if(m_index >= steps.Length)
		{
			m_running = false;
			GameKeys.SetTutorialEnabled(key, false);
			return;
		}
		PlayStep(steps[m_index]);
	}

	private void PlayStep(TutorialStep step)
	{
		if(step.blockInput)
			step.SetInputLayers(stepInputLayer);
		step.PlayStep();
		if(!string.IsNullOrEmpty(step.message))
		{
			m_popupShown = true;
			PopupManager.instance.Show(Localization.Get(step.message), OnPopupOk, step.cantSkip ? "" : Localization.Get("ok"), null, "", step.popupOffset, step.darkenBackground);
		}
	}

	private void LeaveStep(TutorialStep step)
	{
		// A step ended from elsewhere still has its popup open.
		if(m_popupShown && PopupManager.instance.popupCamera.enabled)
			PopupManager.instance.Dismiss();
		m_popupShown = false;
		if(step.blockInput)
			step.SetInputLayers(defaultInputLayer);
		step.Dimiss();
	}

	private void OnPopupOk()
	{
		m_popupShown = false;
		NextStep();
	}
}
