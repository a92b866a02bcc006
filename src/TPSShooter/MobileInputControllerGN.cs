/*
 * Hides and restores groups of mobile touch controls when the game pauses, resumes or finishes.
 * Start resolves the MobileInputController through the Input tag and the PlayerBehaviour through
 * the Player tag, then subscribes to the GameManager events. Stop and finish hide all three
 * groups. Resume always shows the independent group, then chooses between the in-car and
 * out-of-car groups from the player's driving state.
 */
namespace TPSShooter
{
    using UnityEngine;

    /// <summary>
    /// Hide and unhide Mobile UI by communicating with GameManager, PlayerBehaviour and MobileInputController.
    /// </summary>
    [RequireComponent(typeof(MobileInputController))]
    public class MobileInputControllerGN : MonoBehaviour
    {
        public MobileInputController _mobileInputController;

        private PlayerBehaviour _playerBehaviour;

        private void Start()
        {
            // The controller is looked up through the Input tag rather than on this object, so the
            // lists used below belong to whatever object carries that tag.
            _mobileInputController = GameObject.FindWithTag("Input").GetComponent<MobileInputController>();
            _playerBehaviour = GameObject.FindWithTag("Player").GetComponent<PlayerBehaviour>();
            if (GameObject.FindWithTag("GameManager"))
            {
                GameManager gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
                gameManager.OnGameStoppedEvent += OnGameStopped;
                gameManager.OnGameResumedEvent += OnGameResumed;
                gameManager.OnGameFinishedEvent += OnGameFinished;
            }
            else
            {
                Debug.LogError("MobileInputControllerGN: has not found GameManager in the scene.");
            }
        }

        /// <summary>
        /// Pausing and finishing hide the same groups, so both handlers share DisableUI.
        /// </summary>
        private void OnGameStopped()
        {
            DisableUI();
        }

        private void OnGameResumed()
        {
            // Unhide independent UI.
            foreach (GameObject independentGameObject in _mobileInputController.IndependentGameObjects)
            {
                independentGameObject.SetActive(true);
            }
            // If player is in the car, unhide car UI.
            if (_playerBehaviour.IsDrivingCar)
            {
                // The opposite group is hidden first, so only the group that matches the driving
                // state ends up visible.
                DisablePlayerOutCarUI();
                foreach (GameObject playerInCarGameObject in _mobileInputController.PlayerInCarObjects)
                {
                    playerInCarGameObject.SetActive(true);
                }
            }
            else
            {
                // Otherwise, unhide Player Out Car UI.
                DisableInCarUI();
                // The scope button is set after this loop, so its state depends only on the
                // current weapon and not on whatever the out-of-car list just turned on.
                foreach (GameObject playerOutCarGameObject in _mobileInputController.PlayerOutCarObjects)
                {
                    playerOutCarGameObject.SetActive(true);
                }
                // Scope button should be unhidden only when the current weapon has a scope.
                if (_playerBehaviour.CurrentWeaponBehaviour.ScopeSettings.IsScopeAvailable)
                {
                    _mobileInputController.ScopeButton.SetActive(true);
                }
                else
                {
                    _mobileInputController.ScopeButton.SetActive(false);
                }
            }
        }

        private void OnGameFinished()
        {
            DisableUI();
        }

        /// <summary>
        /// Disables all UI.
        /// </summary>
        private void DisableUI()
        {
            // These three calls hide all three object lists; the scope button is changed only if
            // it belongs to one of them.
            DisableIndependentUI();
            DisableInCarUI();
            DisablePlayerOutCarUI();
        }

        /// <summary>
        /// Disables indepentent UI.
        /// </summary>
        private void DisableIndependentUI()
        {
            foreach (GameObject independentGameObject in _mobileInputController.IndependentGameObjects)
            {
                independentGameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Disables player out car UI.
        /// </summary>
        private void DisablePlayerOutCarUI()
        {
            foreach (GameObject playerOutCarGameObject in _mobileInputController.PlayerOutCarObjects)
            {
                playerOutCarGameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Disables player in car UI.
        /// </summary>
        private void DisableInCarUI()
        {
            foreach (GameObject playerInCarGameObject in _mobileInputController.PlayerInCarObjects)
            {
                playerInCarGameObject.SetActive(false);
            }
        }
    }
}
