// Stand-in for the native SIP user-agent library: its session description (the media part of a
// call: audio and video address, port, payload types, direction), read from and written to the
// 1200-byte session_info_t_w block, and turned into / read from an SDP body (RFC 4566).
using System;
using System.Collections.Generic;
using System.Text;

namespace PCApp.Connections
{
    public class SessionInfo
    {
        public string Uri = "", AIp = "", VIp = "";
        public int APort = -1, VPort = -1, AStatus, VStatus;
        public int[] ATypes = Empty(), VTypes = Empty();

        static int[] Empty() { var a = new int[20]; for (int i = 0; i < 20; i++) a[i] = -1; return a; }

        static unsafe string ReadW(byte* p, int max)
        {
            char* c = (char*)p;
            int n = 0;
            while (n < max && c[n] != '\0') n++;
            return new string(c, 0, n);
        }
        static unsafe void WriteW(byte* p, int max, string s)
        {
            char* c = (char*)p;
            int n = Math.Min((s ?? "").Length, max - 1);
            for (int i = 0; i < max; i++) c[i] = i < n ? s[i] : '\0';
        }

        public static unsafe SessionInfo Read(byte* p)
        {
            var s = new SessionInfo();
            if (p == null) return s;
            s.Uri = ReadW(p, 255); s.AIp = ReadW(p + 512, 127); s.VIp = ReadW(p + 856, 127);
            s.APort = *(int*)(p + 768); s.AStatus = *(int*)(p + 852);
            s.VPort = *(int*)(p + 1112); s.VStatus = *(int*)(p + 1196);
            for (int i = 0; i < 20; i++) { s.ATypes[i] = ((int*)(p + 772))[i]; s.VTypes[i] = ((int*)(p + 1116))[i]; }
            return s;
        }

        public unsafe void Write(byte* p)
        {
            for (int i = 0; i < 1200; i++) p[i] = 0;
            WriteW(p, 255, Uri); WriteW(p + 512, 127, AIp); WriteW(p + 856, 127, VIp);
            *(int*)(p + 768) = APort; *(int*)(p + 852) = AStatus;
            *(int*)(p + 1112) = VPort; *(int*)(p + 1196) = VStatus;
            for (int i = 0; i < 20; i++) { ((int*)(p + 772))[i] = ATypes[i]; ((int*)(p + 1116))[i] = VTypes[i]; }
        }

        static string Dir(int status)
        {
            switch (status) { case 1: return "sendonly"; case 2: return "recvonly"; case 3: return "sendrecv"; case -1: return "inactive"; }
            return null;
        }
        static int DirValue(string a)
        {
            switch (a) { case "sendonly": return 1; case "recvonly": return 2; case "sendrecv": return 3; case "inactive": return -1; }
            return 0;
        }
        static string RtpMap(int pt)
        {
            switch (pt) { case 0: return "PCMU/8000"; case 8: return "PCMA/8000"; case 98: return "JPEG/90000"; }
            return null;
        }

        static void Media(StringBuilder sb, string kind, int port, string ip, int[] types, int def, int status)
        {
            var pts = new List<int>();
            foreach (int t in types) if (t >= 0) pts.Add(t);
            if (pts.Count == 0) pts.Add(def);
            sb.Append("m=").Append(kind).Append(' ').Append(port).Append(" RTP/AVP ").Append(string.Join(" ", pts)).Append("\r\n");
            sb.Append("c=IN IP4 ").Append(ip).Append("\r\n");
            // Only payload types 0, 8 and 98 get an a=rtpmap line. Any other dynamic type appears
            // on the m-line alone, although SDP needs an rtpmap for dynamic payload types.
            foreach (int t in pts) if (RtpMap(t) != null) sb.Append("a=rtpmap:").Append(t).Append(' ').Append(RtpMap(t)).Append("\r\n");
            if (Dir(status) != null) sb.Append("a=").Append(Dir(status)).Append("\r\n");
        }

        /// <summary>SDP offer/answer: an audio m-line when APort &gt; 0, a video m-line when VPort &gt; 0.</summary>
        public byte[] ToSdp(string originIp, int version)
        {
            var sb = new StringBuilder();
            // The o= session id is fixed at 1 here, and only the version argument changes from one
            // body to the next.
            sb.Append("v=0\r\no=- 1 ").Append(version).Append(" IN IP4 ").Append(originIp).Append("\r\ns=-\r\nt=0 0\r\n");
            if (APort > 0) Media(sb, "audio", APort, AIp != "" ? AIp : originIp, ATypes, 0, AStatus);
            if (VPort > 0) Media(sb, "video", VPort, VIp != "" ? VIp : originIp, VTypes, 98, VStatus);
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        public static SessionInfo FromSdp(byte[] body, string uri)
        {
            var s = new SessionInfo { Uri = uri ?? "" };
            string sessionIp = "", kind = null;
            bool aIpSet = false, vIpSet = false;
            foreach (var raw in Encoding.ASCII.GetString(body).Split('\n'))
            {
                string l = raw.Trim();
                if (l.Length < 2 || l[1] != '=') continue;
                string v = l.Substring(2);
                var f = v.Split(' ');
                switch (l[0])
                {
                    case 'c':
                        string ip = f[f.Length - 1].Split('/')[0];
                        if (kind == "audio") { s.AIp = ip; aIpSet = true; }
                        else if (kind == "video") { s.VIp = ip; vIpSet = true; }
                        else sessionIp = ip;
                        break;
                    case 'm':
                        kind = f[0];
                        int port = int.Parse(f[1].Split('/')[0]);
                        int[] types = kind == "audio" ? s.ATypes : kind == "video" ? s.VTypes : null;
                        if (types == null) break;
                        for (int i = 3, j = 0; i < f.Length && j < 20; i++) { int t; if (int.TryParse(f[i], out t)) types[j++] = t; }
                        if (kind == "audio") { s.APort = port; s.AStatus = port == 0 ? -1 : 3; }
                        else { s.VPort = port; s.VStatus = port == 0 ? -1 : 3; }
                        break;
                    case 'a':
                        int d = DirValue(v);
                        if (d != 0 && kind == "audio" && s.APort != 0) s.AStatus = d;
                        else if (d != 0 && kind == "video" && s.VPort != 0) s.VStatus = d;
                        break;
                }
            }
            if (!aIpSet && s.APort >= 0) s.AIp = sessionIp;
            if (!vIpSet && s.VPort >= 0) s.VIp = sessionIp;
            return s;
        }
    }
}
