/*
 * Drives the level-select menu. It starts the intro music, reads which levels are unlocked from
 * PrefsStateSaver, and shows a lock icon on each locked level button. Choosing a locked level, or
 * the unlock-all button, starts the unlock_levels purchase through the MyIAPManager on the
 * PluginManagerBase object. A completed purchase comes back through UnlockAllLevels, or is applied
 * here on Start from the saved flag.
 */
using TPSShooter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class LevelManager : MonoBehaviour {

    public GameObject[] levelButtons;
    public Text labelTotCash;
    public static int TOTAL_LEVELS = 15;
    GameObject bgmObj;
    GameObject plugObj;

    public GameObject PanelUnlockAll;
    public GameObject UnlockAllButton;

	float myVolBGM = 1;

    private PrefsStateSaver prefsStateSaver;
    public  HomeManager homeManager;

	// Use this for initialization
	void Start () {
        bgmObj = GameObject.FindGameObjectWithTag("bgm");
        plugObj = GameObject.FindGameObjectWithTag("plug");

		// The volume defaults to 1 when it has never been saved. Music is only started if it is
		// not already playing, so returning to the menu does not restart the track.
		myVolBGM = PlayerPrefs.GetFloat("PREFS_BGM_VOL", 1f);

        prefsStateSaver = new PrefsStateSaver();
		if(bgmObj) {
			if (!BGMManager.instance.isPlaying ()) {
				BGMManager.instance.SetVolume (myVolBGM);
                BGMManager.instance.PlayGameIntroLoop ();
			}
		}

		// The saved flag is compared without regard to case; when it is set, unlocking everything
		// also refreshes the buttons, so the normal initialisation is skipped.
		if (prefsStateSaver.GetPrefsAllLevelsUnlockValue().ToLower().Equals("true"))
        {
            UnlockAllLevels();
            return;
        }

        InitLevelsUnlockStatus();
    }

    /// <summary>
    /// Editor-only reset, callable from the context menu, that also sets the current level back to
    /// 1 and shows the purchase button again.
    /// </summary>
    [ContextMenu("Lock all levels")]
    public void LockAllLevels()
    {
        prefsStateSaver.LockAllLevels();
        prefsStateSaver.SetCurLevel(1);
        prefsStateSaver.SetUnlockLevelsPurchase("false");
        InitLevelsUnlockStatus();
        UnlockAllButton.SetActive(true);
    }

    public void OnLevelSelected(int levelNum)
    {
        SFXMenuManager.instance.PlayButton();
        if (IsLevelUnlocked(levelNum.ToString()))
        {
            prefsStateSaver.SetCurLevel(levelNum);
            homeManager.LoadGameScene();
        }
        else
        {
            // A locked level opens the purchase flow instead of loading anything.
            OnUnlockAllButtonClicked();
        }
    }

    public void OnUnlockAllButtonClicked()
    {
        SFXMenuManager.instance.PlayButton();

        PluginManagerBase.Instance.SaveEventUnlockAllLevelsClicked();

        PluginManagerBase.Instance.gameObject.GetComponent<MyIAPManager>().OnUnlockLevelsClicked();
    }

    public bool IsLevelUnlocked(string levelId)
    {
        // Level 1 is always playable. Others must appear in the saved list, which is split on ';',
        // so "2;3" unlocks levels 1, 2 and 3.
        if (levelId.Equals("1")) return true;
        string[] unlockedLevels = prefsStateSaver.GetPrefsUnlockedLevels().Split(';');
        if (unlockedLevels.Length > 0)
        {
            for (int i = 0; i < unlockedLevels.Length; ++i)
            {
                if (unlockedLevels[i].Equals(levelId ?? "")) return true;
            }
        }

        return false;
    }

    public void UnlockAllLevels()
    {
        // Level numbers are 1-based, from 1 to TOTAL_LEVELS.
        for (int i=1;i<=TOTAL_LEVELS;i++)
        {
            prefsStateSaver.UpdateLevels(i);
        }
        prefsStateSaver.SetUnlockLevelsPurchase("true");

        InitLevelsUnlockStatus();
        UnlockAllButton.SetActive(false);
        CloseUnlockAllSuddenPopup();
    }

    public void OnMoreLevelsButtonClicked(String url)
    {
        Application.OpenURL(url);
    }

    public void InitLevelsUnlockStatus()
    {
        int totalUnlockedLevels = 0;
        // levelButtons must hold at least TOTAL_LEVELS entries, each with children named
        // Text_LevelName and Image_Lock. Button i shows level i + 1.
        for (int i = 0; i< TOTAL_LEVELS;i++)
        {
            levelButtons[i].transform.Find("Text_LevelName").GetComponent<Text>().text = "" + (i + 1);
            if (IsLevelUnlocked("" + (i + 1)))
            {
                levelButtons[i].transform.Find("Image_Lock").gameObject.SetActive(false);
                ++totalUnlockedLevels;
            }
            else
            {
                levelButtons[i].transform.Find("Image_Lock").gameObject.SetActive(true);
            }
        }

        // The purchase button is hidden once every level is unlocked, however the unlocks were
        // earned.
        if (totalUnlockedLevels == TOTAL_LEVELS)
            UnlockAllButton.SetActive(false);
    }

    public void ShowUnlockAllSuddenPopup()
    {
        PanelUnlockAll.SetActive(true);
    }

    public void CloseUnlockAllSuddenPopup()
    {
        if (PanelUnlockAll)
            PanelUnlockAll.SetActive(false);
    }
}
