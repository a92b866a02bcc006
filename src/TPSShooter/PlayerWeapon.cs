/*
 * Holds the player weapon's state and effects. Ammo is split between the magazine and a reserve.
 * CanShoot gates firing on the fire interval and on no reload in progress, and Fire spends one
 * round and spawns a bullet aimed at the target. Reload and ReloadFinished bracket a reload, with
 * the time between them left to the caller; ReloadFinished moves rounds from the reserve. Recoil
 * and scope settings are exposed for other scripts to apply, and the weapon itself only toggles
 * the parts hidden while scoping.
 */
using System;
using UnityEngine;

namespace TPSShooter
{
    /// <summary>
    /// A weapon of the player: fires one bullet per fire interval from the magazine and reloads
    /// the magazine from the reserve. No shot while reloading.
    /// </summary>
    public class PlayerWeapon : MonoBehaviour
    {
        /// <summary>
        /// Inspector-set scope options, exposed read-only.
        /// </summary>
        [Serializable]
        public class WeaponScopeSettings
        {
            [SerializeField] private bool _isScopeAvailable;
            [SerializeField] private bool _useCustomHands;
            [SerializeField] private bool _hideAim;
            [SerializeField] private float _fieldOfView = 30f;
            [SerializeField] private Transform _cameraPosition;

            public bool IsScopeAvailable => _isScopeAvailable;
            public bool UseCustomHands => _useCustomHands;
            public bool HideAim => _hideAim;
            public float FieldOfView => _fieldOfView;
            public Transform CameraPosition => _cameraPosition;
        }

        [Header("- Bullet settings -")]
        [SerializeField] private GameObject _bulletPrefab;
        [SerializeField] private Transform _bulletPosition;
        [SerializeField] private float _bulletLifeTime = 3f;

        [Header("- Gun settings -")]
        [SerializeField] private float _fireInterval = 0.1f;
        [SerializeField] private int _magCapacity = 30;
        /// <summary>
        /// With the defaults, the weapon starts with 30 rounds in the magazine and 90 in reserve.
        /// </summary>
        [SerializeField] private int _bulletsInMag = 30;
        [SerializeField] private int _bulletsAmount = 90;

        [Header("- Recoil -")]
        [SerializeField] private float _minDeviationAlongY = 0.5f;
        [SerializeField] private float _maxDeviationAlongY = 1f;
        [SerializeField] private float _deviationAlongX = 0.5f;
        [SerializeField] private float _shakeForce = 1f;

        [Header("- Sound and fire particle -")]
        [SerializeField] private AudioSource _fireSound;
        [SerializeField] private AudioSource _idleSound;
        [SerializeField] private ParticleSystem _fireParticleSystem;

        [Header("- Hands and scope -")]
        [SerializeField] private Transform _leftHandIk;
        [SerializeField] private WeaponScopeSettings _scopeSettings = new WeaponScopeSettings();
        [SerializeField] private GameObject[] _hiddenWhileScoping = new GameObject[0];

        /// <summary> The empty click plays once per trigger press; PlayerBehaviour sets it again on release. </summary>
        public bool _canIdleShoot = true;

        /// <summary>
        /// Time.time from which the next shot is allowed; it starts at zero, so the first shot is
        /// allowed at once.
        /// </summary>
        private float _nextShotTime;
        private bool _canReload = true;

        /// <summary>
        /// Depends only on the reload flag and the time; the round count is read separately through
        /// BulletsInMag.
        /// </summary>
        public bool CanShoot => _canReload && Time.time >= _nextShotTime;
        public bool CanReload => _canReload;
        public int BulletsInMag => _bulletsInMag;
        public int MagCapacity => _magCapacity;
        public int BulletsAmount => _bulletsAmount;
        public Transform LeftHandIk => _leftHandIk;
        public WeaponScopeSettings ScopeSettings => _scopeSettings;
        public float MinDeviationAlongY => _minDeviationAlongY;
        public float MaxDeviationAlongY => _maxDeviationAlongY;
        public float DeviationAlongX => _deviationAlongX;
        public float ShakeForce => _shakeForce;

        public void Fire(Vector3 target)
        {
            // With a 0.1 s interval, a shot at 5.00 s allows the next one at 5.10 s.
            _nextShotTime = Time.time + _fireInterval;
            _bulletsInMag--;
            // Stopping before playing restarts the sound and the muzzle effect on every shot, even
            // when shots come faster than they last.
            _fireSound.Stop();
            _fireSound.Play();
            _fireParticleSystem.Stop();
            _fireParticleSystem.Play();

            // The bullet is rotated to face from the muzzle toward the target point.
            GameObject bullet = Instantiate(_bulletPrefab, _bulletPosition.position,
                Quaternion.LookRotation(target - _bulletPosition.position));
            // The bullet is destroyed after its lifetime, whether or not it hit anything.
            Destroy(bullet, _bulletLifeTime);
        }

        /// <summary>
        /// The count becomes the reserve, and the magazine is then filled from it.
        /// </summary>
        public void SetBulletCount(int count)
        {
            // Rounds already in the magazine are dropped: with capacity 30, a count of 50 leaves
            // 30 in the magazine and 20 in reserve, and a count of 10 leaves 10 and 0.
            _bulletsAmount = count;
            _bulletsInMag = 0;
            ReloadFinished();
        }

        public void AddBullets(int count)
        {
            // Only the reserve grows; the magazine takes from it at the next ReloadFinished.
            _bulletsAmount += count;
        }

        public void Reload()
        {
            // Only blocks shooting and further reloads; no rounds move until ReloadFinished.
            _canReload = false;
        }

        public void ReloadFinished()
        {
            // Fills toward capacity as far as the reserve allows: with 12 of 30 loaded and 10 in
            // reserve, 10 move, leaving 22 and 0; a full magazine takes none.
            int bullets = Mathf.Min(_magCapacity - _bulletsInMag, _bulletsAmount);
            _bulletsInMag += bullets;
            _bulletsAmount -= bullets;
            _canReload = true;
        }

        public void PlayIdleGunSound()
        {
            // Plays once, then stays silent until _canIdleShoot is set true again.
            if (_canIdleShoot)
            {
                _idleSound.Play();
                _canIdleShoot = false;
            }
        }

        public void ScopeActive()
        {
            // The hidden parts come back only in ScopeDisactivate, so each call here needs a
            // matching call there.
            foreach (GameObject part in _hiddenWhileScoping)
            {
                part.SetActive(false);
            }
        }

        public void ScopeDisactivate()
        {
            foreach (GameObject part in _hiddenWhileScoping)
            {
                part.SetActive(true);
            }
        }
    }
}
