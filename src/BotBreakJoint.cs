/*
 * Detaches a piece: BreakPiece drops the joint's break force to zero, can move the body's center
 * of mass, then unparents the body.
 */
using UnityEngine;

public class BotBreakJoint : MonoBehaviour
{

    public Rigidbody body;
    public Joint jointToBreake;
    public bool changeCenterOfMass;
    public Vector3 centerOfMass;

    public void BreakPiece()
    {
        if (jointToBreake)
        {
            jointToBreake.breakForce = 0;
        }
        if (changeCenterOfMass)
        {
            body.centerOfMass = centerOfMass;
        }
        body.transform.parent = null;
    }

}
