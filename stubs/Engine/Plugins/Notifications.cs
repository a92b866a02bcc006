// Stands in for Unity's Android notifications package (Unity.Notifications.Android): keeps the
// registered channels and the scheduled notifications, and prints what it schedules and cancels.
using System;
using System.Collections.Generic;

namespace Unity.Notifications.Android
{
    public enum Importance { High }

    public class AndroidNotificationChannel
    {
        public string Id, Name, Description;
        public Importance Importance;
    }

    public class AndroidNotification
    {
        public string Title, Text, LargeIcon;
        public DateTime FireTime;
    }

    public static class AndroidNotificationCenter
    {
        public static readonly List<AndroidNotificationChannel> Channels = new List<AndroidNotificationChannel>();
        public static readonly List<AndroidNotification> Scheduled = new List<AndroidNotification>();

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            Channels.RemoveAll(c => c.Id == channel.Id);
            Channels.Add(channel);
        }

        /// <summary>
        /// Returns nothing, unlike the package's SendNotification, which returns the notification's
        /// int id.
        /// </summary>
        public static void SendNotification(AndroidNotification notification, string channelId)
        {
            Scheduled.Add(notification);
            UnityEngine.Debug.Log("notification scheduled on " + channelId + " for " + notification.FireTime + ": " + notification.Title + " - " + notification.Text);
        }

        public static void CancelAllScheduledNotifications()
        {
            UnityEngine.Debug.Log("notifications cancelled: " + Scheduled.Count);
            Scheduled.Clear();
        }

        public static void CancelAllNotifications()
        {
            CancelAllScheduledNotifications();
        }
    }
}
