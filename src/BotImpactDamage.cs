/*
 * While active, the first other BotComponent body to enter this trigger after each activation
 * takes full damage with a hit effect; later entries take damageSecondary.
 */
using UnityEngine;

public class BotImpactDamage : BotTrigger
{
    public int damage = 10;
    public int damageSecondary = 5;
    public bool ignoreArmor = false;
    /// <summary>
    /// Reset to zero by OnActivate, so each activation gets one full hit.
    /// </summary>
    private int impactCount;
    public FXCreator hitFX;

    public override void OnActivate()
    {
        base.OnActivate();
        impactCount = 0;
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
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
                BotComponent c = body.GetComponent<BotComponent>();
                if (c != null)
                {
                    // With damage 10 and damageSecondary 5, the first entry costs 10 and every
                    // later one 5 until the next activation.
                    if (impactCount == 0)
                    {
                        c.SetHealth(-damage, ignoreArmor, true);
                        if (hitFX != null)
                        {
                            hitFX.SpawnEffect(body.ClosestPointOnBounds(transform.position));
                        }

                    }
                    else
                    {
                        // Later hits spawn no effect and request no core damage.
                        c.SetHealth(-damageSecondary, ignoreArmor, false);
                    }
                    impactCount++;
                }
            }
        }
    }
}
