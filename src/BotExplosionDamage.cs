/*
 * On a collision, or a direct call to Explode, pushes and damages each rigidbody within
 * explosionRadius of a point, then notifies eventReceiver, spawns an effect and plays a random
 * clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotExplosionDamage : MonoBehaviour
{

    public GameObject eventReceiver;
    public string explosionEvent = "DismissMissile";

    public float explosionRadius = 3;
    public float explosionForce = 100000;
    public int explosionDamage = 20;
    public FXCreator fxCreator;

    public AudioClip[] explosionSound;

    private void OnCollisionEnter(Collision col)
    {
        // The first contact point is the blast center.
        Explode(col.contacts[0].point);
    }
    public void Explode(Vector3 point)
    {
        Collider[] cols = Physics.OverlapSphere(point, explosionRadius);
        // A body with several colliders is hit once.
        List<Rigidbody> bodies = new List<Rigidbody>();
        for (int i = 0; i < cols.Length; i++)
        {
            Rigidbody body = cols[i].attachedRigidbody;
            if (body != null && !bodies.Contains(body))
            {
                bodies.Add(body);
                // Unity scales this force down with distance from point, reaching nothing at
                // explosionRadius.
                body.AddExplosionForce(explosionForce, point, explosionRadius);
                BotComponent c = body.GetComponent<BotComponent>();
                if (c != null)
                {
                    // Damage does not fall off with distance: every component in range loses the
                    // full explosionDamage, without core damage.
                    c.SetHealth(-explosionDamage, false, false);
                }
               
            }
        }
        if (eventReceiver)
        {
            // SendMessage with default options logs an error if no script on eventReceiver has a
            // method named explosionEvent.
            eventReceiver.SendMessage(explosionEvent);
        }
        if (fxCreator)
        {
            fxCreator.SpawnEffect(point);
        }

        if (explosionSound.Length > 0)
        {
            // Random.Range with ints excludes the upper bound, so any clip index from 0 to Length
            // - 1 can be chosen.
            AudioManager.instance.PlaySound(gameObject, transform.position, explosionSound[Random.Range(0, explosionSound.Length)], 0, false, false);
        }
    }
}
