using System;
using UnityEngine;
#if PLATFORM_ANDROID
using Unity.Notifications.Android;
#endif

public class LocalNotification {

    static bool isRequested = false;

    public static void RequestPermission()
    {
        if (isRequested)
        {
            return;
        }

        isRequested = true;

        #if PLATFORM_ANDROID
        AndroidNotificationCenter.RegisterNotificationChannel(new AndroidNotificationChannel
        {
            Id = "channel_id",
            Name = "Default Channel",
            Importance = Importance.High,
            Description = "Notification",
            LockScreenVisibility = LockScreenVisibility.Public
        });
        #endif
    }

    public static void SendNotification(TimeSpan delay, string title, string message, bool sound = true, bool vibrate = true, bool lights = true)
    {
        var notificationId = new System.Random().Next();
        SendNotification(notificationId, (long)((int)delay.TotalSeconds * 1000), title, message, sound, vibrate, lights);
    }

    public static void SendNotification(int id, TimeSpan delay, string title, string message, bool sound = true, bool vibrate = true, bool lights = true)
    {
        SendNotification(id, (long)((int)delay.TotalSeconds * 1000), title, message, sound, vibrate, lights);
    }

    public static void SendNotification(int id, long delayMs, string title, string message, bool sound = true, bool vibrate = true, bool lights = true)
    {
        CancelNotification(id);

        #if PLATFORM_ANDROID

        AndroidNotificationCenter.SendNotification(new AndroidNotification(title, message, DateTime.Now.AddMilliseconds(delayMs)), "default");

        #endif
    }

    public static void SendRepeatingNotification(TimeSpan delay, TimeSpan timeout, string title, string message, bool sound = true, bool vibrate = true, bool lights = true)
    {
        var notificationId = new System.Random().Next();
        SendRepeatingNotification(notificationId, (long)((int)delay.TotalSeconds * 1000), (long)(int)(timeout.TotalSeconds), title, message, sound, vibrate, lights);
    }

    public static void SendRepeatingNotification(int id, TimeSpan delay, TimeSpan timeout, string title, string message, bool sound = true, bool vibrate = true, bool lights = true)
    {
        SendRepeatingNotification(id, (long)((int)delay.TotalSeconds * 1000), (long)(int)(timeout.TotalSeconds), title, message, sound, vibrate, lights);
    }

    public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, string title, string message, bool sound = true, bool vibrate = true, bool lights = true)
    {
    }

    public static void CancelNotification(int id)
    {
    }
}
