/*
 * Hides the player's listed UI objects while the game is paused and shows them again on resume.
 * Start also subscribes GameManager.FinishGame to the player's death event, so the player's death
 * finishes the game.
 */
namespace TPSShooter
{
    using UnityEngine;

    /// <summary>
    /// Subscribes GameManager events and hides/unhides player UI.
    /// </summary>
    [RequireComponent(typeof(PlayerBehaviour))]
    public class PlayerBehaviourGN : MonoBehaviour
    {
        [Header("- UI -")]
        [SerializeField] private GameObject[] _disappearingUI;

        private GameManager _gameManager;

        private void Start()
        {
            if (GameObject.FindWithTag("GameManager"))
            {
                _gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
                _gameManager.OnGameStoppedEvent += OnGameStopped;
                _gameManager.OnGameResumedEvent += OnGameResumed;
            }
            else
            {
                Debug.LogError("PlayerBehaviourGN: has not found GameManager in the scene.");
            }
            // This line runs after the if/else, whichever branch was taken, and uses the manager
            // stored above.
            GameObject.FindWithTag("Player").GetComponent<PlayerBehaviour>().OnDiedEvent += _gameManager.FinishGame;
        }

        private void OnGameStopped()
        {
            // Disable player UI.
            foreach(GameObject target in _disappearingUI)
            {
                target.SetActive(false);
            }
        }

        private void OnGameResumed()
        {
            // Make player UI visible.
            foreach (GameObject target in _disappearingUI)
            {
                target.SetActive(true);
            }
        }
    }
}
