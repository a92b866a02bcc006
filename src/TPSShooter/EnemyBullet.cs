/*
 * Enemy projectile that damages the player it hits. A hit on an object tagged "Player" that has
 * PlayerHP either damages the player or, while the player drives, damages the current vehicle. A
 * hit marker is added whenever the player object has PlayerHitMarker. A hit on anything else
 * destroys the bullet.
 */
using UnityEngine;
using Altevia.ArmyBattle;

namespace TPSShooter
{
    public class EnemyBullet : AbstractBullet
    {
        public Transform MasterOfBullet { get; set; }

        private void Awake()
        {
            // A wrong tag is only logged, and the bullet keeps working.
            if (!gameObject.CompareTag("EnemyBullet"))
            {
                Debug.LogError("EnemyBullet: has to be tagged as EnemyBullet.");
            }
        }

        protected override void CollisionImpact(RaycastHit hit)
        {
            if (hit.transform.tag.Equals("Player"))
            {
                if (hit.transform.GetComponent<PlayerHP>() != null)
                {
                    // On foot, PlayerHP gets the bullet's transform. In a vehicle, VehicleHP gets
                    // the Damage value directly.
                    if (!hit.transform.GetComponent<PlayerBehaviour>().IsDrivingCar)
                    {
                        hit.transform.GetComponent<PlayerHP>().ApplyDamage(this.transform);
                    }
                    else
                    {
                        hit.transform.GetComponent<PlayerVehicleAbility>().CurrentVehicleBehaviour.GetComponent<VehicleHP>().DamageCar(Damage);
                    }
                }

                // The marker check does not depend on whether PlayerHP was present.
                if (hit.transform.GetComponent<PlayerHitMarker>() != null)
                {
                    hit.transform.GetComponent<PlayerHitMarker>().CreateHitMarkerObject(this.transform);
                }
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
