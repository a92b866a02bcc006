/*
 * Runs the home menu: it switches panels for home, guns, levels, settings, credits and exit, maps
 * Escape to a back step, and loads the gameplay scene asynchronously behind a progress bar.
 * Progress lives in PrefsStateSaver and PlayerPrefs, and cloud sync goes through
 * PluginManagerBase. LoadData fetches a '$'-joined string of guns, levels and coins in the same
 * layout that SaveData writes. The PlayerPrefs int currentState picks which panel Start reopens,
 * and the pause, focus and quit callbacks reset it to 0. prefsStateSaver is created in Start, so
 * the coin and cloud handlers rely on Start having run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TPSShooter;

public class HomeManager : MonoBehaviour
{
    public GameObject PanelHome;
    public GameObject PanelGuns;
    public GameObject PanelLevels;
    public GameObject PanelLoading;
    public GameObject PanelSettings;
    public GameObject PanelCredits;
    public GameObject PanelExit;
    public GameObject PanelTopBar;
    public GameObject PanelSocialLoginFailed;
    public GameObject PanelLoadingPopUp;
    public GameObject PanelNoNetwork;
    public GameObject PanelSaveDataAvailable;
    public GameObject PanelAd;

    public Text txtTotCoins;

    public Slider volumeSlider;
    public Slider sensSlider;
    /// <summary>
    /// Sensitivity is stored as 10 plus the slider value times maxSens, so with 30 the slider's 0
    /// to 1 range covers 10 to 40.
    /// </summary>
    [SerializeField]
    private float maxSens = 30;
    public GameObject playerWithGun;
    public GameObject homeSoldier;
    public GameObject homeTitle;
    public GameObject weaponFx;

    public ChooseWeaponPreview weapons;

    PrefsStateSaver prefsStateSaver;

    [SerializeField]
    Text _progressText;
    [SerializeField]
    Slider _progressSlider;

    ClientManager clientManager;

    /// <summary>
    /// Holds the three '$'-separated parts from the last cloud load until the player accepts them
    /// in UpdateProgressFromCloud.
    /// </summary>
    string[] cloudData;

    private AsyncOperation _ao;

    void Awake()
    {
        // Awake runs before Start, so the no-network panel is set before the menu panels are
        // arranged.
        CheckInternet();
    }
    public void ShowAdPanel()
    {
        // The panel opens only when the plugin manager's showAd flag is set; otherwise the call
        // does nothing.
        if (PluginManagerBase.Instance.showAd)
        {
            PanelAd.SetActive(true);
        }
    }
    public void OnCloseAdPanelClicked()
    {
        PanelAd.SetActive(false);
    }
    private void CheckInternet()
    {
        if (!PluginManagerBase.Instance.IsInternetConnected())
        {
            PanelNoNetwork.SetActive(true);
        }
        else
        {
            HideNoNetworkPopUp();
        }
    }

    public void HideNoNetworkPopUp()
    {
        PanelNoNetwork.SetActive(false);
    }
    private void ShowLoadingPopUp()
    {
        PanelLoadingPopUp.SetActive(true);
    }
    private void HideLoadingPopUp()
    {
        PanelLoadingPopUp.SetActive(false);
    }
    public void RetryNetworkClicked()
    {
        StartCoroutine(RetryInternetPlugins());
    }

    /// <summary>
    /// isGPGSover is cleared before InitAllPlugins, and the loop yields one frame at a time until
    /// it is true again, so the loading popup stays up for as long as plugin setup takes.
    /// </summary>
    IEnumerator RetryInternetPlugins()
    {
        ShowLoadingPopUp();
        PluginManagerBase.Instance.isGPGSover = false;
        PluginManagerBase.Instance.InitAllPlugins();
        while (!PluginManagerBase.Instance.isGPGSover)
        {
            yield return null;
        }
        HideLoadingPopUp();
        CheckInternet();
        // FIRST_APP_OPEN stays 0 until UpdateWithLoadedData runs, so a retry reloads cloud data
        // only if no load has completed yet.
        if (PlayerPrefs.GetInt("FIRST_APP_OPEN") == 0)
        {
            LoadData();
        }
    }
    void OnEnable()
    {
        // Subscribing here and removing the handler in OnDisable keeps a disabled or destroyed
        // menu from receiving reward events.
        PluginManagerBase.Instance.RewardedCoinWatchedEvent += VideoForCoinsSuccess;
    }
    void OnDisable()
    {
        PluginManagerBase.Instance.RewardedCoinWatchedEvent -= VideoForCoinsSuccess;
    }

    // Use this for initialization
    void Start()
    {
        prefsStateSaver = new PrefsStateSaver();
        PluginManagerBase.Instance.SaveEventAppOpen();
        UpdateCoinsUI();
        playerWithGun.SetActive(false);
        // All panels are closed first, and the branch below then reopens exactly one view.
        CloseGunsPanel();
        CloseLevelsPanel();
        CloseHomePanel();

        float vol = PlayerPrefs.GetFloat("volume", 0.5f);
        volumeSlider.value = vol;
        AudioListener.volume = vol;

        float sens = PlayerPrefs.GetFloat("sens", 20f);
        // This is the inverse of OnSensChanged: a stored 25 gives (25 - 10) / 30 = 0.5 on the
        // slider.
        sensSlider.value = (sens - 10f) / maxSens;

        clientManager = FindObjectOfType<ClientManager>();

        FetchAdCampaigns();

        // A value of 1 reopens the guns view with weapon 1, 2 reopens the levels list, and any
        // other value shows the home panel.
        if (PlayerPrefs.GetInt("currentState", 0) == 1)
        {
            playerWithGun.SetActive(true);
            weapons.ShowWeapon(1);
            PanelGuns.SetActive(true);
            weaponFx.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("currentState", 0) == 2)
        {
            PanelLevels.SetActive(true);
        }
        else
        {

            if (PlayerPrefs.GetInt("FIRST_APP_OPEN", 0) == 0)
            {
                LoadData();
            }
            // On the very first run this only records the flag; from the next run on, the ad is
            // shown after a delay when the client manager reports a connection.
            if (PlayerPrefs.GetInt("FIRST_AD_OPEN", 0) == 0)
            {
                PlayerPrefs.SetInt("FIRST_AD_OPEN", 1);
            }
            else
            {
                // FindObjectOfType returns null when no ClientManager is in the scene, and in that
                // case both the ad and the campaign fetch are skipped.
                if (clientManager != null && clientManager.IsInternetConnected())
                {
                    StartCoroutine(DelayAndShowAd());
                }
            }

            PanelHome.SetActive(true);
            homeSoldier.SetActive(true);
            homeTitle.SetActive(true);
        }

    }

    IEnumerator DelayAndShowAd()
    {
        yield return new WaitForSeconds(1.5f);

        ShowAdPanel();
    }

    void FetchAdCampaigns()
    {
        ClientManager.FetchAdCampaigns data = new ClientManager.FetchAdCampaigns();

        // The user id is fixed at "1", and the platform is "2" only on iPhone; Android and every
        // other platform send "1".
        data.user_id = "1";

        if (Application.platform == RuntimePlatform.Android)
        {
            data.platform = "1";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            data.platform = "2";
        }
        else
        {
            data.platform = "1";
        }

        if (clientManager != null)
        {
            string json = JsonUtility.ToJson(data);

            // The callback runs when the request completes; a null response or an error marks the
            // client manager offline and nothing is stored.
            clientManager.PostFetchAdCampaignsData(json, "http://logic.gamebackend.example/campaign", (responseObj, isError) =>
            {
                if (responseObj == null || isError)
                {
                    Debug.Log("Something went wrong! Please check your internet connection...");
                    clientManager.SetInternetStatus(false);
                    return;
                }
                else
                {
                    // Only this exact response_code is handled: the whole response object is
                    // serialized back to JSON and kept under PREFS_AD_DATA, and any other code is
                    // ignored.
                    if (responseObj.response_code.Equals("10050"))
                    {
                        Debug.Log("RESPONSE_CODE_FETCH_AD_CAMPAIGNS_SUCCESSFUL" + "  => " + responseObj.message + ", " + responseObj.result);

                        string responseJson = JsonUtility.ToJson(responseObj);

                        PlayerPrefs.SetString("PREFS_AD_DATA", responseJson);
                    }
                }
            });
        }
    }

    public void UpdateWithLoadedData(string dataLoaded)
    {

        // The flag is set before parsing, so even an empty or malformed load stops Start and the
        // retry path from loading again.
        PlayerPrefs.SetInt("FIRST_APP_OPEN", 1);
        HideLoadingPopUp();
        // The expected form is myData=guns$levels$coins; for example, "myData=a$b$700" splits into
        // "myData" and "a$b$700", and then into "a", "b" and "700".
        string[] data = dataLoaded.Split('=');
        if (data[0] == "myData" && data[1]!="")
        {
            string[] parts = data[1].Split('$');
            // Anything but exactly three parts is treated as no saved data, and local progress is
            // pushed to the cloud instead.
            if (parts.Length == 3)
            {
                cloudData = parts;
                // The cloud data is not applied yet; the player either accepts it through
                // UpdateProgressFromCloud or dismisses the panel, which keeps local progress.
                PanelSaveDataAvailable.SetActive(true);
            }
            else
            {

                print("NO LOADING DATA");
                SaveData();
            }
        }
        else
        {
            print("NO LOADING DATA");
            SaveData();
        }

    }
    public void HideSavedDataAvailablePanel()
    {
        PanelSaveDataAvailable.SetActive(false);
    }
    public void UpdateProgressFromCloud()
    {
        // The index order of guns, levels, coins matches the string built by SaveData; int.Parse
        // throws if the third part is not an integer.
        prefsStateSaver.SetUnlockedGuns(cloudData[0]);
        prefsStateSaver.SetUnlockedLevels(cloudData[1]);
        prefsStateSaver.SetCoins(int.Parse(cloudData[2]));

        UpdateCoinsUI();
        // The level list and weapon preview are refreshed so they show the unlocks just written.
        FindObjectOfType<LevelManager>().InitLevelsUnlockStatus();
        weapons.UpdateWeapon();



        PanelSaveDataAvailable.SetActive(false);

    }
    public void SaveData()
    {
        print("save data called");
        // Joins local progress as guns$levels$coins, the same layout UpdateWithLoadedData splits,
        // so a save can be read back by a later load.
        string gData = prefsStateSaver.GetPrefsUnlockedGuns() + "$" + prefsStateSaver.GetPrefsUnlockedLevels() + "$" + prefsStateSaver.GetPrefsTotalCoins();
        PluginManagerBase.Instance.SaveToCloud(gData);
    }
    public void LoadData()
    {
        print("Load data called");
        ShowLoadingPopUp();
        // Without authentication no load is attempted, and the login-failed panel is shown only
        // when the device is online.
        if (PluginManagerBase.Instance.isAuthenticated)
        {
            PluginManagerBase.Instance.LoadFromCloud(UpdateWithLoadedData);
        }
        else
        {
            HideLoadingPopUp();
            print("not logged in to load");
            if (PluginManagerBase.Instance.IsInternetConnected())
                PanelSocialLoginFailed.SetActive(true);
        }
    }

    public void CloseSocialLoginFailed()
    {
        PanelSocialLoginFailed.SetActive(false);
    }
    public void SocialLoginClicked()
    {

        PanelSocialLoginFailed.SetActive(false);
        StartCoroutine(SocialLoginToLoadData());
    }
    IEnumerator SocialLoginToLoadData()
    {
        // This uses the same wait as the retry path; LoadData runs after the login attempt
        // whatever its outcome, so a failed login leads back to the login-failed panel when
        // online.
        PluginManagerBase.Instance.isGPGSover = false;
        PluginManagerBase.Instance.LoginSocial();
        while (!PluginManagerBase.Instance.isGPGSover)
        {
            yield return null;
        }
        LoadData();
    }

    public void AchievementsButtonClicked()
    {
        PluginManagerBase.Instance.ShowAchievementsGooglePlay();
    }

    public void OnSensChanged(float sensVal)
    {
        // Maps the 0 to 1 slider to 10 through 10 + maxSens; a slider value of 0.5 with maxSens 30
        // stores 25.
        float sens = (sensVal * maxSens) + 10;
        PlayerPrefs.SetFloat("sens", sens);
    }
    public void OnVolumeChanged(float vol)
    {
        PlayerPrefs.SetFloat("volume", vol);
        AudioListener.volume = vol;
    }

    void OnApplicationQuit()
    {
        // Resetting to 0 makes the next Start open the home panel rather than a stored sub-view.
        PlayerPrefs.SetInt("currentState", 0);

    }

    void OnApplicationPause(bool pause)
    {
        PlayerPrefs.SetInt("currentState", 0);
    }

    void OnApplicationFocus(bool focus)
    {
        PlayerPrefs.SetInt("currentState", 0);
    }

    void Update()
    {
        // Checks run in order: an open exit dialog closes first, the bare home screen opens the
        // exit dialog, guns goes back home, levels goes back to guns, and settings or credits
        // close.
        if (Input.GetKeyDown(KeyCode.Escape))
        {

            if (PanelExit.activeSelf)
            {
                CloseExitPanel();
            }
            else if (PanelHome.activeSelf && !PanelGuns.activeSelf && !PanelLevels.activeSelf && !PanelLoading.activeSelf && !PanelSettings.activeSelf && !PanelCredits.activeSelf)
            {
                OpenExitPanel();
            }
            else if (PanelGuns.activeSelf)
            {
                OpenHomePanel();
            }
            else if (PanelLevels.activeSelf)
            {
                OpenGunsPanel();
            }
            else if (PanelSettings.activeSelf)
            {
                CloseSettingsPanel();
            }
            else if (PanelCredits.activeSelf)
            {
                CloseCreditsPanel();
            }

        }
    }
    public void WatchVideoForCoins()
    {

        PluginManagerBase.Instance.ShowRewardedAdForCoins();
    }
    void VideoForCoinsSuccess()
    {
        // Each completed rewarded video adds 500 coins and pushes the new total to the cloud in
        // the same guns$levels$coins layout as SaveData.
        prefsStateSaver.AddCoins(500);
        UpdateCoinsUI();
        string gData = prefsStateSaver.GetPrefsUnlockedGuns() + "$" + prefsStateSaver.GetPrefsUnlockedLevels() + "$" + prefsStateSaver.GetPrefsTotalCoins();
        PluginManagerBase.Instance.SaveToCloud(gData);
    }

    public void UpdateCoinsUI()
    {
        txtTotCoins.text = prefsStateSaver.GetPrefsTotalCoins().ToString();
    }


    public void OpenHomePanel()
    {
        SFXMenuManager.instance.PlayButton();
        playerWithGun.SetActive(false);
        PanelHome.SetActive(true);
        CloseGunsPanel();
        CloseLevelsPanel();
        homeSoldier.SetActive(true);
        homeTitle.SetActive(true);
    }
    public void CloseHomePanel()
    {
        PanelHome.SetActive(false);
        homeSoldier.SetActive(false);
        homeTitle.SetActive(false);
    }
    public void OpenGunsPanel()
    {
        SFXMenuManager.instance.PlayButton();
        playerWithGun.SetActive(true);
        weaponFx.SetActive(true);
        weapons.ShowWeapon(1);
        CloseHomePanel();
        PanelGuns.SetActive(true);
        CloseLevelsPanel();
    }
    public void CloseGunsPanel()
    {
        PanelGuns.SetActive(false);
        weaponFx.SetActive(false);
    }
    public void OpenLevelsPanel()
    {
        SFXMenuManager.instance.PlayButton();
        CloseGunsPanel();
        CloseHomePanel();
        PanelLevels.SetActive(true);
        playerWithGun.SetActive(false);
    }
    public void CloseLevelsPanel()
    {
        PanelLevels.SetActive(false);
    }
    /// <summary>
    /// While loading, the levels panel and top bar are hidden and a banner is shown; passing false
    /// restores the top bar and hides the banner.
    /// </summary>
    public void ShowLoading(bool enable)
    {
        PanelLevels.SetActive(false);
        PanelLoading.SetActive(enable);
        PanelTopBar.SetActive(!enable);
        if (enable)
            PluginManagerBase.Instance.ShowBanner();
        else
            PluginManagerBase.Instance.HideBanner();
    }
    public void OpenSettingsPanel()
    {
        SFXMenuManager.instance.PlayButton();
        PanelSettings.SetActive(true);
    }
    public void CloseSettingsPanel()
    {
        SFXMenuManager.instance.PlayButton();
        PanelSettings.SetActive(false);
    }
    public void OpenCreditsPanel()
    {
        SFXMenuManager.instance.PlayButton();
        PanelCredits.SetActive(true);
    }
    public void CloseCreditsPanel()
    {
        SFXMenuManager.instance.PlayButton();
        PanelCredits.SetActive(false);
    }

    public void OpenExitPanel()
    {
        PanelExit.SetActive(true);
    }
    public void CloseExitPanel()
    {
        PanelExit.SetActive(false);
    }
    public void QuitGame()
    {
        Application.Quit();
    }
    public void LoadGameScene()
    {
        ShowLoading(true);
        StartCoroutine(LoadLevel());
    }
    IEnumerator LoadLevel()
    {
        _progressSlider.value = 0f;

        yield return new WaitForSeconds(0.1f);


        //create an async operation to load new scene

        _ao = SceneManager.LoadSceneAsync("NewLevelScene");

        // With activation held, Unity stops reporting progress at 0.9 until allowSceneActivation
        // is set true, which is why the loop treats 0.9 as finished.
        _ao.allowSceneActivation = false;



        while (!_ao.isDone)
        {
            _progressText.text = string.Format("{0}%", Mathf.FloorToInt(_ao.progress * 100));

            // Progress is shown on a 0 to 100 scale; a progress of 0.45 shows 45 on the slider and
            // 45% in the text.
            _progressSlider.value = Mathf.FloorToInt(_ao.progress * 100);

            if (_ao.progress >= 0.9f)
            {

                _progressSlider.value = 100;

                _progressText.text = string.Format("{0}%", 100);

                //allow scene activation
                _ao.allowSceneActivation = true;
                // Deactivating this object stops this coroutine, but the scene load that is
                // already allowed to activate carries on.
                gameObject.SetActive(false);
            }
            yield return null;
        }



    }


}
