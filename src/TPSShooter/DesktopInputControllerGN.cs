namespace TPSShooter
{
    using UnityEngine;

    /// <summary>
    /// Subscribes DesktopInputController to events from the GameManager and gets access to its variables.
    /// </summary>
    [RequireComponent(typeof(DesktopInputController))]
    public class DesktopInputControllerGN : MonoBehaviour
    {
        private DesktopInputController _desktopInputController;

        /// <summary>
        /// If no object is tagged GameManager, nothing is subscribed, and pausing leaves input and
        /// the cursor unchanged.
        /// </summary>
        private void Start()
        {
            _desktopInputController = GetComponent<DesktopInputController>();
            if (GameObject.FindWithTag("GameManager"))
            {
                GameManager gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
                gameManager.OnGameStoppedEvent += OnGameStopped;
                gameManager.OnGameResumedEvent += OnGameResumed;
                gameManager.OnGameFinishedEvent += OnGameFinished;
            }
            else
            {
                Debug.LogError("DesktopInputControllerGN: has not found GameManager in the scene.");
            }
        }

        /// <summary>
        /// If cursor is locked when the pause promt was shown,
        /// it unlocks the cursor and stops updating the variables.
        /// </summary>
        private void OnGameStopped()
        {
            // Input variables stop updating before the cursor is freed. IsLockCursor is the
            // controller's setting, not the cursor's current state.
            _desktopInputController.IsVariablesUpdating = false;
            if (_desktopInputController.IsLockCursor)
            {
                _desktopInputController.UnlockCursor();
            }
        }

        /// <summary>
        /// If cursor is locked when the pause promt was hidden,
        /// it locks the cursor and resumes updating the game logic.
        /// </summary>
        private void OnGameResumed()
        {
            // The cursor is locked again only when the controller is set to lock it. Otherwise,
            // resuming leaves the cursor as it is.
            _desktopInputController.IsVariablesUpdating = true;
            if (_desktopInputController.IsLockCursor)
            {
                _desktopInputController.LockCursor();
            }
        }

        /// <summary>
        /// If cursor is locked when game is finished,
        /// it unlocks the cursor and stops updating the variables.
        /// </summary>
        private void OnGameFinished()
        {
            // Same as pausing, but nothing here resumes after a finish, so input stays off until
            // the scene reloads.
            _desktopInputController.IsVariablesUpdating = false;
            if (_desktopInputController.IsLockCursor)
            {
                _desktopInputController.UnlockCursor();
            }
        }
    }
}
