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

    // "English" or "简体中文"; as in NGUI: kept in PlayerPrefs "Language" and read from there first; a change tells every UILocalize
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

    // A key not in the table comes back as it is
    public static string Get(string key, bool warnIfMissing)
    {
        if (key == null) return null;
        Load();
        int column = System.Array.IndexOf(mLanguages, language);
        string[] values;
        if (column >= 0 && mTable.TryGetValue(key, out values) && column < values.Length) return values[column];
        return key;
    }

    // Reads the table on first use: a first line KEY,English,简体中文, then one key a line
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

    // Comma-separated; a field with a comma or edge spaces is in double quotes, "" is one double quote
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
