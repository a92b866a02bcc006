/*
 * The local save store. Each change loads the whole JSON state file, or defaults when none exists,
 * sets one field, and writes the whole file back. Every setter is therefore a full
 * read-modify-write. All values are stored as strings, and coin totals are parsed back to int on
 * read. The current level and current gun bypass the file and go to PlayerPrefs.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The local save: PrefsState as JSON in the data folder. Current level and gun live in
/// PlayerPrefs. Gun and level lists hold ids each followed by ';', e.g. "2;5;".
/// </summary>
public class PrefsStateSaver
{
    [Serializable]
    public class PrefsState
    {
        /// <summary>
        /// Field names are the JSON keys; flags are stored as "true"/"false" text and numbers as
        /// decimal text.
        /// </summary>
        public string deviceId;
        public string prefs_iap_remads;
        public string prefs_iap_vehicles;
        public string prefs_iap_levels;
        public string total_coins;
        public string total_score;
        public string unlocked_vehicles;
        public string unlocked_levels;
        public string unlocked_guns;
        public string misc;
    }

    private string FilePath
    {
        // The file sits in Application.persistentDataPath.
        get { return Path.Combine(Application.persistentDataPath, "prefs_state.json"); }
    }

    public PrefsState LoadMatchState()
    {
        if (!File.Exists(FilePath))
        {
            // Returns null rather than defaults; Load supplies the defaults.
            return null;
        }
        return JsonUtility.FromJson<PrefsState>(File.ReadAllText(FilePath));
    }

    public void SaveMyPrefs(PrefsState state)
    {
        File.WriteAllText(FilePath, JsonUtility.ToJson(state));
    }

    public void DeleteFile()
    {
        // File.Delete does nothing when the file is absent; afterwards reads see defaults again.
        File.Delete(FilePath);
    }

    // Before the file exists, reads see the defaults that GameInit writes.
    private PrefsState Load()
    {
        // The defaults are built fresh on each call and only reach disk when some change saves
        // them.
        return LoadMatchState() ?? new PrefsState
        {
            deviceId = SystemInfo.deviceUniqueIdentifier,
            prefs_iap_remads = "false",
            prefs_iap_vehicles = "false",
            prefs_iap_levels = "false",
            total_coins = "0",
            total_score = "0",
            unlocked_vehicles = "",
            unlocked_levels = "",
            unlocked_guns = "",
            misc = ""
        };
    }

    private void Change(Action<PrefsState> change)
    {
        // Reloading before each change keeps edits that other PrefsStateSaver instances have saved
        // in the meantime.
        PrefsState state = Load();
        change(state);
        SaveMyPrefs(state);
    }

    private static string AddId(string list, int id)
    {
        // Ids are compared as text after splitting on ';': adding 5 to "2;5;" leaves it unchanged,
        // adding 7 gives "2;5;7;", and adding 7 to "" gives "7;".
        return Array.IndexOf(list.Split(';'), id.ToString()) < 0 ? list + id + ";" : list;
    }

    public void UpdateGuns(int gun)
    {
        Change(s => s.unlocked_guns = AddId(s.unlocked_guns, gun));
    }

    public void UpdateLevels(int level)
    {
        Change(s => s.unlocked_levels = AddId(s.unlocked_levels, level));
    }

    public void LockAllGuns()
    {
        // An empty string is the list with no ids, the same as the default.
        SetUnlockedGuns("");
    }

    public void LockAllLevels()
    {
        SetUnlockedLevels("");
    }

    public void SetUnlockedGuns(string guns)
    {
        Change(s => s.unlocked_guns = guns);
    }

    public void SetUnlockedLevels(string levels)
    {
        Change(s => s.unlocked_levels = levels);
    }

    public string GetPrefsUnlockedGuns()
    {
        return Load().unlocked_guns;
    }

    public string GetPrefsUnlockedLevels()
    {
        return Load().unlocked_levels;
    }

    public int GetPrefsTotalCoins()
    {
        // int.Parse throws if the stored text is not a whole number.
        return int.Parse(Load().total_coins);
    }

    public void SetCoins(int coins)
    {
        Change(s => s.total_coins = coins.ToString());
    }

    public void AddCoins(int coins)
    {
        // Read and write are two separate file round trips, e.g. 100 plus 25 stores "125".
        SetCoins(GetPrefsTotalCoins() + coins);
    }

    public void DeductCoins(int coins)
    {
        // The total is not checked here: 10 minus 25 stores "-15".
        SetCoins(GetPrefsTotalCoins() - coins);
    }

    public void SetUnlockGunsPurchase(string value)
    {
        // The all-guns purchase value is kept in the prefs_iap_vehicles field, stored exactly as
        // given.
        Change(s => s.prefs_iap_vehicles = value);
    }

    public string GetPrefsAllGunsUnlockValue()
    {
        return Load().prefs_iap_vehicles;
    }

    public void SetUnlockLevelsPurchase(string value)
    {
        Change(s => s.prefs_iap_levels = value);
    }

    public string GetPrefsAllLevelsUnlockValue()
    {
        return Load().prefs_iap_levels;
    }

    public void SetCurLevel(int level)
    {
        PlayerPrefs.SetInt(GameData.PREFS_CUR_LEVEL, level);
    }

    public int GetPrefsCurLevel()
    {
        // Defaults to level 1 when nothing is stored.
        return PlayerPrefs.GetInt(GameData.PREFS_CUR_LEVEL, 1);
    }

    public void SetCurGun(int gun)
    {
        PlayerPrefs.SetInt("PREFS_CUR_GUN", gun);
    }

    public int GetPrefsCurGun()
    {
        // Defaults to gun 0 when nothing is stored.
        return PlayerPrefs.GetInt("PREFS_CUR_GUN", 0);
    }
}
