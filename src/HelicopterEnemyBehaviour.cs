/*
 * Flies a helicopter enemy in a loop, shooting at the player whenever it can see them. The loop
 * runs like this: after delayTime seconds it tweens toward the player, waits attackTime seconds,
 * retreats to a random spawn point, then calls StartPatrol to begin again. Update separately
 * decides each frame between Idle and Attack. Attack fires the weapon and interrupts the approach
 * tween once per run. Shared flags (isRetreating, isAttackStopped, _canShoot, _canLookAtPlayer)
 * carry state between the Invoke callbacks, the iTween callbacks and Update. SetUpTimes has to be
 * called before StartPatrol, because the Invoke delays read those fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TPSShooter;
using UnityEngine;
using Random = UnityEngine.Random;

public class HelicopterEnemyBehaviour : MonoBehaviour
{
    /// <summary>
    /// Raised once, from EnemyDie, when the helicopter is destroyed.
    /// </summary>
    public delegate void HelicopterDown();
    public event HelicopterDown HelicopterDownEvent;
    
    private enum HelicopterState
    {
        Attack,
        Idle
    };
    
    [SerializeField] private Animator _animator;
    [SerializeField] private Transform _rotor;
    [SerializeField] private Transform _rearRotor;
    [SerializeField] private float _rotorSpeed;
    [SerializeField] private EnemyBehaviour.EnemyVisionSettings _visionSettings;
    [SerializeField] private EnemyBehaviour.EnemyWeaponSettings _weaponSettings;
    
    [Tooltip("Distance between player and enemy, when enemy can shoot.")]
    [Space]
    [SerializeField] private float _shootRadius = 40f;

    private GameObject _playerGameObject;
    private PlayerBehaviour _playerBehaviour;

    private bool _isAlive = true;

    private Vector3 startPos;

    /// <summary>
    /// Destinations for the retreat flight, picked at random by HelicopterNewSpawnDestination.
    /// </summary>
    public List<GameObject> helicopterSpawns = new List<GameObject>();
    public int startingSpawnIndex;
    [SerializeField] private HelicopterState _state = HelicopterState.Idle;
    [SerializeField] private float _HP = 100;
    [Space]
    [SerializeField] private ParticleSystem _bloodEffect;
    [SerializeField] private ParticleSystem _flamesEffect;
    
    private Vector3 _previousPlayerPosition;

    private bool _canShoot = true;
    private bool _canLookAtPlayer = true;
    
    /// <summary>
    /// Compared with Vector3.Angle, which returns 0 to 180 degrees, so 80 gives a cone 160 degrees
    /// wide around transform.forward.
    /// </summary>
    private float _fieldOfView = 80f;

    public int attackTime;
    public int movementSpeed;
    public int delayTime;
    /// <summary>
    /// isRetreating is true from the end of an attack until the next approach starts; while it is
    /// set, Update does not shoot. isAttackStopped makes sure the approach tween is stopped only
    /// once per run.
    /// </summary>
    private bool isRetreating;
    private bool isAttackStopped;


    private void Start()
    {
        _playerGameObject = GameObject.FindWithTag("Player");
        if (!_playerGameObject) Debug.LogError("EnemyBehaviour: no Player found in the game.");
        _playerBehaviour = _playerGameObject.GetComponent<PlayerBehaviour>();
        // timeBeforeShot is subtracted from ShootFrequency in ShootToPlayer, so it must lie
        // between 0 and ShootFrequency or that Invoke delay goes negative.
        if (_weaponSettings.timeBeforeShot > _weaponSettings.weapon.ShootFrequency ||
            _weaponSettings.timeBeforeShot < 0) 
            Debug.LogError("EnemyBehaviour: WeaponSettings.timeBeforeShot has to be more or equal 0 and less than EnemyWeapon.shootFrequency");
        if (!gameObject.tag.Contains("Enemy")) Debug.LogError("EnemyBahaviour: GameObject doesn't have tag that starts with Enemy...");
        if (!LayerMask.LayerToName(gameObject.layer).Equals("EnemyBase")) Debug.LogError("EnemyBahaviour: GameObject has to be layered as EnemyBase.");
    }

    public void SetUpTimes(int delay, int attackTime, int moveSpeed)
    {
        this.delayTime = delay;
        this.attackTime = attackTime;
        this.movementSpeed = moveSpeed;
    }

    public void StartPatrol()
    {
        // The delay is whole seconds, because delayTime is an int.
        this.Invoke("HelicopterAttackPlayer", this.delayTime);
    }

    private void HelicopterAttackPlayer()
    {
        if (IsAlive)
        {
            this.isRetreating = false;
            // Uses the player's x and z but keeps the helicopter's own height, so the approach
            // stays level.
            Vector3 playerPos = new Vector3(this._playerGameObject.transform.position.x,
                this.transform.position.y, this._playerGameObject.transform.position.z);
            this.transform.LookAt(playerPos);

            Hashtable i_tween_params = new Hashtable();
            i_tween_params.Add("position", playerPos);
            i_tween_params.Add("speed", (float)this.movementSpeed);
            i_tween_params.Add("easetype", iTween.EaseType.easeInOutSine);
            // The tween is named so that Update can stop this approach alone with
            // iTween.StopByName when the helicopter starts attacking.
            i_tween_params.Add("name", "AttackTween");
            i_tween_params.Add("oncomplete", "HelicopterReachedPlayer");
            i_tween_params.Add("oncompletetarget", this.gameObject);

            this.startPos = transform.position;
            iTween.MoveTo(this.gameObject, i_tween_params);
            isAttackStopped = false;
        }
    }

    /// <summary>
    /// Called by iTween when the approach finishes; the helicopter hovers for attackTime seconds
    /// before it retreats.
    /// </summary>
    private void HelicopterReachedPlayer()
    {
        this.Invoke("HelicopterAttackTimeOver", this.attackTime);
    }

    /// <summary>
    /// Keeps drawing indices until one differs from oldSpawnIndex. With a single spawn the loop is
    /// skipped and that spawn is returned; with an empty list the indexer throws.
    /// </summary>
    public Vector3 HelicopterNewSpawnDestination(int oldSpawnIndex)
    {
        int newSpawnIndex = UnityEngine.Random.Range(0, this.helicopterSpawns.Count);
        while (newSpawnIndex == oldSpawnIndex && this.helicopterSpawns.Count > 1)
        {
            newSpawnIndex = UnityEngine.Random.Range(0, this.helicopterSpawns.Count);
        }

        return this.helicopterSpawns[newSpawnIndex].transform.position;
    }

    private void HelicopterAttackTimeOver()
    {
        this.isRetreating = true;

        // Always excludes startingSpawnIndex and no other index, so any spawn except that one can
        // be chosen.
        Vector3 destinationVector = HelicopterNewSpawnDestination(startingSpawnIndex);
        this.transform.LookAt(destinationVector);

        Hashtable i_tween_params = new Hashtable();
        i_tween_params.Add("position", destinationVector);
        i_tween_params.Add("speed", (float)this.movementSpeed);
        i_tween_params.Add("easetype", iTween.EaseType.easeInOutSine);
        i_tween_params.Add("oncompletetarget", this.gameObject);
        // Finishing the retreat calls StartPatrol, which closes the loop. After death,
        // HelicopterAttackPlayer still runs but returns at once.
        i_tween_params.Add("oncomplete", "StartPatrol");

        iTween.MoveTo(this.gameObject, i_tween_params);
    }

    private void RotateRotor()
    {
        // The main rotor spins about the helicopter's up axis and the tail rotor about its right
        // axis, at _rotorSpeed degrees per second.
        if (_rotor != null) _rotor.RotateAround(_rotor.position, transform.up, _rotorSpeed * Time.deltaTime);
        if (_rearRotor != null) _rearRotor.RotateAround(_rearRotor.position, transform.right, _rotorSpeed * Time.deltaTime);
    }
    
    private void Update()
    {
        RotateRotor();
        if (_isAlive && _playerBehaviour.IsAlive)
        {
            // Noise here means the player is inside _shootRadius. In that case only a clear ray is
            // needed to attack.
            if (PlayerNoiseNotice())
            {
                _previousPlayerPosition = _playerGameObject.transform.position;
                if (PlayerRayNotice() &&
                    DistanceToPlayer() < _shootRadius)
                {
                    _state = HelicopterState.Attack;
                }
                else
                {
                    _state = HelicopterState.Idle;
                }
            }
            else
            {
                // Getting here means the distance is at least _shootRadius, so this branch only
                // records the last seen position and leaves the state Idle.
                if (PlayerVisionNotice() && PlayerRayNotice())
                {
                    _previousPlayerPosition = _playerGameObject.transform.position;
                    if (DistanceToPlayer() < _shootRadius)
                    {
                        _state = HelicopterState.Attack;
                    }
                    else
                    {
                        _state = HelicopterState.Idle;
                    }
                }
                else
                {
                    if (_state == HelicopterState.Attack)
                    {
                        _state = HelicopterState.Idle;
                    }
                }
            }

            switch (_state)
            {
                case HelicopterState.Idle:
                {
                    break;
                }
                case HelicopterState.Attack:
                {
                    if (!isRetreating)
                    {
                        ShootToPlayer();
                        // On the first Attack frame of a run, the approach tween is stopped and
                        // the attack timer restarts from now. The helicopter then holds position
                        // for attackTime seconds before retreating.
                        if (!isAttackStopped)
                        {
                            isAttackStopped = true;
                            iTween.StopByName(gameObject, "AttackTween");
                            CancelInvoke("HelicopterAttackTimeOver");
                        Invoke("HelicopterAttackTimeOver", attackTime);
                        }
                    }
                    break;
                }
            }
        }
    }

    public void ApplyDamage(float damage, Vector3 hitPosition)
    {
        if (_isAlive)
        {
            _bloodEffect.transform.position = hitPosition;
            _bloodEffect.Stop();
            _bloodEffect.Play();
            _HP -= damage;
            // Example: with 100 HP and 30 damage per hit, HP goes 70, 40, 10, then -20, so the
            // fourth hit kills.
            if (_HP <= 0)
            {
                EnemyDie();
            }
        }
    }

    public void EnemyDie()
    {
        if (_isAlive)
        {
            _isAlive = false;
            CancelInvoke("HelicopterAttackTimeOver");
            _flamesEffect.Stop();
            _flamesEffect.Play();
            // Cancelling the pending timer first, then scheduling the retreat 2 seconds later,
            // means the wreck flies off to a spawn point exactly once.
            Invoke("HelicopterAttackTimeOver", 2f);
            if (HelicopterDownEvent != null)
            {
                HelicopterDownEvent();
            }
            // Once _isAlive is false, ApplyDamage no longer touches the destroyed blood effect.
            Destroy(_bloodEffect.gameObject, _bloodEffect.main.duration);
        }
    }

    private void ShootToPlayer()
    {
         if (_canLookAtPlayer)
         {
             // While _canLookAtPlayer is false, the aim point stays frozen at the last captured
             // position, so the player can dodge a shot that is already lined up.
             _previousFirePlayerPosition = _playerGameObject.transform.position;
         }
         if (_canShoot && _weaponSettings.weapon.CanShoot) 
         { 
             // Example: with ShootFrequency 1 and timeBeforeShot 0.3, the aim point freezes 0.7 s
             // after firing, and CanShootAvailable runs 0.3 s after that.
             Invoke("CantLookAtPlayer", _weaponSettings.weapon.ShootFrequency - _weaponSettings.timeBeforeShot);
             
             _canLookAtPlayer = true;

             // Aims lower at a crouching player (0.5 up) than at a standing one (1.5 up).
             if (_playerGameObject.GetComponent<PlayerBehaviour>().IsCrouching)
             {
                 _weaponSettings.weapon.Fire(_previousFirePlayerPosition + new Vector3(0, .5f));                
             }
             else
             {
                 _weaponSettings.weapon.Fire(_previousFirePlayerPosition + new Vector3(0, 1.5f));
             }
            }
         LookAtPosition(_playerGameObject.transform.position);
    }

    private void LookAtPosition(Vector3 pos)
    {
        var rotation = Quaternion.LookRotation(pos - transform.position);
        // Zeroing the x and z parts keeps roughly only the yaw. Quaternion.Lerp normalizes the
        // result, and a factor of deltaTime times 10 gives about 0.17 of the turn per frame at 60
        // fps.
        rotation.x = 0f;
        rotation.z = 0f;
        transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * 10f);
    }

    private void CanShootAvailable()
    {
        _canShoot = true;
    }
    
    private void CantLookAtPlayer()
    {
        _canLookAtPlayer = false;
        Invoke("CanShootAvailable", _weaponSettings.timeBeforeShot);
    }

    private bool PlayerRayNotice()
    {
        // Points the vision transform at one unit above the player's feet before casting along its
        // forward axis. The first collider hit on _visionSettings.visionLayers decides the result.
        _visionSettings.visionPosition.LookAt(_playerGameObject.transform.position + new Vector3(0, 1, 0));
        if (Physics.Raycast(_visionSettings.visionPosition.position,
            _visionSettings.visionPosition.forward, out RaycastHit hit, Mathf.Infinity, _visionSettings.visionLayers))
        {
            // A hit on a Car also counts, but only while the player is driving, so a car they are
            // in still blocks nothing.
            if (hit.collider.gameObject.tag == _playerGameObject.tag || (hit.collider.gameObject.CompareTag("Car") 
                && _playerBehaviour.IsDrivingCar))
            {
                return true;
            }
        }

        return false;
    }

    private bool PlayerNoiseNotice()
    {
        return _shootRadius > DistanceToPlayer();
    }
    
    private float DistanceToPlayer()
    {
        return Vector3.Distance(transform.position, _playerGameObject.transform.position);
    }

    public bool IsAlive => _isAlive;

    private bool PlayerVisionNotice()
    {
        Vector3 targetDir = _playerGameObject.transform.position - transform.position;
        float angleToDest = Mathf.Abs(Vector3.Angle(targetDir, transform.forward));
        return angleToDest <= _fieldOfView;
    }
    
    private Vector3 _previousFirePlayerPosition;

}
