/*
 * Static helpers for formatting times and currency, checking screen visibility and digit-only
 * strings, and capturing screenshots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCommonlyMethod : MonoBehaviour
{
    public static string Format_Time_mm_ss_ms(float t)
    {
        // Worked example: 125.456 becomes "125.46", so ms "46" and whole seconds 125 give 2
        // minutes and 5 seconds, shown as "2:05.46".
        string rt_str = t.ToString("f2");

        string ms_str = rt_str.Remove(0, rt_str.Length - 2);

        // Removes the decimal separator and both decimals, whatever character the separator is.
        rt_str = rt_str.Remove(rt_str.Length - 3);

        int seconds = int.Parse(rt_str);

        int m_int = seconds / 60;

        seconds = seconds % 60;

        rt_str = seconds.ToString();

        if (rt_str.Length == 1)
            rt_str = "0" + rt_str;

        return m_int + ":" + rt_str + "." + ms_str;
    }

    public static string Format_Time_ss_ms(float t)
    {
        // For example 7.5 gives "7.50", split into "7" and "50"; minutes are not split out.
        string rt_str = t.ToString("f2");

        string ms_str = rt_str.Remove(0, rt_str.Length - 2);

        rt_str = rt_str.Remove(rt_str.Length - 3);

        return rt_str + "." + ms_str;
    }

    //分 秒
    public static string Format_Time_mm_ss(float t)
    {
        string rt_str = t.ToString("f2");

        rt_str = rt_str.Remove(rt_str.Length - 3);

        int seconds = int.Parse(rt_str);

        int m_int = seconds / 60;

        seconds = seconds % 60;

        rt_str = seconds.ToString();

        if (rt_str.Length == 1)
            rt_str = "0" + rt_str;

        return m_int + ":" + rt_str;
    }

    public static string Format_Time_hh_mm_ss(int sceond)
    {
        // For example 3725 gives "1:02:05"; minutes and seconds are zero-padded, and hours are
        // not.
        int hours = Mathf.FloorToInt(sceond / 60f / 60);
        int minute = Mathf.FloorToInt(sceond / 60f) % 60;
        int second = sceond % 60;

        string h = hours.ToString();
        string m = minute.ToString();
        string s = second.ToString();
        if (m.Length == 1)
        {
            m = "0" + m;
        }

        if (s.Length == 1)
        {
            s = "0" + s;
        }

        return h + ":" + m + ":" + s;
    }

    /// <summary>
    /// Working state for Format_Currency and RecheckStringLength, shared between calls and reset at
    /// the start of each Format_Currency call.
    /// </summary>
    static string str;
    static string[] strings;
    static int figureInsertCommaIndex;
    static Camera mainCam;

    public static string Format_Currency(int num)
    {
        figureInsertCommaIndex = 0;
        str = num.ToString();
        // strings gets one slot per comma: 1234567 (7 digits) needs 2, and 123456 (6 digits) needs
        // 6/3 − 1 = 1.
        int strLength = Mathf.FloorToInt(str.Length / 3);
        if (str.Length <= 3)
        {
            return str;
        }
        else
        {
            if (str.Length % 3 == 0)
            {
                strLength -= 1;
            }
        }
        strings = new string[strLength];
        RecheckStringLength();
        return str;
    }

    static void RecheckStringLength()
    {
        // Peels off three digits from the right each time: "1234567" gives "567", then "234",
        // leaving "1", and the groups are appended in reverse to give "1,234,567".
        if (str.Length >= 4)
        {
            strings[figureInsertCommaIndex] = str.Substring(str.Length - 3);
            str = str.Remove(str.Length - 3);
            figureInsertCommaIndex++;
            RecheckStringLength();
        }
        else
        {
            for (int i = 0; i < strings.Length; i++)
            {
                str = str + "," + strings[strings.Length - i - 1];
            }
        }
    }

    public static string ReplaceIndex(string res, int index, string str)
    {
        // Replaces the single character at index with str, for example ("abc", 1, "XY") gives
        // "aXYc".
        return res.Substring(0, index) + str + res.Substring(index + 1);
    }

    public static bool CheckVisible(Transform _transform)
    {
        if (mainCam == null)
        {
            // Cached in a static field after the first lookup of the GameCamera-tagged object.
            mainCam = GameObject.FindGameObjectWithTag("GameCamera").GetComponent<GameCamera>().myCamera;
        }
        Vector3 screenPos = mainCam.WorldToScreenPoint(_transform.position);
        Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);
        // Rect.Contains with a Vector3 tests only x and y, so depth is ignored.
        if (!screenRect.Contains(screenPos))
        {
            return false;
        }
        return true;
    }

    public static bool IsNum(string str)
    {
        // Accepts only ASCII 0–9; an empty string returns true.
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] < '0' || str[i] > '9')
                return false;
        }
        return true;
    }

    public static IEnumerator CaptureScreenshot(string name)
    {
        Application.CaptureScreenshot(name);
        float time = Time.time;
        bool succeeded = false;
        // Polls each frame until the file exists or one second has passed, then logs the name or a
        // fixed error message.
        yield return new WaitUntil(() => 
        {
            succeeded = System.IO.File.Exists(name);
            return succeeded || Time.time - time > 1f;
        });
        string str = name;
        if (!succeeded)
        {
            str = "截屏出错！";
        }
        Debug.Log(str);
    }
}
