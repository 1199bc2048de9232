using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PCApp.Forms;
using PCApp.Logic;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>The main window with an adapter: its picture and its sounds, as the sound device stand-in records them (PCAPP_SOUND_LOG).</summary>
    public class WindowTests : IDisposable
    {
        private readonly OperationForm m_form;
        private readonly IntercomProcess m_intercom;
        private readonly string m_soundLog = Path.GetTempFileName();

        public WindowTests()
        {
            Environment.SetEnvironmentVariable("PCAPP_SOUND_LOG", m_soundLog);
            StartTests.InstallerSetup();
            m_form = new OperationForm();
            m_form.Show();
            m_intercom = new IntercomProcess("secret");
            IInterphoneLogic logic = (IInterphoneLogic)typeof(OperationForm).GetField("m_interphoneLogic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_form);
            logic.Connect(0, ConnectedLogic.Account(m_intercom.Port, "secret"));
            IpAdapterListItem slot = StartTests.Descendants(m_form).OfType<IpAdapterListItem>().Single(s => s.ConnectionID == 0);
            Wait.Pumping(() => slot.StatusIconNo == ConnectionStatus.Online, "standby");
        }

        private void PumpSound(string line, int seconds = 10)
        {
            Wait.Pumping(() => File.ReadAllText(m_soundLog).Contains(line), line + " in " + File.ReadAllText(m_soundLog), seconds * 1000);
        }

        [Fact]
        public void DoorCallShowsTheDoorPictureAndCallsRingTheirTones()
        {
            PictureBox video = (PictureBox)typeof(OperationForm).GetField("picVideo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_form);
            m_intercom.Send("ring 301");
            PumpSound("play CallTone1.wav");
            Wait.Pumping(() => video.Image != null, "door picture in the video area");
            m_intercom.Send("hangup");
            m_intercom.WaitFor("ended");
            m_intercom.Send("ring 300");
            PumpSound("play CallTone3.wav");
        }

        [Fact]
        public void AlarmLoopsUntilTheSensorsGoOff()
        {
            m_intercom.Send("alarm off on off off off");
            PumpSound("play Alarm1.wav volume=");
            Assert.Contains("loop=true", File.ReadAllLines(m_soundLog).Last(l => l.Contains("play Alarm1.wav")));
            File.WriteAllText(m_soundLog, "");
            m_intercom.Send("alarm off off off off off");
            PumpSound("stop Alarm1.wav");
        }

        [Fact]
        public void WithAutoStopTheAlarmStopsByItselfAfterItsRingTime()
        {
            m_intercom.Send("autostop on");
            m_intercom.WaitFor("sent MESSAGE");
            m_intercom.Send("alarm on off off off off");
            PumpSound("play Alarm1.wav volume=");
            DateTime start = DateTime.Now;
            File.WriteAllText(m_soundLog, "");
            PumpSound("stop Alarm1.wav", 45);
            Assert.True((DateTime.Now - start).TotalSeconds >= 25);
        }

        public void Dispose()
        {
            m_form.Close();
            m_form.Dispose();
            m_intercom.Dispose();
            Environment.SetEnvironmentVariable("PCAPP_SOUND_LOG", null);
        }
    }
}
