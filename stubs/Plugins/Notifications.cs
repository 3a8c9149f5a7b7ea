// Stand-in for Simple Android Notifications: prints what would be scheduled, with
// "[Notification]".
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell,
        Star
    }

    public static class NotificationManager
    {
        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            Console.WriteLine("[Notification] in " + delay + ": " + title + " - " + message);
            return 0;
        }

        public static void CancelAll()
        {
            Console.WriteLine("[Notification] CancelAll");
        }
    }
}
