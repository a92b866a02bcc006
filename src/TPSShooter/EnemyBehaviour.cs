/*
 * Drives one enemy. Each frame while it lives, Update picks a state from hearing range, a view
 * cone and a line-of-sight ray to the object tagged Player. It then runs that state's movement
 * (waypoint patrol, strafing or standing while shooting, or walking to the player's last known
 * position) and feeds the resulting _forward and _strafe values to the Animator. The NavMeshAgent
 * plans paths and supplies steering targets, and for mechs also moves the body; a
 * CharacterController applies gravity. Damage arrives through ApplyDamage and ApplyDamageFromCar,
 * and the first hit that takes HP to zero or below calls EnemyDie, which ends movement, plays a
 * ragdoll or death animation, raises DiedEvent and schedules destruction.
 */
using UnityEngine;
using UnityEngine.AI;

namespace TPSShooter
{
    /// <summary>
    /// Start fetches the Animator, CharacterController, CapsuleCollider and NavMeshAgent that are
    /// required here.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(CharacterController))]
    [RequireComponent(typeof(CapsuleCollider))]
    [RequireComponent(typeof(NavMeshAgent))]
    [RequireComponent(typeof(FootstepSounds))]
    public class EnemyBehaviour : MonoBehaviour
    {
        #region public variables
        [System.Serializable]
        public class EnemyAnimationParameters
        {
            /// <summary>
            /// These are parameter names, not hashes: the two floats are set every live frame from
            /// _forward and _strafe, and dieHash names the trigger fired on a non-ragdoll death.
            /// </summary>
            public string forwardHash = "Forward";
            public string strafeHash = "Strafe";
            public string dieHash = "Die";
        }
        [System.Serializable]
        public class EnemyVisionSettings
        {
            /// <summary>
            /// Eye transform: PlayerRayNotice turns it toward the player on every call and casts
            /// the sight ray from it along its forward axis, hitting only visionLayers.
            /// </summary>
            public Transform visionPosition;
            public LayerMask visionLayers;
        }
        [System.Serializable]
        public class EnemyPatrollingSettings
        {
            /// <summary>
            /// Visited in order and looped. Start logs an error for one or two entries, and an
            /// empty array makes Patrol do nothing.
            /// </summary>
            public WaypointBase[] waypoints;
        }
        [System.Serializable]
        public class WaypointBase
        {
            public Transform destination;
            /// <summary>
            /// Seconds the enemy stays within 2 units of this waypoint before Patrol moves on to
            /// the next one.
            /// </summary>
            public float waitTime;
        }
        [System.Serializable]
        public class EnemyWeaponSettings
        {
            /// <summary>
            /// Its ShootFrequency and CanShoot gate firing; SetUpEnemy can replace its bullet
            /// prefab and frequency.
            /// </summary>
            public EnemyWeapon weapon;
            [Tooltip("Varible has to be less than WeaponBahaviour.ShootFrequency. This variable show how much time enemy will not be looking at the player before shooting at him")]
            public float timeBeforeShot;
        }
        [System.Serializable]
        public class EnemyDeathSettings
        {
            /// <summary>
            /// A ragdoll death is used only when this is set and the killing hit did not come from
            /// a car; otherwise the die trigger plays.
            /// </summary>
            public bool isRagdolled;
            /// <summary>
            /// Each item needs a Rigidbody: on death it is unparented, made non-kinematic and
            /// destroyed after enemyDieTime.
            /// </summary>
            [Header("Items that will be unattached when enemy dies")]
            public Transform[] items;
            /// <summary>
            /// Seconds after death before the enemy object and each released item are destroyed.
            /// </summary>
            public float enemyDieTime = 20.0f;
        }
        /// <summary>
        /// None stands still while shooting (and stops a mech's agent); Strafe sidesteps left and
        /// right at random intervals.
        /// </summary>
        [System.Serializable]
        public enum AttackMotion
        {
            None,
            Strafe
        }
        [System.Serializable]
        public class EnemyAIBehaviour
        {
            public AttackMotion attackMotion;
            public SearchSettings searchSettings;
        }
        /// <summary>
        /// None leaves the enemy standing while in Search; Search walks it to the player's last
        /// known position.
        /// </summary>
        [System.Serializable]
        public enum SearchSettings
        {
            None,
            Search
        }
        /// <summary>
        /// Updated every live frame in Update. Patrol is the default value, and the field is
        /// serialized, so another starting state can be set in the Inspector.
        /// </summary>
        private enum EnemyState
        {
            Patrol,
            Search,
            Attack,
            Chase
        }
        public delegate void EnemyDied();
        /// <summary>
        /// Raised once, from EnemyDie, before the enemy is scheduled for destruction.
        /// </summary>
        public event EnemyDied DiedEvent;
        #endregion

