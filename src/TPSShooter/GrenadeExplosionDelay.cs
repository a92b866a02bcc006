namespace TPSShooter
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Shows the delay for the grenade explosion after pressing the button. 
    /// Thats how GUI will look: 'Explode in (number)'.
    /// </summary>
    [RequireComponent(typeof(PlayerGrenade))]
    public class GrenadeExplosionDelay : MonoBehaviour
    {
        [SerializeField] private Text _delayText;
        private PlayerGrenade _playerGrenade;

        private void Start()
        {
            _playerGrenade = GetComponent<PlayerGrenade>();
        }

        private void Update()
        {
            // The int cast truncates toward zero: a Delay of 2.7 shows "Explode in 2", and 0.4
            // shows "Explode in 0". The text is rewritten every frame.
            _delayText.text = "Explode in " + ((int)_playerGrenade.Delay);
        }
    }
}
