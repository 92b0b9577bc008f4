/*
 * Pressing the 0 key spins body with axis times torque, taken in body's local frame, using
 * forceMode.
 */
using UnityEngine;

public class BotApplyTorque : MonoBehaviour
{

    public Rigidbody body;
    public Vector3 axis;
    public float torque;
    public ForceMode forceMode;

    private void OnActivate()
    {
        print("Torque");
        body.AddRelativeTorque(axis * torque, forceMode);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            OnActivate();
        }
    }
}
