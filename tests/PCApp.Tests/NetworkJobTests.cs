using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using PCApp.Forms;
using PCApp.Logic;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>Network adapter down and up, and NAT traversal, with the adapter on a test host in a network namespace.</summary>
    public class NetworkJobTests
    {
        [Fact]
        public void AdapterBehindAnInterfaceThatGoesDownIsDisconnectedAndConnectedAgainWhenItComesBack()
        {
            using (NetnsHost host = new NetnsHost())
            using (ConnectedLogic adapter = new ConnectedLogic(host: host))
            {
                adapter.Intercom.WaitFor("registered 200 at sip:200@" + host.PcAddress);
                host.SetPcLink(false);
                adapter.WaitStatus("Idle");
                host.SetPcLink(true);
                adapter.WaitStatus("Online");
            }
        }

        /// <summary>The adapter outside the PC's subnet: UPnP maps the SIP port at connect and the media ports for a call, and deletes them after.</summary>
        [Fact]
        public void UpnpMapsThePortsAtTheRouterWhileTheyAreUsedAndSignalsTheWanAddress()
        {
            int ssdp = 21000 + System.Diagnostics.Process.GetCurrentProcess().Id % 200 * 10;
            Environment.SetEnvironmentVariable("PCAPP_SSDP_PORT", ssdp.ToString());
            using (IntercomProcess router = new IntercomProcess("Router", "--address 127.0.0.1 --ssdp-port " + ssdp + " --http-port " + (ssdp + 1), "Router: SSDP"))
            using (NetnsHost host = new NetnsHost(routed: true))
            using (ConnectedLogic adapter = new ConnectedLogic(host: host, nat: NatTravarsalType.UPnP))
            {
                string sip = router.WaitFor("mapping added");
                Assert.Contains("-> " + host.PcAddress + ":", sip);
                string registered = adapter.Intercom.WaitFor("registered 200");
                Assert.Contains("at sip:200@127.0.0.2:", registered);   // the router's external address
                Assert.Contains("from " + host.PcAddress + ":", registered);

                adapter.Logic.Monitor(0);
                router.WaitFor("mapping added UDP 2");
                router.WaitFor("mapping added UDP 3");
                adapter.Intercom.WaitFor("ACK received");
                adapter.WaitStatus("Connected Child1");
                adapter.Logic.EndTalk(0);
                router.WaitFor("mapping deleted UDP 2");
                router.WaitFor("mapping deleted UDP 3");

                adapter.Logic.Disconnect(0);
                router.WaitFor("mapping deleted UDP 1");
            }
        }

        /// <summary>
        /// Fixed ports, 127.0.0.1 the PC side and 127.0.0.2 the WAN address: SIP binds the PC port and signals the WAN address,
        /// the SDP holds the WAN media ports, and video that the router forwards from the WAN port reaches the PC video port.
        /// </summary>
        [Fact]
        public void FixedPortsBindThePcSideAndSignalTheWanAddressAndPorts()
        {
            int b = 23000 + System.Diagnostics.Process.GetCurrentProcess().Id % 200 * 10, frames = 0;
            using (UdpClient wan = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), b + 8)))
            using (UdpClient lan = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            using (ConnectedLogic adapter = new ConnectedLogic(nat: NatTravarsalType.FixedPort,
                subscribe: logic => logic.VideoChanged += (image, type) => { if (image != null) frames++; }, setAccount: FixedPorts(b)))
            {
                // the router's forward of the WAN video port to the PC video port (the sender's address kept)
                new Thread(() => { try { IPEndPoint from = null; while (true) { byte[] d = wan.Receive(ref from); lan.Send(d, d.Length, new IPEndPoint(IPAddress.Loopback, b + 4)); } } catch (Exception) { } }) { IsBackground = true }.Start();
                Assert.Contains("at sip:200@127.0.0.2:" + (b + 5) + " from 127.0.0.1:" + b + " ", adapter.Intercom.WaitFor("registered 200"));

                adapter.Logic.Monitor(0);
                Assert.Contains("audio to 127.0.0.2:" + (b + 6) + ", video to 127.0.0.2:" + (b + 8), adapter.Intercom.WaitFor("media:"));
                Wait.Until(() => frames > 0, "door video through the forwarded WAN port");
                adapter.Logic.EndTalk(0);
                adapter.Intercom.WaitFor("ended");
            }
        }

        private static Func<AccountInfo, AccountInfo> FixedPorts(int b)
        {
            return a =>
            {
                a.fixedInternalIP = "127.0.0.1"; a.fixedInternalSipPort = b; a.fixedInternalAudioPort = b + 2; a.fixedInternalVideoPort = b + 4;
                a.fixedExternalIP = "127.0.0.2"; a.fixedExternalSipPort = b + 5; a.fixedExternalAudioPort = b + 6; a.fixedExternalVideoPort = b + 8;
                return a;
            };
        }

        /// <summary>
        /// With fixed ports and no router, the adapter's audio goes to the WAN port and never arrives: a call
        /// that ended in that silence leaves the next call its own minute before the silence hangs it up.
        /// </summary>
        [Fact]
        public void ACallAfterOneThatEndedWithoutAudioIsNotHungUpAtOnce()
        {
            int b = 23100 + System.Diagnostics.Process.GetCurrentProcess().Id % 200 * 10;
            using (ConnectedLogic adapter = new ConnectedLogic(nat: NatTravarsalType.FixedPort, setAccount: FixedPorts(b)))
            {
                adapter.Logic.Monitor(0);
                adapter.Intercom.WaitFor("ACK received");
                Thread.Sleep(1000);
                adapter.Logic.EndTalk(0);
                adapter.Intercom.WaitFor("ended");
                Thread.Sleep((PCApp.Connections.SipStateCheckTimer.TIMER_LIMIT_RTP_STOP + 1) * 1000);
                adapter.Logic.Monitor(0);
                adapter.Intercom.WaitFor("ACK received");
                Thread.Sleep(3000);
                Assert.False(adapter.Intercom.Printed("ended"));
                adapter.Logic.EndTalk(0);
            }
        }

        /// <summary>RegistrationForm's fixed-port rules: even media ports, no port twice, no PC port that another registered fixed-port adapter holds.</summary>
        [Fact]
        public void RegistrationRefusesOddMediaPortsAndPortsUsedTwice()
        {
            ErrMsg.colture = new CultureInfo("en");
            ErrMsg.LoadFromXmlFile();
            List<string> messages = new List<string>();
            System.Windows.Forms.Timer closer = StartTests.AnswerMessageBoxes(messages);
            IpAdapterListItem target = FixedPortItem(ConnectionStatus.Disconnected, "6000"), other = FixedPortItem(ConnectionStatus.Online, "7000");
            try
            {
                using (RegistrationForm form = new RegistrationForm(target, new List<IpAdapterListItem> { target, other }))
                {
                    form.Show();
                    Func<string, string, string> okWith = (box, port) =>
                    {
                        messages.Clear();
                        form.Controls.Find(box, true)[0].Text = port;
                        ((Button)form.Controls.Find("OkBtn", true)[0]).PerformClick();
                        Assert.Equal(DialogResult.None, form.DialogResult);
                        return string.Join(" | ", messages);
                    };
                    string odd = "Please enter even numbers for the audio and video ports.", twice = "The audio, video and signalling ports are used twice.";
                    Assert.Equal(odd, okWith("VideoWanPortTxtBox", "6005"));
                    form.Controls.Find("VideoWanPortTxtBox", true)[0].Text = "6004";
                    Assert.Equal(odd, okWith("voicePCPortTxtBox", "6003"));
                    Assert.Equal(twice, okWith("voicePCPortTxtBox", "6000"));
                    Assert.Equal(twice, okWith("voicePCPortTxtBox", "7002"));   // the other adapter's audio port
                    target.StatusIconNo = other.StatusIconNo = ConnectionStatus.Offline;   // both registered, both offline
                    Assert.Equal(twice, okWith("voicePCPortTxtBox", "7002"));
                }
            }
            finally
            {
                closer.Dispose();
            }
        }

        /// <summary>A registered fixed-port entry at 127.0.0.1 with SIP, audio and video ports p, p+2, p+4 on both sides.</summary>
        private static IpAdapterListItem FixedPortItem(ConnectionStatus status, string p)
        {
            IpAdapterListItem item = new IpAdapterListItem { RegFlag = true, portNum = "5060", webPortNum = "443", SipPassWord = "secret", upnpConnectType = NatTravarsalType.FixedPort, StatusIconNo = status };
            item.SetIpAddress("127.0.0.1");
            item.PcIpAddress = "127.0.0.1";
            item.wanIpAddress = "127.0.0.2";
            item.sipPcPort = item.sipWanPort = p;
            item.voicePcPort = item.voiceWanPort = (int.Parse(p) + 2).ToString();
            item.videoPcPort = item.videoWanPort = (int.Parse(p) + 4).ToString();
            return item;
        }
    }
}
