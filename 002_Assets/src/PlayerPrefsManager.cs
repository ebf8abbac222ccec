/*
 * Wraps Unity PlayerPrefs so that keys are stored per signed-in user. Every helper except
 * ClearPlayerPrefs puts the current user's id and an underscore in front of the key.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour
{
    public static string KeyPrefix
    {
        get
        {
            // Example: user Id 42 turns key "PendingRequests" into "42_PendingRequests"; with no
            // user the key is used as given.
            return UserObject.MyUser == null ? string.Empty : $"{UserObject.MyUser.Id}_";
        }
    }

    public static void SetTutorialPlayed(ExtendedTutorial extendedModule)
    {
        // The stored value is empty; only the presence of the key marks the tutorial as played,
        // which is what IsTutorialPlayed checks.
        PlayerPrefs.SetString(KeyPrefix + extendedModule.ToString(), string.Empty);
    }

    public static bool IsTutorialPlayed(string extendedModule)
    {
        return PlayerPrefs.HasKey(KeyPrefix + extendedModule);
    }

    public static void ClearPlayerPrefs()
    {
        // Deletes the keys of all users, not only those of the current one.
        PlayerPrefs.DeleteAll();
    }

    public static void SetString(string key, string value)
    {
        key = KeyPrefix + key;

        PlayerPrefs.SetString(key, value);
    }

    public static void SetFloat(string key, float value)
    {
        key = KeyPrefix + key;

        PlayerPrefs.SetFloat(key, value);
    }

    public static void SetInt(string key, int value)
    {
        key = KeyPrefix + key;

        PlayerPrefs.SetInt(key, value);
    }

    public static int GetInt(string key, int? defaultValue = null)
    {
        key = KeyPrefix + key;

        // The default is returned only when the key is missing and a default was given; otherwise
        // PlayerPrefs supplies its own default, such as 0 or an empty string.
        if (!PlayerPrefs.HasKey(key) && defaultValue.HasValue)
        {
            return defaultValue.Value;
        }

        return PlayerPrefs.GetInt(key);
    }

    public static string GetString(string key, string defaultValue = null)
    {
        key = KeyPrefix + key;

        if (!PlayerPrefs.HasKey(key) && defaultValue != null)
        {
            return defaultValue;
        }

        return PlayerPrefs.GetString(key);
    }

    public static float GetFloat(string key, float? defaultValue = null)
    {
        key = KeyPrefix + key;

        if (!PlayerPrefs.HasKey(key) && defaultValue.HasValue)
        {
            return defaultValue.Value;
        }

        return PlayerPrefs.GetFloat(key);
    }

    public static void DeleteKey(string key)
    {
        key = KeyPrefix + key;

        PlayerPrefs.DeleteKey(key);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(KeyPrefix + key);
    }
}
