/*
 * Tests the two home flows that end in the level scene. In the first, an unlocked gun is chosen
 * and then a level, and the player must start holding that gun. In the second, the gun preview
 * records the gun in SaveLoad.WeaponIndex and a preferences file before the level scene is loaded
 * directly.
 */
using System.IO;
using System.Linq;
using TPSShooter;
using UnityEngine;
using Xunit;

/// <summary>The home jobs that reach into the level scene.</summary>
public partial class HomeTests
{
    [Fact]
    public void H5_ChoosingAGun()
    {
        Do("wait 0.1");
        _save.UpdateGuns(2);
        // Gun 1 is still locked, since only 2 was unlocked, so selecting it opens the store offer,
        // which fails, and the guns panel stays.
        Do("click HomeManager.OpenGunsPanel", "click ChooseWeaponPreview.ShowNextWeapon", "click ChooseWeaponPreview.OnGunSelected");
        Assert.Contains("iap purchase failed", Log);
        Assert.False(Active("PanelLevels"));

        Do("click ChooseWeaponPreview.ShowNextWeapon", "click ChooseWeaponPreview.OnGunSelected");
        Assert.Equal(2, _save.GetPrefsCurGun());
        Assert.True(Active("PanelLevels"));

        Do("click LevelManager.OnLevelSelected 1", "wait 1");
        Assert.Equal(2, Find<PlayerBehaviour>().WeaponSettings.AllWeapons.ToList().IndexOf(Find<PlayerBehaviour>().WeaponSettings.CurrentWeapon));
    }

    [Fact]
    public void H15_PlayPreview()
    {
        Do("wait 0.1");
        _save.UpdateGuns(3);
        // The test expects ShowPreviousWeapon from the first gun to reach index 3, the last gun,
        // unlocked just above.
        Do("click HomeManager.OpenGunsPanel", "click ChooseWeaponPreview.ShowPreviousWeapon", "click ChooseWeaponPreview.DownloadPlayScene");
        Assert.Equal(3, SaveLoad.WeaponIndex);
        Assert.True(File.Exists(Path.Combine(DataPath, "PlayerPreferences.json")));
        Assert.True(Active("PanelDownloadingPreview"));

        EngineHost.LoadScene("NewLevelScene");
        Do("wait 0.1");
        PlayerBehaviour player = Find<PlayerBehaviour>();
        Assert.Same(player.WeaponSettings.AllWeapons[3], player.WeaponSettings.CurrentWeapon);
        Assert.False(Active("Pistol"));
        // The static index would otherwise carry into the next test.
        SaveLoad.WeaponIndex = -1;
    }
}