        #region serilized variables
        [SerializeField]
        private EnemyAnimationParameters _animatorParameters;

        [SerializeField]
        private EnemyVisionSettings _visionSettings;

        [SerializeField]
        private EnemyPatrollingSettings _patrollingSettings;

        [SerializeField]
        private EnemyWeaponSettings _weaponSettings;
        [SerializeField]
        private EnemyDeathSettings _deathSettings;

        [SerializeField]
        private EnemyAIBehaviour _aiBehaviour;

        /// <summary>
        /// A clear ray and a distance strictly below this give Attack; a noticed player farther
        /// away gives Search.
        /// </summary>
        [SerializeField]
        [Tooltip("Distance between player and enemy, when enemy can shoot.")]
        [Space]
        private float _shootRadius = 20.0f;

        [Space]
        [SerializeField]
        private ParticleSystem _bloodEffect;

        [SerializeField]
        private EnemyState _state;
        #endregion

        #region private variables
        /// <summary>
        /// Cleared only by EnemyDie. Once it is false, Update, both damage methods and the trigger
        /// handler do nothing.
        /// </summary>
        private bool _isAlive = true;
        [SerializeField]
        private float _HP = 100.0f;

        private CapsuleCollider _capsuleCollider;
        private CharacterController _characterController;
        private Animator _animator;
        private NavMeshAgent _navmeshAgent;

        private GameObject _playerGameObject;
        private PlayerBehaviour _playerBehaviour;
        /// <summary>
        /// Animator blend values: LerpSpeed eases them toward targets, or they are set straight to
        /// -1, 0 or 1.
        /// </summary>
        private float _forward, _strafe;
        /// <summary>
        /// Strafe side flag. ShootingStrafe flips it before its first strafe, so strafing starts
        /// with _strafe at -1.
        /// </summary>
        private bool _canMoveLeft = true;

        private bool _canShoot = true;
        /// <summary>
        /// Lets ShootToPlayer keep refreshing the aim point; the Invoke chain started by a shot
        /// clears it until the next shot.
        /// </summary>
        private bool _canLookAtPlayer = true;

        /// <summary>
        /// Last known player position, refreshed whenever the player is heard, seen or chased;
        /// Search and Chase walk toward it.
        /// </summary>
        private Vector3 _previousPlayerPosition;

        /// <summary>
        /// Downward acceleration, in units per second squared, used by UpdateEnemyGravity.
        /// </summary>
        private float _gravity = 9.8f;

        [SerializeField]
        private bool isMech;
        [SerializeField]
        private ParticleSystem _deathParticleFx;
        public AudioSource deathAudioSource;
        public AudioSource enemyAudioSource;
        public bool isDebug;

        /// <summary>
        /// Shows HP when isDebug is set; otherwise SetUpEnemy hides its parent object.
        /// </summary>
        public UnityEngine.UI.Text healthText;

        /// <summary>
        /// Half-angle in degrees: Vector3.Angle returns 0 to 180, so 80 admits players within a
        /// 160-degree cone ahead.
        /// </summary>
        private float _fieldOfView = 80;
        [SerializeField]
        private float _vehicleDamage;
        [SerializeField]
        private float _damageToVehicle;
        /// <summary>
        /// Hearing radius: a player closer than this is noticed whatever the facing or line of
        /// sight.
        /// </summary>
        [SerializeField]
        private float _playerNoiseDetection;
        #endregion

