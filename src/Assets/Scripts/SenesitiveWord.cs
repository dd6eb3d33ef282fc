/*
 * Tests player text against a block-word list that is loaded once from the BlockWords text
 * resource and cached in a static list. Matching is a lowercase substring test, so a block word
 * inside a longer word also counts. IsChinese looks for any character in the CJK range
 * U+4E00–U+9FA5.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

//敏感词检查：词表在 Resources/BlockWords.txt，一行一个词
public static class SenesitiveWord
{
    private static List<string> blockWords;

    //是否含有敏感词（英文不分大小写）
    public static bool HasBlockWords(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        // On the first non-empty check the list is loaded. If the resource is missing, the list
        // stays empty but non-null, so loading is not retried and every text passes.
        LoadBlockWords();

        string lowerText = text.ToLowerInvariant();
        for (int i = 0; i < blockWords.Count; i++)
        {
            if (lowerText.Contains(blockWords[i]))
            {
                return true;
            }
        }
        return false;
    }

    //是否含有中文
    public static bool IsChinese(string text)
    {
        return !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"[\u4e00-\u9fa5]");
    }

    //移除指定的字符（空格、"丶"等），防止用它们把敏感词隔开
    public static string RemoveChar(string text, params string[] chars)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        for (int i = 0; i < chars.Length; i++)
        {
            if (!string.IsNullOrEmpty(chars[i]))
            {
                text = text.Replace(chars[i], string.Empty);
            }
        }
        return text;
    }

    private static void LoadBlockWords()
    {
        if (blockWords != null)
        {
            return;
        }

        blockWords = new List<string>();
        TextAsset textAsset = Resources.Load<TextAsset>("BlockWords");
        if (textAsset == null)
        {
            Debug.LogWarning("敏感词表 BlockWords 不存在");
            return;
        }

        // Trimming each line also removes the '\r' of Windows line endings. Blank lines are
        // skipped because Contains with an empty word would match every text.
        string[] lines = textAsset.text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string word = lines[i].Trim().ToLowerInvariant();
            if (word != string.Empty)
            {
                blockWords.Add(word);
            }
        }
    }
}
