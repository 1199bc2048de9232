using System;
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
                adapter.WaitStatus(ConnectionStatus.Idle.ToString());   // value 0 (its name differs by runtime)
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
                adapter.Logic.EndTalk(0);
                router.WaitFor("mapping deleted UDP 2");
                router.WaitFor("mapping deleted UDP 3");

                adapter.Logic.Disconnect(0);
                router.WaitFor("mapping deleted UDP 1");
            }
        }
    }
}
