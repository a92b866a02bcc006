/*
 * Drives a weapon-selection menu that shows one weapon model at a time, chosen by
 * _currentWeaponIndex, while UpdateWeapon refreshes that weapon's name, stat bars, price, arrow
 * buttons and lock overlay. Coins, unlocked guns and the chosen gun are read and written through
 * the PrefsStateSaver created in Start, so any method that uses it needs Start to have run first.
 * Buying a gun deducts its price, records the unlock, logs an event and sends a combined save
 * string to the cloud. When coins fall short, or a locked gun is selected, the unlock-all purchase
 * flow opens instead. Gun index 0 counts as unlocked without any saved record.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TPSShooter
{
    public class ChooseWeaponPreview : MonoBehaviour
    {

        [Header("- Sound -")]
        [SerializeField]
        private AudioSource _click;

        [Header("- Weapons -")]
        [SerializeField]
        private GameObject[] _weaponsGameObjects;

        [Space]

        [SerializeField]
        private GunMenuData[] gunData;

        [Header("- UI Texts and sliders -")]

        public float maxPower;
        public float maxDamage;

        [SerializeField]
        private Text _weaponNameText;

        [SerializeField]
        private Image _powerSlider;

        [SerializeField]
        private Image _damageSlider;

        [SerializeField]
        private Text _unlockCoinsText;

        [Header("- UI GameObject -")]

        [SerializeField]
        private GameObject _previousButton;

        [SerializeField]
        private GameObject _nextButton;

        public GameObject lockedImageObj;
        public GameObject gunCoinsObj;

        public GameObject unlockGunsBtnObj;

        public Text coinsText;

        [Header("- Downloading Preview -")]

        [SerializeField]
        private GameObject _downloadingPreview;

        [Header("- References -")]

        [SerializeField]
        private HomeManager homeManager;

        [SerializeField]
        private int _currentWeaponIndex = 0;

        private PrefsStateSaver prefsStateSaver;

        // Start is called before the first frame update
        void Start()
        {

            // Every model starts hidden, so only the one UpdateWeapon activates is visible.
            foreach (GameObject g in _weaponsGameObjects)
            {
                g.SetActive(false);
            }

            prefsStateSaver = new PrefsStateSaver();

            UpdateWeapon();

            // The saved flag is a string compared to "true" case-insensitively; when set, every
            // gun is recorded as unlocked again and the unlock-all button is hidden.
            if (prefsStateSaver.GetPrefsAllGunsUnlockValue().ToLower().Equals("true"))
            {
                UnlockAllGuns();
                unlockGunsBtnObj.SetActive(false);
            }
            UpdateCoinsText();
        }

        [ContextMenu("Add 5000 coins")]
        void Add5000coins()
        {
            AddCoins(5000);         
        }

        void AddCoins(int coins)
        {
            prefsStateSaver.AddCoins(coins);
            UpdateCoinsText();
        }

        void UpdateCoinsText()
        {
            coinsText.text = prefsStateSaver.GetPrefsTotalCoins().ToString();
        }

        public void BuyGun()
        {
            SFXMenuManager.instance.PlayButton();

            // A total exactly equal to the price is enough to buy.
            if (prefsStateSaver.GetPrefsTotalCoins() >= gunData[_currentWeaponIndex].coins)
            {
                prefsStateSaver.DeductCoins(gunData[_currentWeaponIndex].coins);
                prefsStateSaver.UpdateGuns(_currentWeaponIndex);
                UpdateWeapon();
                UpdateCoinsText();
                PluginManagerBase.Instance.SaveEventBuyGun(_weaponsGameObjects[_currentWeaponIndex].name, gunData[_currentWeaponIndex].coins);
                // The cloud payload joins unlocked guns, unlocked levels and the coin total with
                // "$", and it is read after the deduction and unlock so it carries the new state.
                string str = prefsStateSaver.GetPrefsUnlockedGuns() + "$" + prefsStateSaver.GetPrefsUnlockedLevels() + "$" + prefsStateSaver.GetPrefsTotalCoins();
                PluginManagerBase.Instance.SaveToCloud(str);
            }
            else
            {
                UnlockAllGunsButtonClicked();
            }
        }

        [ContextMenu("Lock all guns")]
        public void LockAllGuns()
        {
           // Clears the unlock-all flag and shows its button again, so Start will not re-unlock
           // the guns on the next load.
           prefsStateSaver.LockAllGuns();
           prefsStateSaver.SetUnlockGunsPurchase("false");
           unlockGunsBtnObj.SetActive(true);
           UpdateWeapon();
        }

        public void UnlockAllGuns()
        {
            // Starts at 1 because IsGunUnlocked treats gun 0 as unlocked without a saved entry.
            for (var gun = 1; gun < _weaponsGameObjects.Length; gun++)
            {
                prefsStateSaver.UpdateGuns(gun);
            }
            prefsStateSaver.SetUnlockGunsPurchase("true");
            unlockGunsBtnObj.SetActive(false);
            UpdateWeapon();
        }

        public void UnlockAllGunsButtonClicked()
        {
            SFXMenuManager.instance.PlayButton();
            PluginManagerBase.Instance.SaveEventUnlockAllGunsClicked();
            PluginManagerBase.Instance.GetComponent<MyIAPManager>().OnUnlockGunsClicked();
        }

        public void ShowWeapon(int id)
        {
            // Takes a one-based id: id 3 shows index 2. The old model is hidden before the index
            // changes so that only one model stays active.
            _weaponsGameObjects[_currentWeaponIndex].SetActive(false);
            _currentWeaponIndex = id - 1;

            UpdateWeapon();
        }

        public void ShowNextWeapon()
        {
            SFXMenuManager.instance.PlayButton();

            _currentWeaponIndex++;

            // Wraps past the end: with 4 weapons at index 3, the index becomes 4, which is over 3,
            // so it resets to 0 and the last model is hidden; otherwise the previous index is
            // hidden.
            if (_currentWeaponIndex <= _weaponsGameObjects.Length - 1)
            {
                _weaponsGameObjects[_currentWeaponIndex - 1].SetActive(false);
            }
            else
            {
                _currentWeaponIndex = 0;

                _weaponsGameObjects[_weaponsGameObjects.Length - 1].SetActive(false);
            }

            UpdateWeapon();
        }

        public void ShowPreviousWeapon()
        {
            SFXMenuManager.instance.PlayButton();

            _currentWeaponIndex--;

            // Wraps below zero: from index 0 the index becomes -1, so it jumps to the last weapon
            // and model 0 is hidden.
            if (_currentWeaponIndex < 0)
            {
                _currentWeaponIndex = _weaponsGameObjects.Length - 1;

                _weaponsGameObjects[0].SetActive(false);
            }
            else
            {
                _weaponsGameObjects[_currentWeaponIndex + 1].SetActive(false);
            }

            UpdateWeapon();
        }

        public void UpdateWeapon()
        {
            _weaponsGameObjects[_currentWeaponIndex].SetActive(true);

            _weaponNameText.text = string.Format("{0}", _weaponsGameObjects[_currentWeaponIndex].name.ToUpper() );

            float powerFillAmount = gunData[_currentWeaponIndex].power / maxPower;
            float damageFillAmount = gunData[_currentWeaponIndex].damage / maxDamage;

            _powerSlider.fillAmount = powerFillAmount;
            _damageSlider.fillAmount = damageFillAmount;

            _unlockCoinsText.text = gunData[_currentWeaponIndex].coins.ToString();

            _previousButton.SetActive(true);
            _nextButton.SetActive(true);

            // Hides the arrow at each end of the list. Because of the else-if, a single-weapon
            // list hides only the previous button.
            if (_currentWeaponIndex == 0)
            {
                _previousButton.SetActive(false);
            }
            else if(_currentWeaponIndex == _weaponsGameObjects.Length - 1)
            {
                _nextButton.SetActive(false);
            }


            // The index is turned into its decimal string to match the saved list format.
            if (IsGunUnlocked(_currentWeaponIndex + ""))
            {
                lockedImageObj.SetActive(false);
                gunCoinsObj.SetActive(false);
                
                
            }
            else
            {
                lockedImageObj.SetActive(true);
                gunCoinsObj.SetActive(true);
            }

        }

        public void DownloadPlayScene()
        {
            SaveLoad.SavePlayerPreferences();

            // Player preferences are saved, then the chosen index is handed to SaveLoad before the
            // downloading preview appears.
            SaveLoad.WeaponIndex = _currentWeaponIndex;

            _downloadingPreview.SetActive(true);
        }


        public void OnGunSelected()
        {
            // Only an unlocked gun becomes the current gun and opens the levels panel; a locked
            // one starts the unlock-all purchase instead.
            if (IsGunUnlocked(_currentWeaponIndex + ""))
            {
                prefsStateSaver.SetCurGun(_currentWeaponIndex);
                homeManager.OpenLevelsPanel();
            }
            else
            {
                SFXMenuManager.instance.PlayButton();
                UnlockAllGunsButtonClicked();
            }
        }

        public bool IsGunUnlocked(string gunID)
        {
            if (gunID.Equals("0"))
            {
                return true;
            }

            // The saved list is split on ';' and each part must match exactly: with "1;3", ids "1"
            // and "3" are unlocked, but "13" is not.
            string[] prefGunsArr = prefsStateSaver.GetPrefsUnlockedGuns().Split(';');
            if (prefGunsArr.Length>0)
            {
                for (var i = 0; i< prefGunsArr.Length; i++)
                {
                    if (prefGunsArr[i].Equals(gunID))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

    }
}
