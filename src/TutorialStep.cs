using UnityEngine;

public class TutorialStep : MonoBehaviour {

    public string message;              //message to show on the guide
    public Transform[] indicatedObjects;  //objects that will be indicated by the guide to the player
    public float delayBetweenMultipleIndications = 1.0f; //delay entre uma indicação e outra caso múltiplas forem passadas.
    public Transform indicator;    //setting as null will hide the little indicator
    public bool cantSkip;          //determines if the player can continue to the next step
    public Vector3 popupOffset = Vector3.zero;
    public bool darkenBackground = true;

    public bool blockInput;         //block extra touches when message is shown
    public Collider[] clearInputCollider;
    public UIPanel clearInputPanel; //if the colliders are not attached to multiple children objects this panel's children will be used to capture input

    protected int indicationIndex;
    
    public virtual void PlayStep()
    {
        UpdateIndicator();
    }

    protected void UpdateIndicator()
    {
        // An empty indicatedObjects array, or a missing indicator, leaves the indicator untouched.
        if (indicator != null && indicatedObjects.Length > 0)
        {
            indicator.gameObject.SetActive(true);            
            // A reused step starts from the index left over from last time.
            indicator.position = indicatedObjects[indicationIndex].position;

            //do we have any more indications to show?
            if (indicatedObjects.Length > 1)
            {
                // With several objects the indicator cycles through them forever, wrapping to the
                // first, until Dimiss cancels the cycle.
                indicationIndex++;

                if (indicationIndex >= indicatedObjects.Length)
                    indicationIndex = 0;

                // Schedules the next move to another object. Dimiss cancels this by name, so the
                // method must keep this name.
                Invoke("UpdateIndicator", delayBetweenMultipleIndications);
            }
        }
    }
    
    //sets which layers will receive any input
    public void SetInputLayers(int layer)
    {
        for (int i = 0; i < clearInputCollider.Length; i++)
        {
            if (clearInputCollider[i] != null)
                clearInputCollider[i].gameObject.layer = layer;
        }

        if (clearInputPanel != null)
        {
            //get every child of the panel
            Transform[] panelObj = clearInputPanel.GetComponentsInChildren<Transform>();

            if (panelObj != null)
            {
                //set every child with the given layer
                for (int i = 0; i < panelObj.Length; i++)
                {
                    panelObj[i].gameObject.layer = layer;
                }
            }
        }
    }

    public virtual void Dimiss()
    {
        CancelInvoke("UpdateIndicator");        

        //hide the indicator
        if (indicator != null)
            indicator.gameObject.SetActive(false);
    }
}
