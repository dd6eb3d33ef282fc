/*
 * Static date helpers: current time, string parsing, whole-second differences, a web time lookup,
 * and finding the nearest earlier given weekday. The string overload of GetLastDay parses and then
 * delegates to the DateTime overload, which strips the time of day by formatting and reparsing the
 * short date.
 */
using System.IO;
using System;
using System.Text.RegularExpressions;
using System.Net;

public class TimeTools
{
    // 返回UTC现在事件
    public static DateTime NowDateTime_Utc()
    {
        return DateTime.UtcNow;
    }

    // 返回现在时间
    public static DateTime NowDateTime()
    {
        return DateTime.Now;
    }

    // String时间转为DateTime时间
    public static DateTime StringToDateTime(String stringDateTime)
    {
        DateTime dateTime;
        // On a failed parse TryParse leaves DateTime.MinValue, which is returned without any
        // error.
        DateTime.TryParse(stringDateTime, out dateTime);
        return dateTime;
    }


    // 计算上一个时间到目标时间经过的时间
    // 参数一:大时间，参数二:小时间
    // 返回经过的秒数
    public static int GetTheLastDateTimeToTargetDateTimePassedSecond(DateTime targetDateTime, DateTime thsLastDateTime)
    {
        TimeSpan ts = targetDateTime - thsLastDateTime; 
        // The cast truncates toward zero: 10:00:05.9 minus 10:00:00 gives 5, and a smaller first
        // argument gives a negative count.
        return (int)ts.TotalSeconds;
    }

    public static DateTime GetNistTime()
    {
        // Stays MinValue when the response status isn't OK; an exception thrown by GetResponse
        // reaches the caller.
        DateTime dateTime = DateTime.MinValue;
        
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://nist.time.gov/actualtime.cgi?lzbc=siqm9b");
        request.Method = "GET";
        request.Accept = "text/html, application/xhtml+xml, */*";
        request.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.1; Trident/6.0)";
        request.ContentType = "application/x-www-form-urlencoded";
        request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        if (response.StatusCode == HttpStatusCode.OK)
        {
            using (StreamReader stream = new StreamReader(response.GetResponseStream()))
            {
                string html = stream.ReadToEnd();//<timestamp time="1395772696469995" delay="1395772696469995"/>
                // The lookbehind takes the text between time=" and the next quote.
                string time = Regex.Match(html, @"(?<=\btime="")[^""]*").Value;
                // The value is read as microseconds since 1970, so dividing by 1000 gives
                // milliseconds, e.g. 1500000000000000 becomes 1500000000000 ms. The epoch DateTime
                // has unspecified kind, which ToLocalTime treats as UTC.
                double milliseconds = Convert.ToInt64(time) / 1000.0;
                dateTime = new DateTime(1970, 1, 1).AddMilliseconds(milliseconds).ToLocalTime();
            }
        }
        return dateTime;
    }

    /// <summary>
    /// string类型转换为DateTime类型
    /// 计算某日期当天或之前最近的指定星期几
    /// </summary>
    public static DateTime GetLastDay(string dateTime, DayOfWeek lastDayOfWeek)
    {
        return GetLastDay(StringToDateTime(dateTime), lastDayOfWeek);
    }

    /// <summary>
    /// 计算某日期当天或之前最近的指定星期几
    /// </summary>
    public static DateTime GetLastDay(DateTime dateTime, DayOfWeek lastDayOfWeek)
    {
        // Walks back one day at a time until the weekday matches: from a Thursday asking for
        // Monday it steps back 3 days, and a date already on that weekday is kept.
        if (dateTime.DayOfWeek != lastDayOfWeek)
            for (; dateTime.DayOfWeek != lastDayOfWeek; dateTime = dateTime.AddDays(-1))
            { }
        // Round-tripping through the short date string drops the time of day, leaving midnight of
        // the found date.
        dateTime = StringToDateTime(dateTime.ToShortDateString());
        return dateTime;
    }

	
}
