/*
 * Tracks the player's health, shows it on a UI slider and hides a set of UI objects when the
 * player dies. Damage comes in two ways: from an enemy bullet transform or as a plain amount. Both
 * ways subtract it, call Die on the PlayerBehaviour found by the Player tag once health is at or
 * below zero, and then refresh the slider. SetUpHP sets both the cap and the current health, and
 * AddHp heals up to that cap.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TPSShooter
{
    public class PlayerHP : MonoBehaviour
    {
        [SerializeField] private Slider _healthBarSlider;
        [SerializeField] private AudioSource _painSound;
        [Tooltip("These UI GameObjects will be Hidden when the player dies.")]
        [SerializeField] private GameObject[] _disappearingUI;
        private PlayerBehaviour _playerBehaviour;
        [SerializeField] private float _hp = 100;
        private float _maxHp = 100;

        /// <summary>
        /// Editor-time check: entries without a RectTransform are logged and cleared, while null
        /// entries are left as they are.
        /// </summary>
        private void OnValidate()
        {
            for (int i = 0; i < _disappearingUI.Length; i++)
            {
                if (_disappearingUI[i] != null && !_disappearingUI[i].GetComponent<RectTransform>())
                {
                    Debug.LogError("PlayerHP: DisappearingUI element " + i + " has to be a UI element.");
                    _disappearingUI[i] = null;
                }
            }
        }

        void Start()
        {
            _playerBehaviour = GameObject.FindWithTag("Player").GetComponent<PlayerBehaviour>();
        }

        public void ApplyDamage(Transform bullet)
        {
            // The check keeps rapid hits from restarting the clip on every bullet.
            if (!_painSound.isPlaying)
                _painSound.Play();

            _hp = _hp - bullet.GetComponent<EnemyBullet>().Damage;
            if (_hp <= 0)
            {
                _playerBehaviour.Die();
                foreach (GameObject ui in _disappearingUI)
                {
                    ui.SetActive(false);
                }
            }

            _healthBarSlider.value = _hp;
        }

        /// <summary>
        /// Sets the cap, current health and slider range together, so later heals clamp to the new
        /// maximum.
        /// </summary>
        public void SetUpHP(float myHp)
        {
            _maxHp = myHp;
            _hp = myHp;

            _healthBarSlider.maxValue = myHp;
            _healthBarSlider.value = myHp;
        }

        public void AddHp(int hp)
        {
            _hp += hp;
            // Healing caps at the maximum but has no lower clamp here; for example 90 + 25 with a
            // cap of 100 ends at 100.
            if (_hp > _maxHp)
            {
                _hp = _maxHp;
            }

            _healthBarSlider.value = _hp;
        }

        public void ReduceHp(int hp)
        {
            _hp -= hp;
            if (_hp <= 0)
            {
                _playerBehaviour.Die();
                foreach (GameObject ui in _disappearingUI)
                {
                    ui.SetActive(false);
                }
            }

            _healthBarSlider.value = _hp;
        }

        /// <summary>
        /// Restores the UI objects that a death hid.
        /// </summary>
        public void ReShowUI()
        {
            foreach (GameObject ui in _disappearingUI)
            {
                ui.SetActive(true);
            }
        }
    }
}
