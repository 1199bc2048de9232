/*
 * Checks SIP registration against the intercom process. A good account registers and shows the
 * adapter name; Disconnect unregisters it and Connect brings it back Online. A wrong password is
 * refused with 403, and the logic reports Disconnected without ever reporting Online.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PCApp.Logic;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>Register, connect, disconnect through InterphoneLogicImple against the intercom stand-in.</summary>
    public class SipJobTests
    {
        [Fact]
        public void ConnectRegistersAndShowsTheAdapterNameThenDisconnectUnregisters()
        {
            using (ConnectedLogic adapter = new ConnectedLogic())
            {
                // The test never calls Connect first, so the default ConnectedLogic has already
                // registered and only the registration is awaited.
                adapter.Intercom.WaitFor("registered 200");
                Assert.Equal("Door_A", adapter.Name);

                adapter.Logic.Disconnect(0);
                adapter.Intercom.WaitFor("unregistered");

                // Reconnects slot 0 with the intercom's own password, so the status must come back
                // to Online.
                adapter.Logic.Connect(0, ConnectedLogic.Account(adapter.Intercom.Port, "secret"));
                adapter.WaitStatus("Online");
            }
        }

        [Fact]
        public void WrongPasswordNeverReachesStandby()
        {
            string recordDir = Path.Combine(Path.GetTempPath(), "rec" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(recordDir);
            // Built directly rather than through ConnectedLogic, so that connecting with a wrong
            // password is in the test's hands.
            InterphoneLogicImple logic = new InterphoneLogicImple(recordDir, RecordFormat.Movie, false, false, 1L << 30);
            List<ConnectionStatus> statuses = new List<ConnectionStatus>();
            // Statuses arrive through the event, so the list is locked both when it is added to
            // and when it is read.
            logic.ConnectionStatusChanged += (id, status, peer, dir, talk, w, l) => { lock (statuses) statuses.Add(status); };
            using (IntercomProcess intercom = new IntercomProcess("secret"))
            {
                logic.Connect(0, ConnectedLogic.Account(intercom.Port, "wrong"));
                intercom.WaitFor("register refused (403)");
                Wait.Until(() => { lock (statuses) return statuses.Contains(ConnectionStatus.Disconnected); }, "refusal reported");
                // Online must be absent from everything reported, not only from the final status.
                Assert.DoesNotContain(ConnectionStatus.Online, statuses);
            }
            logic.Dispose();
        }
    }
}
