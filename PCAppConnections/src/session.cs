/*
 * Declares the status, media, register, error and event codes plus the account and session records
 * used for SIP connections. The imported interop namespace supplies the marshaling attributes that
 * give SipSessionInfo's two arrays a fixed inline layout when the struct is passed to unmanaged
 * memory.
 */
using System.Runtime.InteropServices;

namespace PCApp.Connections
{
    public enum SipConnectionStatus
    {
        Idle = 0x00000000,
        Offline = 0x00000004,
        Online = 0x00000008,
        Trying = 0x00000064,
        Ringing = 0x00000068,
        Getcall = 0x00000096,
        Connected = 0x000000C8,
        Disconnected = 0x000000CC,
    }

    public enum MediaStatus
    {
        Default = 0x00000000,
        /// <summary>
        /// Inactive is -1 and sits apart from the positive values, while Default is 0.
        /// </summary>
        Inactive = -1,
        SendOnly = 0x00000001,
        RecvOnly = 0x00000002,
        /// <summary>
        /// SendRecv is 3, which equals SendOnly (1) OR RecvOnly (2), even though the enum carries
        /// no Flags attribute.
        /// </summary>
        SendRecv = 0x00000003,
    }

    public enum SipRegisterParam
    {
        Off = 0x00000000,
        On = 0x00000001,
        Clear = 0x00000002,
    }

    public enum SipStatusRegisterDetail
    {
        SentRegister = 0x00000001,
        AuthFail = 0x0000000A,
        Retry = 0x00000014,
    }

    public enum SipStatusRingingDetail
    {
        Normal = 0x00000000,
        EarlyMedia = 0x00000001,
    }

    public enum SipErrorCode
    {
        Ok = 0x00000000,
        Error = 0x00004E20,
        NotInit = 0x00005208,
        BadConfig = 0x00005212,
        Param = 0x0000521C,
        Status = 0x00005226,
        SipStack = 0x00005230,
        Network = 0x0000523A,
        LoadDll = 0x00005244,
    }

    public enum SipEventCode
    {
        /// <summary>
        /// Declaration order is not numeric order: None (0x7918) is larger than Base (0x7530), so
        /// compare members by value.
        /// </summary>
        None = 0x00007918,
        Base = 0x00007530,
        RecvReInv = 0x00007922,
        SuccessReInv = 0x00007940,
        RecvErrorForReInv = 0x00007936,
        Recv200ForReInv = 0x0000792C,
        TimeoutReInv = 0x0000794A,
    }

    public enum SipSessionDirection
    {
        Outgoing = 0x00000000,
        Incoming = 0x00000001,
    }

    public struct SipAccountInfo
    {
        public string sipUri;
        public string sipUser;
        public string sipPass;
        public string sipServer;
        public int sipServerPort;
        public string sipUaIp;
        public int sipUaPort;
        public int sipExpires;
        public string sipExternalNatIp;
        public int sipExternalNatPort;
        public string sipTargetServiceDomain;
    }

    public struct SipSessionInfo
    {
        public string sip_uri;
        public string a_ip;
        public int a_port;
        /// <summary>
        /// When marshaled, this array is laid out inline as 16 four-byte integers rather than as a
        /// pointer.
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.I4)]
        public int[] a_media_type;
        public int a_status;
        public string v_ip;
        public int v_port;
        /// <summary>
        /// This array uses the same 16-integer inline layout and, like a_media_type, is null in a
        /// default-constructed struct.
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.I4)]
        public int[] v_media_type;
        public int v_status;
    }

}
