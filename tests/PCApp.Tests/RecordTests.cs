/*
 * Drives recording end to end. Each test builds a ConnectedLogic, which supplies an
 * InterphoneLogicImple, a separate intercom process and a record folder. The test then opens a
 * call, either with Monitor or with a ring sent to the intercom, and asks the logic for movies or
 * stills. Results arrive on RecordStatusChanged as "method action result" strings in m_results,
 * which every access locks, and WaitResult and WaitStopResult look for them there. The folder is
 * then checked on disk, and one test plays it back through RecordPlayer. Dispose tears the adapter
 * down after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PCApp.Logic;
using PCApp.Util.Player;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>Recording through InterphoneLogicImple with the intercom's door picture, and playing it back.</summary>
    public class RecordTests : IDisposable
    {
        private ConnectedLogic m_adapter;
        private InterphoneLogicImple m_logic;
        private IntercomProcess m_intercom;
        private string m_recordDir;
        /// <summary>
        /// Written by the RecordStatusChanged handler and read by the test thread, so every use
        /// takes its lock.
        /// </summary>
        private readonly List<string> m_results = new List<string>();

        /// <summary>
        /// maxSize defaults to 1L &lt;&lt; 30, which is 1,073,741,824 bytes and far above any test
        /// recording; the capacity test passes 100 instead.
        /// </summary>
        private void Start(RecordFormat format, bool auto, long maxSize = 1L << 30)
        {
            // The handler is handed to ConnectedLogic as subscribe and stores each report as, for
            // example, "Manual Start Success".
            m_adapter = new ConnectedLogic(format, auto, maxSize, subscribe: logic =>
                logic.RecordStatusChanged += (f, method, action, result) => { lock (m_results) m_results.Add(method + " " + action + " " + result); });
            m_logic = m_adapter.Logic;
            m_intercom = m_adapter.Intercom;
            m_recordDir = m_adapter.RecordDir;
        }

        private void WaitResult(string text)
        {
            // Waits up to 15000 ms, and on timeout the message lists every result seen so far.
            Wait.Until(() => { lock (m_results) return m_results.Contains(text); }, text + " in " + string.Join(", ", m_results), 15000);
        }

        private string[] Recordings()
        {
            // Each recording is one subdirectory, so the directory count is the recording count.
            return Directory.GetDirectories(m_recordDir);
        }

        [Fact]
        public void MovieByHandRecordsFramesAndBothWavFilesAndPlaysBack()
        {
            Start(RecordFormat.Movie, false);
            // Monitor(0) opens a call on connection 0; the capacity test shows that Rec without a
            // call is refused.
            m_logic.Monitor(0);
            m_intercom.WaitFor("ACK received");
            System.Threading.Thread.Sleep(500);
            m_logic.RecordMovieStart();
            WaitResult("Manual Start Success");
            // The recording runs for about 1.5 s before stop is asked for.
            System.Threading.Thread.Sleep(1500);
            m_logic.RecordMovieStop();
            WaitResult("Manual Stop Success");

            string dir = Recordings().Single();
            Assert.True(File.Exists(Path.Combine(dir, "RS.dat")));
            // The MJPG file is read as text, and its line count is taken as the frame count.
            string[] index = File.ReadAllLines(Directory.GetFiles(dir, "VO-*.mjpg").Single());
            Assert.True(index.Length >= 3, "frames: " + index.Length);
            // 44 bytes is the size of a bare WAV header, so each file must hold some sound data
            // beyond it.
            Assert.All(Directory.GetFiles(dir, "A?-*.wav"), f => Assert.True(new FileInfo(f).Length > 44, f));
            // "A?-" matches both the AO- and the AI- files, so exactly two must exist.
            Assert.Equal(2, Directory.GetFiles(dir, "A?-*.wav").Length);

            RecordData data = new RecordData();
            Assert.Equal(RecordData.Result.Success, data.Init(dir + "\\RC.dat"));
            int shown = 0;
            bool ended = false;
            using (Form form = new Form())
            {
                RecordPlayer player = new RecordPlayer();
                Assert.Equal(RecordPlayer.Result.Success, player.Init(image => { if (image != null) shown++; }, form, data));
                player.PlayEnd += () => ended = true;
                player.Start();
                // Only the PlayEnd handler sets ended, so this wait can end only when playback
                // reports its end.
                Wait.Until(() => ended, "end of playback");
                player.Stop();
                player.Dispose();
            }
            // A frame that is already late is skipped; the others are shown in time.
            Assert.True(shown >= index.Length / 2, "frames shown: " + shown + " of " + index.Length);
        }

        [Fact]
        public void MovieAutomaticStartsWithADoorCallAndStopsWhenAnswered()
        {
            // With automatic recording on, a ring from the door starts the recording without any
            // call from the test.
            Start(RecordFormat.Movie, true);
            m_intercom.Send("ring 301");
            WaitResult("Automatic Start Success");
            System.Threading.Thread.Sleep(1000);
            // Answering the door call with BeginTalk is what ends the automatic recording.
            m_logic.BeginTalk(0);
            WaitResult("Automatic Stop Success");
            Assert.Single(Recordings());
        }

        [Fact]
        public void ImageByHandSavesOneStill()
        {
            Start(RecordFormat.Image, false);
            m_logic.Monitor(0);
            m_intercom.WaitFor("ACK received");
            // Unlike the movie test, this also waits for the adapter to report "Connected Child1"
            // before asking for the still.
            m_adapter.WaitStatus("Connected Child1");
            m_logic.RecordImage();
            WaitResult("Manual Start Success");
            Assert.Single(Directory.GetFiles(Recordings().Single(), "IO-*.jpg"));
        }

        [Fact]
        public void ImageAutomaticOnADoorCall()
        {
            Start(RecordFormat.Image, true);
            m_intercom.Send("ring 302");
            WaitResult("Automatic Start Success");
            Assert.Single(Directory.GetFiles(Recordings().Single(), "IO-*.jpg"));
        }

        [Fact]
        public void RecWithoutACallOrPastTheCapacityIsRefused()
        {
            Start(RecordFormat.Movie, false, 100);
            // No Monitor has been called yet, so there is no call and Rec is refused with
            // InvalidConnectionId.
            m_logic.RecordMovieStart();
            WaitResult("Manual Start Failure_InvalidConnectionId");

            // RS.dat of an earlier recording counts against the capacity.
            Directory.CreateDirectory(m_recordDir + "old");
            // Writes 100 as a 20-digit zero-padded number, 00000000000000000100, which reaches the
            // 100-byte limit given to Start.
            File.WriteAllText(m_recordDir + "old/RS.dat", 100.ToString("D20") + "\r\n");
            m_logic.Monitor(0);
            m_intercom.WaitFor("ACK received");
            m_logic.RecordMovieStart();
            WaitResult("Manual Start Failure_MaxRecordSizeReached");
            // Only the "old" folder exists, so the refused Rec left no folder of its own.
            Assert.Single(Recordings());
        }

        /// <summary>Rec, then at once Stop or a switch to another adapter: each waits for the starting thread and the recording ends.</summary>
        [Fact]
        public void StopOrAnotherAdapterRightAfterRecWaitsForTheStartAndEndsTheRecording()
        {
            Start(RecordFormat.Movie, false);
            m_logic.Monitor(0);
            m_intercom.WaitFor("ACK received");
            for (int i = 0; i < 3; i++)   // the starting thread may win the race, so a few times
            {
                // Rec and Stop run back to back on another thread, and Returns fails the test if
                // they do not come back within 10 s.
                Returns(() => { m_logic.RecordMovieStart(); m_logic.RecordMovieStop(); });
                WaitStopResult();
                // Clears the Start results so the next WaitResult cannot match a success from an
                // earlier round.
                lock (m_results) m_results.Clear();
                m_logic.RecordMovieStart();
                WaitResult("Manual Start Success");
                // A second Rec while recording, then a switch to adapter 1, must also end with a
                // Manual Stop result.
                Returns(() => { m_logic.RecordMovieStart(); m_logic.Select(1); });
                WaitStopResult();
                // Goes back to adapter 0 so the next round records on the monitored call.
                m_logic.Select(0);
            }
        }

        private void WaitStopResult()
        {
            // RemoveAll both finds and removes the stop results, so a later round never matches an
            // earlier round's stop.
            Wait.Until(() => { lock (m_results) return m_results.RemoveAll(r => r.StartsWith("Manual Stop")) > 0; }, "a stop result in " + string.Join(", ", m_results));
        }

        private static void Returns(Action action)
        {
            // As a background thread, a hung action is left behind without keeping the test
            // process alive.
            System.Threading.Thread thread = new System.Threading.Thread(() => action()) { IsBackground = true };
            thread.Start();
            Assert.True(thread.Join(10000), "hangs");
        }

        public void Dispose()
        {
            // m_adapter stays null if a test failed before Start ran.
            if (m_adapter != null) m_adapter.Dispose();
        }
    }
}
