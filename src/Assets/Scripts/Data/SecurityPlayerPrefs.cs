using UnityEngine;

/// <summary>
/// 저장 값 읽기/쓰기 (PlayerPrefs 에 보관, bool 은 1/0)
/// </summary>
public static class SecurityPlayerPrefs
{
    public static void SetInt(string _key, int _value)
    {
        PlayerPrefs.SetInt(_key, _value);
    }

    public static int GetInt(string _key, int _defaultValue)
    {
        return PlayerPrefs.GetInt(_key, _defaultValue);
    }

    public static void SetFloat(string _key, float _value)
    {
        PlayerPrefs.SetFloat(_key, _value);
    }

    public static float GetFloat(string _key, float _defaultValue)
    {
        return PlayerPrefs.GetFloat(_key, _defaultValue);
    }

    public static void SetBool(string _key, bool _value)
    {
        PlayerPrefs.SetInt(_key, _value ? 1 : 0);
    }

    public static bool GetBool(string _key, bool _defaultValue)
    {
        return PlayerPrefs.GetInt(_key, _defaultValue ? 1 : 0) == 1;
    }

    public static void SetString(string _key, string _value)
    {
        PlayerPrefs.SetString(_key, _value);
    }

    public static string GetString(string _key, string _defaultValue)
    {
        return PlayerPrefs.GetString(_key, _defaultValue);
    }
}