        #region fight and chase system variables
        /// <summary>
        /// Once set, from the Inspector or by StartChasingPlayer, the enemy chases the player's
        /// current position whenever it neither hears nor sees them.
        /// </summary>
        [SerializeField]
        private bool _isChasing;
        /// <summary>
        /// Set by car damage and cleared by other damage, so it reflects the latest hit; EnemyDie
        /// uses it to skip the ragdoll for car kills.
        /// </summary>
        private bool isHitCar;
        #endregion
        #region patrol mode
        /// <summary>
        /// Index into waypoints, wrapped with modulo in Patrol. _currentWaitTime counts down while
        /// the enemy stands at that waypoint.
        /// </summary>
        private int _waypointIndex = 0;
        private float _currentWaitTime = 0.0f;
        #endregion
        #region attack mode
        /// <summary>
        /// Random duration of the current strafe direction and the time spent in it so far. Both
        /// start at zero, so the first ShootingStrafe call picks a duration at once.
        /// </summary>
        private float _shootingStrafeTime = 0.0f;
        private float _strafeTimer = 0.0f;
        #endregion
        #region shooting system
        /// <summary>
        /// Point the weapon aims at, before ShootToPlayer adds its height offset; it stops
        /// following the player while _canLookAtPlayer is false.
        /// </summary>
        private Vector3 _previousFirePlayerPosition;
        #endregion

        #region override inspector variables
        /// <summary>
        /// Patrol reads this array every frame, so the new route applies from the next Patrol call.
        /// </summary>
        public void SetUpWayPoints(WaypointBase[] waypointBaseObjects)
        {
            _patrollingSettings.waypoints = waypointBaseObjects;
        }
        #endregion

        #region vehicle collision variables
        /// <summary>
        /// Vertical speed carried between frames by UpdateEnemyGravity. Only the y of
        /// _moveDirection is ever written, so Move shifts the controller vertically.
        /// </summary>
        private float _vSpeed;
    private Vector3 _moveDirection;
        #endregion

        #region Drone functions
        /// <summary>
        /// Takes effect on the next Update, where chasing ranks below hearing and sight.
        /// </summary>
        public void StartChasingPlayer()
        {
            _isChasing = true;
        }
        #endregion

        #region public functions
        /// <summary>
        /// Overrides Inspector values at run time; the player attack distance becomes the hearing
        /// radius. If called right after instantiation, it runs before Start, so Start's
        /// timeBeforeShot check sees the new values.
        /// </summary>
        public void SetUpEnemy(float enemyHp, GameObject bulletPrefab, float shootFreq, float timeBeforeShot, float playerAttackDistance, float vehicleDamage)
        {
            _vehicleDamage = vehicleDamage;
            _HP = enemyHp;
            _playerNoiseDetection = playerAttackDistance;

            _weaponSettings.timeBeforeShot = timeBeforeShot;
            _weaponSettings.weapon.ChangeBulletSettings(bulletPrefab, shootFreq);

            if (isDebug)
            {
                if (healthText != null)
                    healthText.text = _HP.ToString();
            }
            else
            {
                if (healthText != null)
                    healthText.transform.parent.gameObject.SetActive(false);
            }
        }
        #endregion

