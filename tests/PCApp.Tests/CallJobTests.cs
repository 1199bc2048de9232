/*
 * Runs call, monitoring and call-all scenarios end to end. Each test gives commands to
 * InterphoneLogicImple through m_adapter.Logic and plays the far side by sending commands to the
 * intercom process. It then waits for a line the intercom prints, a status the adapter reports, or
 * an event recorded by the handlers the constructor subscribes. In the statuses, door stations 301
 * and 302 appear as Child1 and Child2 and master station 300 as Parent. Audio is checked through
 * the packet count the intercom prints when a talk ends.
 */
using System;
using PCApp.Logic;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>Door calls, master calls and monitoring through InterphoneLogicImple against the intercom stand-in.</summary>
    public class CallJobTests : IDisposable
    {
        /// <summary>
        /// Counts only non-null frames; the tests just wait for it to pass zero.
        /// </summary>
        private int m_videoFrames;
        private readonly ConnectedLogic m_adapter;
        private readonly System.Collections.Generic.List<string> m_messages = new System.Collections.Generic.List<string>();

        public CallJobTests()
        {
            m_adapter = new ConnectedLogic(subscribe: logic =>
            {
                logic.VideoChanged += (image, type) => { if (image != null) m_videoFrames++; };
                // Any status other than Begin is written as End, so entries read like "sus-call
                // Child2 Begin".
                logic.SusCallReceived += (id, peer, status) => Add("sus-call " + peer + " " + (status == SusCallStatus.Begin ? "Begin" : "End"));
                logic.MonitorStatusChanged += (id, number, on) => Add("monitor " + number + " " + on);
                logic.RecallReceived += id => Add("re-call " + id);
            });
        }

        private void Add(string message)
        {
            // The lock keeps the event handlers from adding while Wait.Until scans the list.
            lock (m_messages) m_messages.Add(message);
        }

        private void WaitMessage(string message)
        {
            Wait.Until(() => { lock (m_messages) return m_messages.Contains(message); }, message + " in " + string.Join(", ", m_messages));
        }

        [Fact]
        public void IncomingDoorCallShowsVideoIsAnsweredTalksBothWaysAndEnds()
        {
            m_adapter.Intercom.Send("ring 301");
            m_adapter.WaitStatus("Getcall Child1");
            // Video must arrive before BeginTalk, while the door call is still ringing.
            Wait.Until(() => m_videoFrames > 0, "door video before the answer");
            m_adapter.Logic.BeginTalk(0);
            m_adapter.Intercom.WaitFor("connected");
            m_adapter.WaitStatus("Connected Child1");
            // Half a second of talk lets audio flow before EndTalk, so the packet count below can
            // be above zero.
            System.Threading.Thread.Sleep(500);
            m_adapter.Logic.EndTalk(0);
            m_adapter.Intercom.WaitFor("ended");
            // WaitFor returns the matched line, and its last word is the count: a line ending
            // "audio packets received 42" gives 42. A non-numeric last word makes int.Parse throw
            // FormatException.
            string count = m_adapter.Intercom.WaitFor("audio packets received");
            Assert.True(int.Parse(count.Substring(count.LastIndexOf(' ') + 1)) > 0, count);
            m_adapter.WaitStatus("Online");
        }

        [Fact]
        public void CallToMasterStationRingsUntilAnsweredAndBusyEndsWith486()
        {
            // Call(0) rings master station 300, which the statuses show as Parent.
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
            // 486 is SIP's Busy Here, carried into the disconnected status.
            m_adapter.WaitStatus("Disconnected Parent 486");
        }

        [Fact]
        public void MonitorShowsTheDoorAndOffEndsIt()
        {
            m_adapter.Logic.Monitor(0);
            m_adapter.Intercom.WaitFor("monitoring: PCApp monitors door station");
            Wait.Until(() => m_videoFrames > 0, "door video while monitoring");
            // EndTalk also ends monitoring; no separate stop call is used.
            m_adapter.Logic.EndTalk(0);
            m_adapter.Intercom.WaitFor("ended");
        }

        [Fact]
        public void TalkDuringMonitoringTurnsIntoAConversation()
        {
            m_adapter.Logic.Monitor(0);
            m_adapter.WaitStatus("Connected Child1");
            // BeginTalk while monitoring sends INFO c=talk rather than a new call. Once the
            // intercom answers "talk", the status stays Connected Child1 and two-way audio is
            // counted.
            m_adapter.Logic.BeginTalk(0);
            m_adapter.Intercom.WaitFor("INFO: c=talk");
            m_adapter.Intercom.Send("talk");
            m_adapter.WaitStatus("Connected Child1");
            System.Threading.Thread.Sleep(500);
            m_adapter.Logic.EndTalk(0);
            string count = m_adapter.Intercom.WaitFor("audio packets received");
            Assert.True(int.Parse(count.Substring(count.LastIndexOf(' ') + 1)) > 0, count);
        }

        [Fact]
        public void MessagesFromTheAdapterReachTheirHandlers()
        {
            // The intercom's re-call reaches RecallReceived with connection id 0.
            m_adapter.Intercom.Send("re-call");
            WaitMessage("re-call 0");
            m_adapter.Logic.Monitor(0);
            m_adapter.WaitStatus("Connected Child1");
            // A suspended call from door station 302 arrives as Child2 while monitoring, and
            // ending it reports the peer as None.
            m_adapter.Intercom.Send("susp-call 302");
            WaitMessage("sus-call Child2 Begin");
            m_adapter.Intercom.Send("end-sup-call");
            WaitMessage("sus-call None End");
            m_adapter.Intercom.Send("monitor");
            WaitMessage("monitor 301 True");
            m_adapter.Intercom.Send("reinvite");
            // The logic must answer the intercom's re-INVITE with 200.
            m_adapter.Intercom.WaitFor("re-INVITE answered 200");
        }

        [Fact]
        public void CallAllRingsTheMasterStationAndOffCancelsIt()
        {
            m_adapter.Logic.BeginCallAll();
            m_adapter.Intercom.WaitFor("ringing: PCApp calls master station 300");
            m_adapter.Logic.EndCallAll();
            // Cancelling before an answer ends the ringing call with 487, SIP's Request
            // Terminated.
            m_adapter.Intercom.WaitFor("ended 487");
        }

        [Fact]
        public void PressTalkDuringAMasterCallIsSentOnAndOff()
        {
            m_adapter.Logic.Call(0);
            m_adapter.Intercom.WaitFor("ringing: PCApp calls master station 300");
            m_adapter.Intercom.Send("answer");
            m_adapter.WaitStatus("Connected Parent");
            m_adapter.Logic.PressTalk(0, true);
            // Each PressTalk change is sent as its own press-talk message, p0=on and then p0=off.
            m_adapter.Intercom.WaitFor("c=press-talk p0=on");
            m_adapter.Logic.PressTalk(0, false);
            m_adapter.Intercom.WaitFor("c=press-talk p0=off");
        }

        /// <summary>A second adapter: no call while the first talks with a door station or the master station, no monitoring while the first calls the master.</summary>
        [Fact]
        public void AnotherAdapterNeitherCallsWhileOneTalksNorMonitorsWhileOneCallsTheMaster()
        {
            // A second intercom process with its own password, connected as id 1 through
            // ConnectedLogic.Account with its port.
            using (IntercomProcess other = new IntercomProcess("secret"))
            {
                m_adapter.Logic.Connect(1, ConnectedLogic.Account(other.Port, "secret"));
                m_adapter.WaitStatus("Online");
                m_adapter.Intercom.Send("ring 301");
                m_adapter.WaitStatus("Getcall Child1");
                m_adapter.Logic.BeginTalk(0);
                m_adapter.WaitStatus("Connected Child1");
                // Must not reach the second intercom, because adapter 0 is talking with door
                // station 301.
                m_adapter.Logic.Call(1);
                m_adapter.Logic.EndTalk(0);
                m_adapter.WaitStatus("Online");

                m_adapter.Logic.Call(0);
                m_adapter.WaitStatus("Ringing Parent");
                // Must not reach the second intercom, because adapter 0 is calling the master
                // station. After the answer, Call(1) must not reach it either.
                m_adapter.Logic.Monitor(1);
                m_adapter.Intercom.Send("answer");
                m_adapter.WaitStatus("Connected Parent");
                m_adapter.Logic.Call(1);
                // A refusal prints nothing, so the test gives any wrongly sent call or monitor a
                // second to show up on the second intercom.
                System.Threading.Thread.Sleep(1000);
                Assert.False(other.Printed("PCApp calls"), "call during a talk");
                Assert.False(other.Printed("PCApp monitors"), "monitoring during a call to the master station");
            }
        }

        [Fact]
        public void MonitoringEndsByItselfAtItsTimeLimit()
        {
            m_adapter.Logic.Monitor(0);
            // Timing starts at the ACK, when monitoring is set up. WaitFor allows the limit plus
            // 10 s, converted to milliseconds, and an end sooner than the limit minus 1 s fails
            // the check.
            m_adapter.Intercom.WaitFor("ACK received");
            DateTime start = DateTime.Now;
            m_adapter.Intercom.WaitFor("ended", (PCApp.Connections.SipStateCheckTimer.TIMER_LIMIT_MONITOR + 10) * 1000);
            Assert.True((DateTime.Now - start).TotalSeconds >= PCApp.Connections.SipStateCheckTimer.TIMER_LIMIT_MONITOR - 1);
        }

        [Fact]
        public void TaskbarColourIsRedWhileADoorCallsYellowWhileCallingTheMasterGreenWhileTalkingOrMonitoring()
        {
            Assert.Equal(TaskBarBgColor.NONE, m_adapter.Logic.GetTaskBarStateColor());
            m_adapter.Intercom.Send("ring 301");
            m_adapter.WaitStatus("Getcall Child1");
            Assert.Equal(TaskBarBgColor.RED, m_adapter.Logic.GetTaskBarStateColor());
            m_adapter.Logic.BeginTalk(0);
            m_adapter.WaitStatus("Connected Child1");
            Assert.Equal(TaskBarBgColor.GREEN, m_adapter.Logic.GetTaskBarStateColor());
            m_adapter.Logic.EndTalk(0);
            m_adapter.WaitStatus("Online");

            m_adapter.Logic.Call(0);
            m_adapter.WaitStatus("Ringing Parent");
            Assert.Equal(TaskBarBgColor.YELLOW, m_adapter.Logic.GetTaskBarStateColor());
            m_adapter.Intercom.Send("busy");
            m_adapter.WaitStatus("Disconnected Parent");
            // A busy reply from the master station returns the colour to NONE.
            Assert.Equal(TaskBarBgColor.NONE, m_adapter.Logic.GetTaskBarStateColor());

            m_adapter.Logic.Monitor(0);
            m_adapter.WaitStatus("Connected Child");
            // Monitoring counts as green, like a conversation.
            Assert.Equal(TaskBarBgColor.GREEN, m_adapter.Logic.GetTaskBarStateColor());
        }

        public void Dispose()
        {
            // Runs after each test, since xUnit creates a new instance per test.
            m_adapter.Dispose();
        }
    }
}
