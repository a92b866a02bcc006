/*
 * Marks one hit zone of an enemy and forwards bullet hits to the EnemyBehaviour on the hierarchy
 * root, scaling the bullet's damage by this zone's multiplier.
 */
using UnityEngine;

namespace TPSShooter
{
    public class EnemyDamagable : MonoBehaviour
    {
        #region private variables
        private EnemyBehaviour _enemyScript;
        #endregion

        #region private serilized variables
        [SerializeField]
        private float _damageMultiplier = 1;
        #endregion

        #region private Monobehaviour functions
        private void Start()
        {
            // The enemy script must sit on the root transform; the tag is assigned here at run
            // time.
            _enemyScript = transform.root.GetComponent<EnemyBehaviour>();
            transform.tag = "EnemyDamagable";

            if (!LayerMask.LayerToName(gameObject.layer).Equals("EnemyDamagable"))
                Debug.LogError("EnemyDamagable: GameObject has to be layered as Enemy.");
        }
        #endregion

        #region public functions
        /// <summary>
        /// The bullet must carry a PlayerBullet. For example, damage 25 with multiplier 2 removes
        /// 50 HP.
        /// </summary>
        public void ApplyDamage(Transform bullet)
        {
            _enemyScript.ApplyDamage(bullet.GetComponent<PlayerBullet>().Damage * _damageMultiplier, bullet.position);
        }
        #endregion
    }
}
