/*
 * Registers a high-importance Android notification channel in Awake, then in Start clears all
 * pending and shown notifications and schedules one reminder on that channel for a day later.
 * Because it clears first, each launch replaces the earlier reminder instead of stacking them.
 */
using UnityEngine;
using Unity.Notifications.Android;
using System;

public class LocalNotificationManager : MonoBehaviour
{
    void Awake()
    {
        AndroidNotificationChannel notificationChannel = new AndroidNotificationChannel()
        {
            Id = "channel_id",
            Name = "Default Channel",
            Importance = Importance.High,
            Description = "Generic notifications"
        };
        // The channel must exist before Start sends on "channel_id"; Awake runs first, so it does.
        AndroidNotificationCenter.RegisterNotificationChannel(notificationChannel);

    }

    // Start is called before the first frame update
    void Start()
    {
        AndroidNotificationCenter.CancelAllScheduledNotifications();
        AndroidNotificationCenter.CancelAllNotifications();
        AndroidNotification notification = new AndroidNotification()
        {
            Title = "First Hi",
            Text = "Now notification works with text.",
            FireTime = DateTime.Now.AddDays(1),
            LargeIcon = "large_icon"
        };
        AndroidNotificationCenter.SendNotification(notification, "channel_id");
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
