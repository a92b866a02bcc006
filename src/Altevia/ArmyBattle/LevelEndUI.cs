namespace Altevia.ArmyBattle
{
    using TPSShooter;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Shows the enemies left, the level-complete panel and the game-over panel from the level's events.
    /// </summary>
    public class LevelEndUI : MonoBehaviour
    {
        [SerializeField] private LevelManagerScript _levelManager;
        [SerializeField] private GameManager _gameManager;
        [SerializeField] private Text _enemiesLeftText;
        [SerializeField] private GameObject _levelCompletePanel;
        // The same object as GameManager's game-over panel, which it hides on Replay and Home.
        [SerializeField] private GameObject _gameOverPanel;

        void Awake()
        {
            _levelCompletePanel.SetActive(false);
            _levelManager.LevelSetUpReadyEvent += ShowEnemiesLeft;
            _levelManager.LevelEnemyDiedEvent += ShowEnemiesLeft;
            _levelManager.LevelAllEnemyDiedEvent += LevelComplete;
            _levelManager.LevelPlayerDiedEvent += PlayerDied;
        }

        void ShowEnemiesLeft()
        {
            _enemiesLeftText.text = (_levelManager.totalEnemies - _levelManager.deadEnemies).ToString();
        }

        void LevelComplete()
        {
            if (_levelManager.CurrentLevel < LevelManager.TOTAL_LEVELS)
            {
                _levelManager.myPrefsStateSaver.UpdateLevels(_levelManager.CurrentLevel + 1);
            }
            // Home reopens on the levels panel.
            PlayerPrefs.SetInt("currentState", 2);
            _gameManager.FinishGame();
            _levelCompletePanel.SetActive(true);
        }

        void PlayerDied()
        {
            _gameOverPanel.SetActive(true);
        }

        public void Continue()
        {
            _gameOverPanel.SetActive(false);
            _levelManager.RestartPlayer((int)_levelManager.myHeroState.HeroHealth);
            _gameManager.ResumeGame();
        }

        public void Replay()
        {
            _gameManager.Replay();
        }

        /// <summary>
        /// The home button of both the game-over and the level-complete panel.
        /// </summary>
        public void Home()
        {
            _gameManager.LoadHomeScreen();
        }
    }
}
