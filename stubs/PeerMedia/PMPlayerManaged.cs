// Stand-in for the vendor's PeerMedia engine and the receiver it talks to: the player, which
// signs in to the domains and streams the desktop to one receiver.
using System.Collections.Generic;
using System.Threading;

namespace PeerMedia
{
    public class PMPlayerManaged
    {
        private readonly BelongingsManagerManaged belongingsManager;
        private readonly CommandManagerManaged commandManager = new CommandManagerManaged();
        /// <summary>
        /// Each logged-in domain, with the notification name it logged in with.
        /// </summary>
        private readonly Dictionary<string, string> domains = new Dictionary<string, string>();
        /// <summary>
        /// The address of the receiver being streamed to, or null.
        /// </summary>
        internal volatile string StreamingAddress;

        public PMPlayerManaged()
        {
            belongingsManager = new BelongingsManagerManaged(this);
        }

        /// <summary>
        /// The stand-in has nothing to set up.
        /// </summary>
        public void Init()
        {
        }

        public void StartService()
        {
        }

        public BelongingsManagerManaged GetBelongingsManager()
        {
            return belongingsManager;
        }

        public CommandManagerManaged GetCommandManager()
        {
            return commandManager;
        }

        /// <summary>
        /// Posts LoggingIn and then LoggedIn, or Failed for an empty user name, on a background thread.
        /// </summary>
        public void LoginDomain(string domain, string user, string password, string notificationName)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                PostState(notificationName, PMDomainStatus.LoggingIn);
                if (string.IsNullOrEmpty(user))
                {
                    PostState(notificationName, PMDomainStatus.Failed);
                    return;
                }
                lock (domains)
                {
                    domains[domain] = notificationName;
                }
                PostState(notificationName, PMDomainStatus.LoggedIn);
            });
        }

        public void LogoutDomain(string domain)
        {
            string notificationName;
            lock (domains)
            {
                if (!domains.TryGetValue(domain, out notificationName))
                {
                    return;
                }
                domains.Remove(domain);
            }
            ThreadPool.QueueUserWorkItem(delegate
            {
                PostState(notificationName, PMDomainStatus.LoggingOut);
                PostState(notificationName, PMDomainStatus.LoggedOut);
            });
        }

        internal bool IsLoggedIn(string domain)
        {
            lock (domains)
            {
                return domains.ContainsKey(domain);
            }
        }

        private static void PostState(string notificationName, PMDomainStatus status)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["STATE"] = status;
            NotificationManagerManaged.defaultNotificationManager().PostNotification(notificationName, data);
        }

        public PMPlayerError PlayMedia(BelongingsRecordManaged record)
        {
            PMPlayerError result = PMPlayerError.Error_PeerUnreachable;
            if (Receiver.Find(record.m_Address) != null)
            {
                StreamingAddress = record.m_Address;
                result = PMPlayerError.Error_NoError;
            }
            Log.Write("PlayMedia " + record.m_Name + " " + record.m_Address + ":" + record.m_Port + " feature " + record.m_WantedFeature + " -> " + result);
            return result;
        }

        public void SuspendMedia()
        {
            Log.Write("SuspendMedia " + StreamingAddress);
        }

        public void ResumeMedia()
        {
            Log.Write("ResumeMedia " + StreamingAddress);
        }

        public void StopMedia()
        {
            Log.Write("StopMedia " + StreamingAddress);
            StreamingAddress = null;
        }
    }
}
