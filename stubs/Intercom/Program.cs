// Stand-in for the IP intercom adapter (a device) with master station 300 and door stations
// 301/302: SIP registrar for PCApp's user 200 (digest, 401 challenge, 403 on a wrong password) and
// the far end of every call, over UDP on --address:--port. Commands on standard input (help).
// Uses the SIP/SDP message code of stubs/SipStack (SipMsg, Digest, SessionInfo).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using PCApp.Connections;

namespace Intercom
{
    class Call
    {
        public bool Uac, Connected, Cancelling;
        public DateTime CancelAt;
        public int Station, Cseq;
        public string CallId, LocalTag, RemoteTag, LocalUri, RemoteUri, Target;
        public SipMsg Invite;
        public IPEndPoint Peer;
        public SessionInfo Remote;
        public Media Media;
        public byte[] Ok; public DateTime OkNext = DateTime.MaxValue; public int OkInterval = 500;
    }

    class Tx
    {
        public SipMsg Req; public IPEndPoint To; public DateTime Next, Deadline; public int Interval = 500; public bool Answered;
        public Action<SipMsg> OnResponse;
    }

    class Program
    {
        static readonly object L = new object();
        static Socket s_sock;
        static IPAddress s_addr;
        static int s_port, s_sdpVersion = 1;
        static string s_password = "", s_name = "Intercom", s_host;
        static X509Certificate2 s_cert;
        static readonly HashSet<string> s_nonces = new HashSet<string>();
        static string s_contact; static IPEndPoint s_regEp; static DateTime s_regUntil;
        static Call s_call;
        static readonly List<Tx> s_txs = new List<Tx>();
        static readonly Dictionary<string, byte[]> s_answered = new Dictionary<string, byte[]>();
        static string[] s_alarm = { "off", "off", "off", "off", "off" };
        static string s_autostop = "off";
        const string Mac = "00:1b:2c:3d:4e:5f";

        static void Say(string s) { Console.WriteLine(s); }

