using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using PCApp.Logic;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>Unlock, option and camera commands during monitoring, as the intercom stand-in receives them.</summary>
    public class DoorCommandTests : IDisposable
    {
        private readonly ConnectedLogic m_adapter;
        private readonly InterphoneLogicImple m_logic;
        private readonly IntercomProcess m_intercom;
        private readonly string m_cert;
        /// <summary>
        /// Last reported unlock and option states. They stay null until a report arrives, so a
        /// check for false passes only after the event has fired.
        /// </summary>
        private bool? m_unlocked, m_option;

        public DoorCommandTests()
        {
            string dir = Path.Combine(Path.GetTempPath(), "door" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            m_cert = Path.Combine(dir, "adapter.pem");
            string pfx = Path.Combine(dir, "adapter.pfx");
            TestKeys.Make(m_cert, pfx);
            // The handlers are attached through subscribe, which ConnectedLogic runs before it
            // connects, so no report raised during the test is missed.
            m_adapter = new ConnectedLogic(intercomArgs: "--key \"" + pfx + "\"", subscribe: logic =>
            {
                logic.UnlockStatusChanged += (id, status) => m_unlocked = status;
                logic.OptionStatusChanged += (id, status) => m_option = status;
            });
            m_logic = m_adapter.Logic;
            m_intercom = m_adapter.Intercom;
        }

        private void StartMonitoring()
        {
            m_logic.Monitor(0);
            m_intercom.WaitFor("ACK received");
            m_adapter.WaitStatus("Connected Child1");
        }

        [Fact]
        public void UnlockSendsTheEncryptedLockCommandAndTheAdapterReportsItOff()
        {
            // Without this key path no unlock is sent, as WithoutKeyOrOutsideACallNothingIsSent
            // checks.
            m_logic.SetCryptKeyFilePath(0, m_cert);
            StartMonitoring();
            m_logic.Unlock(0, true);
            m_intercom.WaitFor("MESSAGE: c=ele-lock p0=on p1=first");
            m_logic.Unlock(0, false);
            m_intercom.WaitFor("MESSAGE: c=ele-lock p0=off");
            m_intercom.Send("lock-off");
            Wait.Until(() => m_unlocked == false, "UnlockStatusChanged");
        }

        [Fact]
        public void OptionSendsTheEncryptedOptionCommand()
        {
            m_logic.SetCryptKeyFilePath(0, m_cert);
            StartMonitoring();
            m_logic.Option(0, true);
            m_intercom.WaitFor("MESSAGE: c=option p0=on p1=first");
            m_logic.Option(0, false);
            m_intercom.WaitFor("MESSAGE: c=option p0=off");
            m_intercom.Send("option-off");
            Wait.Until(() => m_option == false, "OptionStatusChanged");
        }

        /// <summary>Closing while unlock and option are held ends their repeating senders.</summary>
        [Fact]
        public void DisposeWhileUnlockAndOptionAreHeldEndsTheirSenders()
        {
            m_logic.SetCryptKeyFilePath(0, m_cert);
            StartMonitoring();
            m_logic.Unlock(0, true);
            m_logic.Option(0, true);
            m_intercom.WaitFor("MESSAGE: c=option p0=on p1=first");
            // Reads private fields by name: connection 0 of the logic, then its two sender
            // threads. Renaming those fields breaks this test. The option message is awaited
            // first, so the threads are read after both commands were issued.
            object connection = ((Array)typeof(InterphoneLogicImple).GetField("m_ipAdapterConnectionArray", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_logic)).GetValue(0);
            Thread[] senders = new[] { "m_sendUnlockThread", "m_sendOptionThread" }.Select(name =>
                (Thread)connection.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(connection)).ToArray();
            m_logic.Dispose();
            // Each sender thread must end within 3000 ms of Dispose.
            Assert.All(senders, sender => Assert.True(sender.Join(3000)));
        }

        [Fact]
        public void WithoutKeyOrOutsideACallNothingIsSent()
        {
            // Zoom, adjust and unlock are issued before any call, then unlock again during the
            // call with no key set. The pan-tilt message is awaited as a later marker before
            // checking that none of the earlier commands was printed; "revice" is the text Adjust
            // sends, as the camera test shows.
            m_logic.ZoomWide(0);
            m_logic.Adjust(0);
            m_logic.Unlock(0, true);
            StartMonitoring();
            m_logic.Unlock(0, true);
            m_logic.Unlock(0, false);
            m_logic.PanTilt(0, PanTiltDirectionType.Up);
            m_intercom.WaitFor("MESSAGE: c=pan-tilt-on p0=up");
            Assert.False(m_intercom.Printed("zoom-wide"));
            Assert.False(m_intercom.Printed("revice"));
            Assert.False(m_intercom.Printed("ele-lock"));
        }

        [Fact]
        public void CameraCommandsReachTheDoorStation()
        {
            StartMonitoring();
            m_logic.ZoomWide(0);
            m_intercom.WaitFor("MESSAGE: c=zoom-wide p0=on");
            m_logic.Adjust(0);
            m_intercom.WaitFor("MESSAGE: c=revice p0=on");
        }

        public void Dispose()
        {
            m_adapter.Dispose();
        }
    }
}
