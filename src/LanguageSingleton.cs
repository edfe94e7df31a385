/*
 * Loads a CSV of translations into a map from key to per-language text and restores the saved
 * language from PlayerPrefs. Switching saves the choice and tells the UI manager to refresh.
 * Without the CSV file the map stays null, lookups return null and switching does nothing.
 */
using NW.GameFacde;
using System.Collections.Generic;
using System.IO;
using System.Singleton;
using System.Text;
using UnityEngine;

public class LanguageSingleton : Singleton<LanguageSingleton>
{
    static readonly string LANGUAGE_CONFIG_PATH = $"{Application.streamingAssetsPath}/Language.csv";
    const string LanguageKey = "Language";
    private Language _language;
    public Language CurrentLanguage => _language;
    /// <summary>
    /// The outer key is the first CSV cell with spaces removed; the inner map holds one entry per
    /// recognised language column.
    /// </summary>
    private readonly Dictionary<string, Dictionary<Language, string>> _languageDic;

    public LanguageSingleton()
    {
        _languageDic = LoadLanguageConfig();
        if (PlayerPrefs.HasKey(LanguageKey))
        {
            // A saved value that parses is applied; one that does not is replaced by Chinese and
            // saved without notifying the UI.
            if (System.Enum.TryParse(PlayerPrefs.GetString(LanguageKey), out _language))
            {
                SwitchLanguage(_language);
            }
            else
            {
                _language = Language.Chinese;
                PlayerPrefs.SetString(LanguageKey, _language.ToString());
            }
        }
        else
        {
            PlayerPrefs.SetString(LanguageKey, Language.English.ToString());
            SwitchLanguage(Language.English);
        }
    }

    public void SwitchNextLanguage()
    {
        // Relies on enum values running consecutively from zero up to the Count marker.
        var nextLanguageIndex = (int)_language + 1;
        // Past the last language, wrapping resets to Chinese.
        if (nextLanguageIndex >= (int)Language.Count)
        {
            SwitchLanguage(Language.Chinese);
        }
        else
        {
            SwitchLanguage((Language)nextLanguageIndex);
        }
    }

    public void SwitchLanguage(Language language)
    {
        if (_languageDic == null)
            return;
        // PlayerPrefs is written only on an actual change, but the UI is notified on every call.
        if (language != _language)
        {
            _language = language;
            PlayerPrefs.SetString(LanguageKey, language.ToString());
        }

        Facde.M_UI.SwitchLanguage(language);
    }

    public string GetValue(string key)
    {
        // Only outer whitespace is trimmed, while stored keys have every space removed, so a key
        // with inner spaces is found only by the two-argument overload.
        var _key = key.Trim();
        if (_languageDic != null && _languageDic.ContainsKey(_key))
            return _languageDic[_key][_language];
        else
            return null;
    }
    public string GetValue(string key, Language language)
    {
        // The inner lookup throws KeyNotFoundException when the CSV has no column for the
        // requested language.
        var _key = key.Replace(" ", "");
        if (_languageDic == null || !_languageDic.TryGetValue(_key, out Dictionary<Language, string> dic))
            return null;
        else
            return dic[language];
    }

    /// <summary>
    /// 加载语言配置
    /// </summary>
    /// <returns></returns>
    private Dictionary<string, Dictionary<Language, string>> LoadLanguageConfig()
    {
        if (!File.Exists(LANGUAGE_CONFIG_PATH))
        {
            return null;
        }

        var dic = new Dictionary<string, Dictionary<Language, string>>();
        var columnDic = new Dictionary<int, Language>();
        // 0 level : index: 0=>key; 1,2,3=> Language
        var dataArray = ReadCsv(LANGUAGE_CONFIG_PATH);
        // Header cells that name no Language are skipped, so those columns get no entry in
        // columnDic.
        for (var columnIndex = 1; columnIndex < dataArray[0].Length; columnIndex++)
        {
            if (System.Enum.TryParse(dataArray[0][columnIndex], out Language language))
            {
                columnDic.Add(columnIndex, language);
            }
        }

        for (var rowIndex = 1; rowIndex < dataArray.Length; rowIndex++)
        {
            if (dataArray[rowIndex] == null)
                continue;
            var current = new Dictionary<Language, string>();
            for (var columnIndex = 1; columnIndex < dataArray[rowIndex].Length; columnIndex++)
            {
                current.Add(columnDic[columnIndex], dataArray[rowIndex][columnIndex]);
            }

            var _key = dataArray[rowIndex][0].Replace(" ", "");
            // Dictionary.Add throws ArgumentException when two rows share a key after spaces are
            // removed.
            dic.Add(_key, current);
        }

        return dic;
    }

    private string[][] ReadCsv(string path)
    {
        var data = File.ReadAllLines(path, Encoding.UTF8);
        var dataArray = new string[data.Length][];
        for (var i = 0; i < data.Length; i++)
        {
            // Cells are split on every comma, so a value cannot contain one; lines without a comma
            // stay null and the loader skips them.
            var row = data[i].Split(',');
            if (row.Length > 1)
            {
                dataArray[i] = row;
            }
        }

        return dataArray;
    }
}
