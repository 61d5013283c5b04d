// Stand-in for the vendor's PeerMedia engine and the receiver it talks to: the types that the
// program hands to the engine and gets back from it.
using System;
using System.Collections.Generic;

namespace PeerMedia
{
    public delegate void NotificationHandler(Dictionary<string, object> theData);

    public delegate void CommandHandler(Dictionary<string, object> InData, Dictionary<string, object> OutData);

    public enum PMDomainStatus
    {
        LoggedOut,
        LoggingIn,
        LoggedIn,
        LoggingOut,
        Failed
    }

    public enum PMCheckPointType
    {
        Request_New_Origin_Source_URL
    }

    public enum PMPlayerError
    {
        Error_NoError,
        Error_AuthenticationFailed,
        Error_Command_HandlerNotFound,
        Error_Command_ParseError,
        Error_FeatureNotSupport,
        Error_OtherError,
        Error_PeerNotAccept,
        Error_PeerUnreachable
    }

    public enum BelongingsState
    {
        DS_LOST = 0,
        DS_FOUND = 1
    }

    public enum DiscoveryWay
    {
        DC_MANUAL,
        DC_Lan,
        DC_Jingle
    }

    public class BelongingsRecordManaged
    {
        public bool m_bValid;
        public uint m_SupportedFeatures;
        public uint m_WantedFeature;
        public string m_Name;
        public string m_Password;
        public string m_Address;
        public string m_Options;
        public int m_Port;
        public int m_DeviceType;
        public BelongingsState m_DiscoveringState;
        public DiscoveryWay m_CommWay;
        public IntPtr m_UID;
        public int m_UIDLength;
        public IntPtr m_MAC;
        public int m_MACLength;
        public string jid;
        public string serverType;
        public bool xmppSupport;
        public int xfOptions;
        public uint wanIP;
        public ushort wanAuthPort;
        public ushort wanAudioPort;
        public ushort wanVideoPort;
        public IntPtr DomainHandle;
    }
}
