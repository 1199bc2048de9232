// Stand-in for the native SIP user-agent library: the user agent behind one SipConnection.
// One UDP socket bound to sipUaIp:sipUaPort; REGISTER with digest and refresh, one call at a time
// (INVITE/18x/200/ACK/CANCEL/BYE, re-INVITE), MESSAGE and INFO; requests go to sipServer:sipServerPort,
// responses to where the request came from. Callbacks run on the receive thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace PCApp.Connections
{
    public delegate void SipStatusCallback(int connectionId, uint status, uint wParam, int lParam);
    public unsafe delegate void SipDataCallback(int connectionId, sbyte* content, int contentLength);

    internal class UserAgent
    {
        const int Ok = 0, NotInit = 21000, BadConfig = 21010, Status_ = 21030, Network = 21050, NoSession = 21040;
        const int Idle = 0, Offline = 4, Online = 8, Trying = 100, Ringing = 104, Getcall = 150, Connected = 200, Disconnected = 204;

        class Tx
        {
            public SipMsg Req; public DateTime Next, Deadline; public int Interval = 500; public bool Answered;
            public Action<SipMsg> OnResponse; public Action OnTimeout;
        }

        readonly object L = new object();
        readonly ConcurrentQueue<Action> m_events = new ConcurrentQueue<Action>();
        string m_user, m_pass, m_server, m_aor, m_host;   // m_host: ip:port put in Via/Contact
        int m_expires;
        IPEndPoint m_serverEp;
        Socket m_sock;
        volatile bool m_inited;
        SipStatusCallback m_statusCb, m_eventsCb;
        SipDataCallback m_infoCb, m_msgCb;
        readonly List<Tx> m_txs = new List<Tx>();
        readonly Dictionary<string, byte[]> m_answered = new Dictionary<string, byte[]>();

        public int Status, WParam, LParam, Direction, PeerNumber, ConnectionId;

        // registration
        bool m_regWanted;
        string m_regCallId = SipMsg.NewId(), m_regTag = SipMsg.NewId();
        int m_regCseq;
        DateTime m_regRefresh = DateTime.MaxValue;
        string m_challenge; bool m_challengeProxy;

        // the call (one dialog)
        string m_callId, m_localTag, m_remoteTag, m_localUri, m_remoteUri, m_target;
        int m_cseq;
        SipMsg m_invite;           // our INVITE (outgoing) or theirs (incoming)
        IPEndPoint m_inviteFrom;   // where their INVITE came from
        Tx m_inviteTx;
        bool m_cancelling; DateTime m_cancelDeadline = DateTime.MaxValue;
        byte[] m_ok; IPEndPoint m_okTo; DateTime m_okNext = DateTime.MaxValue; int m_okInterval;
        SipMsg m_reInvite; IPEndPoint m_reInviteFrom;
        SessionInfo m_self, m_peer;
        int m_sdpVersion = 1;

        public unsafe int Initialize(byte* a, int connectionId, IntPtr status, IntPtr events, IntPtr info, IntPtr message)
        {
            lock (L)
            {
                if (m_inited) return Status_;
                string uri = Str(a), uaIp = Str(a + 2052), natIp = Str(a + 2572);
                m_user = Str(a + 512); m_pass = Str(a + 1024); m_server = Str(a + 1536);
                int serverPort = *(int*)(a + 2048), uaPort = *(int*)(a + 2564), natPort = *(int*)(a + 3084);
                m_expires = *(int*)(a + 2568) > 0 ? *(int*)(a + 2568) : 3600;
                m_aor = uri != "" ? uri : "sip:" + m_user + "@" + m_server;
                m_host = natIp != "" && natPort > 0 ? natIp + ":" + natPort : (uaIp != "" ? uaIp : "127.0.0.1") + ":" + uaPort;
                ConnectionId = connectionId;
                m_statusCb = Cb<SipStatusCallback>(status); m_eventsCb = Cb<SipStatusCallback>(events);
                m_infoCb = Cb<SipDataCallback>(info); m_msgCb = Cb<SipDataCallback>(message);
                try
                {
                    IPAddress ip;
                    if (!IPAddress.TryParse(m_server, out ip)) ip = Array.Find(Dns.GetHostAddresses(m_server), x => x.AddressFamily == AddressFamily.InterNetwork);
                    m_serverEp = new IPEndPoint(ip, serverPort > 0 ? serverPort : 5060);
                }
                catch (Exception) { return BadConfig; }
                try
                {
                    m_sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    m_sock.Bind(new IPEndPoint(uaIp != "" ? IPAddress.Parse(uaIp) : IPAddress.Any, uaPort));
                }
                catch (Exception) { if (m_sock != null) m_sock.Close(); m_sock = null; return Network; }
                Status = Idle; WParam = LParam = 0;
                m_inited = true;
                var t = new Thread(Loop) { IsBackground = true, Name = "SipStack " + connectionId };
                t.Start(m_sock);
                return Ok;
            }
        }

        public int Uninitialize()
        {
            lock (L)
            {
                if (!m_inited) return Status_;
                QuietHangUp();
                if (m_regWanted || Status != Idle) SendRegister(0, false);
                m_regWanted = false; m_regRefresh = DateTime.MaxValue;
                m_inited = false;
                m_sock.Close();
                m_sock = null;
                m_txs.Clear();
                Status = Idle; WParam = LParam = 0;
                return Ok;
            }
        }

        public int Register(int onoff)
        {
            lock (L)
            {
                if (!m_inited) return NotInit;
                if (onoff == 1)
                {
                    if (Status != Idle) return Status_;
                    m_regWanted = true;
                    SendRegister(m_expires, false);
                    SetStatus(Offline, 1, 0);
                }
                else
                {
                    QuietHangUp();
                    m_regWanted = false; m_regRefresh = DateTime.MaxValue;
                    m_txs.RemoveAll(t => t.Req.Method == "REGISTER");
                    if (Status != Idle) { SendRegister(0, false); SetStatus(Idle, 0, 0); }
                }
                return Ok;
            }
        }

        public unsafe int Call(int expire, string domain, byte* session)
        {
            lock (L)
            {
                if (!m_inited) return NotInit;
                if (Status != Online) return Status_;
                PeerNumber = expire; Direction = 0;
                m_self = SessionInfo.Read(session); m_peer = null;
                string uri = "sip:" + expire + "@" + (string.IsNullOrEmpty(domain) ? m_server : domain);
                m_callId = SipMsg.NewId(); m_localTag = SipMsg.NewId(); m_remoteTag = null; m_cseq = 1;
                m_localUri = "<" + m_aor + ">"; m_remoteUri = "<" + uri + ">"; m_target = uri;
                m_cancelling = false; m_cancelDeadline = DateTime.MaxValue; m_reInvite = null;
                var req = DialogRequest("INVITE", uri, m_cseq);
                req.Add("Contact", Contact()).Add("Expires", expire.ToString()).SetBody("application/sdp", Sdp());
                m_invite = req;
                // Together with Tick, this call ends with 408 after 8 seconds without a final
                // response, unless a provisional response has marked the transaction answered. RFC
                // 3261 sets Timer B for this to 64*T1, which is 32 seconds with T1 at 500 ms.
                m_inviteTx = Start(req, OnInviteResponse, () => EndCall(408), 8000);
                SetStatus(Trying, 0, 0);
                return Ok;
            }
        }

        public unsafe int Pickup(byte* session)
        {
            lock (L)
            {
                if (!m_inited) return NotInit;
                if (Status != Getcall) return Status_;
                m_self = SessionInfo.Read(session);
                var ok = m_invite.Reply(200, "OK", m_localTag).Add("Contact", Contact()).SetBody("application/sdp", Sdp());
                SendReply(m_invite, m_inviteFrom, ok);
                m_ok = ok.ToBytes(); m_okTo = m_inviteFrom; m_okInterval = 500; m_okNext = DateTime.Now.AddMilliseconds(500);
                SetStatus(Connected, 0, 0);
                return Ok;
            }
        }

        public unsafe int Reply18x(bool earlyMedia, bool withSdp, byte* session)
        {
            lock (L)
            {
                if (!m_inited) return NotInit;
                if (Status != Getcall) return Status_;
                SipMsg r;
                if (earlyMedia)
                {
                    r = m_invite.Reply(183, "Session Progress", m_localTag).Add("Contact", Contact());
                    if (withSdp) { m_self = SessionInfo.Read(session); r.SetBody("application/sdp", Sdp()); }
                }
                else r = m_invite.Reply(180, "Ringing", m_localTag).Add("Contact", Contact());
                SendReply(m_invite, m_inviteFrom, r);
                return Ok;
            }
        }

        public unsafe int Reply200ForReInvite(byte* session)
        {
            lock (L)
            {
                if (!m_inited) return NotInit;
                if (m_reInvite == null) return Status_;
                m_self = SessionInfo.Read(session);
                var ok = m_reInvite.Reply(200, "OK", null).Add("Contact", Contact()).SetBody("application/sdp", Sdp());
                SendReply(m_reInvite, m_reInviteFrom, ok);
                m_reInvite = null;
                return Ok;
            }
        }

        public int HangUp()
        {
            lock (L)
            {
                if (!m_inited) return NotInit;
                if (Direction == 0 && (Status == Trying || Status == Ringing))
                {
                    if (m_cancelling) return Ok;
                    SendCancel();
                    return Ok;
                }
                if (Status == Getcall)
                {
                    SendReply(m_invite, m_inviteFrom, m_invite.Reply(603, "Decline", m_localTag));
                    EndCall(603);
                    return Ok;
                }
                if (Status == Connected)
                {
                    Start(DialogRequest("BYE", m_target, ++m_cseq), null, null, 4000);
                    EndCall(0);
                    return Ok;
                }
                return Status_;
            }
        }

        public unsafe int GetSession(bool peer, byte* p)
        {
            lock (L)
            {
                var s = peer ? m_peer : m_self;
                if (s == null) return NoSession;
                s.Write(p);
                return Ok;
            }
        }

        public int Send(string method, int peerNumber, string domain, string contentType, string encoding, byte[] body, int onDialog)
        {
            lock (L)
            {
                if (!m_inited) return NotInit;
                SipMsg req;
                if (onDialog == 1)
                {
                    if (m_callId == null || (Status != Connected && Status != Ringing && Status != Getcall)) return Status_;
                    req = DialogRequest(method, m_target, ++m_cseq);
                }
                else
                {
                    string uri = "sip:" + peerNumber + "@" + (string.IsNullOrEmpty(domain) ? m_server : domain);
                    req = SipMsg.Request(method, uri, m_host, "<" + m_aor + ">;tag=" + SipMsg.NewId(), "<" + uri + ">", SipMsg.NewId(), 1);
                }
                req.SetBody(string.IsNullOrEmpty(contentType) ? "text/plain" : contentType, body);
                if (!string.IsNullOrEmpty(encoding)) req.Set("Content-Transfer-Encoding", encoding);
                Start(req, null, null, 4000);
                return Ok;
            }
        }

        // ---- internals (called with L held) ----

        void SetStatus(int s, int w, int l)
        {
            Status = s; WParam = w; LParam = l;
            var cb = m_statusCb; int id = ConnectionId;
            if (cb != null) m_events.Enqueue(() => cb(id, (uint)s, (uint)w, l));
        }

        unsafe void RaiseData(SipDataCallback cb, byte[] body)
        {
            int id = ConnectionId;
            var copy = new byte[body.Length + 1];
            body.CopyTo(copy, 0);
            if (cb != null) m_events.Enqueue(() => { fixed (byte* p = copy) cb(id, (sbyte*)p, body.Length); });
        }

        string Contact() { return "<sip:" + m_user + "@" + m_host + ">"; }
        byte[] Sdp() { return m_self.ToSdp(m_host.Split(':')[0], m_sdpVersion++); }

        SipMsg DialogRequest(string method, string uri, int cseq)
        {
            return SipMsg.Request(method, uri, m_host, m_localUri + ";tag=" + m_localTag,
                m_remoteUri + (m_remoteTag != null ? ";tag=" + m_remoteTag : ""), m_callId, cseq);
        }

        void SendTo(byte[] b, IPEndPoint ep)
        {
            try { if (m_sock != null) m_sock.SendTo(b, ep); } catch (Exception) { }
        }

        void SendReply(SipMsg req, IPEndPoint to, SipMsg resp)
        {
            var b = resp.ToBytes();
            if (m_answered.Count > 200) m_answered.Clear();
            m_answered[req.Branch + " " + req.Method] = b;
            SendTo(b, to);
        }

        Tx Start(SipMsg req, Action<SipMsg> onResponse, Action onTimeout, int timeoutMs)
        {
            // The first resend comes at 500 ms, the T1 of RFC 3261. The caller's timeoutMs (4 or 8
            // seconds in this stub) takes the place of RFC 3261's 32-second Timers B and F.
            var t = new Tx { Req = req, OnResponse = onResponse, OnTimeout = onTimeout, Next = DateTime.Now.AddMilliseconds(500), Deadline = DateTime.Now.AddMilliseconds(timeoutMs) };
            m_txs.Add(t);
            SendTo(req.ToBytes(), m_serverEp);
            return t;
        }

        /// <summary>Sends REGISTER, with an Authorization answering the last challenge when there is one.</summary>
        void SendRegister(int expires, bool retried)
        {
            string uri = "sip:" + m_server;
            var req = SipMsg.Request("REGISTER", uri, m_host, "<" + m_aor + ">;tag=" + m_regTag, "<" + m_aor + ">", m_regCallId, ++m_regCseq);
            req.Add("Contact", Contact() + ";expires=" + expires).Add("Expires", expires.ToString());
            if (m_challenge != null) req.Add(m_challengeProxy ? "Proxy-Authorization" : "Authorization", Digest.Authorization(m_challenge, m_user, m_pass, "REGISTER", uri));
            Start(req, r => OnRegisterResponse(r, expires, retried), () => { if (expires > 0) RegisterFailed(-1); }, 4000);
        }

        void OnRegisterResponse(SipMsg r, int expires, bool retried)
        {
            if (r.Code < 200) return;
            if ((r.Code == 401 || r.Code == 407) && !retried && (expires == 0 || m_regWanted))
            {
                m_challengeProxy = r.Code == 407;
                m_challenge = r.Get(m_challengeProxy ? "Proxy-Authenticate" : "WWW-Authenticate");
                SendRegister(expires, true);
                return;
            }
            if (expires == 0 || !m_regWanted) return;
            if (r.Code >= 300) { RegisterFailed(r.Code); return; }
            int granted = expires, v;
            if (int.TryParse(SipMsg.Param(r.Get("Contact"), "expires"), out v) || int.TryParse(r.Get("Expires"), out v)) granted = v;
            m_regRefresh = DateTime.Now.AddSeconds(Math.Max(1, granted / 2));
            if (Status == Offline) SetStatus(Online, 0, 0);
        }

        void RegisterFailed(int code)
        {
            m_regWanted = false; m_regRefresh = DateTime.MaxValue;
            if (Status == Offline || Status == Online) { SetStatus(Disconnected, 0, code); SetStatus(Idle, 0, 0); }
        }

        void OnInviteResponse(SipMsg r)
        {
            if (r.CallId != m_callId) return;
            if (r.Code < 200)
            {
                if (r.Code == 100) return;
                m_remoteTag = r.ToTag ?? m_remoteTag;
                if (r.Body.Length > 0) m_peer = SessionInfo.FromSdp(r.Body, m_target);
                int w = r.Code == 183 ? 1 : 0;
                if (Status == Trying || (Status == Ringing && WParam != w)) SetStatus(Ringing, w, 0);
                return;
            }
            m_inviteTx = null;
            m_remoteTag = r.ToTag;
            if (r.Code < 300)
            {
                m_target = SipMsg.UriOf(r.Get("Contact")) ?? m_target;
                if (r.Body.Length > 0) m_peer = SessionInfo.FromSdp(r.Body, m_target);
                SendAck2xx(r);
                if (m_cancelling) { Start(DialogRequest("BYE", m_target, ++m_cseq), null, null, 4000); EndCall(487); }
                else SetStatus(Connected, 0, 0);
                return;
            }
            // non-2xx: ACK in the INVITE transaction (same branch), then the call is over
            var ack = new SipMsg { Method = "ACK", Uri = m_invite.Uri };
            ack.Add("Via", m_invite.Get("Via")).Add("Max-Forwards", "70").Add("From", m_invite.Get("From"))
               .Add("To", r.Get("To")).Add("Call-ID", m_callId).Add("CSeq", m_invite.CSeqNum + " ACK");
            SendTo(ack.ToBytes(), m_serverEp);
            EndCall(r.Code);
        }

        void SendAck2xx(SipMsg r)
        {
            SendTo(DialogRequest("ACK", m_target, r.CSeqNum).ToBytes(), m_serverEp);
        }

        void SendCancel()
        {
            var c = new SipMsg { Method = "CANCEL", Uri = m_invite.Uri };
            c.Add("Via", m_invite.Get("Via")).Add("Max-Forwards", "70").Add("From", m_invite.Get("From"))
             .Add("To", m_invite.Get("To")).Add("Call-ID", m_callId).Add("CSeq", m_invite.CSeqNum + " CANCEL");
            Start(c, null, null, 4000);
            m_cancelling = true;
            m_cancelDeadline = DateTime.Now.AddSeconds(4);
        }

        void EndCall(int code)
        {
            if (m_inviteTx != null) m_txs.Remove(m_inviteTx);
            m_inviteTx = null; m_callId = null; m_reInvite = null; m_cancelling = false;
            m_cancelDeadline = DateTime.MaxValue; m_okNext = DateTime.MaxValue;
            SetStatus(Disconnected, 0, code);
            SetStatus(m_regWanted ? Online : Idle, 0, 0);
        }

        /// <summary>Ends any call without status callbacks (unregister, uninitialize).</summary>
        void QuietHangUp()
        {
            if (m_callId == null) return;
            if (Direction == 0 && (Status == Trying || Status == Ringing)) SendCancel();
            else if (Status == Getcall) SendReply(m_invite, m_inviteFrom, m_invite.Reply(603, "Decline", m_localTag));
            else if (Status == Connected) SendTo(DialogRequest("BYE", m_target, ++m_cseq).ToBytes(), m_serverEp);
            if (m_inviteTx != null) m_txs.Remove(m_inviteTx);
            m_inviteTx = null; m_callId = null; m_cancelling = false; m_cancelDeadline = DateTime.MaxValue; m_okNext = DateTime.MaxValue;
        }

        void Handle(SipMsg m, IPEndPoint from)
        {
            if (!m.IsRequest)
            {
                var t = m_txs.Find(x => x.Req.Branch == m.Branch && x.Req.Method == m.CSeqMethod);
                if (t == null)
                {
                    // a retransmitted 200 OK for our INVITE: ACK it again
                    if (m.CSeqMethod == "INVITE" && m.Code >= 200 && m.Code < 300 && m.CallId == m_callId && m_callId != null) SendAck2xx(m);
                    return;
                }
                t.Answered = true;
                if (m.Code >= 200) m_txs.Remove(t);
                if (t.OnResponse != null) t.OnResponse(m);
                return;
            }
            if (m.Method == "ACK")
            {
                if (m.CallId == m_callId) m_okNext = DateTime.MaxValue;
                return;
            }
            byte[] last;
            if (m_answered.TryGetValue(m.Branch + " " + m.Method, out last)) { SendTo(last, from); return; }
            bool inDialog = m_callId != null && m.CallId == m_callId;
            switch (m.Method)
            {
                case "INVITE":
                    if (inDialog && m.ToTag != null)
                    {
                        if (Status != Connected) { SendReply(m, from, m.Reply(491, "Request Pending", null)); break; }
                        SendReply(m, from, m.Reply(100, "Trying", null));
                        m_reInvite = m; m_reInviteFrom = from;
                        if (m.Body.Length > 0) m_peer = SessionInfo.FromSdp(m.Body, m_target);
                        m_target = SipMsg.UriOf(m.Get("Contact")) ?? m_target;
                        var cb = m_eventsCb; int id = ConnectionId;
                        if (cb != null) m_events.Enqueue(() => cb(id, 31010, 0, 0));
                        break;
                    }
                    if (Status != Online || m.ToTag != null) { SendReply(m, from, m.Reply(486, "Busy Here", SipMsg.NewId())); break; }
                    m_callId = m.CallId; m_localTag = SipMsg.NewId(); m_remoteTag = m.FromTag; m_cseq = 0;
                    m_localUri = m.Get("To"); m_remoteUri = SipMsg.UriOf(m.Get("From")); m_remoteUri = "<" + m_remoteUri + ">";
                    m_target = SipMsg.UriOf(m.Get("Contact")) ?? SipMsg.UriOf(m.Get("From"));
                    m_invite = m; m_inviteFrom = from; m_reInvite = null;
                    int peer; int.TryParse(SipMsg.UserOf(m.Get("From")), out peer);
                    PeerNumber = peer; Direction = 1;
                    m_peer = SessionInfo.FromSdp(m.Body, SipMsg.UriOf(m.Get("From")));
                    m_self = new SessionInfo();
                    SendReply(m, from, m.Reply(100, "Trying", null));
                    SetStatus(Getcall, 0, 0);
                    break;
                case "CANCEL":
                    if (inDialog && Status == Getcall && m.Branch == m_invite.Branch)
                    {
                        SendReply(m, from, m.Reply(200, "OK", m_localTag));
                        SendReply(m_invite, m_inviteFrom, m_invite.Reply(487, "Request Terminated", m_localTag));
                        EndCall(487);
                    }
                    else SendReply(m, from, m.Reply(481, "Call/Transaction Does Not Exist", null));
                    break;
                case "BYE":
                    if (inDialog && (Status == Connected || Status == Ringing))
                    {
                        SendReply(m, from, m.Reply(200, "OK", null));
                        EndCall(0);
                    }
                    else SendReply(m, from, m.Reply(481, "Call/Transaction Does Not Exist", null));
                    break;
                case "MESSAGE":
                case "INFO":
                    SendReply(m, from, m.Reply(200, "OK", SipMsg.NewId()));
                    RaiseData(m.Method == "INFO" ? m_infoCb : m_msgCb, m.Body);
                    break;
                case "OPTIONS":
                    SendReply(m, from, m.Reply(200, "OK", SipMsg.NewId()).Add("Allow", "INVITE, ACK, CANCEL, BYE, MESSAGE, INFO, OPTIONS"));
                    break;
                default:
                    SendReply(m, from, m.Reply(405, "Method Not Allowed", SipMsg.NewId()));
                    break;
            }
        }

        void Tick()
        {
            var now = DateTime.Now;
            foreach (var t in m_txs.ToArray())
            {
                // Any response, provisional ones included, sets Answered and stops the resends.
                // RFC 3261 keeps resending a non-INVITE request at T2 spacing after a provisional
                // response; only INVITE stops there.
                if (!t.Answered && now >= t.Next)
                {
                    SendTo(t.Req.ToBytes(), m_serverEp);
                    // In this stub every transaction's gap is capped at 4 seconds. RFC 3261 caps
                    // only non-INVITE resends at T2 and lets an unanswered INVITE keep doubling.
                    t.Interval = Math.Min(t.Interval * 2, 4000);
                    t.Next = now.AddMilliseconds(t.Interval);
                }
                if (now >= t.Deadline && !(t.Answered && t.Req.Method == "INVITE"))
                {
                    m_txs.Remove(t);
                    if (t.OnTimeout != null) t.OnTimeout();
                }
            }
            if (now >= m_okNext && m_ok != null)
            {
                SendTo(m_ok, m_okTo);
                m_okInterval *= 2;
                // After Pickup, the 2xx is resent at gaps of 0.5, 1, 2 and 4 seconds, which is
                // 0.5, 1.5, 3.5 and 7.5 seconds after the first send, and then dropped. The call
                // stays up even if no ACK came. RFC 3261 resends it at gaps of up to T2 for 64*T1
                // and then ends the session with BYE.
                m_okNext = m_okInterval > 4000 ? DateTime.MaxValue : now.AddMilliseconds(m_okInterval);
            }
            if (now >= m_cancelDeadline && m_callId != null) EndCall(487);
            if (now >= m_regRefresh && m_regWanted) { m_regRefresh = DateTime.MaxValue; SendRegister(m_expires, false); }
        }

        void Loop(object o)
        {
            var sock = (Socket)o;
            var buf = new byte[65536];
            while (true)
            {
                try
                {
                    if (sock.Poll(50000, SelectMode.SelectRead))
                    {
                        EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
                        int n = sock.ReceiveFrom(buf, ref ep);
                        var m = SipMsg.Parse(buf, n);
                        if (m != null) lock (L) { if (m_sock == sock) Handle(m, (IPEndPoint)ep); }
                    }
                    lock (L) { if (m_sock != sock) break; Tick(); }
                }
                catch (ObjectDisposedException) { break; }
                catch (Exception e) { if (m_sock != sock) break; Console.Error.WriteLine("SipStack: " + e.Message); }
                Fire();
            }
            Fire();
        }

        void Fire()
        {
            Action a;
            while (m_events.TryDequeue(out a))
            {
                try { a(); } catch (Exception e) { Console.Error.WriteLine("SipStack callback: " + e); }
            }
        }

        static T Cb<T>(IntPtr p) where T : class
        {
            if (p == IntPtr.Zero) return null;
            // Mono hands back the caller's own delegate for a pointer made from one; rebind it to T.
            Delegate d = Marshal.GetDelegateForFunctionPointer(p, typeof(T));
            return (d as T) ?? (T)(object)Delegate.CreateDelegate(typeof(T), d.Target, d.Method);
        }

        static unsafe string Str(byte* p)
        {
            char* c = (char*)p;
            int n = 0;
            while (n < 255 && c[n] != '\0') n++;
            return new string(c, 0, n);
        }
    }
}
