/*
 * String constants for in-app purchase PlayerPrefs keys; two of them match GameData's keys of the
 * same name.
 */
using UnityEngine;

public class InAppData : MonoBehaviour
{
    public const string PREFS_IAP_REMADS = "PREFS_IAP_REMADS";
    public const string PREFS_IAP_UNLOCK_ALL_GUNS = "PREFS_IAP_UNLOCK_ALL_GUNS";
    public const string PREFS_IAP_UNLOCK_ALL_LEVELS = "PREFS_IAP_UNLOCK_ALL_LEVELS";

}
