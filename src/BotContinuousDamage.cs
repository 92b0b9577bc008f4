/*
 * While active, damages the BotComponent on any other rigidbody that stays in this trigger, at
 * most once per damageInterval.
 */
using UnityEngine;

public class BotContinuousDamage : BotTrigger
{

    public int damage = 5;
    public float damageInterval = 0.25f;
    public bool ignoreArmor = false;
    /// <summary>
    /// One timestamp serves every body in the trigger: with an interval of 0.25 and two bots
    /// inside, only one takes damage every 0.25 seconds.
    /// </summary>
    private float lastDamageApplied;
    public FXCreator hitFX;

    public override void OnActivate()
    {
        base.OnActivate();
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
    }

    private void OnTriggerStay(Collider other)
    {
        if (isActive)
        {
            Rigidbody body = other.attachedRigidbody;
            if (body != null)
            {
                // m_rigidbodies comes from BotTrigger; touching one of those bodies ends the call
                // without damage.
                for (int i = 0; i < m_rigidbodies.Length; i++)
                {
                    if (body == m_rigidbodies[i])
                        return;
                }
                BotComponent c = body.GetComponent<BotComponent>();
                if (c != null)
                {
                    if ((Time.time - lastDamageApplied) >= damageInterval)
                    {
                        lastDamageApplied = Time.time;
                        // Damage is passed negated, and core damage is requested.
                        c.SetHealth(-damage, ignoreArmor, true);
                        if (hitFX != null)
                        {
                            hitFX.SpawnEffect(body.ClosestPointOnBounds(transform.position));
                        }
                    }
                }
            }
        }
    }
}
