// Stand-in for UTNotifications' Manager (outside Unity asset): only what the game's scripts call.
// Local notifications are kept in memory; nothing is shown by the system.
using System.Collections.Generic;

namespace UTNotifications
{
    /// <summary>A scheduled local notification.</summary>
    public sealed class ScheduledNotification
    {
        public int Id { get; internal set; }

        public int TriggerInSeconds { get; internal set; }

        public string Title { get; internal set; }

        public string Text { get; internal set; }
    }

    public class Manager
    {
        private static Manager _instance;
        private readonly List<ScheduledNotification> _scheduled = new List<ScheduledNotification>();
        private bool _enabled = true;

        public static Manager Instance
        {
            get { return _instance ?? (_instance = new Manager()); }
        }

        public bool NotificationsEnabled()
        {
            return _enabled;
        }

        /// <summary>Turning notifications off also drops the scheduled ones.</summary>
        public void SetNotificationsEnabled(bool enabled)
        {
            _enabled = enabled;
            if (!enabled)
            {
                _scheduled.Clear();
            }
        }

        /// <summary>Schedules (or replaces, by id) a notification; ignored while disabled.</summary>
        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id)
        {
            if (!_enabled)
            {
                return;
            }

            CancelNotification(id);
            _scheduled.Add(new ScheduledNotification { Id = id, TriggerInSeconds = triggerInSeconds, Title = title, Text = text });
        }

        public void CancelNotification(int id)
        {
            _scheduled.RemoveAll(n => n.Id == id);
        }

        public void CancelAllNotifications()
        {
            _scheduled.Clear();
        }

        /// <summary>The notifications scheduled now.</summary>
        public IList<ScheduledNotification> ScheduledNotifications
        {
            get { return _scheduled.AsReadOnly(); }
        }
    }
}
