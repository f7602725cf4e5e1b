/*
 * Turns second counts into readable strings, and converts between second timestamps and local
 * DateTime values; GetTime and ConvertDateTimeInt compute the epoch the same way, so converting
 * one way and back returns the original second.
 */
using System;
using UnityEngine;

public class TimeHelper
{
    public TimeHelper()
    {
    }

    public static string GetString(int second)
    {
        // Hours are not wrapped at 24, so 90000 gives "25:00:00"; 3725 gives "01:02:05".
        int hours = second / 3600;
        int minutes = second % 3600 / 60;
        int seconds = second % 3600 % 60;
        return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
    }

    public static string GetStringToChinese(int second)
    {
        // 90061 gives 1 day, 1 hour, 1 minute, 1 second.
        int days = second / 86400;
        int hours = second % 86400 / 3600;
        int minutes = second % 86400 % 3600 / 60;
        int seconds = second % 86400 % 3600 % 60;
        return string.Concat(new object[]
        {
            days,
            "天",
            hours,
            "时",
            minutes,
            "分",
            seconds,
            "秒"
        });
    }

    public static DateTime GetTime(long time)
    {
        DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros multiplies the seconds by 10^7, the number of ticks in one second.
        long ticks = long.Parse(time.ToString() + "0000000");
        TimeSpan value = new TimeSpan(ticks);
        return epoch.Add(value);
    }

    public static long ConvertDateTimeInt(DateTime time)
    {
        DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        return (long)(time - epoch).TotalSeconds;
    }
}
