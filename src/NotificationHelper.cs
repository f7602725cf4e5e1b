/*
 * Static entry points for scheduling a notification, either by hour and minute or by date, and for
 * clearing notifications; each body is empty, so calls have no effect.
 */
using System;
using UnityEngine;

public class NotificationHelper
{
    public NotificationHelper()
    {
    }

    public static void NotificationMessage(string message, int hour, int minute, bool isRepeatDay)
    {
    }

    public static void NotificationMessage(string message, DateTime newDate, bool isRepeatDay)
    {
    }

    public static void CleanNotification()
    {
    }
}
