// Stand-in for Simple Android Notifications: prints what would be scheduled, with
// "[Notification]".
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Star
    }

    public static class NotificationManager
    {
        /// <summary>
        /// Prints instead of scheduling an Android notification, ignoring icon and color.
        /// </summary>
        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            Console.WriteLine("[Notification] in " + delay + ": " + title + " - " + message);
        }

        public static void CancelAll()
        {
            Console.WriteLine("[Notification] CancelAll");
        }
    }
}
