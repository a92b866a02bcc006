/*
 * Moves a bullet in a straight line worked out from where and when it was spawned, and reports
 * only its first hit to a subclass. Start makes the rigidbody kinematic and the collider a
 * trigger, then records the spawn time, position and forward direction. Each FixedUpdate computes
 * where the bullet should be by now and casts a ray over the distance to that point. If the ray
 * hits, _wasHit is set and CollisionImpact runs once. Otherwise the rigidbody moves to the new
 * point.
 */
using UnityEngine;

namespace TPSShooter
{
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(Collider))]
    public abstract class AbstractBullet : MonoBehaviour
    {
        [Header("- Bullet Settings -")]
        [SerializeField] private float _startSpeed;
        [SerializeField] private float _damage;
        /// <summary>
        /// Only colliders on these layers count as hits in CollisionCheck.
        /// </summary>
        [SerializeField] private LayerMask _layerMask;

        private float _shootTime;
        private Vector3 _startingPosition, _startingDirection, _newPos;
        /// <summary>
        /// Once set, FixedUpdate skips all movement and checks, so CollisionImpact runs at most
        /// once per bullet.
        /// </summary>
        private bool _wasHit;

        /// <summary>
        /// Assigned in Start, so subclasses must not use it before Start has run.
        /// </summary>
        protected Rigidbody _rigidbody;

        public float Damage
        {
            get
            {
                return _damage;
            }
        }

        private void Start()
        {
            _rigidbody = GetComponent<Rigidbody>();
            // Physics does not resolve this bullet's collisions, so hits are found only by the
            // raycast in CollisionCheck. Movement also runs only while the body stays kinematic.
            _rigidbody.isKinematic = true;
            GetComponent<Collider>().isTrigger = true;

            // The position is recomputed from these values each step rather than added to step by
            // step, so the bullet stays on the line start + direction × speed × elapsed.
            _shootTime = Time.time;
            _startingPosition = transform.position;
            _startingDirection = transform.forward;
        }

        private void FixedUpdate()
        {
            if (_rigidbody.isKinematic && !_wasHit)
            {
                float timer = Time.time - _shootTime;
                // Example: at speed 100, starting at the origin facing +z, 0.05 s after Start
                // _newPos is (0, 0, 5).
                _newPos = _startingDirection * _startSpeed * timer + _startingPosition;
                // This turns the bullet toward the next point before the check, so
                // transform.forward matches its travel when a subclass reads it in
                // CollisionImpact.
                transform.LookAt(_newPos); // important

                RaycastHit hit;

                // The ray spans the whole step, so a fast bullet cannot pass through a thin
                // collider between two physics steps.
                if (CollisionCheck(out hit))
                {
                    _wasHit = true;
                    CollisionImpact(hit);
                }
                else
                {
                    // The bullet moves only on a clear step. On a hit it stays at its previous
                    // position.
                    _rigidbody.MovePosition(_newPos);
                }
            }
        }

        /// <summary>
        /// Check if bullet has collision with other collider using Raycast.
        /// </summary>
        /// <param name="hit"></param>
        /// <returns>True if bullet has hit something.</returns>
        private bool CollisionCheck(out RaycastHit hit)
        {
            // The ray starts at the current position and points along the starting direction, with
            // a length equal to this step's travel.
            float dist = Vector3.Distance(transform.position, _newPos);
            if (Physics.Raycast(transform.position, _startingDirection, out hit, dist, _layerMask))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Operations after bullet has collided with another collider.
        /// </summary>
        /// <param name="hit"></param>
        protected abstract void CollisionImpact(RaycastHit hit);
    }
}
