/*
 * Tests for the home scene. Each opens it through the Game base and waits 0.1 s so its start-up
 * work runs before the first check. Progress is read and written straight through a
 * PrefsStateSaver, which sees the same coins and unlocked gun and level lists as the game. Several
 * tests call Start again on the same data folder to check what survives a restart. Purchases and
 * cloud saves are checked through log lines such as "iap purchase failed" and "Play Games: saved".
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using TPSShooter;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The home scene's jobs (H1 to H15) and the rules they rest on.</summary>
public partial class HomeTests : LevelGame
{
    readonly PrefsStateSaver _save = new PrefsStateSaver();

    [Fact]
    public void H1_FirstLaunch()
    {
        Do("wait 0.1");
        PrefsStateSaver.PrefsState state = _save.LoadMatchState();
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, state.deviceId);
        // A fresh install stores zero coins, empty gun and level lists and no vehicle purchase.
        Assert.Equal(("0", "", "", "false"), (state.total_coins, state.unlocked_guns, state.unlocked_levels, state.prefs_iap_vehicles));

        // Coins written before a restart are read back after it, so progress lives in the data
        // folder.
        _save.AddCoins(300);
        Start();
        Do("wait 0.1");
        Assert.Equal(300, _save.GetPrefsTotalCoins());
    }

    [Fact]
    public void H2_Menu()
    {
        Do("wait 0.1", "click HomeManager.OpenGunsPanel");
        Assert.True(Active("PanelGuns") && !Active("PanelHome"));
        Do("click ChooseWeaponPreview.OnGunSelected");
        Assert.True(Active("PanelLevels") && !Active("PanelGuns"));

        // Escape walks back one panel at a time: levels to guns, guns to home, home opens the exit
        // prompt, and a fourth press closes it.
        Do("key Escape");
        Assert.True(Active("PanelGuns") && !Active("PanelLevels"));
        Do("key Escape");
        Assert.True(Active("PanelHome") && !Active("PanelGuns"));
        Do("key Escape");
        Assert.True(Active("PanelExit"));
        Do("key Escape");
        Assert.False(Active("PanelExit"));

        foreach (string panel in new[] { "Settings", "Credits" })
        {
            Do("click HomeManager.Open" + panel + "Panel");
            Assert.True(Active("Panel" + panel));
            Do("click HomeManager.Close" + panel + "Panel");
            Assert.False(Active("Panel" + panel));
        }
        Do("click HomeManager.OpenSettingsPanel", "key Escape");
        Assert.False(Active("PanelSettings"));
        Do("click HomeManager.OpenCreditsPanel", "key Escape");
        // Escape from Credits closes only that panel; it must not fall through to the exit prompt.
        Assert.False(Active("PanelCredits") || Active("PanelExit"));

        Do("click HomeManager.QuitGame");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void H3_Settings()
    {
        Do("wait 0.1", "click HomeManager.OnVolumeChanged 0.3", "click HomeManager.OnSensChanged 1");
        Assert.Equal(0.3f, AudioListener.volume);

        Start();
        Do("wait 0.1");
        HomeManager home = Find<HomeManager>();
        // Slider values survive a restart.
        Assert.Equal((0.3f, 1f), (home.volumeSlider.value, home.sensSlider.value));
        Assert.Equal(0.3f, AudioListener.volume);
        // The sensitivity slider's 1 is stored as 40 under "sens", which the level reads.
        Assert.Equal(40f, PlayerPrefs.GetFloat("sens"));

        // In the level the look input is scaled by it: 40 doubles the default 20.
        Land();
        Do("axis Mouse X 1", "wait 0.02");
        Assert.Equal(2f, Find<DesktopInputController>().HorizontalRotationVar);
    }

    [Fact]
    public void H4_WeaponShop()
    {
        Do("wait 0.1", "click HomeManager.OpenGunsPanel");
        Assert.Equal("PISTOL", TextOf("Text_WeaponName"));
        Assert.False(Active("Button_Previous") || Active("Image_Locked"));

        Do("click ChooseWeaponPreview.ShowNextWeapon");
        // Gun 1 is the rifle and costs 1000 coins.
        Assert.Equal(("RIFLE", "1000"), (TextOf("Text_WeaponName"), TextOf("Text_UnlockCoins")));
        Assert.True(Active("Button_Previous") && Active("Button_Next") && Active("Image_Locked"));
        Assert.Equal((0.4f, 0.35f), (Ui<UnityEngine.UI.Image>("Image_Power").fillAmount, Ui<UnityEngine.UI.Image>("Image_Damage").fillAmount));

        // Too few coins: the unlock-all offer, which the store answers unpaid.
        Do("click ChooseWeaponPreview.BuyGun");
        Assert.Contains("iap purchase failed", Log);
        Assert.False(Find<ChooseWeaponPreview>().IsGunUnlocked("1"));

        // Each reward video adds 500 coins (see H8), so two give exactly the rifle's 1000 and the
        // purchase leaves 0.
        Do("click HomeManager.WatchVideoForCoins", "click HomeManager.WatchVideoForCoins", "click ChooseWeaponPreview.BuyGun");
        Assert.True(Find<ChooseWeaponPreview>().IsGunUnlocked("1"));
        Assert.Equal(0, _save.GetPrefsTotalCoins());
        Assert.Equal("0", TextOf("Text_Coins"));
        Assert.False(Active("Image_Locked"));
        // The cloud string is guns, "$", levels, "$", coins: unlocked guns "1;", no levels and 0
        // coins give "1;$$0".
        Assert.Equal("Play Games: saved 1;$$0", Log.Last(l => l.StartsWith("Play Games: saved")));

        Do("click ChooseWeaponPreview.ShowNextWeapon", "click ChooseWeaponPreview.ShowNextWeapon");
        Assert.Equal("SNIPER", TextOf("Text_WeaponName"));
        // The sniper is the last of the four guns, so Next is hidden.
        Assert.False(Active("Button_Next"));
    }

    [Fact]
    public void H6_Levels()
    {
        Do("wait 0.1", "click HomeManager.OpenLevelsPanel");
        // Fifteen level buttons; level 1 is open with an empty list, and level 2 shows its lock.
        Assert.Equal(15, Find<LevelManager>().levelButtons.Length);
        Assert.False(Find<LevelManager>().levelButtons[0].transform.Find("Image_Lock").gameObject.activeSelf);
        Assert.True(Find<LevelManager>().levelButtons[1].transform.Find("Image_Lock").gameObject.activeSelf);

        // A locked level brings the unlock-all offer instead of loading; the failed purchase keeps
        // the levels panel open.
        Do("click LevelManager.OnLevelSelected 2");
        Assert.Contains("iap purchase failed", Log);
        Assert.True(Active("PanelLevels"));

        Do("click LevelManager.OnLevelSelected 1");
        Assert.True(Active("PanelLoading"));
        // Partway through loading, the progress text shows a percentage; after the full wait scene
        // 1 is active and saved as the current level.
        Do("wait 0.12");
        Assert.Contains("%", TextOf("Text_Progress"));
        Do("wait 0.5");
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, _save.GetPrefsCurLevel());
    }

    [Fact]
    public void H7_Purchases()
    {
        Do("wait 0.1", "click HomeManager.OpenGunsPanel", "click ChooseWeaponPreview.UnlockAllGunsButtonClicked",
            "click HomeManager.OpenLevelsPanel", "click LevelManager.OnUnlockAllButtonClicked");
        // Both unlock-all offers fail unpaid, one log line each, and neither list changes.
        Assert.Equal(2, Log.Count(l => l == "iap purchase failed"));
        Assert.Equal(("", ""), (_save.GetPrefsUnlockedGuns(), _save.GetPrefsUnlockedLevels()));
        Assert.Equal(RegionInfo.CurrentRegion.ISOCurrencySymbol == "INR", Find<MyIAPManager>().isIndianUser());

        // A paid answer arriving later still unlocks everything, up to level 15 and gun 3.
        Store.Current.AnswerPaid("unlock_levels");
        Assert.True(Find<LevelManager>().IsLevelUnlocked("15"));
        Do("click HomeManager.OpenGunsPanel");
        Store.Current.AnswerPaid("unlock_guns");
        Assert.True(Find<ChooseWeaponPreview>().IsGunUnlocked("3"));

        // Remembered and reapplied on the next start, even with the lists emptied.
        _save.LockAllGuns();
        _save.LockAllLevels();
        Start();
        Do("wait 0.1");
        Assert.True(Find<ChooseWeaponPreview>().IsGunUnlocked("3"));
        Assert.True(Find<LevelManager>().IsLevelUnlocked("15"));
        Assert.False(Find<LevelManager>().UnlockAllButton.activeSelf);
    }

    [Fact]
    public void H8_RewardVideo()
    {
        Do("wait 0.1", "click HomeManager.WatchVideoForCoins");
        Assert.Equal(500, _save.GetPrefsTotalCoins());
        Assert.Equal("500", TextOf("Text_Coins"));
        // With no guns or levels unlocked, the cloud string is just the coins after two
        // separators.
        Assert.Equal("Play Games: saved $$500", Log.Last(l => l.StartsWith("Play Games: saved")));
    }

    [Fact]
    public void H9_CloudSave()
    {
        // First open, no cloud data: the local progress goes up.
        Do("wait 0.1");
        // With nothing in the cloud, the local progress is pushed and no restore offer appears.
        Assert.Contains("Play Games: saved $$0", Log);
        Assert.False(Active("PanelSaveDataAvailable"));

        // Another install's progress in the cloud; this one reinstalled.
        PluginManagerBase.Instance.SaveToCloud("2;$3;$700");
        PlayerPrefs.DeleteAll();
        _save.DeleteFile();
        Start();
        Do("wait 0.1");
        Assert.True(Active("PanelSaveDataAvailable"));
        Do("click HomeManager.UpdateProgressFromCloud");
        // Accepting the offer splits the cloud string into guns "2;", levels "3;" and 700 coins.
        Assert.Equal(("2;", "3;", 700), (_save.GetPrefsUnlockedGuns(), _save.GetPrefsUnlockedLevels(), _save.GetPrefsTotalCoins()));
        Assert.Equal("700", TextOf("Text_Coins"));
        Assert.True(Find<LevelManager>().IsLevelUnlocked("3"));
        Assert.False(Active("PanelSaveDataAvailable"));
    }

    [Fact]
    public void H9_NotSignedIn_LoginLoads()
    {
        // Started offline, the program is not signed in, so loading data once the network is back
        // opens the login-failed panel.
        Start(online: false);
        Do("wait 0.1", "online on", "click HomeManager.LoadData");
        Assert.True(Active("PanelSocialLoginFailed"));
        // Logging in signs in, closes the panel and pushes the empty local progress.
        Do("click HomeManager.SocialLoginClicked", "wait 0.1");
        Assert.False(Active("PanelSocialLoginFailed"));
        Assert.True(PluginManagerBase.Instance.isAuthenticated);
        Assert.Contains("Play Games: saved $$0", Log);
    }

    [Fact]
    public void H10_Network()
    {
        Start(online: false);
        Do("wait 0.1");
        Assert.True(Active("PanelNoNetwork"));
        Do("click HomeManager.RetryNetworkClicked", "wait 0.1");
        // A retry while still offline leaves the no-network panel up; the retry after going online
        // clears it and the loading popup and signs in.
        Assert.True(Active("PanelNoNetwork"));
        Do("online on", "click HomeManager.RetryNetworkClicked", "wait 0.1");
        Assert.False(Active("PanelNoNetwork") || Active("PanelLoadingPopUp"));
        Assert.True(PluginManagerBase.Instance.isAuthenticated);
    }

    [Fact]
    public void H11_AdCampaigns()
    {
        // Runs the backend as a separate dotnet process on a free local port.
        int port = FreePort();
        string backend = Path.Combine(Path.GetDirectoryName(typeof(HomeTests).Assembly.Location), "Backend.dll");
        using (Process server = Process.Start(new ProcessStartInfo("dotnet", "\"" + backend + "\" " + port) { RedirectStandardOutput = true }))
        {
            try
            {
                // Reads one line of the server's output before going on, so the first request
                // finds the server listening.
                server.StandardOutput.ReadLine();
                Environment.SetEnvironmentVariable("GAME_BACKEND_URL", "http://127.0.0.1:" + port);
                Start();
                Do("wait 0.1");
                // The first open stores the backend's ad data in preferences but shows no ad
                // panel.
                Assert.Contains("\"response_code\":\"10050\"", PlayerPrefs.GetString("PREFS_AD_DATA"));
                Assert.False(Active("PanelAd"));

                // A later open with the client online: the ad panel after 1.5 s.
                Start();
                // The panel waits 1.5 s: still hidden at 1.4 s and shown by 1.6 s.
                Do("wait 1.4");
                Assert.False(Active("PanelAd"));
                Do("wait 0.2");
                Assert.True(Active("PanelAd"));
                Do("click HomeManager.OnCloseAdPanelClicked");
                Assert.False(Active("PanelAd"));
            }
            finally
            {
                server.Kill();
            }
        }

        // A failed request marks the client offline: no ad panel.
        Environment.SetEnvironmentVariable("GAME_BACKEND_URL", "http://127.0.0.1:" + port);
        Start();
        Do("wait 0.1");
        Assert.False(Find<ClientManager>().IsInternetConnected());
        // The variable is cleared so later tests use the default backend.
        Environment.SetEnvironmentVariable("GAME_BACKEND_URL", null);
    }

    [Fact]
    public void H12_Notification()
    {
        Do("wait 0.1");
        Start();
        Do("wait 0.1");
        // After two opens exactly one notification is scheduled, just under a day ahead (0.99 to
        // 1.0 days from now).
        Assert.Single(AndroidNotificationCenter.Scheduled);
        double days = (AndroidNotificationCenter.Scheduled[0].FireTime - DateTime.Now).TotalDays;
        Assert.InRange(days, 0.99, 1.0);
    }

    [Fact]
    public void H13_Achievements()
    {
        Do("wait 0.1", "click HomeManager.AchievementsButtonClicked");
        Assert.Contains("Play Games: achievements shown", Log);
    }

    [Fact]
    public void H14_Sound()
    {
        // Music volume comes from this stored value at start.
        PlayerPrefs.SetFloat("PREFS_BGM_VOL", 0.4f);
        Start();
        Do("wait 0.1");
        AudioSource music = GameObject.FindWithTag("bgm").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal(0.4f, music.volume);

        AudioSource click = Find<SFXMenuManager>().GetComponent<AudioSource>();
        // The click sound is silent until a menu button is pressed.
        Assert.False(click.isPlaying);
        Do("click HomeManager.OpenGunsPanel");
        Assert.True(click.isPlaying);
    }

    [Fact]
    public void Lists_AddEachIdOnce()
    {
        Do("wait 0.1");
        _save.UpdateGuns(2);
        _save.UpdateGuns(12);
        _save.UpdateGuns(2);
        // Each id is added once, in the order first added, with a trailing ";".
        Assert.Equal("2;12;", _save.GetPrefsUnlockedGuns());
        // Ids are matched whole: "12;" does not unlock gun 1, and gun 0 counts as unlocked though
        // not listed.
        Assert.False(Find<ChooseWeaponPreview>().IsGunUnlocked("1"));
        Assert.True(Find<ChooseWeaponPreview>().IsGunUnlocked("0"));
        _save.UpdateLevels(11);
        Assert.True(Find<LevelManager>().IsLevelUnlocked("11"));
        Assert.False(Find<LevelManager>().IsLevelUnlocked("2"));
        _save.LockAllLevels();
        // Locking all levels leaves an empty string.
        Assert.Equal("", _save.GetPrefsUnlockedLevels());
    }

    [Fact]
    public void Coins_NeverSpentBelowTheGunsPrice()
    {
        Do("wait 0.1");
        _save.SetCoins(999);
        Do("click HomeManager.OpenGunsPanel", "click ChooseWeaponPreview.ShowNextWeapon", "click ChooseWeaponPreview.BuyGun");
        // 999 coins is one short of the rifle's 1000, so nothing is spent and the gun stays
        // locked.
        Assert.Equal(999, _save.GetPrefsTotalCoins());
        Assert.False(Find<ChooseWeaponPreview>().IsGunUnlocked("1"));
    }

    [Theory]
    [InlineData("myData=")]
    [InlineData("myData=1;$2;")]
    [InlineData("other=1;$2;$3")]
    public void CloudData_WrongFormsPushLocalProgress(string loaded)
    {
        Do("wait 0.1");
        // The first open already logged a "$$0" save, so the log is cleared to check only the push
        // this call makes.
        Log.Clear();
        Find<HomeManager>().UpdateWithLoadedData(loaded);
        Assert.False(Active("PanelSaveDataAvailable"));
        Assert.Contains("Play Games: saved $$0", Log);
    }

    static int FreePort()
    {
        // Port 0 lets the system pick a free port; it is read and released for the server to take.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
