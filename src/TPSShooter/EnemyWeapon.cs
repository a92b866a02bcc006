/*
 * Fires enemy bullets at a given point and enforces the fire rate: Fire clears CanShoot, and a
 * coroutine sets it again after ShootFrequency seconds. Each shot restarts the sound and muzzle
 * particles, then turns the muzzle toward the target. It then spawns the bullet prefab there with
 * that rotation, records this transform as the bullet's owner and destroys the bullet after its
 * lifetime.
 */
using UnityEngine;
using System.Collections;


namespace TPSShooter
{
    public class EnemyWeapon : MonoBehaviour
    {


        #region public getter and setter variables
        public float ShootFrequency
        {
            get { return _shootFrequency; }
        }
        public bool CanShoot
        {
            get { return _canShoot; }
        }
        #endregion

        #region private variables
        private bool _canShoot = true;
        #endregion

        #region private serilized variables
        [Header("- Bullet settings -")]
        [SerializeField]
        private GameObject _bulletPrefab;
        [SerializeField]
        private Transform _bulletPosition;
        [SerializeField]
        private float _bulletLifeTime;

        [Header("- Gun settings -")]
        [SerializeField]
        private float _shootFrequency;

        [Header("- Sound -")]
        [SerializeField]
        private AudioSource _fireSound;

        [Header("- Fire particle -")]
        [SerializeField]
        private ParticleSystem _fireParticleSystem;
        #endregion

        #region public functions
        /// <summary>
        /// A null prefab keeps the current one; the frequency is always replaced and applies from
        /// the next Fire.
        /// </summary>
        public void ChangeBulletSettings(GameObject bulletPrefab, float shootFreq)
        {
            if (bulletPrefab != null)
                _bulletPrefab = bulletPrefab;
            _shootFrequency = shootFreq;

        }
        /// <summary>
        /// Callers check CanShoot first; Fire itself does not refuse a call during the cooldown.
        /// </summary>
        public void Fire(Vector3 positionWhereToFire)
        {
            _canShoot = false;
            StartCoroutine(CanShootTrue());

            //fire sound
            _fireSound.Stop();
            _fireSound.Play();
            ///fire effect
            _fireParticleSystem.Stop();
            _fireParticleSystem.Play();


            // Rotating the muzzle aims the spawned bullet, which copies the muzzle's euler angles,
            // at the target.
            _bulletPosition.LookAt(positionWhereToFire);


            GameObject bullet = Instantiate(_bulletPrefab);

            bullet.transform.position = _bulletPosition.transform.position;
            bullet.transform.eulerAngles = _bulletPosition.transform.eulerAngles;
            bullet.GetComponent<EnemyBullet>().MasterOfBullet = transform;

            Destroy(bullet, _bulletLifeTime);
        }
        #endregion

        #region corutines functions
        IEnumerator CanShootTrue()
        {
            // The wait length is read when the coroutine starts, so a frequency change affects
            // only later shots.
            yield return new WaitForSeconds(_shootFrequency);
            _canShoot = true;
        }
        #endregion
    }
}