        #region private Monobehaviour functions
        /// <summary>
        /// Caches components, configures the agent and physics, finds the player and logs errors
        /// for the setup rules that Update relies on.
        /// </summary>
        void Start()
        {
            _navmeshAgent = GetComponent<NavMeshAgent>();

            // With speed and acceleration at zero, the agent only plans paths and steering targets
            // and does not move a non-mech body.
            if (!isMech)
            {
                _navmeshAgent.speed = 0;
                _navmeshAgent.acceleration = 0;
            }
            // Zero would make MoveToPosition slow down only on reaching the exact point, so 1.3 is
            // used instead.
            if (_navmeshAgent.stoppingDistance == 0)
                _navmeshAgent.stoppingDistance = 1.3f;
            // Ragdoll bones stay kinematic until EnemyDie releases them.
            foreach (var rb in GetComponentsInChildren<Rigidbody>())
                rb.isKinematic = true;

            _playerGameObject = GameObject.FindWithTag("Player");
            if (!_playerGameObject)
                Debug.LogError("EnemyBehaviour: no Player found in the game.");
            _playerBehaviour = _playerGameObject.GetComponent<PlayerBehaviour>();

            _animator = GetComponent<Animator>();
            _characterController = GetComponent<CharacterController>();

            _capsuleCollider = GetComponent<CapsuleCollider>();
            // Trigger mode makes contact with cars arrive as OnTriggerEnter.
            _capsuleCollider.isTrigger = true;

            // Outside this range, one of the two delays in ShootToPlayer's Invoke chain would be
            // negative.
            if (_weaponSettings.timeBeforeShot > _weaponSettings.weapon.ShootFrequency || _weaponSettings.timeBeforeShot < 0)
                Debug.LogError("EnemyBehaviour: WeaponSettings.timeBeforeShot has to be more or equal 0 and less than EnemyWeapon.shootFrequency");

            // With three or more waypoints, the modulo in Patrol loops the route; zero waypoints
            // disables patrolling.
            if (_patrollingSettings.waypoints.Length == 1 || _patrollingSettings.waypoints.Length == 2)
                Debug.LogError("EnemyBehaviour: PatrollingSettings amount of waypoints has to be more than 2 or equal 0");

            // Contains accepts any tag with Enemy anywhere in it.
            if (!gameObject.tag.Contains("Enemy"))
                Debug.LogError("EnemyBahaviour: GameObject doesn't have tag that starts with Enemy...");

            if (!LayerMask.LayerToName(gameObject.layer).Equals("EnemyBase"))
                Debug.LogError("EnemyBahaviour: GameObject has to be layered as EnemyBase.");
        }

