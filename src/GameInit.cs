/*
 * On first launch, when PREFS_FIRST_INIT reads 0, deletes the PrefsStateSaver file and writes a
 * default state. It then sets the flag to 1, so later launches skip both steps.
 */
using UnityEngine;

public class GameInit : MonoBehaviour
{

    PrefsStateSaver prefsStateSaver;


    // Use this for initialization
    private void Start()
    {
        prefsStateSaver = new PrefsStateSaver();
        if (PlayerPrefs.GetInt("PREFS_FIRST_INIT", 0) == 0)
        {
            prefsStateSaver.DeleteFile();

            InitPrefsStateSaver();

            PlayerPrefs.SetInt("PREFS_FIRST_INIT", 1);
        }

    }

    private void InitPrefsStateSaver()
    {


        // The default state is saved only when LoadMatchState returns null; it has zero coins and
        // score, empty unlock lists, and purchase flags set to "false".
        if (prefsStateSaver.LoadMatchState() == null)
        {

            PrefsStateSaver.PrefsState prefState = new PrefsStateSaver.PrefsState();
            prefState.deviceId = SystemInfo.deviceUniqueIdentifier;
            prefState.prefs_iap_remads = "false";
            prefState.prefs_iap_vehicles = "false";
            prefState.prefs_iap_levels = "false";
            prefState.total_coins = "0";
            prefState.total_score = "0";
            prefState.unlocked_vehicles = "";
            prefState.unlocked_levels = "";
            prefState.unlocked_guns = "";
            prefState.misc = "";

            prefsStateSaver.SaveMyPrefs(prefState);


        }


    }

}
