// Stand-in for the native SIP user-agent library's exported object: SipConnection, constructed in
// place in a 5992-byte unmanaged block that _SipConnection allocates, and the account and session
// structs it takes by pointer. The block holds only a handle; the state lives in a UserAgent.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PCApp.Connections
{
    /// <summary>UTF-16 strings sipUri@0, sipUser@512, sipPass@1024, sipServer@1536, int sipServerPort@2048,
    /// sipUaIp@2052, int sipUaPort@2564, int sipExpires@2568, sipExternalNatIp@2572, int sipExternalNatPort@3084.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 3088)]
    public struct sip_account_info_t { }

    /// <summary>sip_uri@0, a_ip@512, int a_port@768, int a_media_type[20]@772, int a_status@852, v_ip@856,
    /// int v_port@1112, int v_media_type[20]@1116, int v_status@1196.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 1200)]
    public struct session_info_t_w { }

    [StructLayout(LayoutKind.Sequential, Size = 5992)]
    public unsafe struct SipConnection
    {
        private int m_handle;

        static readonly Dictionary<int, UserAgent> s_agents = new Dictionary<int, UserAgent>();
        static int s_next;

        UserAgent Ua
        {
            get { lock (s_agents) { UserAgent ua; s_agents.TryGetValue(m_handle, out ua); return ua; } }
        }

        public SipConnection* Construct()
        {
            lock (s_agents) { m_handle = ++s_next; s_agents[m_handle] = new UserAgent(); }
            fixed (SipConnection* self = &this) return self;
        }

        public void Destruct()
        {
            UserAgent ua = Ua;
            if (ua == null) return;
            ua.Uninitialize();
            lock (s_agents) s_agents.Remove(m_handle);
            m_handle = 0;
        }

        public int Initialize(sip_account_info_t* account, int connectionId, IntPtr statusCallback, IntPtr eventsCallback, IntPtr infoCallback, IntPtr messageCallback)
        {
            return Ua.Initialize((byte*)account, connectionId, statusCallback, eventsCallback, infoCallback, messageCallback);
        }
        public int Uninitialize() { return Ua.Uninitialize(); }
        public int Register(int onoff, int reserved) { return Ua.Register(onoff); }
        public int Call(int expire, char* domain, int flag, session_info_t_w* session) { return Ua.Call(expire, Str(domain), (byte*)session); }
        public int Pickup(session_info_t_w* session) { return Ua.Pickup((byte*)session); }
        public int Reply18x(int earlyMedia, int withSdp, session_info_t_w* session) { return Ua.Reply18x(earlyMedia != 0, withSdp != 0, (byte*)session); }
        public int Reply200ForReInvite(session_info_t_w* session) { return Ua.Reply200ForReInvite((byte*)session); }
        public int HangUp(int reserved) { return Ua.HangUp(); }
        public int GetConnectionStatus() { return Ua.Status; }
        public int GetConnectionStatusWPARAM() { return Ua.WParam; }
        public int GetConnectionStatusLPARAM() { return Ua.LParam; }
        public int GetSessionDirection() { return Ua.Direction; }
        public int GetConnectionId() { return Ua.ConnectionId; }
        public int GetPeerNumber() { return Ua.PeerNumber; }
        public int GetPeerSessionInfo(session_info_t_w* session) { return Ua.GetSession(true, (byte*)session); }
        public int GetSelfSessionInfo(session_info_t_w* session) { return Ua.GetSession(false, (byte*)session); }

        public int SendMesg(int peerNumber, char* domain, char* contentType, char* contentEncoding, byte* content, int contentLength, int onDialogFlag)
        {
            return Ua.Send("MESSAGE", peerNumber, Str(domain), Str(contentType), Str(contentEncoding), Bytes(content, contentLength), onDialogFlag);
        }
        public int SendInfo(int peerNumber, char* domain, char* contentType, char* contentEncoding, byte* content, int contentLength, int onDialogFlag)
        {
            return Ua.Send("INFO", peerNumber, Str(domain), Str(contentType), Str(contentEncoding), Bytes(content, contentLength), onDialogFlag);
        }

        static string Str(char* s) { return s == null ? null : new string(s); }
        static byte[] Bytes(byte* p, int n)
        {
            var b = new byte[Math.Max(n, 0)];
            if (p != null && n > 0) Marshal.Copy((IntPtr)p, b, 0, n);
            return b;
        }
    }
}
