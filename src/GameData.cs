/*
 * A static table of PlayerPrefs key names, scene names, numeric mode and level IDs, and price and
 * stat arrays read across the game. Every member is static or const, so values are read as
 * GameData.Name with no instance, even though the class is a MonoBehaviour. Each PREFS_ field
 * holds text identical to its own name. The arrays are indexed by item or upgrade level, and
 * several of them run in parallel by index.
 */
using UnityEngine;

public class GameData : MonoBehaviour
{

    /// <summary>
    /// Being const, this value is copied into each caller at compile time, so changing it requires
    /// rebuilding every assembly that reads it.
    /// </summary>
    public const string ENCRYPT_KEY = "KEY_HERE";


    /// <summary>
    /// These key names are static, not const, so they can be reassigned at runtime, and every later
    /// read uses the new key.
    /// </summary>
    public static string PREFS_IS_FIRST_TIME = "PREFS_IS_FIRST_TIME";
    public static string PREFS_MUSIC_STATE = "PREFS_MUSIC_STATE";
    public static string PREFS_SOUND_STATE = "PREFS_SOUND_STATE";
    public static string PREFS_IS_RATED = "PREFS_IS_RATED";

    public static string PREFS_PLAYER_CONTROL_SIMUL = "PREFS_PLAYER_CONTROL_SIMUL";
    public static string PREFS_PLAYER_CONTROL_INF = "PREFS_PLAYER_CONTROL_INF";

    /// <summary>
    /// Control IDs are numbered from 1, not 0.
    /// </summary>
    public static int CONTROL_TILT_ID = 1;
    public static int CONTROL_TOUCH_ID = 2;
    public static int CONTROL_STEERWHEEL_ID = 3;

    /// <summary>
    /// Platform IDs run 1 to 3, and the 1 and 2 coincide with the platform strings HomeManager
    /// sends for Android and iPhone.
    /// </summary>
    public static int PLATFORM_ANDROID = 1;
    public static int PLATFORM_IOS = 2;
    public static int PLATFORM_WP8 = 3;

    public static string gamename = "";
    public static string androidRatingURL = "market://details?id=";
    public static string iOSRatingURL = "";
    public static string wp8RatingURL = "";
    public static string fbURL = "https://www.facebook.com/valravel/";
    public static string twitterURL = "https://twitter.com/RenreDex/";
    public static string moreGamesUrl = "";

    public static string SCENE_LOADING_GAMEMODE = "SceneLoadingGameMode";
    public static string SCENE_HOME = "SceneHome";
    public static string SCENE_ENVI = "SceneEnvi";
    public static string SCENE_GARAGE = "SceneGarage";
    public static string SCENE_GARAGE_LOADER = "SceneLoadingGarage";
    public static string SCENE_CHALLENGES = "SceneChallenges";
    public static string SCENE_LOADING_LEVEL = "SceneLoading";
    public static string SCENE_HIGHWAY1 = "SceneHighway1";
    public static string SCENE_HIGHWAY2 = "SceneHighway2";

    public static string PREFS_GAME_MODE = "PREFS_GAME_MODE";

    /// <summary>
    /// MODE_ values are 1 and 2, which NO_OF_GAMEMODES below counts as two modes.
    /// </summary>
    public static int MODE_TRAFFIC_RACE = 1;
    public static int MODE_CHALLENGES = 2;//2=challenges

    public static string PREFS_LEVEL_MODE = "PREFS_LEVEL_MODE";

    /// <summary>
    /// Level modes are numbered 1 to 4.
    /// </summary>
    public static int LEVEL_ONEWAY = 1;
    public static int LEVEL_TWOWAY = 2;
    public static int LEVEL_TIMETRAIL = 3;
    public static int LEVEL_FREERIDE = 4;

    public static int NO_OF_GAMEMODES = 2;

    public static int NO_OF_VEH_COLORS = 4;//including NO DECAL

    /// <summary>
    /// Challenge level IDs run consecutively from 11 to 20, so LEVEL_CHn equals 10 plus n; for
    /// example, LEVEL_CH3 is 13.
    /// </summary>
    public static int LEVEL_CH1 = 11, LEVEL_CH2 = 12, LEVEL_CH3 = 13, LEVEL_CH4 = 14, LEVEL_CH5 = 15, LEVEL_CH6 = 16, LEVEL_CH7 = 17, LEVEL_CH8 = 18, LEVEL_CH9 = 19, LEVEL_CH10 = 20;

    //PLAYER PREFS
    /** 
     * Int value of unlock status
     * 1 = has unlocked and need to show select
     * 2 = selected
     * 3 = needs unlock
     */

