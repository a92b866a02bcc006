/*
 * A hit zone on a helicopter enemy. Start finds HelicopterEnemyBehaviour on the root transform,
 * and ApplyDamage forwards the bullet's PlayerBullet damage, scaled by _damageMultiplier, together
 * with the hit position.
 */
using UnityEngine;
using TPSShooter;

public class HelicopterDamagable : MonoBehaviour
{
    private HelicopterEnemyBehaviour _enemyScript;

    /// <summary>
    /// The default of 1 passes damage unchanged, while 2 doubles it.
    /// </summary>
    [SerializeField] private float _damageMultiplier = 1f;

    void Start()
    {
        _enemyScript = transform.root.GetComponent<HelicopterEnemyBehaviour>();

        // check if object installed on Enemy layer
        if (!LayerMask.LayerToName(gameObject.layer).Equals("EnemyDamagable"))
        {
            Debug.LogError("EnemyDamagable: GameObject has to be layered as Enemy.");
        }
    }

    public void ApplyDamage(Transform bullet)
    {
        _enemyScript.ApplyDamage(bullet.GetComponent<PlayerBullet>().Damage * _damageMultiplier, bullet.position);
    }

}
