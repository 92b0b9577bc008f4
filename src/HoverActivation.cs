/*
 * Lets one press-and-drag activate several UI colliders. Each raycast hit on the "2D UI" layer,
 * other than this object itself, gets OnPress(true), and releasing sends OnPress(false) to
 * everything hit since the press began. activatedObjects collects those objects, and
 * currentHovered stops repeat messages while the pointer stays over one object.
 */
using UnityEngine;
using System.Collections.Generic;

public class HoverActivation : MonoBehaviour
{

    private GameObject currentHovered = null;
    private List<GameObject> activatedObjects = new List<GameObject>();
    public LayerMask mask;

	//3D mouse reference support
	Camera m_camera;
	private string mask_name = "2D UI";

	void Awake()
	{
		// Replaces any mask set in the inspector with a single-layer mask built from mask_name.
		mask = 1 << LayerMask.NameToLayer(mask_name);

        // OnDrag casts from this camera, the first one found under the root, while OnPress casts
        // from UICamera's current camera.
        m_camera = transform.root.GetComponentInChildren<Camera>();
	}
	
    void OnDrag(Vector2 delta)
    {
        Ray ray = m_camera.ScreenPointToRay(UICamera.currentTouch.pos);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 9000, mask))
        {
            // Staying over the same object during a drag sends nothing more, and the Contains
            // check keeps the list free of duplicates when the pointer comes back.
            if (hit.collider.gameObject != gameObject && hit.transform.gameObject != currentHovered)
            {
                currentHovered = hit.collider.gameObject;
                if (currentHovered != null)
                {
                    print("Pressed " + currentHovered.name);
                    currentHovered.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                    if (!activatedObjects.Contains(currentHovered))
                    {
                        activatedObjects.Add(currentHovered);
                    }

                }
            }
         
        }
    }
    void OnPress(bool pressed)
    {
        if (pressed)
        {
            Ray ray = UICamera.current.cachedCamera.ScreenPointToRay(UICamera.currentTouch.pos);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 9000, mask))
            {
                if (hit.collider.gameObject != gameObject)
                {
                    currentHovered = hit.collider.gameObject;
                    if (currentHovered != null)
                    {
                        print("Pressed " + currentHovered.name);
                        currentHovered.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                        if (!activatedObjects.Contains(currentHovered))
                        {
                            activatedObjects.Add(currentHovered);
                        }

                    }
                }
            }
          
        }
        else
        {
            // Release notifies every object collected during the gesture, then clears both fields
            // so the next press starts fresh.
            for (int i = 0; i < activatedObjects.Count; i++)
            {
                print("UnPressed " + currentHovered.name);
                activatedObjects[i].SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            }
            activatedObjects.Clear();
            currentHovered = null;
        }
    }
}