    //checks if player went to garage atleast once
    public static string PREFS_IS_GARAGE_DONE = "PREFS_IS_GARAGE_DONE";

    public static string PREFS_VEH_UNLOCKEDSTATUS = "PREFS_VEH_UNLOCKEDSTATUS";
    public static string PREFS_VEH_DECAL_UNLOCKSTATUS = "PREFS_VEH_DECAL_UNLOCKSTATUS";
    public static string PREFS_VEH_HORN_UNLOCKSTATUS = "PREFS_VEH_HORN_UNLOCKSTATUS";
    public static string PREFS_ENVI_UNLOCKEDSTATUS = "PREFS_ENVI_UNLOCKEDSTATUS";
    public static string PREFS_CHALLENGES_UNLOCKEDSTATUS = "PREFS_CHALLENGES_UNLOCKEDSTATUS";
    public static string PREFS_DIR_UNLOCKEDSTATUS = "PREFS_DIR_UNLOCKEDSTATUS";
    public static string PREFS_WEATHER_UNLOCKEDSTATUS = "PREFS_WEATHER_UNLOCKEDSTATUS";

    public static string PREFS_VEH_SPEED = "PREFS_VEH_SPEED"; //speed upgrade level
    public static string PREFS_VEH_POWER = "PREFS_VEH_POWER"; //power upgrade level
    public static string PREFS_VEH_HANDLING = "PREFS_VEH_HANDLING";//handling upgrade level
    public static string PREFS_VEH_BRAKE = "PREFS_VEH_BRAKE";//brake level

    public static string PREFS_LAST_USED_DECAL = "PREFS_LAST_USED_DECAL";//last played decal. used to load previous decal


    public static string PREFS_VEH_CURDECAL = "PREFS_VEH_CURDECAL";

    public static string PREFS_VEH_CURHORN = "PREFS_VEH_CURHORN";

    public static string PREFS_ENVI_CUR_WEATHER = "PREFS_ENVI_CUR_WEATHER";
    public static string PREFS_CHAL_CUR_DIR = "PREFS_CHAL_CUR_DIR";

    //price include only for unlocking
    public static int[] ENVI_PRICE = { 0, 25000, 50000 };
    /// <summary>
    /// Twelve entries repeat 0, 5000, 7500, 10000 three times, so the first weather in each group
    /// of four is free; index 5 costs 5000.
    /// </summary>
    public static int[] WEATHER_PRICE = { 0, 5000, 7500, 10000, 0, 5000, 7500, 10000, 0, 5000, 7500, 10000 };
    /// <summary>
    /// Four prices, one per entry in CHALLENGES_NAMES; only index 3 costs 1000.
    /// </summary>
    public static int[] CHALLENGES_PRICE = { 0, 0, 0, 1000 };
    /// <summary>
    /// Even indices are free and odd indices cost 5000; index 3 costs 5000.
    /// </summary>
    public static int[] DIR_PRICE = { 0, 5000, 0,5000,0,5000 };

    //0=no decal, 1-4 decal no. for each different colors
    public static int[] DECAL_PRICE = { 0, 2500, 5000, 7500, 10000 };

    /// <summary>
    /// Parallel to DECAL_PRICE by index: decal 2 costs 5000 and gives 10 percent, while index 0, no
    /// decal, is free and gives no bonus.
    /// </summary>
    public static float[] DECAL_BONUS_PERCENT = { 0, 5f, 10f, 15f, 20f };//bonus percentage to scale original value on each collision

    /// <summary>
    /// Index 0 is free; index 1 costs 1500.
    /// </summary>
    public static int[] HORN_PRICE = { 0, 1500 };

    //various car upgrade prices
    public static int[] UPGRADES_PRICE = { 500, 1000, 1500, 2000, 2500, 3000 };//price for each upgrade level in speed/Power/handling levels

    /// <summary>
    /// Matches the gap of 5 between neighbouring entries in each MAX_ table.
    /// </summary>
    public static int UPGRADE_VAL = 5;//bonus percentage

    /// <summary>
    /// Each table rises by 5 per level over indices 0 to 6: speed and power go from 45 to 75, brake
    /// from 50 to 80, and handling from 55 to 85.
    /// </summary>
    public static int[] MAX_SPEED = { 45, 50, 55, 60, 65, 70, 75 };
    public static int[] MAX_POWER = { 45, 50, 55, 60, 65, 70, 75 };
    public static int[] MAX_BRAKE = { 50, 55, 60, 65, 70, 75, 80 };
    public static int[] MAX_HANDLING = { 55, 60, 65, 70, 75, 80, 85 };

