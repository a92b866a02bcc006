/*
 * Stops the helicopter's motor AudioSource on pause and plays it again on resume by subscribing
 * its Stop and Play methods directly to the GameManager events. Nothing is subscribed to the
 * finish event.
 */
namespace TPSShooter
{
    using UnityEngine;

    /// <summary>
    /// Subscribes the helicopter motor sound to events from the GameManager.
    /// </summary>
    public class HelicopterGN : MonoBehaviour
    {
        [SerializeField] private AudioSource _motorSound;

        private void Start()
        {
            if (GameObject.FindWithTag("GameManager"))
            {
                GameManager gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
                gameManager.OnGameStoppedEvent += _motorSound.Stop;
                gameManager.OnGameResumedEvent += _motorSound.Play;
            }
            else
            {
                Debug.LogError("HelicopterGN: has not found GameManager in the scene.");
            }
        }
    }
}
