// Stand-in for the vendor's PeerMedia engine and the receiver it talks to: the scan, which reports
// the receivers of Receivers.txt every two seconds while it runs.
using System;
using System.Collections.Generic;
using System.Threading;

namespace PeerMedia
{
    public class BelongingsManagerManaged
    {
        private readonly PMPlayerManaged player;
        private readonly object sync = new object();
        private int scans;
        private Thread thread;
        /// <summary>
        /// The receivers found by the last scan, by jid for Jingle and by address for the LAN.
        /// </summary>
        private Dictionary<string, Receiver> reported = new Dictionary<string, Receiver>();

        internal BelongingsManagerManaged(PMPlayerManaged player)
        {
            this.player = player;
        }

        /// <summary>
        /// The scan runs while more Start than Stop calls have been made.
        /// </summary>
        public void StartScanBelongings()
        {
            lock (sync)
            {
                scans++;
                if (thread == null)
                {
                    thread = new Thread(Run);
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
        }

        public void StopScanBelongings()
        {
            lock (sync)
            {
                scans--;
            }
        }

        private void Run()
        {
            while (true)
            {
                bool scanning;
                lock (sync)
                {
                    scanning = scans > 0;
                }
                if (scanning)
                {
                    Scan();
                }
                Thread.Sleep(2000);
            }
        }

        private void Scan()
        {
            NotificationManagerManaged manager = NotificationManagerManaged.defaultNotificationManager();
            bool jingle = player.IsLoggedIn("LiveDomain_Jingle");
            List<Receiver> receivers = Receiver.List();
            Dictionary<string, Receiver> found = new Dictionary<string, Receiver>();
            foreach (Receiver receiver in receivers)
            {
                if (receiver.Jid == null || jingle)
                {
                    found[receiver.Jid ?? receiver.Address] = receiver;
                    manager.PostNotification(NotificationManagerManaged.ScanStatus, Report(receiver, BelongingsState.DS_FOUND));
                }
            }
            foreach (KeyValuePair<string, Receiver> before in reported)
            {
                if (!found.ContainsKey(before.Key))
                {
                    manager.PostNotification(NotificationManagerManaged.ScanStatus, Report(before.Value, BelongingsState.DS_LOST));
                }
            }
            reported = found;

            string streaming = player.StreamingAddress;
            if (streaming != null && receivers.Find(delegate(Receiver receiver) { return receiver.Address == streaming; }) == null)
            {
                player.StreamingAddress = null;
                Dictionary<string, object> data = new Dictionary<string, object>();
                data["CHECKPOINT"] = PMCheckPointType.Request_New_Origin_Source_URL;
                manager.PostNotification("Notification_CheckPoints", data);
            }
        }

        /// <summary>
        /// Each value is boxed as the type the program unboxes it to. The login code stays in the
        /// receiver.
        /// </summary>
        private static Dictionary<string, object> Report(Receiver receiver, BelongingsState state)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["Status"] = (int)state;
            data["m_SupportedFeatures"] = receiver.Features;
            data["m_WantedFeature"] = 0u;
            data["m_Name"] = receiver.Name;
            data["m_Password"] = string.Empty;
            data["m_Address"] = receiver.Address;
            data["m_Options"] = string.Empty;
            data["m_Port"] = 6618;
            data["m_DeviceType"] = 0;
            data["m_DiscoveringState"] = state;
            data["m_CommWay"] = receiver.Jid == null ? DiscoveryWay.DC_Lan : DiscoveryWay.DC_Jingle;
            data["m_UID"] = IntPtr.Zero;
            data["m_UIDLength"] = 0;
            data["m_MAC"] = IntPtr.Zero;
            data["m_MACLength"] = 0;
            data["jid"] = receiver.Jid ?? string.Empty;
            data["serverType"] = string.Empty;
            data["xmppSupport"] = receiver.Jid != null;
            data["xfOptions"] = 0;
            data["wanIP"] = 0u;
            data["wanAuthPort"] = (ushort)0;
            data["wanAudioPort"] = (ushort)0;
            data["wanVideoPort"] = (ushort)0;
            data["DomainHandle"] = IntPtr.Zero;
            return data;
        }
    }
}
