/*
 * Shows a code-entry panel while the player's cheat-wall ability reports a wall, and hides it when
 * the wall is deselected or a correct code is submitted. Start hides the panel and subscribes to
 * the ability's two events. OnSubmitCode reads the input field and leaves the checking to the
 * ability.
 */
namespace Altevia.ArmyBattle
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Shows the code panel while a cheat wall is detected and checks the typed code.
    /// </summary>
    public class CheatCodeUI : MonoBehaviour
    {
        [SerializeField] private GameObject _codePanel;
        [SerializeField] private InputField _codeInput;
        [SerializeField] private Text _messageText;

        private PlayerCheatCodeWallAbility _cheatCodeAbility;

        private void Start()
        {
            _codePanel.SetActive(false);
            // Needs an object tagged "Player" carrying this component when Start runs; otherwise
            // this line throws.
            _cheatCodeAbility = GameObject.FindWithTag("Player").GetComponent<PlayerCheatCodeWallAbility>();
            _cheatCodeAbility.OnCheatWallDetectedEvent += CheatWallDetected;
            _cheatCodeAbility.OnCheatWallDeselectedEvent += CheatWallDeselected;
        }

        void CheatWallDetected()
        {
            // Clears an earlier "Wrong code" message each time the panel opens.
            _messageText.text = "";
            _codePanel.SetActive(true);
        }

        void CheatWallDeselected()
        {
            _codePanel.SetActive(false);
        }

        public void OnSubmitCode()
        {
            // The ability is told of success before the panel closes; on a wrong code the panel
            // stays open for another try.
            if (_cheatCodeAbility.isCheatCodeCorrect(_codeInput.text))
            {
                _cheatCodeAbility.CheatCodeSuccess();
                _codePanel.SetActive(false);
            }
            else
            {
                _messageText.text = "Wrong code";
            }
        }
    }
}
