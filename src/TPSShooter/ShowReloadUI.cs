/*
 * Listens for the player's gun-fire event and, when the current weapon's magazine is empty after a
 * shot, shows the reload UI for a set time.
 */
using System.Collections;
using UnityEngine;

namespace TPSShooter
{
    public class ShowReloadUI : MonoBehaviour
    {
        [SerializeField] private GameObject _reloadUI;
        [SerializeField] private float _shownReloadUITime = 1.4f;
        private PlayerBehaviour _playerBehaviour;

        void Start()
        {
            _playerBehaviour = GameObject.FindWithTag("Player").GetComponent<PlayerBehaviour>();
            _playerBehaviour.OnGunFireEvent += Show;
        }

        private void Show()
        {
            if (_playerBehaviour.CurrentWeaponBehaviour.BulletsInMag == 0)
                StartCoroutine(ShowUI(_shownReloadUITime));
        }

        /// <summary>
        /// Counts frame time down, so the default 1.4 seconds lasts about 84 frames at 60 fps.
        /// </summary>
        IEnumerator ShowUI(float time)
        {
            _reloadUI.SetActive(true);
            while (time > 0)
            {
                time -= Time.deltaTime;
                yield return null;
            }

            _reloadUI.SetActive(false);
        }
    }
}
