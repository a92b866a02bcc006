using System.IO;
using UnityEngine;

namespace TPSShooter
{
    /// <summary>
    /// Hands the chosen weapon to the level and saves the player preferences to the data folder.
    /// </summary>
    public static class SaveLoad
    {
        public static int WeaponIndex = -1;

        public static void SavePlayerPreferences()
        {
            PlayerPreferences preferences = new PlayerPreferences();
            preferences.WeaponIndex = WeaponIndex;
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPreferences.json"), JsonUtility.ToJson(preferences));
        }
    }
}
