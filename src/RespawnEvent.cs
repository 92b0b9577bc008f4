/*
 * A trigger that takes a share of a bot's current health when its rigidbody enters, and then
 * respawns that bot.
 */
using UnityEngine;

public class RespawnEvent : MonoBehaviour {

    [Range(.02f, 1)]
    public float percentualDamage = 0.5f;
    void OnTriggerEnter(Collider other)
    {
        Rigidbody rb = other.attachedRigidbody;
        if (rb != null)
        {
            BotCore bc = rb.GetComponent<BotCore>();
            if(bc!= null)
            {
                // Example: health 100 at 60% gives healthNow 60, and with percentualDamage 0.5
                // SetHealth receives -30.
                int healthNow = Mathf.RoundToInt(bc.GetPercentualHealth() * bc.health);
                Debug.Log("Fall Damage: " + (int)(percentualDamage * healthNow));
                bc.SetHealth(-(int)(percentualDamage * healthNow), true,false);
                bc.Respawn();
            }
        }
    }
}
