using UnityEngine;

namespace TPSShooter
{
    /// <summary>
    /// Counts Delay down in scaled time; at zero hands the colliders within the radius to
    /// AbstractImpact, shows the explosion and goes.
    /// </summary>
    public abstract class AbstractGrenade : MonoBehaviour
    {
        public float Delay = 3f;
        [SerializeField] private float _radius = 5f;
        [SerializeField] private GameObject _explosion;

        private void Update()
        {
            Delay -= Time.deltaTime;
            if (Delay <= 0f)
            {
                AbstractImpact(Physics.OverlapSphere(transform.position, _radius));
                _explosion.transform.SetParent(null);
                _explosion.SetActive(true);
                Destroy(gameObject);
            }
        }

        protected abstract void AbstractImpact(Collider[] nearbyColliders);
    }
}
