/*
 * Three core checks that need no door station: the call priority manager's top-call events over
 * three connections, an MJPG index written by the recorder and read back by the player, and a
 * command encrypted by Crypt and decoded as CMS with the matching private key. TestKeys makes a
 * throwaway self-signed certificate and key through the openssl command line. The encryption test
 * here and the door command tests both use it, so openssl must be on the path.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using PCApp.Connections;
using PCApp.Logic;
using PCApp.Util;
using PCApp.Util.Player;
using PCApp.Util.Recorder;
using Xunit;

namespace PCApp.Tests
{
    public class CoreTests
    {
        [Fact]
        public void CallPriorityManagerKeepsCallsInOrderAndReportsMinusOneWhenNoneIsLeft()
        {
            // Three connections with ids 0 to 2. The test drives the manager by setting a
            // connection's status and then calling the status handler with that id.
            IpAdapterConnection[] connections = new IpAdapterConnection[3];
            for (int i = 0; i < connections.Length; i++)
            {
                connections[i] = new IpAdapterConnection(i, null);
            }
            CallPriorityManager manager = new CallPriorityManager(connections);
            var tops = new System.Collections.Generic.List<int>();
            // Each top-call report is recorded. The assertion expects 1 for the call on 1, nothing
            // for 2 Trying, and 2 once connection 2 changes after BringToTop. It then expects
            // nothing for 0 Online, 1 when 2 disconnects, and -1 when 1 goes online.
            manager.TopPriorityCallChanged += id => tops.Add(id);

            connections[1].m_sipConnectionInfo.sipConnectionStatus = SipConnectionStatus.Getcall;
            manager.SipConnectionStatusChangedEventHandler(1);
            connections[2].m_sipConnectionInfo.sipConnectionStatus = SipConnectionStatus.Trying;
            manager.SipConnectionStatusChangedEventHandler(2);
            manager.BringToTop(2);
            connections[2].m_sipConnectionInfo.sipConnectionStatus = SipConnectionStatus.Connected;
            manager.SipConnectionStatusChangedEventHandler(2);
            connections[0].m_sipConnectionInfo.sipConnectionStatus = SipConnectionStatus.Online;
            manager.SipConnectionStatusChangedEventHandler(0);
            connections[2].m_sipConnectionInfo.sipConnectionStatus = SipConnectionStatus.Disconnected;
            manager.SipConnectionStatusChangedEventHandler(2);
            connections[1].m_sipConnectionInfo.sipConnectionStatus = SipConnectionStatus.Online;
            manager.SipConnectionStatusChangedEventHandler(1);

            // BringToTop raises nothing; a change of the top call raises it again; removing the top
            // gives the next call, then -1.
            Assert.Equal(new[] { 1, 2, 1, -1 }, tops.ToArray());
        }

        [Fact]
        public void MjpgWriterIndexIsReadBackByMjpgPlayer()
        {
            // A fresh directory for each run: the writer puts the frame files beside the index, so
            // the existence check on IO-2.jpg could otherwise pass on leftovers.
            string dir = Path.Combine(Path.GetTempPath(), "mjpg" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string index = Path.Combine(dir, "VO-test.mjpg");
            using (MjpgWriter writer = new MjpgWriter(index))
            using (Bitmap bitmap = new Bitmap(32, 24))
            {
                writer.Record(bitmap, "IO-1.jpg", 200);
                writer.Record(bitmap, "IO-2.jpg", 300);
                writer.Close();
            }
            Assert.True(File.Exists(Path.Combine(dir, "IO-2.jpg")));

            MjpgPlayer player = new MjpgPlayer();
            Assert.Equal(MjpgPlayer.Result.Success, player.Init(index, image => { }));
            Assert.Equal(2, player.FrameCount);
            // Two frames are recorded with 200 and 300, and the expected length is 200, not their
            // sum of 500.
            Assert.Equal(200, player.TimeLength);
        }

        [Fact]
        public void CryptOutputIsDecryptedWithTheMatchingKey()
        {
            string dir = Path.Combine(Path.GetTempPath(), "key" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string cert = Path.Combine(dir, "adapter.pem"), pfx = Path.Combine(dir, "adapter.pfx");
            TestKeys.Make(cert, pfx);

            // Initialised with 2. An Encrypt on id 1 before any SetKey is expected to throw.
            Crypt.Initialize(2);
            Assert.ThrowsAny<Exception>(() => Crypt.Encrypt(1, new byte[] { 1 }));
            Crypt.SetKey(1, cert);
            byte[] encrypted = Crypt.Encrypt(1, Encoding.ASCII.GetBytes("c=ele-lock p0=on p1=first\r\n"));

            // The output is decoded as CMS enveloped data and decrypted with the certificate and
            // private key from the PKCS#12 file. The check therefore holds only if Crypt encrypts
            // to the certificate given to SetKey.
            EnvelopedCms cms = new EnvelopedCms();
            cms.Decode(encrypted);
            X509Certificate2 key = new X509Certificate2(pfx, "", X509KeyStorageFlags.Exportable);
            cms.Decrypt(new X509Certificate2Collection(key));
            Assert.Equal("c=ele-lock p0=on p1=first\r\n", Encoding.ASCII.GetString(cms.ContentInfo.Content));
        }
    }

    internal static class TestKeys
    {
        /// <summary>A self-signed adapter certificate (PEM) and its key in legacy PKCS#12, made with openssl.</summary>
        public static void Make(string certPath, string pfxPath)
        {
            // The private key is written unencrypted (-nodes) next to the certificate. It is then
            // packed with the certificate into the PKCS#12 file, using the same export password
            // the tests give when loading it.
            string keyPath = certPath + ".key";
            Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 1 -subj /CN=adapter -keyout \"" + keyPath + "\" -out \"" + certPath + "\"");
            Run("openssl", "pkcs12 -export -legacy -passout pass: -inkey \"" + keyPath + "\" -in \"" + certPath + "\" -out \"" + pfxPath + "\"");
        }

        private static void Run(string file, string args)
        {
            // Standard error is read to the end before WaitForExit, so a full pipe cannot stall
            // openssl. A non-zero exit code fails the calling test.
            ProcessStartInfo info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardError = true };
            using (Process p = Process.Start(info))
            {
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }
    }
}
