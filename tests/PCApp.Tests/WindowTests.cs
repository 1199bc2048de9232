/*
 * Runs the real main window against an intercom process. The constructor points PCAPP_SOUND_LOG at
 * a fresh temp file and sets up as the installer would. It then shows OperationForm, takes the
 * form's private IInterphoneLogic by reflection and connects slot 0 until it shows Online. Tests
 * send door events to the intercom and watch the picture box, the slot icons, the intercom output
 * and the sound log, using Wait.Pumping so the form keeps handling messages. One test also changes
 * the microphone level through SettingForm. Dispose closes the form, stops the intercom and clears
 * the variable.
 */
using System;
using System.Globalization;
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
        private readonly IInterphoneLogic m_logic;
        private readonly string m_soundLog = Path.GetTempFileName();

        public WindowTests()
        {
            Environment.SetEnvironmentVariable("PCAPP_SOUND_LOG", m_soundLog);
            StartTests.InstallerSetup();
            // The selected slot is static, so it is cleared to keep a selection from an earlier
            // test out of this form.
            OperationForm.s_currentSelectIpAdapterListItem = null;
            m_form = new OperationForm();
            m_form.Show();
            m_intercom = new IntercomProcess("secret");
            m_logic = (IInterphoneLogic)typeof(OperationForm).GetField("m_interphoneLogic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_form);
            m_logic.Connect(0, ConnectedLogic.Account(m_intercom.Port, "secret"));
            Wait.Pumping(() => Slot(0).StatusIconNo == ConnectionStatus.Online, "standby");
        }

        private IpAdapterListItem Slot(int connectionId)
        {
            // Single throws unless exactly one slot has this ConnectionID.
            return StartTests.Descendants(m_form).OfType<IpAdapterListItem>().Single(s => s.ConnectionID == connectionId);
        }

        private void PumpSound(string line, int seconds = 10)
        {
            // Waits 10 s by default, and the failure message includes the whole log as it stands.
            Wait.Pumping(() => File.ReadAllText(m_soundLog).Contains(line), line + " in " + File.ReadAllText(m_soundLog), seconds * 1000);
        }

        [Fact]
        public void DoorCallShowsTheDoorPictureAndCallsRingTheirTones()
        {
            PictureBox video = (PictureBox)typeof(OperationForm).GetField("picVideo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_form);
            m_intercom.Send("ring 301");
            // Ring 301 must play CallTone1 and, below, ring 300 must play CallTone3.
            PumpSound("play CallTone1.wav");
            Wait.Pumping(() => video.Image != null, "door picture in the video area");
            // The first call is hung up and its end awaited before the second ring.
            m_intercom.Send("hangup");
            m_intercom.WaitFor("ended");
            m_intercom.Send("ring 300");
            PumpSound("play CallTone3.wav");
        }

        [Fact]
        public void AlarmLoopsUntilTheSensorsGoOff()
        {
            // Only the second of the five flags is on, which must start Alarm1; with all five off
            // it must stop.
            m_intercom.Send("alarm off on off off off");
            PumpSound("play Alarm1.wav volume=");
            // The latest play line for Alarm1 must carry loop=true.
            Assert.Contains("loop=true", File.ReadAllLines(m_soundLog).Last(l => l.Contains("play Alarm1.wav")));
            // Emptying the log makes sure the stop line found next is new.
            File.WriteAllText(m_soundLog, "");
            m_intercom.Send("alarm off off off off off");
            PumpSound("stop Alarm1.wav");
        }

        [Fact]
        public void PanTiltCornersSendTheDirectionOfThePartPressed()
        {
            // Read by reflection so each press can wait until this timer is off again.
            System.Windows.Forms.Timer buttonTimer = (System.Windows.Forms.Timer)typeof(OperationForm).GetField("pantiltBtnTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_form);
            MainWindowJobTests.Click(m_form, "OnClickListItem", Slot(0));
            MainWindowJobTests.Click(m_form, "picMonitor_MouseClick");
            Wait.Pumping(() => m_intercom.Printed("ACK received"), "monitoring");
            // Each point lies in one corner of the pan/tilt picture, paired with the direction it
            // must send.
            foreach (Tuple<int, int, string> part in new[] { Tuple.Create(20, 20, "left-up"), Tuple.Create(110, 20, "right-up"),
                Tuple.Create(20, 110, "left-down"), Tuple.Create(110, 110, "right-down") })
            {
                Wait.Pumping(() => !buttonTimer.Enabled, "pan/tilt ready again");
                MainWindowJobTests.Click(m_form, "picPanTilt_MouseDown", null, part.Item1, part.Item2);
                MainWindowJobTests.Click(m_form, "picPanTilt_MouseUp", null, part.Item1, part.Item2);
                // The intercom must receive a pan-tilt-on MESSAGE with that corner's direction.
                m_intercom.WaitFor("MESSAGE: c=pan-tilt-on p0=" + part.Item3);
            }
        }

        [Fact]
        public void AutoStopStopsTheAlarmOfTheAdapterThatAskedForItAfterAReorder()
        {
            using (IntercomProcess other = new IntercomProcess("secret"))
            {
                // Connects a second intercom on slot 1, next to slot 0.
                m_logic.Connect(1, ConnectedLogic.Account(other.Port, "secret"));
                Wait.Pumping(() => Slot(1).StatusIconNo == ConnectionStatus.Online, "second adapter standby");
                MainWindowJobTests.Click(m_form, "OnClickListItem", Slot(0));
                // With slot 0 selected, picDown moves it below slot 1, as the next assert checks.
                MainWindowJobTests.Click(m_form, "picDown_MouseClick");
                Assert.True(Slot(0).Location.Y > Slot(1).Location.Y);
                m_intercom.Send("autostop on");
                m_intercom.WaitFor("sent MESSAGE");
                m_intercom.Send("alarm on off off off off");
                PumpSound("play Alarm1.wav volume=");
                DateTime start = DateTime.Now;
                File.WriteAllText(m_soundLog, "");
                // Allows up to 45 s for the automatic stop.
                PumpSound("stop Alarm1.wav", 45);
                // The alarm of the adapter that asked for autostop, now second in the list, must
                // stop only after at least 25 s.
                Assert.True((DateTime.Now - start).TotalSeconds >= 25);
            }
        }

        [Fact]
        public void MicrophoneAtZeroInPcSettingsSendsNoAudioInATalk()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");   // as run-pcapp.sh's LANG gives
            // Keeps the level shown before the test so that finally can restore it.
            int before = SaveMicrophoneLevel(0);
            try
            {
                // At level 0 at most 5 packets may arrive; at level 50 there must be between 50
                // and 1000.
                Assert.InRange(AudioPacketsInATalk(), 0, 5);
                SaveMicrophoneLevel(50);
                Assert.InRange(AudioPacketsInATalk(), 50, 1000);
            }
            finally
            {
                SaveMicrophoneLevel(before);
                // Removes the PCApp.config that these saves wrote.
                File.Delete(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "PCApp.config"));
            }
        }

        /// <summary>Sets the microphone slider in PC settings and saves; returns the level it showed.</summary>
        private static int SaveMicrophoneLevel(int level)
        {
            using (SettingForm settings = new SettingForm(new ConfigRegist()))
            {
                settings.Show();
                TrackBar microphone = (TrackBar)settings.Controls.Find("maikeTrackBar", true)[0];
                // Reads the slider before changing it, so the caller gets the earlier level.
                int shown = microphone.Value;
                microphone.Value = level;
                ((Button)settings.Controls.Find("saveBtn", true)[0]).PerformClick();
                return shown;
            }
        }

        /// <summary>Answers a door call, talks two seconds and returns the audio packets the intercom received.</summary>
        private int AudioPacketsInATalk()
        {
            m_intercom.Send("ring 301");
            Wait.Pumping(() => Slot(0).StatusIconNo == ConnectionStatus.Getcall, "door call");
            m_logic.BeginTalk(0);
            Wait.Pumping(() => Slot(0).StatusIconNo == ConnectionStatus.Connected, "talk");
            DateTime end = DateTime.Now.AddSeconds(2);
            // Keeps pumping for 2 s, with 3000 ms as the wait's own limit.
            Wait.Pumping(() => DateTime.Now > end, "talk time", 3000);
            m_logic.EndTalk(0);
            string count = m_intercom.WaitFor("audio packets received");
            Wait.Pumping(() => Slot(0).StatusIconNo == ConnectionStatus.Online, "standby");
            // The count is the last space-separated word, so a line ending in " 120" gives 120.
            return int.Parse(count.Substring(count.LastIndexOf(' ') + 1));
        }

        public void Dispose()
        {
            // The form is closed before the intercom it talks to is stopped.
            m_form.Close();
            m_form.Dispose();
            m_intercom.Dispose();
            Environment.SetEnvironmentVariable("PCAPP_SOUND_LOG", null);
        }
    }
}
