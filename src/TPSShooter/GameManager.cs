/*
 * Runs the pause, resume, finish and scene-reload flow for a level. Start caches the
 * InputController found by the Input tag and hides the pause, loading and game-over panels.
 * LateUpdate polls that controller's pause flag to call StopGame. StopGame and ResumeGame switch
 * Time.timeScale between 0 and 1 and raise events that the GN components subscribe to. Replay and
 * LoadHomeScreen restore time, show the loading panel and start a coroutine that fills the
 * progress bar while Unity loads the scene asynchronously.
 */
namespace TPSShooter
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// Gives an access to pause and game over game objects. Loads Home and Play scenes.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// These delegates take no arguments and return void, so methods such as AudioSource.Stop
        /// can be subscribed directly as method groups.
        /// </summary>
        public delegate void OnGameStoped();
        public delegate void OnGameResumed();
        public delegate void OnGameFinished();
        [Header("Pause and GameOver GameObjects")]
        [SerializeField] private GameObject _pauseObject;
        [SerializeField] private GameObject _gameOverObject;
        [Header("Downloading tools")]
        [SerializeField] private GameObject _downloadObject;
        [SerializeField] private Text _progressText;
        [SerializeField] private Slider _progressBar;
        /// <summary>
        /// Start sets this from the object tagged Input, replacing any value assigned in the
        /// Inspector; LateUpdate reads it every frame.
        /// </summary>
        public InputController _inputController;
        private bool _isGameStopped;
        private bool _isGameFinished;
        /// <summary>
        /// Holds the scene load started by whichever loading coroutine ran last.
        /// </summary>
        private AsyncOperation _ao;

        public bool IsGameStopped
        {
            get
            {
                return _isGameStopped;
            }
        }
        public bool IsGameFinished
        {
            get
            {
                return _isGameFinished;
            }
        }
        public event OnGameStoped OnGameStoppedEvent;
        public event OnGameResumed OnGameResumedEvent;
        public event OnGameFinished OnGameFinishedEvent;

        private void Start()
        {
            // Other components find this manager with FindWithTag("GameManager"), so without that
            // tag they never subscribe to its events.
            if (!gameObject.tag.Equals("GameManager"))
            {
                Debug.LogError("GameManager: GameManager has to be tagged as GameManager.");
            }
            if (!GameObject.FindWithTag("Input"))
            {
                Debug.LogError("GameManager: No InputController found in the scene.");
            }
            else
            {
                _inputController = GameObject.FindWithTag("Input").GetComponent<InputController>();
            }
            // The panels start hidden: StopGame shows the pause panel, and the two loaders show
            // the download panel.
            _pauseObject.SetActive(false);
            _downloadObject.SetActive(false);
            _gameOverObject.SetActive(false);
        }

        private void LateUpdate()
        {
            if (_inputController.IsGameStoppedPressed)
            {
                // The flag check keeps a held pause input from calling StopGame and raising the
                // event again on every frame; only ResumeGame clears the flag.
                if (!_isGameStopped)
                {
                    StopGame();
                }
            }
        }

        /// <summary>
        /// Activates pause promt and stops the game. Sets the necessary variables. Invokes OnGameStoped event.
        /// </summary>
        public void StopGame()
        {
            // A time scale of 0 freezes scaled time, so anything moved by Time.deltaTime, such as
            // the Helicopter, stops until ResumeGame sets it back to 1.
            Time.timeScale = 0;
            _isGameStopped = true;
            _pauseObject.SetActive(true);
            // The event is null when nothing has subscribed, and invoking it then would throw.
            if (OnGameStoppedEvent != null)
            {
                OnGameStoppedEvent();
            }
        }

        /// <summary>
        /// Deactivates pause promt and resumes the game. Sets the necessary variables. Invokes OnGameResumed event.
        /// </summary>
        public void ResumeGame()
        {
            Time.timeScale = 1;
            _isGameStopped = false;
            _pauseObject.SetActive(false);
            if (OnGameResumedEvent != null)
            {
                OnGameResumedEvent();
            }
        }

        /// <summary>
        /// Sets _isGameFinished value true. Invokes OnGameFinished event.
        /// </summary>
        public void FinishGame()
        {
            // Only records the finish and notifies subscribers; Time.timeScale and the panels are
            // left as they are.
            _isGameFinished = true;
            if (OnGameFinishedEvent != null)
            {
                OnGameFinishedEvent();
            }
        }

        /// <summary>
        /// Starts loading Play scene.
        /// </summary>
        public void Replay()
        {
            // The time scale must be 1 before the coroutine starts, because its WaitForSeconds
            // counts scaled time and would never elapse while paused.
            Time.timeScale = 1;
            _downloadObject.SetActive(true);
            _pauseObject.SetActive(false);
            _gameOverObject.SetActive(false);
            StartCoroutine(LoadPlayScene());
        }

        /// <summary>
        /// Starts loading Home scene.
        /// </summary>
        public void LoadHomeScreen()
        {
            Time.timeScale = 1;
            _downloadObject.SetActive(true);
            _pauseObject.SetActive(false);
            _gameOverObject.SetActive(false);
            StartCoroutine(LoadHomeScene());
        }

        /// <summary>
        /// Loads Home scene and displays a downloading progress bar in real time.
        /// </summary>
        private IEnumerator LoadHomeScene()
        {
            _progressBar.value = 0;
            yield return new WaitForSeconds(0.1f);
            // While activation is held back, Unity reports progress only up to 0.9 and isDone
            // stays false until activation is allowed.
            _ao = SceneManager.LoadSceneAsync("Home");
            _ao.allowSceneActivation = false;
            while (!_ao.isDone)
            {
                _progressText.text = string.Format("{0}%", Mathf.FloorToInt(_ao.progress * 100));
                // Example: a progress of 0.456 is floored to 45 for both the text and the slider.
                _progressBar.value = Mathf.FloorToInt(_ao.progress * 100);

                // At 0.9 only activation remains, so the bar is forced to 100% and the scene
                // switch is allowed; the loop keeps yielding until isDone turns true.
                if (_ao.progress >= 0.9f)
                {
                    _progressBar.value = 100;
                    _progressText.text = string.Format("{0}%", 100);
                    _ao.allowSceneActivation = true;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Loads Play scene and displays a downloading progress bar in real time.
        /// </summary>
        private IEnumerator LoadPlayScene()
        {
            _progressBar.value = 0;
            yield return new WaitForSeconds(0.1f);
            // Reloading the active scene by build index restarts the current level.
            _ao = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
            _ao.allowSceneActivation = false;
            while (!_ao.isDone)
            {
                _progressText.text = string.Format("{0}%", _ao.progress * 100);
                _progressBar.value = _ao.progress * 100;
                // This is the same 0.9 handshake as in LoadHomeScene.
                if (_ao.progress >= 0.9f)
                {
                    _progressBar.value = 100;
                    _progressText.text = string.Format("{0}%", 100);
                    _ao.allowSceneActivation = true;
                }
                yield return null;
            }
        }
    }
}
