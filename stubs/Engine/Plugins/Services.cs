// Stands in for the Google Play Games plug-in (sign-in, achievements, saved games), the ads SDK
// and the analytics SDK that PluginManagerBase calls.
using System;
using System.IO;
using UnityEngine;

namespace Plugins
{
    public static class PlayGames
    {
        private static string _userId;

        private static string SavePath
        {
            get { return Path.Combine(Application.persistentDataPath, "cloud_" + _userId + ".txt"); }
        }

        /// <summary>Signs in this device while it is online.</summary>
        public static void Authenticate(Action<bool> callback)
        {
            _userId = Application.internetReachability != NetworkReachability.NotReachable ? SystemInfo.deviceUniqueIdentifier : null;
            Debug.Log(_userId != null ? "Play Games: signed in" : "Play Games: sign-in failed");
            callback(_userId != null);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Play Games: achievements shown");
        }

        public static void SaveGame(string data)
        {
            if (_userId == null)
            {
                return;
            }
            File.WriteAllText(SavePath, data);
            Debug.Log("Play Games: saved " + data);
        }

        /// <summary>Calls back with the signed-in device's saved string, "" when none.</summary>
        public static void LoadGame(Action<string> callback)
        {
            callback(_userId != null && File.Exists(SavePath) ? File.ReadAllText(SavePath) : "");
        }
    }

    public static class Ads
    {
        public static void ShowBanner() { Debug.Log("Ads: banner shown"); }

        public static void HideBanner() { Debug.Log("Ads: banner hidden"); }

        public static void LoadInterstitial() { Debug.Log("Ads: interstitial loaded"); }

        /// <summary>The video is watched at once and rewards.</summary>
        public static void ShowRewardedVideo(Action onReward)
        {
            Debug.Log("Ads: rewarded video watched");
            onReward();
        }
    }

    public static class Analytics
    {
        public static void LogEvent(string name, params object[] values)
        {
            Debug.Log("Analytics: " + name + " " + string.Join(", ", values));
        }
    }
}
