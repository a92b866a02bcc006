/*
 * Player projectile that decides what a hit does from the target's tag. Any hit object with a
 * rigidbody is first pushed along the bullet's forward. Enemy, helicopter and explosive tags go to
 * their own components. Any other non-player tag gets surface effects and destroys the bullet.
 * OnValidate clears impact prefabs that lack a ParticleSystem, because CreateVisualImpactObject
 * reads its duration.
 */
using UnityEngine;
using Altevia.ArmyBattle;

namespace TPSShooter
{
    public class PlayerBullet : AbstractBullet
    {
        [Header("- Bullet impacts -")]
        [SerializeField] private GameObject _bulletHole;
        /// <summary>
        /// Seconds before a spawned bullet hole is destroyed.
        /// </summary>
        [SerializeField] private float _bulletHoleLifetime = 5f;
        [SerializeField] private GameObject _groundImpactPrefab;
        [SerializeField] private GameObject _metalImpactPrefab;
        [SerializeField] private GameObject _concreteImpactPrefab;

        private void Awake()
        {
            if (!gameObject.CompareTag("PlayerBullet"))
            {
                Debug.LogError("EnemyBullet: has to be tagged as PlayerBullet.");
            }
        }

        private void OnValidate()
        {
            // The editor check clears the prefab, so it will not be spawned later without the
            // ParticleSystem that CreateVisualImpactObject needs.
            if (_groundImpactPrefab != null && _groundImpactPrefab.GetComponent<ParticleSystem>() == null)
            {
                Debug.LogError("PlayerBullet: GroundImpactPrefab prefab has to have ParticleSystem component.");
                _groundImpactPrefab = null;
            }
            if (_metalImpactPrefab != null && _metalImpactPrefab.GetComponent<ParticleSystem>() == null)
            {
                Debug.LogError("PlayerBullet: MetalImpactPrefab prefab has to have ParticleSystem component.");
                _metalImpactPrefab = null;
            }
            if (_concreteImpactPrefab != null && _concreteImpactPrefab.GetComponent<ParticleSystem>() == null)
            {
                Debug.LogError("PlayerBullet: ConcreteImpactPrefab prefab has to have ParticleSystem component.");
                _concreteImpactPrefab = null;
            }
        }

        protected override void CollisionImpact(RaycastHit hit)
        {
            if (hit.transform.GetComponent<Rigidbody>())
            {
                // Example: a bullet mass of 0.2 gives 0.1. The bullet gets forward × 0.1 and the
                // target forward × 1.0, ten times as much.
                float mass = _rigidbody.mass / 2f;
                _rigidbody.AddForceAtPosition(transform.forward * mass, hit.point);
                hit.transform.GetComponent<Rigidbody>().AddForceAtPosition(transform.forward * 10 * mass, hit.point);
            }

            // Tags are tested in order and the first match wins. Only the final branch destroys
            // the bullet.
            if (hit.transform.CompareTag("EnemyDamagable"))
            {
                hit.transform.gameObject.GetComponent<EnemyDamagable>().ApplyDamage(this.transform);
            }
            else if (hit.transform.CompareTag("HelicopterDamagable"))
            {
                hit.transform.gameObject.GetComponent<HelicopterDamagable>().ApplyDamage(this.transform);
            }
            else if (hit.transform.CompareTag("Explosive"))
            {
                hit.transform.gameObject.GetComponent<ExplosiveDamager>().OnBulletHit();
            }
            else if (!hit.transform.CompareTag("Player"))
            {
                // Ground gets particles only. Metal and Concrete also get a bullet hole. Any other
                // tag spawns nothing but still destroys the bullet.
                switch (hit.transform.tag)
                {
                    case "Ground":
                        CreateVisualImpactObject(_groundImpactPrefab, hit);
                        break;
                    case "Metal":
                        CreateBulletHole(hit);
                        CreateVisualImpactObject(_metalImpactPrefab, hit);
                        break;
                    case "Concrete":
                        CreateBulletHole(hit);
                        CreateVisualImpactObject(_concreteImpactPrefab, hit);
                        break;
                    default:
                        break;
                }
                Destroy(gameObject);
            }
        }

        private void CreateVisualImpactObject(GameObject objPrefab, RaycastHit hit)
        {
            // The prefab's up axis is turned to point along the surface normal.
            GameObject impact = Instantiate(objPrefab, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
            // The lifetime equals the particle main module duration, so objPrefab must have a
            // ParticleSystem.
            Destroy(impact, impact.GetComponent<ParticleSystem>().main.duration); // destroy after impact aniamtion is finished
        }

        private void CreateBulletHole(RaycastHit hit)
        {
            GameObject bulletHoleObj = Instantiate(_bulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
            bulletHoleObj.transform.parent = hit.transform; // set bullet hole obj as hit transform child to follow movement of the transform
            // The hole is removed after _bulletHoleLifetime whatever happens to its parent.
            Destroy(bulletHoleObj, _bulletHoleLifetime);
        }
    }
}
