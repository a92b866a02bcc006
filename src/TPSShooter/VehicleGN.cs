/*
 * Keeps a vehicle's idle sound in step with the game state. Pausing and finishing stop the sound.
 */
namespace TPSShooter
{
    using UnityEngine;

    /// <summary>
    /// Subscribes Vehicle to events from the GameManager.
    /// </summary>
    [RequireComponent(typeof(Vehicle))]
    public class VehicleGN : MonoBehaviour
    {
        private Vehicle _vehicle;

        private void Start()
        {
            _vehicle = GetComponent<Vehicle>();
            if (GameObject.FindWithTag("GameManager"))
            {
                GameManager gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
                gameManager.OnGameStoppedEvent += OnGameStopped;
                gameManager.OnGameResumedEvent += OnGameResumed;
                gameManager.OnGameFinishedEvent += OnGameFinished;
            }
            else
            {
                Debug.LogError("VehicleGN: has not found GameManager in the scene.");
            }
        }

        private void OnGameStopped()
        {
            _vehicle.IdleSound.Stop();
        }

        private void OnGameResumed()
        {
            // On resume the sound plays again only while the player is in the vehicle, so an empty
            // parked car stays silent.
            if (_vehicle.IsPlayerIn)
            {
                _vehicle.IdleSound.Play();
            }
        }

        private void OnGameFinished()
        {
            _vehicle.IdleSound.Stop();
        }
    }
}
