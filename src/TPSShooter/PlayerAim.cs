/*
 * Each frame while the player is alive, shows at most one of two crosshair images, chosen from the
 * player's state and the tag of the object the input controller reports as aimed at. Start finds
 * both components by tag before Update first reads them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TPSShooter
{
    /// <summary>
    /// Controls the active crosshair image in the game - it switches between idle and crosshair on enemy.
    /// It enables the idle state when the aimed object is not an enemy.
    /// </summary>
    public class PlayerAim : MonoBehaviour
    {
        [SerializeField]
        private Image _peacefulAim;

        [SerializeField]
        private Image _enemyAim;

        [SerializeField]
        [Header("- Preferences -")]
        private bool _showAimWhileRunning;

        private PlayerBehaviour _playerBehaviour;
        private InputController _inputController;

        #region MonoBehaviour Callbacks

        private void Start()
        {
            _playerBehaviour = GameObject.FindWithTag("Player").GetComponent<PlayerBehaviour>();
            _inputController = GameObject.FindWithTag("Input").GetComponent<InputController>();
        }

        private void Update()
        {
            // When the player is dead, the images are no longer updated and keep whatever state
            // they last had.
            if (_playerBehaviour.IsAlive)
            {
                UpdateAim();
            }
        }

        #endregion

        #region Aim Control

        private void UpdateAim()
        {

            // && binds tighter than ||, so running hides the aim only when showing it while
            // running is off; each other listed state hides both images on its own.
            if (!_showAimWhileRunning && _playerBehaviour.IsRunning 
                || _playerBehaviour.IsThrowingGrenade || _playerBehaviour.IsDrivingCar
                || (_playerBehaviour.IsScoping && _playerBehaviour.CurrentWeaponBehaviour.ScopeSettings.HideAim))
            {
                _enemyAim.enabled = false;
                _peacefulAim.enabled = false;
            }
            else
            {
                // Contains is a substring test, so any tag that includes either text selects the
                // enemy crosshair.
                if (_inputController.HitObjectTag.Contains("Enemy") || _inputController.HitObjectTag.Contains("HelicopterDamagable"))
                {
                    _enemyAim.enabled = true;
                    _peacefulAim.enabled = false;
                }
                else
                {
                    _enemyAim.enabled = false;
                    _peacefulAim.enabled = true;
                }
            }          
        }

        #endregion
    }
}
