using System;
using PCApp.Logic;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>Door calls, master calls and monitoring through InterphoneLogicImple against the intercom stand-in.</summary>
    public class CallJobTests : IDisposable
    {
        private int m_videoFrames;
        private readonly ConnectedLogic m_adapter;

        public CallJobTests()
        {
            m_adapter = new ConnectedLogic(subscribe: logic => logic.VideoChanged += (image, type) => { if (image != null) m_videoFrames++; });
        }

        [Fact]
        public void IncomingDoorCallShowsVideoIsAnsweredTalksBothWaysAndEnds()
        {
            m_adapter.Intercom.Send("ring 301");
            m_adapter.WaitStatus("Getcall Child1");
            Wait.Until(() => m_videoFrames > 0, "door video before the answer");
            m_adapter.Logic.BeginTalk(0);
            m_adapter.Intercom.WaitFor("connected");
            m_adapter.WaitStatus("Connected Child1");
            System.Threading.Thread.Sleep(500);
            m_adapter.Logic.EndTalk(0);
            m_adapter.Intercom.WaitFor("ended");
            string count = m_adapter.Intercom.WaitFor("audio packets received");
            Assert.True(int.Parse(count.Substring(count.LastIndexOf(' ') + 1)) > 0, count);
            m_adapter.WaitStatus("Online");
        }

        [Fact]
        public void CallToMasterStationRingsUntilAnsweredAndBusyEndsWith486()
        {
            m_adapter.Logic.Call(0);
            m_adapter.Intercom.WaitFor("ringing: PCApp calls master station 300");
            m_adapter.WaitStatus("Ringing Parent");
            m_adapter.Intercom.Send("answer");
            m_adapter.WaitStatus("Connected Parent");
            m_adapter.Logic.EndTalk(0);
            m_adapter.Intercom.WaitFor("ended");
            m_adapter.WaitStatus("Online");

            m_adapter.Logic.Call(0);
            m_adapter.Intercom.WaitFor("ringing: PCApp calls master station 300");
            m_adapter.Intercom.Send("busy");
            m_adapter.WaitStatus("Disconnected Parent 486");
        }

        [Fact]
        public void MonitorShowsTheDoorAndOffEndsIt()
        {
            m_adapter.Logic.Monitor(0);
            m_adapter.Intercom.WaitFor("monitoring: PCApp monitors door station");
            Wait.Until(() => m_videoFrames > 0, "door video while monitoring");
            m_adapter.Logic.EndTalk(0);
            m_adapter.Intercom.WaitFor("ended");
        }

        public void Dispose()
        {
            m_adapter.Dispose();
        }
    }
}