    /// <summary>
    /// Index order fixes each challenge: 0 is ENDLESS and 3 is ZOMBIE ATTACK.
    /// </summary>
    public static string[] CHALLENGES_NAMES = { "ENDLESS", "TIMER", "FREE RIDE", "ZOMBIE ATTACK" };

    /// <summary>
    /// Two direction names, indexed 0 and 1.
    /// </summary>
    public static string[] DIRECTION_NAMES = { "ONE-WAY", "TWO-WAY" };
    public static int NO_OF_CHALLENGES = 3;//1-3

    public static string PREFS_PLAYED_CNT = "PREFS_PLAYED_CNT";

    public static string PREFS_RACINGECU_STATUS = "PREFS_RACINGECU_STATUS";
    public static string PREFS_CUSTOMEXHAUST_STATUS = "PREFS_CUSTOMEXHAUST_STATUS";
    public static string PREFS_FOGLAMP_STATUS = "PREFS_FOGLAMP_STATUS";
    public static string PREFS_ABS_STATUS = "PREFS_ABS_STATUS";
    public static string PREFS_CROSSPLYTYRES_STATUS = "PREFS_CROSSPLYTYRES_STATUS";
    public static string PREFS_ARB_STATUS = "PREFS_ARB_STATUS";

    /// <summary>
    /// Stage keys parallel the PREFS_VEH_ upgrade keys for speed, power, brake and handling.
    /// </summary>
    public static string PREFS_STAGES_SPEED = "PREFS_STAGES_SPEED"; //speed stages level
    public static string PREFS_STAGES_POWER = "PREFS_STAGES_POWER"; //power stages level
    public static string PREFS_STAGES_BRAKE = "PREFS_STAGES_BRAKE";//brake stages level
    public static string PREFS_STAGES_HANDLING = "PREFS_STAGES_HANDLING";//handling stages level


    //bonus coins for liking and following
    public static string PREFS_FB_LIKED = "PREFS_FB_LIKED";
    public static string PREFS_TWITTER_FOLLOWED = "PREFS_TWITTER_FOLLOWED";
    public static string PREFS_APP1_INSTALLED = "PREFS_APP1_INSTALLED";
    public static string PREFS_APP2_INSTALLED = "PREFS_APP2_INSTALLED";
    public static string PREFS_APP3_INSTALLED = "PREFS_APP3_INSTALLED";

    /// <summary>
    /// Three bundle ids, as many as the PREFS_APP1 to PREFS_APP3 installed keys above.
    /// </summary>
    public static string[] appBundleIds = { "com.valravel.athreyarun24", "com.selrino.realracingincar", "com.valravel.tuktukhillclimbing" };

    //ACHIEVEMENTS
    public static string PREFS_ACH_CC1 = "PREFS_ACH_CC1";
    public static string PREFS_ACH_CC2 = "PREFS_ACH_CC2";
    public static string PREFS_ACH_CC3 = "PREFS_ACH_CC3";
    public static string PREFS_ACH_CC4 = "PREFS_ACH_CC4";
    public static string PREFS_ACH_CC5 = "PREFS_ACH_CC5";
    public static string PREFS_ACH_CC6 = "PREFS_ACH_CC6";
    public static string PREFS_ACH_CC7 = "PREFS_ACH_CC7";

    /// <summary>
    /// PREFS_IAP_REMADS and PREFS_IAP_UNLOCK_ALL_LEVELS hold the same text as InAppData's constants
    /// of the same names, so both classes address the same PlayerPrefs entries.
    /// </summary>
    public static string PREFS_IAP_REMADS = "PREFS_IAP_REMADS";
    public static string PREFS_IAP_DBLCASH = "PREFS_IAP_DBLCASH";
    public static string PREFS_IAP_UNLOCK_ALL_LEVELS = "PREFS_IAP_UNLOCK_ALL_LEVELS";
    public static string PREFS_IAP_UNLOCK_ALL_VEHICLES = "PREFS_IAP_UNLOCK_ALL_VEHICLES";
    public static string PREFS_IAP_600k = "PREFS_IAP_600k";
    public static string PREFS_IAP_900k = "PREFS_IAP_900k";
    public static string PREFS_IAP_1500k = "PREFS_IAP_1500k";
    public static string PREFS_IAP_2000k = "PREFS_IAP_2000k";

    public static string PREFS_IS_PURCHASEDONEONCE = "PREFS_IS_PURCHASEDONEONCE";

    public static string PREFS_CUR_LEVEL = "PREFS_CUR_LEVEL";
}