        static int Main(string[] args)
        {
            string address = "127.0.0.1", key = null, keypass = "";
            s_port = 5060;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--address": address = args[i + 1]; break;
                    case "--port": s_port = int.Parse(args[i + 1]); break;
                    case "--password": s_password = args[i + 1]; break;
                    case "--key": key = args[i + 1]; break;
                    case "--keypass": keypass = args[i + 1]; break;
                    case "--name": s_name = Clean(args[i + 1]); break;
                    default: Console.Error.WriteLine("usage: Intercom.exe --address A --port P --password PW [--key adapter.pfx] [--keypass KP] [--name NAME]"); return 2;
                }
            }
            s_addr = IPAddress.Parse(address);
            s_host = address + ":" + s_port;
            if (key != null) s_cert = new X509Certificate2(key, keypass, X509KeyStorageFlags.Exportable);
            s_sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            s_sock.Bind(new IPEndPoint(s_addr, s_port));
            new Thread(Loop) { IsBackground = true }.Start();
            Say("intercom " + s_name + " listening on " + s_host + (s_cert != null ? " (key loaded)" : ""));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit") break;
                if (line.Length == 0) continue;
                try { lock (L) Command(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)); }
                catch (Exception e) { Say("error: " + e.Message); }
            }
            // standard input closed counts as quit, so a dead test harness leaves no intercom behind
            lock (L) if (s_call != null) Hangup();
            return 0;
        }

        static string Clean(string s) { return s.Replace(' ', '_').Replace(':', '_').Replace(',', '_'); }

        const string Help = @"commands:
  ring <300|301|302>      call PCApp from that station
  answer | busy           answer / refuse PCApp's call to master station 300
  hangup                  end the call (CANCEL, BYE or decline)
  talk                    INFO c=talk in the call
  susp-call [n] | end-sup-call   INFO c=susp-call p0=n / c=end-sup-call
  monitor [n] [on|off]    INFO c=monitor p0=n p1=on
  re-call                 MESSAGE c=re-call
  name <text>             MESSAGE c=info p0=name:<text>
  reinvite                re-INVITE in the call
  alarm <s1> <s2> <s3> <s4> <m>   (on/off each) MESSAGE c=info p0=alarm:...
  autostop <on|off>       MESSAGE c=info p0=alarm-autostop:...
  lock-off | option-off   MESSAGE c=info p0=ele-lock:off / p0=option:off
  quit";

        static void Command(string[] a)
        {
            string arg = a.Length > 1 ? a[1] : null;
            switch (a[0])
            {
                case "help": Say(Help); break;
                case "ring": Ring(int.Parse(arg ?? "301")); break;
                case "answer":
                    if (s_call != null && !s_call.Uac && !s_call.Connected) Answer(); else Say("no call to answer");
                    break;
                case "busy":
                    if (s_call != null && !s_call.Uac && !s_call.Connected)
                    { Respond(s_call.Invite, s_call.Peer, s_call.Invite.Reply(486, "Busy Here", s_call.LocalTag)); End(486, "busy"); }
                    else Say("no call to refuse");
                    break;
                case "hangup": Hangup(); break;
                case "talk": Info("c=talk"); break;
                case "susp-call": Info("c=susp-call p0=" + (arg ?? (s_call != null ? s_call.Station : 301).ToString())); break;
                case "end-sup-call": Info("c=end-sup-call"); break;
                case "monitor":
                    Info("c=monitor p0=" + (arg ?? (s_call != null ? s_call.Station : 301).ToString()) + " p1=" + (a.Length > 2 ? a[2] : "on"));
                    break;
                case "re-call": Message("c=re-call"); break;
                case "name":
                    s_name = Clean(string.Join("_", a, 1, a.Length - 1));
                    Message("c=info p0=name:" + s_name);
                    break;
                case "reinvite": ReInvite(); break;
                case "alarm":
                    if (a.Length < 6) { Say("alarm <s1> <s2> <s3> <s4> <m>"); break; }
                    for (int i = 0; i < 5; i++) s_alarm[i] = a[i + 1] == "on" ? "on" : "off";
                    Message("c=info p0=" + AlarmValue());
                    break;
                case "autostop":
                    s_autostop = arg == "on" ? "on" : "off";
                    Message("c=info p0=alarm-autostop:" + s_autostop);
                    break;
                case "lock-off": Message("c=info p0=ele-lock:off"); break;
                case "option-off": Message("c=info p0=option:off"); break;
                default: Say("unknown command (help)"); break;
            }
        }

        static string AlarmValue()
        {
            return "alarm:s1:" + s_alarm[0] + ":s2:" + s_alarm[1] + ":s3:" + s_alarm[2] + ":s4:" + s_alarm[3] + ":m:" + s_alarm[4];
        }

        // ---- sending ----

        static void SendTo(byte[] b, IPEndPoint ep) { try { s_sock.SendTo(b, ep); } catch (Exception) { } }

        static void Respond(SipMsg req, IPEndPoint to, SipMsg resp)
        {
            var b = resp.ToBytes();
            if (s_answered.Count > 200) s_answered.Clear();
            s_answered[req.Branch + " " + req.Method] = b;
            SendTo(b, to);
        }

        static void Start(SipMsg req, IPEndPoint to, Action<SipMsg> onResponse)
        {
            s_txs.Add(new Tx { Req = req, To = to, OnResponse = onResponse, Next = DateTime.Now.AddMilliseconds(500), Deadline = DateTime.Now.AddSeconds(8) });
            SendTo(req.ToBytes(), to);
        }

        static SipMsg DialogRequest(string method)
        {
            var c = s_call;
            return SipMsg.Request(method, c.Target, s_host, c.LocalUri + ";tag=" + c.LocalTag,
                c.RemoteUri + (c.RemoteTag != null ? ";tag=" + c.RemoteTag : ""), c.CallId, ++c.Cseq);
        }

        static bool Registered()
        {
            if (s_contact != null) return true;
            Say("PCApp is not registered");
            return false;
        }

        static void Message(string text)
        {
            if (!Registered()) return;
            var req = SipMsg.Request("MESSAGE", s_contact, s_host, "<sip:300@" + s_addr + ">;tag=" + SipMsg.NewId(),
                "<sip:200@" + s_addr + ">", SipMsg.NewId(), 1).SetBody("text/plain", Encoding.UTF8.GetBytes(text));
            Start(req, s_regEp, r => { if (r.Code >= 300) Say("MESSAGE refused: " + r.Code); });
            Say("sent MESSAGE: " + text);
        }

        static void Info(string text)
        {
            SipMsg req; IPEndPoint to;
            if (s_call != null) { req = DialogRequest("INFO"); to = s_call.Peer; }
            else
            {
                if (!Registered()) return;
                req = SipMsg.Request("INFO", s_contact, s_host, "<sip:300@" + s_addr + ">;tag=" + SipMsg.NewId(), "<sip:200@" + s_addr + ">", SipMsg.NewId(), 1);
                to = s_regEp;
            }
            req.SetBody("text/plain", Encoding.UTF8.GetBytes(text));
            Start(req, to, r => { if (r.Code >= 300) Say("INFO refused: " + r.Code); });
            Say("sent INFO: " + text);
        }

        // ---- calls ----

        static byte[] OurSdp()
        {
            var s = new SessionInfo { AIp = s_addr.ToString(), APort = s_call.Media.AudioPort, AStatus = 3 };
            s.ATypes[0] = 0;
            if (s_call.Station != 300) { s.VIp = s.AIp; s.VPort = s_call.Media.VideoPort; s.VStatus = 1; s.VTypes[0] = 98; }
            return s.ToSdp(s_addr.ToString(), s_sdpVersion++);
        }

        /// <summary>Media goes to the SDP address when it is on this host or is the peer's own address,
        /// otherwise to the address the peer's SIP came from.</summary>
        static IPAddress MediaAddress(string ip)
        {
            IPAddress a;
            if (!IPAddress.TryParse(ip, out a) || a.Equals(IPAddress.Any)) return s_call.Peer.Address;
            if (IPAddress.IsLoopback(a) || a.Equals(s_call.Peer.Address)) return a;
            foreach (var ni in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                foreach (var u in ni.GetIPProperties().UnicastAddresses) if (u.Address.Equals(a)) return a;
            return s_call.Peer.Address;
        }

        static void UpdateMedia()
        {
            var c = s_call; var r = c.Remote;
            if (r == null) return;
            IPEndPoint audio = r.APort > 0 && r.AStatus != -1 ? new IPEndPoint(MediaAddress(r.AIp), r.APort) : null;
            IPEndPoint video = c.Station != 300 && r.VPort > 0 && r.VStatus != -1 ? new IPEndPoint(MediaAddress(r.VIp), r.VPort) : null;
            c.Media.Target(audio, video);
            Say("media: audio to " + (audio != null ? audio.ToString() : "-") + ", video to " + (video != null ? video.ToString() : "-"));
        }

        static void NewCall(bool uac, int station)
        {
            s_call = new Call { Uac = uac, Station = station, LocalTag = SipMsg.NewId() };
            s_call.Media = new Media(s_addr, (station == 300 ? "Master " : "Door ") + station);
        }

        static void End(int code, string why)
        {
            var c = s_call;
            if (c == null) return;
            s_txs.RemoveAll(t => t.Req.CallId == c.CallId && t.Req.Method == "INVITE");
            int n = c.Media.Stop();
            s_call = null;
            Say("ended " + code + " (" + why + ")");
            Say("audio packets received: " + n);
        }

        static void Ring(int station)
        {
            if (!Registered()) return;
            if (s_call != null) { Say("already in a call"); return; }
            NewCall(true, station);
            var c = s_call;
            c.CallId = SipMsg.NewId(); c.Peer = s_regEp; c.Target = s_contact;
            c.LocalUri = "<sip:" + station + "@" + s_addr + ">"; c.RemoteUri = "<sip:200@" + s_addr + ">";
            var inv = DialogRequest("INVITE").Add("Contact", "<sip:" + station + "@" + s_host + ">").SetBody("application/sdp", OurSdp());
            c.Invite = inv;
            Start(inv, c.Peer, r => OnInviteResponse(c, r));
            Say("calling PCApp from station " + station);
        }

        static void OnInviteResponse(Call c, SipMsg r)
        {
            if (c != s_call || r.Code == 100) return;
            if (r.Body.Length > 0) c.Remote = SessionInfo.FromSdp(r.Body, c.Target);
            if (r.Code < 200)
            {
                c.RemoteTag = r.ToTag ?? c.RemoteTag;
                Say(r.Code == 183 ? "early media (183)" : "ringing (" + r.Code + ")");
                if (r.Code == 183 && r.Body.Length > 0) UpdateMedia();
                return;
            }
            c.RemoteTag = r.ToTag;
            if (r.Code < 300)
            {
                c.Target = SipMsg.UriOf(r.Get("Contact")) ?? c.Target;
                SendTo(SipMsg.Request("ACK", c.Target, s_host, c.LocalUri + ";tag=" + c.LocalTag, c.RemoteUri + ";tag=" + c.RemoteTag, c.CallId, r.CSeqNum).ToBytes(), c.Peer);
                if (c.Cancelling) { Start(DialogRequest("BYE"), c.Peer, null); End(0, "answered after cancel"); return; }
                c.Connected = true;
                Say("connected");
                UpdateMedia();
                return;
            }
            var ack = new SipMsg { Method = "ACK", Uri = c.Invite.Uri };
            ack.Add("Via", c.Invite.Get("Via")).Add("Max-Forwards", "70").Add("From", c.Invite.Get("From"))
               .Add("To", r.Get("To")).Add("Call-ID", c.CallId).Add("CSeq", c.Invite.CSeqNum + " ACK");
            SendTo(ack.ToBytes(), c.Peer);
            End(r.Code, r.Reason);
        }

        static void Answer()
        {
            var c = s_call;
            var ok = c.Invite.Reply(200, "OK", c.LocalTag).Add("Contact", "<sip:" + c.Station + "@" + s_host + ">").SetBody("application/sdp", OurSdp());
            Respond(c.Invite, c.Peer, ok);
            c.Ok = ok.ToBytes(); c.OkNext = DateTime.Now.AddMilliseconds(500);
            c.Connected = true;
            Say("connected (station " + c.Station + ")");
            UpdateMedia();
        }

        static void Hangup()
        {
            var c = s_call;
            if (c == null) { Say("no call"); return; }
            if (c.Connected) { Start(DialogRequest("BYE"), c.Peer, null); End(0, "hung up"); }
            else if (c.Uac)
            {
                if (c.Cancelling) return;
                var cancel = new SipMsg { Method = "CANCEL", Uri = c.Invite.Uri };
                cancel.Add("Via", c.Invite.Get("Via")).Add("Max-Forwards", "70").Add("From", c.Invite.Get("From"))
                      .Add("To", c.Invite.Get("To")).Add("Call-ID", c.CallId).Add("CSeq", c.Invite.CSeqNum + " CANCEL");
                Start(cancel, c.Peer, null);
                c.Cancelling = true; c.CancelAt = DateTime.Now.AddSeconds(4);
                Say("cancelling");
            }
            else { Respond(c.Invite, c.Peer, c.Invite.Reply(603, "Decline", c.LocalTag)); End(603, "declined"); }
        }

        static void ReInvite()
        {
            var c = s_call;
            if (c == null || !c.Connected) { Say("no call"); return; }
            var inv = DialogRequest("INVITE").Add("Contact", "<sip:" + c.Station + "@" + s_host + ">").SetBody("application/sdp", OurSdp());
            Start(inv, c.Peer, r =>
            {
                if (r.Code < 200 || c != s_call) return;
                if (r.Code < 300)
                {
                    SendTo(SipMsg.Request("ACK", c.Target, s_host, c.LocalUri + ";tag=" + c.LocalTag, c.RemoteUri + ";tag=" + c.RemoteTag, c.CallId, r.CSeqNum).ToBytes(), c.Peer);
                    if (r.Body.Length > 0) { c.Remote = SessionInfo.FromSdp(r.Body, c.Target); UpdateMedia(); }
                }
                Say("re-INVITE answered " + r.Code);
            });
            Say("sent re-INVITE");
        }

        // ---- receiving ----

        static void OnRequest(SipMsg m, IPEndPoint from)
        {
            if (m.Method == "ACK")
            {
                if (s_call != null && m.CallId == s_call.CallId && s_call.OkNext != DateTime.MaxValue) { s_call.OkNext = DateTime.MaxValue; Say("ACK received"); }
                return;
            }
            byte[] last;
            if (s_answered.TryGetValue(m.Branch + " " + m.Method, out last)) { SendTo(last, from); return; }
            var c = s_call;
            bool inCall = c != null && m.CallId == c.CallId;
            switch (m.Method)
            {
                case "REGISTER": OnRegister(m, from); break;
                case "INVITE":
                    if (m.ToTag != null)
                    {
                        if (!inCall) { Respond(m, from, m.Reply(481, "Call/Transaction Does Not Exist", null)); break; }
                        if (m.Body.Length > 0) c.Remote = SessionInfo.FromSdp(m.Body, c.Target);
                        Respond(m, from, m.Reply(200, "OK", null).Add("Contact", "<sip:" + c.Station + "@" + s_host + ">").SetBody("application/sdp", OurSdp()));
                        Say("re-INVITE from PCApp answered 200");
                        UpdateMedia();
                        break;
                    }
                    if (c != null) { Respond(m, from, m.Reply(486, "Busy Here", SipMsg.NewId())); Say("refused a second call (486)"); break; }
                    int station;
                    if (!int.TryParse(m.Get("Expires"), out station) || station < 300 || station > 302) int.TryParse(SipMsg.UserOf(m.Uri), out station);
                    NewCall(false, station);
                    c = s_call;
                    c.CallId = m.CallId; c.Invite = m; c.Peer = from; c.RemoteTag = m.FromTag; c.Cseq = 0;
                    c.LocalUri = "<" + SipMsg.UriOf(m.Get("To")) + ">"; c.RemoteUri = "<" + SipMsg.UriOf(m.Get("From")) + ">";
                    c.Target = SipMsg.UriOf(m.Get("Contact")) ?? SipMsg.UriOf(m.Get("From"));
                    c.Remote = SessionInfo.FromSdp(m.Body, c.Target);
                    Respond(m, from, m.Reply(100, "Trying", null));
                    if (station == 300)
                    {
                        Respond(m, from, m.Reply(180, "Ringing", c.LocalTag).Add("Contact", "<sip:300@" + s_host + ">"));
                        Say("ringing: PCApp calls master station 300 (answer | busy)");
                    }
                    else { Say("monitoring: PCApp monitors door station " + station); Answer(); }
                    break;
                case "CANCEL":
                    if (inCall && !c.Uac && !c.Connected && m.Branch == c.Invite.Branch)
                    {
                        Respond(m, from, m.Reply(200, "OK", c.LocalTag));
                        Respond(c.Invite, c.Peer, c.Invite.Reply(487, "Request Terminated", c.LocalTag));
                        End(487, "cancelled by PCApp");
                    }
                    else Respond(m, from, m.Reply(481, "Call/Transaction Does Not Exist", null));
                    break;
                case "BYE":
                    if (inCall) { Respond(m, from, m.Reply(200, "OK", null)); End(0, "BYE from PCApp"); }
                    else Respond(m, from, m.Reply(481, "Call/Transaction Does Not Exist", null));
                    break;
                case "MESSAGE":
                case "INFO":
                    Respond(m, from, m.Reply(200, "OK", SipMsg.NewId()));
                    string text = BodyText(m);
                    Say(m.Method + ": " + text);
                    if (m.Method == "MESSAGE" && text.StartsWith("c=req"))
                        Message("c=info p0=" + AlarmValue() + " p1=name:" + s_name + " p2=mac:" + Mac + " p3=alarm-autostop:" + s_autostop);
                    break;
                case "OPTIONS": Respond(m, from, m.Reply(200, "OK", SipMsg.NewId())); break;
                default: Respond(m, from, m.Reply(405, "Method Not Allowed", SipMsg.NewId())); break;
            }
        }

        static string BodyText(SipMsg m)
        {
            byte[] body = m.Body;
            if (string.Equals((m.Get("Content-Transfer-Encoding") ?? "").Trim(), "base64", StringComparison.OrdinalIgnoreCase))
                body = Convert.FromBase64String(Encoding.ASCII.GetString(body));
            if ((m.Get("Content-Type") ?? "").StartsWith("application/pkcs7-mime"))
            {
                if (s_cert == null) return "<pkcs7-mime, " + body.Length + " bytes, no key>";
                try
                {
                    var env = new EnvelopedCms();
                    env.Decode(body);
                    env.Decrypt(new X509Certificate2Collection(s_cert));
                    body = env.ContentInfo.Content;
                }
                catch (Exception e) { return "<pkcs7-mime, cannot decrypt: " + e.Message + ">"; }
            }
            return Encoding.UTF8.GetString(body).TrimEnd('\r', '\n', ' ', '\0').Replace("\r\n", " | ").Replace("\n", " | ");
        }

        static void OnRegister(SipMsg m, IPEndPoint from)
        {
            string auth = m.Get("Authorization");
            var a = Digest.ParseAuth(auth);
            string nonce, user;
            if (auth == null || !a.TryGetValue("nonce", out nonce) || !s_nonces.Contains(nonce))
            {
                nonce = SipMsg.NewId();
                s_nonces.Add(nonce);
                Respond(m, from, m.Reply(401, "Unauthorized", SipMsg.NewId())
                    .Add("WWW-Authenticate", "Digest realm=\"intercom\", nonce=\"" + nonce + "\", algorithm=MD5, qop=\"auth\""));
                return;
            }
            a.TryGetValue("username", out user);
            if (user != "200" || !Digest.Check(auth, s_password, "REGISTER"))
            {
                Respond(m, from, m.Reply(403, "Forbidden", SipMsg.NewId()));
                Say("register refused (403) for user " + user);
                return;
            }
            int exp = 3600, v;
            if (int.TryParse(SipMsg.Param(m.Get("Contact"), "expires"), out v) || int.TryParse(m.Get("Expires"), out v)) exp = v;
            string contact = SipMsg.UriOf(m.Get("Contact"));
            if (exp == 0)
            {
                Respond(m, from, m.Reply(200, "OK", SipMsg.NewId()));
                if (s_contact != null) Say("unregistered");
                s_contact = null;
                return;
            }
            Respond(m, from, m.Reply(200, "OK", SipMsg.NewId()).Add("Contact", "<" + contact + ">;expires=" + exp).Add("Expires", exp.ToString()));
            if (s_contact != contact || !from.Equals(s_regEp)) Say("registered 200 at " + contact + " from " + from + " expires " + exp);
            s_contact = contact; s_regEp = from; s_regUntil = DateTime.Now.AddSeconds(exp);
        }

        static void OnResponse(SipMsg m)
        {
            var t = s_txs.Find(x => x.Req.Branch == m.Branch && x.Req.Method == m.CSeqMethod);
            if (t == null)
            {
                var c = s_call;
                if (c != null && m.CSeqMethod == "INVITE" && m.Code >= 200 && m.Code < 300 && m.CallId == c.CallId)
                    SendTo(SipMsg.Request("ACK", c.Target, s_host, c.LocalUri + ";tag=" + c.LocalTag, c.RemoteUri + ";tag=" + c.RemoteTag, c.CallId, m.CSeqNum).ToBytes(), c.Peer);
                return;
            }
            t.Answered = true;
            if (m.Code >= 200) s_txs.Remove(t);
            if (t.OnResponse != null) t.OnResponse(m);
        }

        static void Tick()
        {
            var now = DateTime.Now;
            foreach (var t in s_txs.ToArray())
            {
                if (!t.Answered && now >= t.Next) { SendTo(t.Req.ToBytes(), t.To); t.Interval = Math.Min(t.Interval * 2, 4000); t.Next = now.AddMilliseconds(t.Interval); }
                if (now >= t.Deadline && !(t.Answered && t.Req.Method == "INVITE"))
                {
                    s_txs.Remove(t);
                    Say(t.Req.Method + " timed out");
                    if (t.Req.Method == "INVITE" && s_call != null && t.Req.CallId == s_call.CallId && !s_call.Connected) End(408, "no answer");
                }
            }
            var c = s_call;
            if (c != null && now >= c.OkNext) { SendTo(c.Ok, c.Peer); c.OkInterval *= 2; c.OkNext = c.OkInterval > 4000 ? DateTime.MaxValue : now.AddMilliseconds(c.OkInterval); }
            if (c != null && c.Cancelling && now >= c.CancelAt) End(487, "cancelled, no answer");
            if (s_contact != null && now >= s_regUntil) { s_contact = null; Say("registration expired"); }
        }

        static void Loop()
        {
            var buf = new byte[65536];
            while (true)
            {
                try
                {
                    if (s_sock.Poll(50000, SelectMode.SelectRead))
                    {
                        EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
                        int n = s_sock.ReceiveFrom(buf, ref ep);
                        var m = SipMsg.Parse(buf, n);
                        if (m != null) lock (L) { if (m.IsRequest) OnRequest(m, (IPEndPoint)ep); else OnResponse(m); }
                    }
                    lock (L) Tick();
                }
                catch (ObjectDisposedException) { return; }
                catch (ThreadAbortException) { return; }
                catch (Exception e) { Console.Error.WriteLine("intercom: " + e); }
            }
        }
    }
}
