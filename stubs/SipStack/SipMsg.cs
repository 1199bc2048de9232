// Stand-in for the native SIP user-agent library: its message layer (SIP message parsing and
// formatting per RFC 3261, SDP bodies per RFC 4566, MD5 digest per RFC 2617). Also used by the
// Intercom stand-in.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace PCApp.Connections
{
    public class SipMsg
    {
        public string Method, Uri, Reason;
        public int Code;
        public List<string[]> Headers = new List<string[]>();
        public byte[] Body = new byte[0];
        public bool IsRequest { get { return Method != null; } }

        static readonly Dictionary<string, string> Compact = new Dictionary<string, string>
        { {"v","Via"},{"f","From"},{"t","To"},{"i","Call-ID"},{"m","Contact"},{"l","Content-Length"},{"c","Content-Type"},{"e","Content-Encoding"} };
        static readonly Random Rnd = new Random();

        public static string NewId()
        {
            lock (Rnd) return Rnd.Next().ToString("x8") + Rnd.Next().ToString("x8");
        }

        public static SipMsg Parse(byte[] b, int n)
        {
            int end = -1;
            for (int i = 0; i + 3 < n; i++)
                if (b[i] == 13 && b[i + 1] == 10 && b[i + 2] == 13 && b[i + 3] == 10) { end = i; break; }
            if (end < 0) return null;
            var lines = Encoding.UTF8.GetString(b, 0, end).Split(new[] { "\r\n" }, StringSplitOptions.None);
            var m = new SipMsg();
            var first = lines[0].Split(new[] { ' ' }, 3);
            if (first.Length < 3) return null;
            if (first[0].StartsWith("SIP/")) { m.Code = int.Parse(first[1]); m.Reason = first[2]; }
            else { m.Method = first[0]; m.Uri = first[1]; }
            for (int i = 1; i < lines.Length; i++)
            {
                string l = lines[i];
                if (l.Length > 0 && (l[0] == ' ' || l[0] == '\t') && m.Headers.Count > 0)
                { var h = m.Headers[m.Headers.Count - 1]; h[1] += " " + l.Trim(); continue; }
                int c = l.IndexOf(':');
                if (c <= 0) continue;
                string name = l.Substring(0, c).Trim(), full;
                if (Compact.TryGetValue(name.ToLowerInvariant(), out full)) name = full;
                m.Headers.Add(new[] { name, l.Substring(c + 1).Trim() });
            }
            int len = n - end - 4, cl;
            // A Content-Length larger than the bytes that arrived is not an error in this stub:
            // the body is just whatever followed the blank line. RFC 3261 instead discards such a
            // response and answers such a request with 400.
            if (int.TryParse(m.Get("Content-Length"), out cl) && cl < len) len = cl;
            m.Body = new byte[Math.Max(len, 0)];
            Array.Copy(b, end + 4, m.Body, 0, m.Body.Length);
            return m;
        }

        public string Get(string name)
        {
            foreach (var h in Headers) if (string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase)) return h[1];
            return null;
        }
        public SipMsg Set(string name, string value)
        {
            Headers.RemoveAll(h => string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase));
            if (value != null) Headers.Add(new[] { name, value });
            return this;
        }
        public SipMsg Add(string name, string value) { Headers.Add(new[] { name, value }); return this; }
        public SipMsg SetBody(string contentType, byte[] body)
        {
            Set("Content-Type", contentType);
            Body = body ?? new byte[0];
            return this;
        }
        public string BodyText { get { return Encoding.UTF8.GetString(Body); } }

        public byte[] ToBytes()
        {
            var sb = new StringBuilder();
            sb.Append(IsRequest ? Method + " " + Uri + " SIP/2.0" : "SIP/2.0 " + Code + " " + Reason).Append("\r\n");
            foreach (var h in Headers)
                if (!string.Equals(h[0], "Content-Length", StringComparison.OrdinalIgnoreCase))
                    sb.Append(h[0]).Append(": ").Append(h[1]).Append("\r\n");
            sb.Append("Content-Length: ").Append(Body.Length).Append("\r\n\r\n");
            var head = Encoding.UTF8.GetBytes(sb.ToString());
            var all = new byte[head.Length + Body.Length];
            head.CopyTo(all, 0);
            Body.CopyTo(all, head.Length);
            return all;
        }

        /// <summary>A request with Via (new branch), Max-Forwards, From, To, Call-ID and CSeq.</summary>
        public static SipMsg Request(string method, string uri, string viaHost, string from, string to, string callId, int cseq)
        {
            var m = new SipMsg { Method = method, Uri = uri };
            m.Add("Via", "SIP/2.0/UDP " + viaHost + ";branch=z9hG4bK" + NewId() + ";rport");
            m.Add("Max-Forwards", "70").Add("From", from).Add("To", to).Add("Call-ID", callId);
            m.Add("CSeq", cseq + " " + method);
            return m;
        }

        /// <summary>A response to this request: Vias, From, To (with toTag added if it has none), Call-ID, CSeq.</summary>
        public SipMsg Reply(int code, string reason, string toTag)
        {
            var r = new SipMsg { Code = code, Reason = reason };
            foreach (var h in Headers) if (h[0] == "Via") r.Add("Via", h[1]);
            r.Add("From", Get("From"));
            string to = Get("To");
            if (toTag != null && Param(to, "tag") == null) to += ";tag=" + toTag;
            r.Add("To", to).Add("Call-ID", Get("Call-ID")).Add("CSeq", Get("CSeq"));
            return r;
        }

        public int CSeqNum { get { return int.Parse(Get("CSeq").Trim().Split(' ')[0]); } }
        public string CSeqMethod { get { var p = Get("CSeq").Trim().Split(' '); return p[p.Length - 1]; } }
        /// <summary>
        /// Comma-joined header values, which RFC 3261 allows for Via, are not split in this stub.
        /// For "Via: a;branch=x, b;branch=y" the branch read here is "x, b".
        /// </summary>
        public string Branch { get { return Param(Get("Via"), "branch"); } }
        public string CallId { get { return Get("Call-ID"); } }
        public string FromTag { get { return Param(Get("From"), "tag"); } }
        public string ToTag { get { return Param(Get("To"), "tag"); } }

        /// <summary>Value of ;name=value in a header (outside the &lt;uri&gt; part), quotes removed.</summary>
        public static string Param(string v, string name)
        {
            if (v == null) return null;
            int gt = v.LastIndexOf('>');
            string rest = gt >= 0 ? v.Substring(gt + 1) : v;
            foreach (var part in rest.Split(';'))
            {
                int eq = part.IndexOf('=');
                string k = (eq < 0 ? part : part.Substring(0, eq)).Trim();
                if (string.Equals(k, name, StringComparison.OrdinalIgnoreCase))
                    return eq < 0 ? "" : part.Substring(eq + 1).Trim().Trim('"');
            }
            return null;
        }

        /// <summary>The URI of a From/To/Contact value: inside &lt;&gt;, else up to the first ';'.</summary>
        public static string UriOf(string v)
        {
            if (v == null) return null;
            int lt = v.IndexOf('<'), gt = v.IndexOf('>');
            if (lt >= 0 && gt > lt) return v.Substring(lt + 1, gt - lt - 1);
            int sc = v.IndexOf(';');
            return (sc >= 0 ? v.Substring(0, sc) : v).Trim();
        }

        /// <summary>User part of a sip: URI (or of a header value holding one); "" when none.</summary>
        public static string UserOf(string v)
        {
            string u = UriOf(v) ?? "";
            if (u.StartsWith("sip:")) u = u.Substring(4);
            int at = u.IndexOf('@');
            return at < 0 ? "" : u.Substring(0, at);
        }
    }

    public static class Digest
    {
        public static string Md5(string s)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (byte x in md5.ComputeHash(Encoding.UTF8.GetBytes(s))) sb.Append(x.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>Parameters of a "Digest k=v, k="v"" header value.</summary>
        public static Dictionary<string, string> ParseAuth(string header)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (header == null) return d;
            string s = header.Trim();
            if (s.StartsWith("Digest", StringComparison.OrdinalIgnoreCase)) s = s.Substring(6);
            int i = 0;
            while (i < s.Length)
            {
                int eq = s.IndexOf('=', i);
                if (eq < 0) break;
                string k = s.Substring(i, eq - i).Trim(' ', ',', '\t');
                string v;
                i = eq + 1;
                while (i < s.Length && s[i] == ' ') i++;
                if (i < s.Length && s[i] == '"') { int q = s.IndexOf('"', i + 1); if (q < 0) q = s.Length; v = s.Substring(i + 1, q - i - 1); i = q + 1; }
                else { int c = s.IndexOf(',', i); if (c < 0) c = s.Length; v = s.Substring(i, c - i).Trim(); i = c; }
                d[k] = v;
                while (i < s.Length && (s[i] == ',' || s[i] == ' ')) i++;
            }
            return d;
        }

        public static string Response(string user, string realm, string pass, string method, string uri,
            string nonce, string qop, string nc, string cnonce)
        {
            string ha1 = Md5(user + ":" + realm + ":" + pass), ha2 = Md5(method + ":" + uri);
            return string.IsNullOrEmpty(qop) ? Md5(ha1 + ":" + nonce + ":" + ha2)
                : Md5(ha1 + ":" + nonce + ":" + nc + ":" + cnonce + ":" + qop + ":" + ha2);
        }

        /// <summary>An Authorization header value answering the challenge (WWW-Authenticate value).</summary>
        public static string Authorization(string challenge, string user, string pass, string method, string uri)
        {
            var c = ParseAuth(challenge);
            string realm, nonce, qop, opaque;
            c.TryGetValue("realm", out realm); c.TryGetValue("nonce", out nonce);
            c.TryGetValue("qop", out qop); c.TryGetValue("opaque", out opaque);
            // Only qop=auth is answered. A challenge offering just auth-int gets a response in the
            // form without nc and cnonce, while RFC 2617 defines auth-int with a hash of the body.
            if (qop != null) qop = Array.Exists(qop.Split(','), q => q.Trim() == "auth") ? "auth" : null;
            string cnonce = SipMsg.NewId(), nc = "00000001";
            // The challenge's algorithm parameter is never read. A challenge naming MD5-sess,
            // which RFC 2617 defines with a session HA1, is still answered with plain MD5 and
            // "algorithm=MD5".
            string s = "Digest username=\"" + user + "\", realm=\"" + realm + "\", nonce=\"" + nonce + "\", uri=\"" + uri +
                "\", response=\"" + Response(user, realm, pass, method, uri, nonce, qop, nc, cnonce) + "\", algorithm=MD5";
            if (qop != null) s += ", qop=auth, nc=" + nc + ", cnonce=\"" + cnonce + "\"";
            if (opaque != null) s += ", opaque=\"" + opaque + "\"";
            return s;
        }

        /// <summary>True when the Authorization value carries the right response for this password.</summary>
        public static bool Check(string authorization, string pass, string method)
        {
            var a = ParseAuth(authorization);
            string user, realm, nonce, uri, resp, qop, nc, cnonce;
            if (!a.TryGetValue("username", out user) || !a.TryGetValue("realm", out realm) || !a.TryGetValue("nonce", out nonce)
                || !a.TryGetValue("uri", out uri) || !a.TryGetValue("response", out resp)) return false;
            a.TryGetValue("qop", out qop); a.TryGetValue("nc", out nc); a.TryGetValue("cnonce", out cnonce);
            return string.Equals(resp, Response(user, realm, pass, method, uri, nonce, qop, nc, cnonce), StringComparison.OrdinalIgnoreCase);
        }
    }
}
