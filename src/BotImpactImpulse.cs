/*
 * While active, pushes any other body whose rigidbody object carries a BotCore along
 * impulseDirection, taken in this object's local frame, once per trigger entry.
 */
using UnityEngine;

public class BotImpactImpulse : BotTrigger
{

    public Vector3 impulseDirection = Vector3.forward;
    public float impulseForce = 100000;
    public FXCreator hitFX;

    public override void OnActivate()
    {
        base.OnActivate();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isActive)
        {
            Rigidbody body = other.attachedRigidbody;
            if (body != null)
            {
                for (int i = 0; i < m_rigidbodies.Length; i++)
                {
                    if (body == m_rigidbodies[i])
                        return;
                }
                // Bodies without a BotCore on the rigidbody's own object are ignored.
                BotCore core = body.GetComponent<BotCore>();
                if (core != null)
                {
                    // A single AddForce in the default Force mode: impulseForce 100000 along
                    // forward pushes the core straight ahead of this piece.
                    body.AddForce(transform.TransformDirection(impulseDirection) * impulseForce);
                    if (hitFX != null)
                    {
                        hitFX.SpawnEffect(body.ClosestPointOnBounds(transform.position));
                    }
                }
            }
        }
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
    
    }
}
