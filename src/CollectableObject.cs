/*
 * A pickup that reacts when a collider tagged Player enters its trigger. It adds quantity of
 * health, ammo or grenades through the player's PlayerBehaviour, plays its effect and then
 * destroys itself.
 */
using UnityEngine;
using TPSShooter;

public class CollectableObject : MonoBehaviour
{

    public CollectableType collectableType;
    public int quantity;

    public ParticleSystem collectFx;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (collectableType == CollectableType.Health)
            {
                other.gameObject.GetComponent<PlayerBehaviour>().PlayerAddHealth(quantity);
            }
            if (collectableType == CollectableType.Ammo)
            {
                other.gameObject.GetComponent<PlayerBehaviour>().PlayerAddAmmo(quantity);
            }
            if (collectableType == CollectableType.Grenade)
            {
                other.gameObject.GetComponent<PlayerBehaviour>().PlayerAddGrenade(quantity);
            }

            // Detaching the effect first keeps it alive after Destroy removes this object.
            collectFx.transform.SetParent(null);
            collectFx.gameObject.SetActive(true);

            Destroy(gameObject);
        }
    }
}
