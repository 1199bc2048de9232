// Stand-in for the IP intercom adapter (a device): the media of one call. A door station's camera
// (640x480 JPEG frames drawn with System.Drawing, one frame per RTP packet, payload type 98, ~5 fps) and a
// 440 Hz PCMU tone (RTP payload type 0, 20 ms / 160 bytes a packet); counts the RTP audio packets
// that arrive on its own audio port.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Intercom
{
    /// <summary>
    /// Opens two UDP sockets on ephemeral ports of the given address and starts three background
    /// threads that share them. One thread counts datagrams on the audio socket that are at least
    /// 12 bytes long and carry RTP version 2. One builds a mu-law tone packet every 20 ms by the
    /// stopwatch and sends it when an audio target is set. One sends a freshly drawn JPEG frame
    /// while a video target is set, then sleeps 200 ms. Target swaps the volatile destinations at
    /// any time, and null pauses that stream. Stop clears the running flag, closes both sockets
    /// (the threads then end through their caught exceptions) and returns the count of received
    /// packets.
    /// </summary>
    class Media
    {
        readonly Socket m_audio, m_video;
        readonly string m_label;
        volatile IPEndPoint m_audioTo, m_videoTo;
        volatile bool m_running = true;
        int m_received, m_frames;
        public int AudioPort { get { return ((IPEndPoint)m_audio.LocalEndPoint).Port; } }
        public int VideoPort { get { return ((IPEndPoint)m_video.LocalEndPoint).Port; } }
        public int Received { get { return m_received; } }

        public Media(IPAddress local, string label)
        {
            m_label = label;
            m_audio = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            m_audio.Bind(new IPEndPoint(local, 0));
            m_video = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            m_video.Bind(new IPEndPoint(local, 0));
            new Thread(Receive) { IsBackground = true }.Start();
            new Thread(SendAudio) { IsBackground = true }.Start();
            new Thread(SendVideo) { IsBackground = true }.Start();
        }

        /// <summary>Where to send; null stops that stream.</summary>
        public void Target(IPEndPoint audio, IPEndPoint video) { m_audioTo = audio; m_videoTo = video; }

        public int Stop()
        {
            m_running = false;
            m_audio.Close(); m_video.Close();
            return m_received;
        }

        void Receive()
        {
            var buf = new byte[65536];
            try
            {
                while (m_running)
                {
                    int n = m_audio.Receive(buf);
                    if (n >= 12 && (buf[0] >> 6) == 2) Interlocked.Increment(ref m_received);
                }
            }
            catch (Exception) { }
        }

        static byte[] Rtp(int pt, bool marker, ushort seq, uint ts, uint ssrc, byte[] payload)
        {
            var p = new byte[12 + payload.Length];
            p[0] = 0x80; p[1] = (byte)((marker ? 0x80 : 0) | pt);
            p[2] = (byte)(seq >> 8); p[3] = (byte)seq;
            p[4] = (byte)(ts >> 24); p[5] = (byte)(ts >> 16); p[6] = (byte)(ts >> 8); p[7] = (byte)ts;
            p[8] = (byte)(ssrc >> 24); p[9] = (byte)(ssrc >> 16); p[10] = (byte)(ssrc >> 8); p[11] = (byte)ssrc;
            payload.CopyTo(p, 12);
            return p;
        }

        /// <summary>G.711 mu-law encoding of one 16-bit sample.</summary>
        static byte MuLaw(short sample)
        {
            int s = sample, sign = (s >> 8) & 0x80;
            if (sign != 0) s = -s;
            if (s > 32635) s = 32635;
            s += 0x84;
            int exp = 7;
            for (int mask = 0x4000; (s & mask) == 0 && exp > 0; mask >>= 1) exp--;
            int mant = (s >> (exp + 3)) & 0x0F;
            return (byte)~(sign | (exp << 4) | mant);
        }

        void SendAudio()
        {
            ushort seq = 0; uint ts = 0, ssrc = (uint)new Random().Next();
            long n = 0;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                while (m_running)
                {
                    var to = m_audioTo;
                    var pcm = new byte[160];
                    for (int i = 0; i < 160; i++) pcm[i] = MuLaw((short)(8000 * Math.Sin(2 * Math.PI * 440 * (ts + i) / 8000.0)));
                    if (to != null) m_audio.SendTo(Rtp(0, seq == 0, seq++, ts, ssrc, pcm), to);
                    ts += 160;
                    n++;
                    int wait = (int)(n * 20 - clock.ElapsedMilliseconds);
                    if (wait > 0) Thread.Sleep(wait);
                }
            }
            catch (Exception) { }
        }

        byte[] Frame()
        {
            using (var bmp = new Bitmap(640, 480))
            using (var g = Graphics.FromImage(bmp))
            {
                g.ScaleTransform(2, 2);
                g.Clear(Color.FromArgb(30, 60, 90));
                int x = (m_frames * 8) % 320;
                g.FillRectangle(Brushes.Orange, x, 180, 40, 40);
                g.FillRectangle(Brushes.LightGreen, 10, 150, m_frames % 300, 10);
                try
                {
                    using (var f = new Font(FontFamily.GenericSansSerif, 16))
                    {
                        g.DrawString(m_label, f, Brushes.White, 10, 10);
                        g.DrawString("frame " + m_frames, f, Brushes.White, 10, 50);
                        g.DrawString(DateTime.Now.ToString("HH:mm:ss.f"), f, Brushes.White, 10, 90);
                    }
                }
                catch (Exception) { }
                using (var ms = new MemoryStream())
                {
                    bmp.Save(ms, ImageFormat.Jpeg);
                    return ms.ToArray();
                }
            }
        }

        void SendVideo()
        {
            ushort seq = 0; uint ssrc = (uint)new Random().Next();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                while (m_running)
                {
                    var to = m_videoTo;
                    if (to != null)
                    {
                        var jpeg = Frame();
                        m_frames++;
                        m_video.SendTo(Rtp(98, true, seq++, (uint)(clock.ElapsedMilliseconds * 90), ssrc, jpeg), to);
                    }
                    Thread.Sleep(200);
                }
            }
            catch (Exception) { }
        }
    }
}
