using UnityEngine;

/// <summary>
/// Purchases, unlocks and progress. The routing values are statics for the current run; everything
/// else is saved in PlayerPrefs, so it survives a restart.
/// </summary>
public class UnlockManager
{
    // Store ids of the purchases; LaunchPageManager sets them for the current store.
    public static string full_version = string.Empty;
    public static string all_content = string.Empty;
    public static string all_level = string.Empty;
    public static string no_ads = string.Empty;

    /// <summary>
    /// The scene the loading page goes to next ("MapPage", "level1", "End", …).
    /// </summary>
    public static string loadingScenes = string.Empty;

    /// <summary>
    /// True once the map has been entered, so later returns to it may show an ad.
    /// </summary>
    public static bool returnMap;

    /// <summary>
    /// Map visits in this run, for the rate-us prompt.
    /// </summary>
    public static int rateUsNum;

    /// <summary>
    /// The level highlighted on the map (1-based); saved by SaveCurrentlv and read back by Init.
    /// </summary>
    public static int currentLv = 1;

    const string KEY_FULL_VERSION = "unlock_full_version";
    const string KEY_ALL_CONTENT = "unlock_all_content";
    const string KEY_ALL_LEVEL = "unlock_all_level";
    const string KEY_MAP_LEVEL = "unlock_map_level";
    const string KEY_CURRENT_LEVEL = "current_level";
    const string KEY_RATE_US = "rate_us_done";
    const string KEY_BOY_NAME = "boy_name";
    const string KEY_GIRL_NAME = "girl_name";
    const string KEY_ITEM = "unlock_item_";
    const string KEY_SCENE = "unlock_scene_";
    const string KEY_COMPLETE_COUNT = "level_complete_count";

    static UnlockManager m_instance;

    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new UnlockManager();
            return m_instance;
        }
    }

    /// <summary>
    /// Reads the saved current level back into currentLv.
    /// </summary>
    public void Init()
    {
        currentLv = PlayerPrefs.GetInt(KEY_CURRENT_LEVEL, 1);
    }

    public bool GetUnlockFullVersion()
    {
        return PlayerPrefs.GetInt(KEY_FULL_VERSION, 0) == 1;
    }

    public void SaveUnlockFullVersion()
    {
        SaveInt(KEY_FULL_VERSION, 1);
    }

    public bool GetUnlockAllContent()
    {
        return PlayerPrefs.GetInt(KEY_ALL_CONTENT, 0) == 1;
    }

    public void SaveUnlockAllContent()
    {
        SaveInt(KEY_ALL_CONTENT, 1);
    }

    public bool GetUnlockAllLevel()
    {
        return PlayerPrefs.GetInt(KEY_ALL_LEVEL, 0) == 1;
    }

    public void SaveUnlockAllLevel()
    {
        SaveInt(KEY_ALL_LEVEL, 1);
    }

    /// <summary>
    /// The highest map level reached; 1 at first.
    /// </summary>
    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt(KEY_MAP_LEVEL, 1);
    }

    public void SetMapLevel(int level)
    {
        SaveInt(KEY_MAP_LEVEL, level);
    }

    /// <summary>
    /// Saves currentLv.
    /// </summary>
    public void SaveCurrentlv()
    {
        SaveInt(KEY_CURRENT_LEVEL, currentLv);
    }

    public bool GetRateused()
    {
        return PlayerPrefs.GetInt(KEY_RATE_US, 0) == 1;
    }

    public void SaveRateused()
    {
        SaveInt(KEY_RATE_US, 1);
    }

    public string GetBoyName()
    {
        return PlayerPrefs.GetString(KEY_BOY_NAME, "Alex");
    }

    public void SaveBoyName(string name)
    {
        PlayerPrefs.SetString(KEY_BOY_NAME, name);
        PlayerPrefs.Save();
    }

    public string GetGirlName()
    {
        return PlayerPrefs.GetString(KEY_GIRL_NAME, "Chloe");
    }

    public void SaveGirlName(string name)
    {
        PlayerPrefs.SetString(KEY_GIRL_NAME, name);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Unlocks one item (a present reward or a tool icon) by its id.
    /// </summary>
    public void SaveById(string id)
    {
        SaveInt(KEY_ITEM + id, 1);
    }

    public bool GetById(string id)
    {
        return PlayerPrefs.GetInt(KEY_ITEM + id, 0) == 1;
    }

    /// <summary>
    /// Unlocks one level scene ("Level2" … "Level6"), after a rewarded video.
    /// </summary>
    public void SaveMapSceneUnlocked(string id)
    {
        SaveInt(KEY_SCENE + id, 1);
    }

    public bool GetMapSceneUnlocked(string id)
    {
        return PlayerPrefs.GetInt(KEY_SCENE + id, 0) == 1;
    }

    /// <summary>
    /// Counts one more finish of the whole game.
    /// </summary>
    public void SaveLvCompleteCount()
    {
        SaveInt(KEY_COMPLETE_COUNT, PlayerPrefs.GetInt(KEY_COMPLETE_COUNT, 0) + 1);
    }

    static void SaveInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
