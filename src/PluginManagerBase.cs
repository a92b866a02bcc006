/*
 * A single long-lived gateway to sign-in, cloud save, ads and analytics. Awake keeps the first
 * instance across scene loads and destroys any later copy. Start then begins sign-in. The other
 * methods forward to the PlayGames, Ads and Analytics wrappers. The sign-in result lands in public
 * flags, and finished rewarded ads reach listeners through an event.
 */
using System;
using UnityEngine;
using Plugins;

/// <summary>
/// The game's one door to sign-in, cloud save, ads and analytics; on the object tagged "plug",
/// kept across scenes.
/// </summary>
public class PluginManagerBase : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; a later copy destroys its whole GameObject, so other components on
    /// that duplicate object go with it.
    /// </summary>
    public static PluginManagerBase Instance;

    public delegate void RewardedCoinWatched();
    public event RewardedCoinWatched RewardedCoinWatchedEvent;

    public bool showAd;
    /// <summary>
    /// isAuthenticated holds the sign-in result, and isGPGSover turns true once the callback has
    /// run, whether sign-in succeeded or not; until then isAuthenticated reads false.
    /// </summary>
    public bool isAuthenticated;
    public bool isGPGSover;

    void Awake()
    {
        if (Instance != null)
        {
            // Returning here leaves Instance pointing at the first copy.
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        InitAllPlugins();
    }

    public void InitAllPlugins()
    {
        // Only sign-in starts here; ads and analytics are called on demand.
        LoginSocial();
    }

    public void LoginSocial()
    {
        PlayGames.Authenticate(success =>
        {
            isAuthenticated = success;
            isGPGSover = true;
        });
    }

    public bool IsInternetConnected()
    {
        // Reachability only says a network route exists, not that a server answers.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void SaveToCloud(string data)
    {
        PlayGames.SaveGame(data);
    }

    /// <summary>
    /// Calls back with "myData=" + the saved string ("myData=" when nothing is saved).
    /// </summary>
    public void LoadFromCloud(Action<string> callback)
    {
        // The prefix is added before the callback, so callers must strip "myData=" to get the
        // saved text.
        PlayGames.LoadGame(data => callback("myData=" + data));
    }

    public void ShowAchievementsGooglePlay()
    {
        PlayGames.ShowAchievementsUI();
    }

    public void ShowRewardedAdForCoins()
    {
        Ads.ShowRewardedVideo(() =>
        {
            // The event is only raised when the ad's completion callback runs; with no subscribers
            // nothing happens.
            if (RewardedCoinWatchedEvent != null)
            {
                RewardedCoinWatchedEvent();
            }
        });
    }

    public void ShowBanner()
    {
        Ads.ShowBanner();
    }

    public void HideBanner()
    {
        Ads.HideBanner();
    }

    public void LoadInterstitial()
    {
        Ads.LoadInterstitial();
    }

    public void SaveEventAppOpen()
    {
        Analytics.LogEvent("app_open");
    }

    public void SaveEventLevelStart(int level)
    {
        // The level number, gun name and coin count travel as event parameters.
        Analytics.LogEvent("level_start", level);
    }

    public void SaveEventBuyGun(string gunName, int coins)
    {
        Analytics.LogEvent("buy_gun", gunName, coins);
    }

    public void SaveEventUnlockAllGunsClicked()
    {
        Analytics.LogEvent("unlock_all_guns_clicked");
    }

    public void SaveEventUnlockAllGunsPurchased()
    {
        Analytics.LogEvent("unlock_all_guns_purchased");
    }

    public void SaveEventUnlockAllLevelsClicked()
    {
        Analytics.LogEvent("unlock_all_levels_clicked");
    }

    public void SaveEventUnlockAllLevelsPurchased()
    {
        Analytics.LogEvent("unlock_all_levels_purchased");
    }
}
