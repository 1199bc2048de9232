using System;
using System.Collections.Generic;
using System.IO;
using PCApp.Logic;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>Register, connect, disconnect through InterphoneLogicImple against the intercom stand-in.</summary>
    public class SipJobTests : IDisposable
    {
        private readonly InterphoneLogicImple m_logic;
        private readonly List<ConnectionStatus> m_statuses = new List<ConnectionStatus>();
        private string m_name;

        public SipJobTests()
        {
            string recordDir = Path.Combine(Path.GetTempPath(), "rec" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(recordDir);
            m_logic = new InterphoneLogicImple(recordDir, RecordFormat.Movie, false, false, 1L << 30);
            m_logic.ConnectionStatusChanged += (id, status, peer, dir, talk, w, l) => { lock (m_statuses) m_statuses.Add(status); };
            m_logic.IpAdapterNameChanged += (id, name) => m_name = name;
        }

        internal static AccountInfo Account(int port, string password)
        {
            AccountInfo account = new AccountInfo();
            account.userName = "200";
            account.passWord = password;
            account.serverIpAddress = "127.0.0.1";
            account.serverPortNumber = port;
            account.sipTargetServiceDomain = "127.0.0.1";
            account.natTravarsalType = NatTravarsalType.None;
            account.networkAdapterName = "lo";
            return account;
        }

        private bool Saw(ConnectionStatus status)
        {
            lock (m_statuses) return m_statuses.Contains(status);
        }

        [Fact]
        public void ConnectRegistersAndShowsTheAdapterNameThenDisconnectUnregisters()
        {
            using (IntercomProcess intercom = new IntercomProcess("secret"))
            {
                m_logic.Connect(0, Account(intercom.Port, "secret"));
                intercom.WaitFor("registered 200");
                Wait.Until(() => Saw(ConnectionStatus.Online), "standby");
                Wait.Until(() => m_name == "Door_A", "adapter name");

                m_statuses.Clear();
                m_logic.Disconnect(0);
                intercom.WaitFor("unregistered");
                Assert.False(Saw(ConnectionStatus.Online));

                m_logic.Connect(0, Account(intercom.Port, "secret"));
                intercom.WaitFor("registered 200");
            }
        }

        [Fact]
        public void WrongPasswordNeverReachesStandby()
        {
            using (IntercomProcess intercom = new IntercomProcess("secret"))
            {
                m_logic.Connect(0, Account(intercom.Port, "wrong"));
                intercom.WaitFor("register refused (403)");
                Wait.Until(() => Saw(ConnectionStatus.Disconnected), "refusal reported");
                Assert.False(Saw(ConnectionStatus.Online));
            }
        }

        public void Dispose()
        {
            m_logic.Dispose();
        }
    }
}
