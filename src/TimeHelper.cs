using System;
using UnityEngine;

public class TimeHelper
{
    public TimeHelper()
    {
    }

    /// <summary>
    /// Hours are not capped at 24: 90061 seconds gives "25:01:01". Negative input yields negative
    /// fields.
    /// </summary>
    public static string GetString(int second)
    {
        int num = second / 3600;
        int num2 = second % 3600 / 60;
        int num3 = second % 3600 % 60;
        return string.Format("{0:00}:{1:00}:{2:00}", num, num2, num3);
    }

    /// <summary>
    /// 90061 seconds gives "1天1时1分1秒"; fields are not zero-padded.
    /// </summary>
    public static string GetStringToChinese(int second)
    {
        int num = second / 86400;
        int num2 = second % 86400 / 3600;
        int num3 = second % 86400 % 3600 / 60;
        int num4 = second % 86400 % 3600 % 60;
        string result = string.Concat(new object[]
        {
            num,
            "天",
            num2,
            "时",
            num3,
            "分",
            num4,
            "秒"
        });
        return result;
    }

    public static DateTime GetTime(long time)
    {
        // The epoch is shifted to local time, so results are local, not UTC.
        DateTime dateTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros multiplies seconds by 10^7 to get ticks; a negative time makes the
        // parse produce a wrong value.
        long num = long.Parse(time.ToString() + "0000000");
        TimeSpan value = new TimeSpan(num);
        return dateTime.Add(value);
    }

    public static long ConvertDateTimeInt(DateTime time)
    {
        DateTime d = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Fractional seconds are truncated toward zero.
        return (long)(time - d).TotalSeconds;
    }
}
