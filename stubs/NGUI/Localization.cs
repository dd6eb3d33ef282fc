// Stand-in for NGUI's Localization (NGUI not available here): the text of a key in the current language, from Resources/Localization.csv.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Localization
{
    private const string DefaultLanguage = "English";

    private static string mLanguage;
    private static string[] mLanguages;
    private static Dictionary<string, string[]> mTable;

    static Localization()
    {
        Engine.onReset += () =>
        {
            mLanguage = null;
            mLanguages = null;
            mTable = null;
        };
    }

    // "English" 或 "简体中文"；同 NGUI：存进 PlayerPrefs "Language"，首次读取时从那里取；改变时通知所有 UILocalize
    public static string language
    {
        get
        {
            if (string.IsNullOrEmpty(mLanguage)) mLanguage = PlayerPrefs.GetString("Language", DefaultLanguage);
            return mLanguage;
        }
        set
        {
            if (language == value) return;
            mLanguage = value;
            PlayerPrefs.SetString("Language", value);
            Engine.Broadcast("OnLocalize");
        }
    }

    public static string Get(string key)
    {
        return Get(key, true);
    }

    // 表里没有的键原样返回
    public static string Get(string key, bool warnIfMissing)
    {
        if (key == null) return null;
        Load();
        int column = System.Array.IndexOf(mLanguages, language);
        string[] values;
        if (column >= 0 && mTable.TryGetValue(key, out values) && column < values.Length) return values[column];
        return key;
    }

    // 首次用到时读表：首行 KEY,English,简体中文，其后每行一个键
    private static void Load()
    {
        if (mTable != null) return;
        mTable = new Dictionary<string, string[]>();
        mLanguages = new string[0];

        string path = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Localization.csv");
        if (!File.Exists(path))
        {
            Debug.LogWarning("Localization: " + path + " not found");
            return;
        }

        bool header = true;
        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
        {
            if (line.Length == 0) continue;
            List<string> fields = ParseCsvLine(line);
            if (header)
            {
                header = false;
                fields.RemoveAt(0);
                mLanguages = fields.ToArray();
                continue;
            }
            string key = fields[0];
            fields.RemoveAt(0);
            mTable[key] = fields.ToArray();
        }
    }

    // 逗号分隔；带逗号或首尾空格的字段用双引号括起，"" 表示一个双引号
    private static List<string> ParseCsvLine(string line)
    {
        List<string> fields = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
                else if (c == '"') quoted = false;
                else field.Append(c);
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { fields.Add(field.ToString()); field.Clear(); }
            else field.Append(c);
        }
        fields.Add(field.ToString());
        return fields;
    }
}
