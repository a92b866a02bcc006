using UnityEngine;

namespace TPSShooter
{
    /// <summary>
    /// A car the player can drive: seat and exit points, and the engine's idle sound while driven.
    /// </summary>
    public class Vehicle : MonoBehaviour
    {
        [SerializeField] private Transform _playerSit;
        [SerializeField] private Transform _playerStand;
        [SerializeField] private AudioSource _idleSound;

        public Transform PlayerSit => _playerSit;
        public Transform PlayerStand => _playerStand;
        public AudioSource IdleSound => _idleSound;
        public bool IsPlayerIn { get; private set; }

        public void PlayerGetIn()
        {
            IsPlayerIn = true;
            _idleSound.Play();
        }

        public void PlayerGetOut()
        {
            IsPlayerIn = false;
            _idleSound.Stop();
        }
    }
}
