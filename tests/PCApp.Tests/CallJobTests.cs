using System;
using System.Collections.Generic;
using System.IO;
using PCApp.Logic;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>Door calls, master calls and monitoring through InterphoneLogicImple against the intercom stand-in.</summary>
    public class CallJobTests : IDisposable
    {
        private readonly InterphoneLogicImple m_logic;
        private readonly IntercomProcess m_intercom;
        private readonly List<string> m_events = new List<string>();
        private int m_videoFrames;

        public CallJobTests()
        {
            string recordDir = Path.Combine(Path.GetTempPath(), "rec" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(recordDir);
            m_logic = new InterphoneLogicImple(recordDir, RecordFormat.Movie, false, false, 1L << 30);
            m_logic.ConnectionStatusChanged += (id, status, peer, dir, talk, w, l) => Add(status + " " + peer + " " + l);
            m_logic.VideoChanged += (image, type) => { if (image != null) m_videoFrames++; };
            m_intercom = new IntercomProcess("secret");
            m_logic.Connect(0, SipJobTests.Account(m_intercom.Port, "secret"));
            m_intercom.WaitFor("registered 200");
            WaitEvent("Online");
        }

        private void Add(string e)
        {
            lock (m_events) m_events.Add(e);
        }

        private void WaitEvent(string text)
        {
            Wait.Until(() => { lock (m_events) return m_events.Exists(e => e.StartsWith(text)); }, "status " + text + " in " + string.Join(", ", m_events));
            lock (m_events) m_events.Clear();
        }

        [Fact]
        public void IncomingDoorCallShowsVideoIsAnsweredTalksBothWaysAndEnds()
        {
            m_intercom.Send("ring 301");
            WaitEvent("Getcall Child1");
            Wait.Until(() => m_videoFrames > 0, "door video before the answer");
            m_logic.BeginTalk(0);
            m_intercom.WaitFor("connected");
            WaitEvent("Connected Child1");
            System.Threading.Thread.Sleep(500);
            m_logic.EndTalk(0);
            m_intercom.WaitFor("ended");
            string count = m_intercom.WaitFor("audio packets received");
            Assert.True(int.Parse(count.Substring(count.LastIndexOf(' ') + 1)) > 0, count);
            WaitEvent("Online");
        }

        [Fact]
        public void CallToMasterStationRingsUntilAnsweredAndBusyEndsWith486()
        {
            m_logic.Call(0);
            m_intercom.WaitFor("ringing: PCApp calls master station 300");
            WaitEvent("Ringing Parent");
            m_intercom.Send("answer");
            WaitEvent("Connected Parent");
            m_logic.EndTalk(0);
            m_intercom.WaitFor("ended");
            WaitEvent("Online");

            m_logic.Call(0);
            m_intercom.WaitFor("ringing: PCApp calls master station 300");
            m_intercom.Send("busy");
            WaitEvent("Disconnected Parent 486");
        }

        [Fact]
        public void MonitorShowsTheDoorAndOffEndsIt()
        {
            m_logic.Monitor(0);
            m_intercom.WaitFor("monitoring: PCApp monitors door station");
            Wait.Until(() => m_videoFrames > 0, "door video while monitoring");
            m_logic.EndTalk(0);
            m_intercom.WaitFor("ended");
        }

        public void Dispose()
        {
            m_logic.Dispose();
            m_intercom.Dispose();
        }
    }
}
