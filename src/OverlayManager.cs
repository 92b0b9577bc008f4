/*
 * Lets a subclass record which UICameras are enabled, switch them all off while an overlay shows,
 * and restore them later. SaveCameraStates must run before the other two.
 */
using UnityEngine;

public class OverlayManager : MonoBehaviour 
{
	protected UICamera[] uicameras;
	
	protected bool[] uicamera_states;

	protected void SaveCameraStates()
	{
		uicameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
		
		uicamera_states = new bool[uicameras.Length];
		for (int i = 0; i < uicameras.Length; ++i)
			uicamera_states[i] = uicameras[i].enabled;
	}
	
	protected void DisableSavedCameras()
	{
		for (int i = 0; i < uicameras.Length; ++i)
			uicameras[i].enabled = false;
	}
	
	protected void ReturnCameraStates()
	{
		// Returns early when nothing has been saved yet.
		if(uicameras == null) return;
		for (int i = 0; i < uicameras.Length; ++i)
			uicameras[i].enabled = uicamera_states[i];
	}
}
