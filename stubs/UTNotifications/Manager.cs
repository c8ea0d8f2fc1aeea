// Stands in for the UTNotifications asset (local notifications): the Manager keeps what was scheduled.
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class ScheduledNotification
    {
        public int TriggerInSeconds;
        public string Title;
        public string Text;
        public int Id;
    }

    public class Manager
    {
        private static Manager instance;

        public static Manager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Manager();
                }
                return instance;
            }
        }

        // What is scheduled now, one entry an id; hosts read or clear it.
        public List<ScheduledNotification> Scheduled { get; } = new List<ScheduledNotification>();

        // A later notification with the same id replaces the earlier one.
        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            Scheduled.RemoveAll(n => n.Id == id);
            Scheduled.Add(new ScheduledNotification
            {
                TriggerInSeconds = triggerInSeconds,
                Title = title,
                Text = text,
                Id = id
            });
            Debug.Log("Notification " + id + " scheduled in " + triggerInSeconds + " s: \"" + title + "\" \"" + text + "\"");
        }
    }
}
