/*
 * Holds the key-to-text table for one language, read from a Resources text asset of key=value
 * lines. LoadSaved uses the language stored in PlayerPrefs, or asks GameCenterManager when none is
 * stored. SetLanguage stores a new choice and then reloads. Get reads from whichever table Load
 * last filled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TextManager : Singleton<TextManager>
{
    private const string ch = "value_chinese";
    private const string en = "value_english";
    private const string jp = "value_japanese";
    private const string fr = "value_french";
    private const string sp = "value_spanish";
    private const string pt = "value_portuguese";

    Language currentLanguage = Language.None;

    Dictionary<string, string> txtDic = new Dictionary<string, string>();

    public void Load(Language language)
    {
        currentLanguage = language;

        string fileName;
        switch (language)
        {
            case Language.Chinese: fileName = ch; break;
            case Language.English: fileName = en; break;
            case Language.Japanese: fileName = jp; break;
            case Language.French: fileName = fr; break;
            case Language.Spanish: fileName = sp; break;
            case Language.Portuguese: fileName = pt; break;
            // Unknown values, None included, fall back to the Chinese file and report Chinese.
            default: fileName = ch; currentLanguage = Language.Chinese; break;
        }

        TextAsset txt = Resources.Load<TextAsset>("Language/" + fileName);
        // If the asset is missing, the old entries stay, even though currentLanguage has already
        // changed.
        if (txt)
        {
            txtDic.Clear();
            string[] lines = txt.text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                // For "Skip=Passer\r", kv is ["Skip", "Passer\r"] and TrimEnd drops the \r. Text
                // after a second '=' is lost, and a repeated key makes Add throw.
                string[] kv = lines[i].Split('=');
                if (kv.Length > 1)
                {
                    txtDic.Add(kv[0], kv[1].TrimEnd());
                }
            }
        }
    }

    public void LoadSaved()
    {
        Language language;
        int saved = PlayerPrefs.GetInt("Language", -1);
        if (saved >= 0)
        {
            language = (Language)saved;
        }
        else
        {
            language = GameCenterManager.GetInstance().GetCountryCode();
        }
        Load(language);
    }

    public string Get(string key)
    {
        string value = string.Empty;
        // When the key is absent, TryGetValue sets value to null, so the caller gets null rather
        // than an empty string.
        txtDic.TryGetValue(key, out value);
        return value;
    }

    public Language GetLanguage()
    {
        return currentLanguage;
    }

    public void SetLanguage(Language language)
    {
        PlayerPrefs.SetInt("Language", SimpleApi.ToInt(language));
        Load(language);
    }
}
