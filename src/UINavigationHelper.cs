/*
 * Keeps keyboard and controller navigation of the NGUI interface pointed at a valid target and
 * remembers recent navigable selections. One instance is kept in the static instance field;
 * duplicates destroy their GameObject. Each frame, directional UI input switches NGUI to the
 * controller scheme, and if the current selection is missing, inactive or not navigable, it falls
 * back to the last navigable selection or to the first UIKeyNavigation under an active UICamera.
 * UpdateSelection then records selection changes into the last and previous slots, which
 * MarkSelection can snapshot.
 */
using UnityEngine;
using System.Collections;

public class UINavigationHelper : MonoBehaviour {

	public static UINavigationHelper instance;

	GameObject m_previousUIKeyNavSelected;
	GameObject m_lastUIKeyNavSelected;
	/// <summary>
	/// Mirrors UICamera.selectedObject as of the last UpdateSelection, including objects that are
	/// not navigable.
	/// </summary>
	GameObject m_currentSelection;

	GameObject m_markedSelection;
	// Use this for initialization
	void Awake () {
		if (instance == null){
			instance = this;
		}
		else {
			Destroy(gameObject);
		}
	}
	
	void OnDestroy(){
		if(instance == this){
			instance = null;
		}
	}
	
	// Update is called once per frame
	void Update () {

	
		// Any non-zero UI axis counts as controller use, even if the mouse was the last input.
		if(Input.GetAxis("UIVertical")!=0 || Input.GetAxis("UIHorizontal")!=0)
		{
			UICamera.currentScheme = UICamera.ControlScheme.Controller;
			
			bool notSelected = false;
			
			if(m_currentSelection!=null)
			{
				if(!m_currentSelection.activeSelf)
					notSelected = true;
				else
				{
					UIKeyNavigation keyNav = m_currentSelection.GetComponent<UIKeyNavigation>();
					
					if(keyNav == null)
						notSelected = true;
				}
				
			}
			else
				notSelected = true;
			
			if(notSelected)
			{
				
				if(m_lastUIKeyNavSelected!=null && m_lastUIKeyNavSelected.activeSelf)
					UICamera.selectedObject = m_lastUIKeyNavSelected.gameObject;
				
				else
				{
					
					// When NGUI has no current camera, the first enabled UICamera with a
					// UIKeyNavigation in its children becomes current.
					UICamera currentCamera = UICamera.current;
					
					if(currentCamera == null)
					{
						UICamera[]cameras = (UICamera[])GameObject.FindObjectsOfType(typeof(UICamera));
						for(int i=0;i<cameras.Length; i++)
						{
							if(cameras[i].enabled == true)
							{
								if(cameras[i].GetComponentInChildren<UIKeyNavigation>()!=null)
								{
									currentCamera = cameras[i];
									UICamera.current = currentCamera;
									Debug.Log(currentCamera.transform.parent != null ? currentCamera.transform.parent.name : currentCamera.name);
									break;
								}
							}
						}
					}
					
					// GetComponentInChildren also checks the camera's own GameObject, and the
					// first match becomes the selection.
					if(currentCamera != null)
					{
					UIKeyNavigation firstNavigation = currentCamera.gameObject.GetComponentInChildren<UIKeyNavigation>();
					
					if(firstNavigation!=null)
					{
						Debug.Log(firstNavigation.name);
						Debug.Log(UICamera.current);
						UICamera.selectedObject = firstNavigation.gameObject;
						Debug.Log(UICamera.selectedObject);
					}
					}
				}
				
			}
			
		}
		
		// Runs every frame, so selection changes made by other code are still recorded.
		UpdateSelection();

	}

	public GameObject GetLastKeyNavigationSelected()
	{
		return m_lastUIKeyNavSelected;
	}

	public GameObject GetPreviousKeyNavigationSelected()
	{
		return m_previousUIKeyNavSelected;
	}


	public GameObject GetMarkedKeyNavigationSelected()
	{
		return m_markedSelection;
	}


	/// <summary>
	/// Does nothing until a navigable object has been selected, so an earlier mark is kept.
	/// </summary>
	public void MarkSelection()
	{
		if(m_lastUIKeyNavSelected!=null)
			m_markedSelection = m_lastUIKeyNavSelected;
	}

	public void UpdateSelection()
	{
		// History shifts only when the new selection carries UIKeyNavigation, so a non-navigable
		// selection leaves last and previous as they were.
		if(m_currentSelection != UICamera.selectedObject)
		{
			m_currentSelection = UICamera.selectedObject;
			
			
			if(m_currentSelection!=null)
			{
				UIKeyNavigation keyNav = m_currentSelection.GetComponent<UIKeyNavigation>();
				
				if(keyNav!=null)
				{
					m_previousUIKeyNavSelected = m_lastUIKeyNavSelected;
					m_lastUIKeyNavSelected = m_currentSelection;
				}
			}
		}
	}

	/// <summary>
	/// The camera is chosen from the target's layer, and the selection itself is applied one frame
	/// later by the coroutine.
	/// </summary>
	public void SelectObject(GameObject toSelect)
	{
		UICamera.current = UICamera.FindCameraForLayer(toSelect.layer);
		StartCoroutine(Select(toSelect));
	}

	IEnumerator Select(GameObject toSelect)
	{
		yield return 0;
		UICamera.selectedObject = toSelect;
		// Sends OnSelect(true) to the target's scripts; having no receiver is not an error.
		toSelect.SendMessage("OnSelect",true,SendMessageOptions.DontRequireReceiver);
	}
}
