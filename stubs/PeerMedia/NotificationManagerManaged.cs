// Stand-in for the vendor's PeerMedia engine and the receiver it talks to: the engine's
// notification centre. Each posted notification, but for the scan reports, goes to the log.
using System.Collections.Generic;

namespace PeerMedia
{
    public class NotificationManagerManaged
    {
        internal const string ScanStatus = "PM_Notification_Belongings_Scan_Status";
        private static readonly NotificationManagerManaged shared = new NotificationManagerManaged();
        private readonly Dictionary<string, List<NotificationHandler>> handlers = new Dictionary<string, List<NotificationHandler>>();

        public static NotificationManagerManaged defaultNotificationManager()
        {
            return shared;
        }

        public void AddNotification(string name, NotificationHandler handler)
        {
            lock (handlers)
            {
                if (!handlers.ContainsKey(name))
                {
                    handlers[name] = new List<NotificationHandler>();
                }
                handlers[name].Add(handler);
            }
        }

        /// <summary>
        /// Calls the handlers on the caller's thread, outside the lock, so a handler may add or post.
        /// </summary>
        public void PostNotification(string name, Dictionary<string, object> data)
        {
            if (name == "PM_Player_Config_LogFile")
            {
                Log.Path = (string)data["VALUE"];
            }
            if (name != ScanStatus)
            {
                Log.Write("Notification " + name + " " + Log.Format(data));
            }
            NotificationHandler[] list;
            lock (handlers)
            {
                if (!handlers.ContainsKey(name))
                {
                    return;
                }
                list = handlers[name].ToArray();
            }
            foreach (NotificationHandler handler in list)
            {
                handler(data);
            }
        }
    }
}
