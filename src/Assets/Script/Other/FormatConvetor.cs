/*
 * Static helpers that format seconds as clock strings, group integer digits with commas, and
 * replace one character in a string. CurrencyFormat and its recursive helper share the static
 * fields, and CurrencyFormat resets them at the start of each call.
 */
using UnityEngine;

public class FormatConvetor : MonoBehaviour
{

    /// <summary>
    /// Working state for CurrencyFormat: the digits still to split, the three-digit groups taken
    /// from the right, and the next free slot in that array.
    /// </summary>
    static string str;
    static string[] strings;
    static int figureInsertCommaIndex;

    /// <summary>
    /// 35.36f转换为  0:35.36
    /// </summary>
    /// <returns>The format convetor.</returns>
    /// <param name="t">秒</param>
    public static string TimeFormatTo_mm_ss_ms(float t)
    {
        string m = t.ToString("f2");

        // Takes the two digits after the decimal separator. This works for any single-character
        // separator, because the character count from the end is fixed.
        string m_ms = m.Remove(0, m.Length - 2);

        string m_s = m.Remove(m.Length - 3, 3);

        // The seconds are the rounded string, so 59.999 becomes "60.00" and then "1:00.00". For
        // example, 95.36 gives s = 95, minute 1 and s 35, so the result is "1:35.36".
        int s = int.Parse(m_s);

        //分
        int minute = s / 60;

        //秒
        s = s % 60;

        //将秒转化为string
        m_s = s.ToString();

        if (m_s.Length == 1)
        {
            m_s = "0" + m_s;
        }

        return minute + ":" + m_s + "." + m_ms;
    }

    /// <summary>
    /// 35.36f转换为  0:35
    /// </summary>
    /// <returns>The format convetor.</returns>
    /// <param name="t">秒</param>
    public static string TimeFormatTo_mm_ss(float t)
    {
        string m = t.ToString("f2");

        // Drops the separator and the two decimals after rounding to two places, so 35.999 prints
        // as 0:36, not 0:35.
        string m_s = m.Remove(m.Length - 3, 3);

        int s = int.Parse(m_s);

        //分
        int minute = s / 60;

        //秒
        s = s % 60;

        //将秒转化为string
        m_s = s.ToString();

        if (m_s.Length == 1)
        {
            m_s = "0" + m_s;
        }

        return minute + ":" + m_s;
    }

    /// <summary>
    /// 35转换为  0:00:35
    /// </summary>
    /// <returns>The format convetor.</returns>
    /// <param name="sceond">秒</param>
    public static string TimeFormatTo_hh_mm_ss(int sceond)
    {
        //转换小时
        int h = Mathf.FloorToInt(sceond / 60f / 60f);

        //转换分钟
        int m = Mathf.FloorToInt(sceond / 60f) % 60;

        //转换秒
        int s = sceond % 60;

        //创建 string
        string hour = h.ToString();
        // For example, 3725 gives h = 1, m = floor(62.08) % 60 = 2 and s = 5, so the result is
        // "1:02:05"; hours are never zero-padded.
        string minute = m.ToString();
        string second = s.ToString();

        //分与秒的补问字符
        if (minute.Length == 1)
        {
            minute = "0" + minute;
        }

        if (second.Length == 1)
        {
            second = "0" + second;
        }

        return hour + ":" + minute + ":" + second;
    }

    /// <summary>
    /// 整数转换为货币，显示样式 12,345
    /// </summary>
    /// <returns>The format.</returns>
    /// <param name="num">整数</param>
    public static string CurrencyFormat(int num)
    {
        figureInsertCommaIndex = 0;

        // The sign is removed so that only digits are grouped, and it is added back on return.
        str = num.ToString().TrimStart('-');

        // Number of commas needed: length / 3 in integer division, reduced by one when the length
        // is a multiple of three. For example, 7 digits give 2 commas, and 6 digits give 2 - 1 =
        // 1.
        int count = Mathf.FloorToInt(str.Length / 3);
        if (str.Length <= 3)
        {
            return num < 0 ? "-" + str : str;
        }
        else
        {
            if (str.Length % 3 == 0)
            {
                count--;
                //不需要加逗号在第一次
            }
        }

        strings = new string[count];

        RecheckStringLength();

        return num < 0 ? "-" + str : str;
    }

    //每逢三位数，插入一个逗号
    static void RecheckStringLength()
    {
        if (str.Length >= 4)
        {
            // Cuts the last three digits into the next slot and recurses. For 1234567 the array
            // becomes ["567", "234"] and the remaining string is "1".
            strings[figureInsertCommaIndex] = str.Substring(str.Length - 3);

            str = str.Remove(str.Length - 3);

            figureInsertCommaIndex++;

            RecheckStringLength();
        }
        else
        {
            for (int i = 0; i < strings.Length; i++)
            {
                // Appends the groups in reverse, turning "1" into "1,234,567".
                str = str + "," + strings[strings.Length - i - 1];
            }
        }
    }

    /// <summary>
    /// 替换指定位置 索引的 字符串
    /// </summary>
    /// <returns>The index.</returns>
    /// <param name="res">Res.</param>
    /// <param name="index">索引</param>
    /// <param name="str">替换的字符串</param>
    public static string ReplaceIndex(string res, int index, string str)
    {
        // Replaces exactly one character at index with the whole of str. For example, ("abcd", 1,
        // "XY") gives "aXYcd"; an index at or past the length makes Substring throw.
        return res.Substring(0, index) + str + res.Substring(index + 1);
    }
}
