/*
 * Builds the home menu scene by creating its objects and wiring them into the menu components.
 * Persistent objects come first, then the gun preview placeholders, the canvas panels, and last
 * the three managers that drive them. HomeManager holds the panels, ChooseWeaponPreview is given
 * the gun models and their stats, and LevelManager holds one button per level. The preview and
 * LevelManager each get a reference to HomeManager, and HomeManager gets the preview back once it
 * is built. A single coins Text is shared by all three, so every one of them writes the total into
 * the same label.
 */
using TPSShooter;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>The home scene ("Home", build index 0), as its scene file would hold it.</summary>
public static class HomeScene
{
    /// <summary>
    /// Order matters. Index i names the i-th gun model and picks the i-th GunStats row. LevelScene
    /// also indexes its fire, damage and magazine tables and the player's guns by this same
    /// position.
    /// </summary>
    public static readonly string[] Guns = { "Pistol", "Rifle", "Shotgun", "Sniper" };
    static readonly int[,] GunStats = { { 20, 20, 0 }, { 40, 35, 1000 }, { 50, 60, 2000 }, { 70, 90, 3500 } };

    public static void Build()
    {
        Persistent();
        Obj("GameInit").AddComponent<GameInit>();
        GameObject sfx = Obj("SFXMenuManager");
        sfx.AddComponent<SFXMenuManager>().Set("_audioSource", Sound(sfx, "click"));
        Obj("ClientManager").AddComponent<ClientManager>();
        Obj("LocalNotificationManager").AddComponent<LocalNotificationManager>();

        // Art: blank placeholders the menu turns on and off.
        GameObject playerWithGun = Obj("PlayerWithGun");
        // Both arrays are sized from Guns. Adding a gun without a matching GunStats row makes
        // GunStats[i, 0] throw IndexOutOfRangeException inside the loop.
        GameObject[] models = new GameObject[Guns.Length];
        GunMenuData[] gunData = new GunMenuData[Guns.Length];
        for (int i = 0; i < Guns.Length; i++)
        {
            // Each model is a child of PlayerWithGun, named after its gun, and ends up in the
            // preview's _weaponsGameObjects in Guns order.
            models[i] = Obj(Guns[i], playerWithGun.transform);
            gunData[i] = new GunMenuData { power = GunStats[i, 0], damage = GunStats[i, 1], coins = GunStats[i, 2] };
        }
        GameObject homeSoldier = Obj("HomeSoldier");
        GameObject homeTitle = Obj("HomeTitle");
        GameObject weaponFx = Obj("WeaponFx");

        // Only the top bar and the home panel are created without the false argument that every
        // other panel gets.
        Transform canvas = Ui("Canvas", null).transform;
        GameObject topBar = Ui("PanelTopBar", canvas);
        // This one label becomes HomeManager's txtTotCoins, the preview's coinsText and
        // LevelManager's labelTotCash.
        Text coins = Label("Text_Coins", topBar.transform, "0");
        GameObject home = Ui("PanelHome", canvas);
        GameObject guns = Ui("PanelGuns", canvas, false);
        GameObject levels = Ui("PanelLevels", canvas, false);
        GameObject loading = Ui("PanelLoading", canvas, false);
        GameObject settings = Ui("PanelSettings", canvas, false);
        Slider volume = Bar("Slider_Volume", settings.transform);
        Slider sens = Bar("Slider_Sensitivity", settings.transform);

        var homeManager = Obj("HomeManager").AddComponent<HomeManager>();
        homeManager.PanelHome = home;
        homeManager.PanelGuns = guns;
        homeManager.PanelLevels = levels;
        homeManager.PanelLoading = loading;
        homeManager.PanelSettings = settings;
        homeManager.PanelCredits = Ui("PanelCredits", canvas, false);
        homeManager.PanelExit = Ui("PanelExit", canvas, false);
        homeManager.PanelTopBar = topBar;
        homeManager.PanelSocialLoginFailed = Ui("PanelSocialLoginFailed", canvas, false);
        homeManager.PanelLoadingPopUp = Ui("PanelLoadingPopUp", canvas, false);
        homeManager.PanelNoNetwork = Ui("PanelNoNetwork", canvas, false);
        homeManager.PanelSaveDataAvailable = Ui("PanelSaveDataAvailable", canvas, false);
        homeManager.PanelAd = Ui("PanelAd", canvas, false);
        homeManager.txtTotCoins = coins;
        homeManager.volumeSlider = volume;
        homeManager.sensSlider = sens;
        homeManager.playerWithGun = playerWithGun;
        homeManager.homeSoldier = homeSoldier;
        homeManager.homeTitle = homeTitle;
        homeManager.weaponFx = weaponFx;
        // Set names its field by a string, so these strings follow HomeManager's private field
        // names. The progress bar is given 100f, matching the "0%" label it sits beside.
        homeManager.Set("_progressText", Label("Text_Progress", loading.transform, "0%"))
            .Set("_progressSlider", Bar("Slider_Progress", loading.transform, 100f));

        GameObject gunCoins = Ui("GunCoins", guns.transform);
        var preview = Obj("ChooseWeaponPreview").AddComponent<ChooseWeaponPreview>();
        preview.maxPower = 100;
        preview.maxDamage = 100;
        preview.lockedImageObj = Ui("Image_Locked", guns.transform);
        preview.gunCoinsObj = gunCoins;
        preview.unlockGunsBtnObj = Ui("Button_UnlockAllGuns", guns.transform);
        preview.coinsText = coins;
        // The preview and HomeManager point at each other. The preview gets homeManager here, and
        // homeManager.weapons is assigned only after this chain, once the preview is fully wired.
        preview.Set("_click", Sound(preview.gameObject, "click"))
            .Set("_weaponsGameObjects", models)
            .Set("gunData", gunData)
            .Set("_weaponNameText", Label("Text_WeaponName", guns.transform))
            .Set("_powerSlider", Ui("Image_Power", guns.transform).AddComponent<Image>())
            .Set("_damageSlider", Ui("Image_Damage", guns.transform).AddComponent<Image>())
            .Set("_unlockCoinsText", Label("Text_UnlockCoins", gunCoins.transform))
            .Set("_previousButton", Ui("Button_Previous", guns.transform))
            .Set("_nextButton", Ui("Button_Next", guns.transform))
            .Set("_downloadingPreview", Ui("PanelDownloadingPreview", canvas, false))
            .Set("homeManager", homeManager);
        homeManager.weapons = preview;

        var levelManager = Obj("LevelManager").AddComponent<LevelManager>();
        // Creates one button per level, named Button_Level1 up to Button_LevelN for N =
        // TOTAL_LEVELS, each holding a name label and a lock image. Slot i holds the button for
        // level i + 1.
        levelManager.levelButtons = new GameObject[LevelManager.TOTAL_LEVELS];
        for (int i = 0; i < LevelManager.TOTAL_LEVELS; i++)
        {
            GameObject button = Ui("Button_Level" + (i + 1), levels.transform);
            Label("Text_LevelName", button.transform);
            Ui("Image_Lock", button.transform);
            levelManager.levelButtons[i] = button;
        }
        levelManager.labelTotCash = coins;
        levelManager.PanelUnlockAll = Ui("PanelUnlockAll", canvas, false);
        levelManager.UnlockAllButton = Ui("Button_UnlockAllLevels", levels.transform);
        levelManager.homeManager = homeManager;
    }
}