        /// <summary>
        /// Runs only while alive. Detection sets _state, the state's handler sets the movement
        /// values, then the animator and gravity are updated; a dead player sends the enemy back to
        /// patrol.
        /// </summary>
        void Update()
        {
            if (_isAlive)
            {
                if (_playerBehaviour.IsAlive)
                {
                    #region enemy vision variables
                    // Priority is hearing first, then sight (view cone plus a clear ray), then
                    // chasing. With none of these, Attack falls back to Search and the other
                    // states keep running.
                    if (PlayerNoiseNotice())
                    {
                        _previousPlayerPosition = _playerGameObject.transform.position;
                        // Even a heard player is attacked only with a clear ray and in range; for
                        // example, with _shootRadius 20, a heard player 25 units away gives
                        // Search.
                        if (PlayerRayNotice() && DistanceToPlayer() < _shootRadius)
                        {
                            _state = EnemyState.Attack;
                        }
                        else
                        {
                            _state = EnemyState.Search;
                        }
                    }
                    else if (PlayerVisionNotice() && PlayerRayNotice())
                    {
                        _previousPlayerPosition = _playerGameObject.transform.position;
                        if (DistanceToPlayer() < _shootRadius)
                        {
                            _state = EnemyState.Attack;
                        }
                        else
                        {
                            _state = EnemyState.Search;
                        }
                    }
                    else if (_isChasing)
                    {
                        _previousPlayerPosition = _playerGameObject.transform.position;
                        _state = EnemyState.Chase;
                    }
                    else
                    {
                        if (_state == EnemyState.Attack)
                        {
                            _state = EnemyState.Search;
                        }
                    }
                    #endregion


                    switch (_state)
                    {
                        case EnemyState.Patrol:
                            Patrol();
                            break;
                        case EnemyState.Attack:
                            switch (_aiBehaviour.attackMotion)
                            {
                                case AttackMotion.None:
                                    _forward = 0;
                                    _strafe = 0;

                                    if (isMech)
                                    {
                                        // Mechs are moved by the agent, so it is stopped and the
                                        // movement sound silenced while attacking; Search and
                                        // Chase restart both, Patrol the agent.
                                        _navmeshAgent.isStopped = true;
                                        if (enemyAudioSource.isPlaying)
                                        {
                                            enemyAudioSource.Stop();
                                        }
                                    }
                                    break;
                                case AttackMotion.Strafe:
                                    ShootingStrafe();
                                    break;
                                default:
                                    break;
                            }
                            // Aiming and firing happen in Attack whatever the attack motion.
                            ShootToPlayer();
                            break;
                        case EnemyState.Search:
                            switch (_aiBehaviour.searchSettings)
                            {
                                case SearchSettings.None:
                                    _forward = 0;
                                    _strafe = 0;
                                    break;
                                case SearchSettings.Search:
                                    if (isMech)
                                    {
                                        _navmeshAgent.isStopped = false;
                                        if (!enemyAudioSource.isPlaying)
                                        {
                                            enemyAudioSource.Play();
                                        }
                                    }
                                    MoveToPosition(_previousPlayerPosition);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case EnemyState.Chase:
                            if (isMech)
                            {
                                _navmeshAgent.isStopped = false;
                                if (!enemyAudioSource.isPlaying)
                                {
                                    enemyAudioSource.Play();
                                }
                            }
                            // The target is refreshed every chase frame, so MoveToPosition
                            // re-paths whenever the player has moved.
                            MoveToPosition(_previousPlayerPosition);

                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    Patrol();
                }

                // Written every live frame after whichever handler ran, including when Patrol
                // returns early and leaves _forward unchanged.
                _animator.SetFloat(_animatorParameters.forwardHash, _forward);
                _animator.SetFloat(_animatorParameters.strafeHash, _strafe);

                UpdateEnemyGravity();
            }
        }


        private void OnTriggerEnter(Collider other)
        {

            // Damage in both directions happens only while the player is driving; a Car-tagged
            // object entering at other times does nothing.
            if (_isAlive && other.tag.Equals("Car") && _playerBehaviour.IsDrivingCar)
            {
                ApplyDamageFromCar(_vehicleDamage, transform.position);
                // The Car-tagged collider's object must carry VehicleHP.
                other.gameObject.GetComponent<VehicleHP>().DamageCar(_damageToVehicle);
            }
        }
        #endregion

        #region public functions
        /// <summary>
        /// Same as ApplyDamage, except that it marks the hit as a car hit, so a resulting death
        /// plays the die trigger instead of a ragdoll.
        /// </summary>
        public void ApplyDamageFromCar(float damage, Vector3 hitPosition)
        {
            if (_isAlive)
            {
                // Moving and restarting the single blood effect shows it at each new hit point.
                _bloodEffect.transform.position = hitPosition;
                _bloodEffect.Stop();
                _bloodEffect.Play();
                _HP -= damage;
                if (isDebug)
                {
                    healthText.text = _HP.ToString();
                }
                isHitCar = true;
                if (_HP <= 0)
                    EnemyDie();
            }
        }
        /// <summary>
        /// EnemyDamagable calls this with scaled bullet damage. For example, HP 100 taking 40, 40
        /// and 30 dies on the third hit at -10.
        /// </summary>
        public void ApplyDamage(float damage, Vector3 hitPosition)
        {
            if (_isAlive)
            {
                _bloodEffect.transform.position = hitPosition;
                _bloodEffect.Stop();
                _bloodEffect.Play();
                _HP -= damage;
                if (isDebug)
                {
                    healthText.text = _HP.ToString();
                }

                isHitCar = false;
                if (_HP <= 0)
                    EnemyDie();
            }
        }

        /// <summary>
        /// The body runs once, guarded by _isAlive, and can be called directly to kill without
        /// damage. Disabling the controller, collider and agent ends movement and car triggers.
        /// Items are then released and DiedEvent fires, and the body is destroyed after
        /// enemyDieTime.
        /// </summary>
        public void EnemyDie()
        {
            if (_isAlive)
            {
                _isAlive = false;
                _characterController.enabled = false;
                _capsuleCollider.enabled = false;
                _navmeshAgent.enabled = false;

                if (_deathSettings.isRagdolled && !isHitCar)
                {
                    _animator.enabled = false;
                    // With the animator off, the released bones fall under physics.
                    foreach (var rb in GetComponentsInChildren<Rigidbody>())
                        rb.isKinematic = false;
                }
                else
                {
                    _animator.SetTrigger(_animatorParameters.dieHash);
                    if (isMech)
                    {
                        _deathParticleFx.Stop();
                        _deathParticleFx.Play();
                    }
                }


                /// unatach items when enemy dies
                foreach (var item in _deathSettings.items)
                {
                    item.parent = null;
                    item.GetComponent<Rigidbody>().isKinematic = false;
                    Destroy(item.gameObject, _deathSettings.enemyDieTime);
                }

                if (DiedEvent != null)
                    DiedEvent();

                deathAudioSource.Play();

                Destroy(gameObject, _deathSettings.enemyDieTime);
                // The blood effect is destroyed on its own timer, its main duration, which can
                // come before the body's.
                Destroy(_bloodEffect.gameObject, _bloodEffect.main.duration);
            }
        }
        #endregion

        #region private functions
        /// <summary>
        /// Walks the waypoint loop through the agent, turning toward its steering target. Arrival
        /// means within 2 units of the waypoint, independent of stoppingDistance.
        /// </summary>
        private void Patrol()
        {
            // Returning here leaves _forward at its last value.
            if (_patrollingSettings.waypoints.Length == 0) return; //no waypoints to patrol

            _strafe = 0;
            // A mech stopped while attacking walks again.
            if (isMech) _navmeshAgent.isStopped = false;
            _navmeshAgent.SetDestination(_patrollingSettings.waypoints[_waypointIndex].destination.position);
            LookAtPosition(_navmeshAgent.steeringTarget);

            // For example, with waitTime 3, the timer keeps resetting to 3 while walking; on
            // arrival it counts down three seconds, then the index moves on (with 3 waypoints,
            // from 2 back to 0).
            if (Vector3.Distance(transform.position, _patrollingSettings.waypoints[_waypointIndex].destination.position) <= 2)
            {
                _forward = LerpSpeed(_forward, 0, 5);
                _currentWaitTime -= Time.deltaTime;

                if (_currentWaitTime <= 0.0f)
                    _waypointIndex = (_waypointIndex + 1) % _patrollingSettings.waypoints.Length;
            }
            else
            {
                _forward = LerpSpeed(_forward, 1, 5);
                _currentWaitTime = _patrollingSettings.waypoints[_waypointIndex].waitTime;
            }
        }
        /// <summary>
        /// Each direction lasts a random 0.5 to 1.2 seconds and then flips; forward motion is
        /// zeroed, so the enemy only sidesteps.
        /// </summary>
        private void ShootingStrafe()
        {
            _strafeTimer += Time.deltaTime;
            if (_strafeTimer > _shootingStrafeTime)
            {
                _shootingStrafeTime = Random.Range(0.5f, 1.2f);
                _strafeTimer = 0;

                _canMoveLeft = !_canMoveLeft;
            }

            _forward = 0;
            if (_canMoveLeft)
                _strafe = 1;
            else
                _strafe = -1;
        }
        /// <summary>
        /// Fires whenever the weapon is ready, aiming 0.5 units above a crouching player's position
        /// or 1.5 above a standing one. Each shot schedules CantLookAtPlayer at ShootFrequency
        /// minus timeBeforeShot, which freezes the aim point. For example, with frequency 1.0 and
        /// timeBeforeShot 0.3: shot at t=0, aim frozen at 0.7, weapon ready at 1.0, so the second
        /// shot goes where the player stood at 0.7.
        /// </summary>
        private void ShootToPlayer()
        {
            if (_canLookAtPlayer)
                _previousFirePlayerPosition = _playerGameObject.transform.position;

            if (_canShoot && _weaponSettings.weapon.CanShoot)
            {
                Invoke("CantLookAtPlayer", _weaponSettings.weapon.ShootFrequency - _weaponSettings.timeBeforeShot);
                // Re-enabled after this shot's aim point was taken, so tracking resumes from the
                // next frame.
                _canLookAtPlayer = true;

                if (_playerGameObject.GetComponent<PlayerBehaviour>().IsCrouching)
                    _weaponSettings.weapon.Fire(_previousFirePlayerPosition + new Vector3(0, 0.5f, 0));
                else
                    _weaponSettings.weapon.Fire(_previousFirePlayerPosition + new Vector3(0, 1.5f, 0));
            }

            // The enemy turns toward the player on every Attack frame, shooting or not.
            LookAtPosition(_playerGameObject.transform.position);
        }
        private void CantLookAtPlayer()
        {
            _canLookAtPlayer = false;
            Invoke("CanShootAvailable", _weaponSettings.timeBeforeShot);
        }
        private void CanShootAvailable()
        {
            _canShoot = true;
        }
        /// <summary>
        /// Re-paths only when the target differs from the agent's destination, then eases _forward
        /// toward 1 while farther than stoppingDistance and toward 0 within it.
        /// </summary>
        private void MoveToPosition(Vector3 pos)
        {
            _strafe = 0;


            if (_navmeshAgent.destination != pos)
            {
                _navmeshAgent.SetDestination(pos);
            }

            if (_navmeshAgent.remainingDistance <= _navmeshAgent.stoppingDistance)
            {
                _forward = LerpSpeed(_forward, 0, 5);
            }
            else
            {
                LookAtPosition(_navmeshAgent.steeringTarget);
                _forward = LerpSpeed(_forward, 1, 5);
            }
        }
        /// <summary>
        /// Frame-rate dependent easing: at 60 frames per second with rate 5, t is about 0.083, so
        /// each frame closes about 8.3% of the remaining gap.
        /// </summary>
        private float LerpSpeed(float curSpeed, float destSpeed, float rate)
        {
            return Mathf.Lerp(curSpeed, destSpeed, Time.deltaTime * rate);
        }
        /// <summary>
        /// Zeroing the quaternion's x and z leaves a rotation about the vertical axis, which
        /// Quaternion.Lerp normalizes while smoothing the turn at ten times the frame time.
        /// </summary>
        private void LookAtPosition(Vector3 pos)
        {
            Quaternion targetRotation = Quaternion.LookRotation(pos - transform.position);
            targetRotation.x = 0;
            targetRotation.z = 0;
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 10);
        }
        /// <summary>
        /// A grounded enemy gets a constant -1 to keep ground contact; an airborne one gains 9.8
        /// units per second of downward speed each second. Subtracting a negative velocity.y
        /// shrinks the step: vSpeed -2 with velocity.y -1.5 moves at -0.5.
        /// </summary>
        private void UpdateEnemyGravity()
        {
            if (_characterController.isGrounded) _vSpeed = -1;
            else _vSpeed -= _gravity * Time.deltaTime;

            _moveDirection.y = _vSpeed - Mathf.Min(0, _characterController.velocity.y);
            _characterController.Move(_moveDirection * Time.deltaTime);
        }
        #endregion
        #region enemy vision functions
        /// <summary>
        /// Aims the eye one unit above the player's origin and casts an unlimited ray through
        /// visionLayers. The result is true only if the first hit carries the player's tag, or is a
        /// Car while the player drives; anything else on those layers in between blocks sight.
        /// </summary>
        private bool PlayerRayNotice()
        {
            _visionSettings.visionPosition.LookAt(_playerGameObject.transform.position + new Vector3(0, 1, 0));
            RaycastHit hit;
            if (Physics.Raycast(_visionSettings.visionPosition.position, _visionSettings.visionPosition.forward, out hit, Mathf.Infinity, _visionSettings.visionLayers))
            {
                if (hit.collider.gameObject.tag == _playerGameObject.tag || (hit.collider.gameObject.CompareTag("Car") && _playerBehaviour.IsDrivingCar))
                {
                    return true;
                }
            }
            return false;
        }
        private bool PlayerNoiseNotice()
        {
            // Hearing ignores walls and facing and needs a distance strictly below
            // _playerNoiseDetection.
            return _playerNoiseDetection > DistanceToPlayer();
        }
        private float DistanceToPlayer()
        {
            return Vector3.Distance(transform.position, _playerGameObject.transform.position);
        }
        /// <summary>
        /// Measured from the enemy's origin and ignoring obstacles, which PlayerRayNotice checks
        /// separately.
        /// </summary>
        private bool PlayerVisionNotice()
        {
            float angle = Vector3.Angle((_playerGameObject.transform.position - transform.position), transform.forward);
            return Mathf.Abs(angle) <= _fieldOfView;
        }
        #endregion
    }
}
