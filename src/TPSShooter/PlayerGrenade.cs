/*
 * Applies a player grenade's blast to the colliders it receives. Enemies die outright, the player
 * loses playerDamage hit points and cars explode.
 */
namespace TPSShooter
{
    using UnityEngine;

    /// <summary>
    /// Processes the explostion behaviour of the grenade used by the player.
    /// </summary>
    public class PlayerGrenade : AbstractGrenade
    {
        public int playerDamage;

        protected override void AbstractImpact(Collider[] nearbyColliders)
        {
            foreach (Collider nearbyObject in nearbyColliders)
            {
                // Each collider goes through all three checks independently. A tagged collider
                // without the matching component is skipped, and no damage depends on distance.
                if (nearbyObject.CompareTag("Enemy") && nearbyObject.gameObject.GetComponent<EnemyBehaviour>())
                {
                    nearbyObject.gameObject.GetComponent<EnemyBehaviour>().EnemyDie();
                }
                if (nearbyObject.CompareTag("Player") && nearbyObject.gameObject.GetComponent<PlayerHP>())
                {
                    nearbyObject.gameObject.GetComponent<PlayerHP>().ReduceHp(playerDamage);
                }
                if (nearbyObject.CompareTag("Car") && nearbyObject.gameObject.GetComponent<VehicleHP>())
                {
                    nearbyObject.gameObject.GetComponent<VehicleHP>().Explode();
                }
            }
        }
    }
}
