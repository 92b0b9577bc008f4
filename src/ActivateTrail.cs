/*
 * Switches every TrailRenderer in activationTrails on when OnActivate runs and off when
 * OnDeactivate runs, immediately for a zero delay or later through Invoke.
 */
using UnityEngine;

public class ActivateTrail : MonoBehaviour {

    public float delayToActivate;
    public float delayToDeactivate;
    public TrailRenderer[] activationTrails;

    public float autoDeactivate;


    void OnActivate() {
        if (delayToActivate == 0f)
            ActivateTrails();
        else
            Invoke("ActivateTrails", delayToActivate);

        // Counted from OnActivate, not from when trails turn on: delay 1 and autoDeactivate 3
        // leave them on for 2 seconds.
        if (autoDeactivate > 0f)
        {
            Invoke("DeactivateTrails", autoDeactivate);
        }
    }

    void OnDeactivate() {
        if (delayToDeactivate == 0f)
            DeactivateTrails();
        else
            Invoke("DeactivateTrails", delayToDeactivate);
    }

    void ActivateTrails()
    {
        for (int i = 0; i < activationTrails.Length; i++)
        {
            activationTrails[i].enabled = true;
        }
    }

    void DeactivateTrails()
    {
        for (int i = 0; i < activationTrails.Length; i++)
        {
            activationTrails[i].enabled = false;
        }
    }
	
}
