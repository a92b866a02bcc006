namespace Altevia.ArmyBattle
{
    using System.Collections.Generic;
    using TPSShooter;
    using UnityEngine;

    /// <summary>
    /// Alter the way a bullet collides with other kinds of objects
    /// </summary>
    public class ExplosiveDamager : MonoBehaviour
    {
        /// <summary>
        /// The radius of the explosion sphere
        /// </summary>
        [SerializeField] private float _explosionRadius = 5.0f;

        /// <summary>
        /// The base damage value of the explosion
        /// </summary>
        [SerializeField] private int _damage = 50;

        public GameObject explosionObject;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnCollisionEnter(Collision collision)
        {
            // A vehicle driving into this object sets it off just as a bullet does.
            if (collision.gameObject.CompareTag("Car"))
            {
                OnBulletHit();

            }
        }

        public void OnBulletHit()
        {
            // Create barrel explosion 
            explosionObject.transform.SetParent(null);
            explosionObject.SetActive(true);

            // Check player or enemy nearby
            Collider[] allObjects = Physics.OverlapSphere(transform.position, _explosionRadius);
            // OverlapSphere returns colliders, so an object with several colliders in range is
            // skipped after its first one.
            HashSet<GameObject> hitObjects = new HashSet<GameObject>();
            foreach (Collider objectCol in allObjects)
            {
                if (!hitObjects.Add(objectCol.gameObject)) continue;

                if (objectCol.CompareTag("Enemy"))
                {
                    // Enemies die outright whatever _damage is; only the player takes _damage.
                    // Tagged objects without the component are skipped.
                    if (objectCol.gameObject.GetComponent<EnemyBehaviour>())
                    {
                        // Enemy die
                        objectCol.gameObject.GetComponent<EnemyBehaviour>().EnemyDie();
                    }

                }

                if (objectCol.CompareTag("Player"))
                {
                    if (objectCol.gameObject.GetComponent<PlayerHP>())
                    {
                        // Reduce Player HP
                        objectCol.gameObject.GetComponent<PlayerHP>().ReduceHp(_damage);
                    }
                }

                
                if (objectCol.CompareTag("Car"))
                {
                    if (objectCol.gameObject.GetComponent<VehicleHP>())
                    {
                        // Destroy Vehicle
                        objectCol.gameObject.GetComponent<VehicleHP>().Explode();
                    }
                }
                
            }

            gameObject.SetActive(false);
        }        
    }
}
