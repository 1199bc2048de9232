/*
 * Builds a small recording folder on disk the way the recorders would and checks that it plays
 * back. MakeRecording writes an RC.dat config naming the adapter, the time and three media files,
 * then a four-frame MJPG file and two WAV files, all in a fresh temp folder. RecordData.Init reads
 * that config, and PlayingManager is given the loaded record, a frame callback and a form, then
 * moves through play, pause, slow and stop while reporting each state through its event. The
 * second test reuses the folder and overwrites RC.dat with a copy whose date cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PCApp.Util.Player;
using PCApp.Util.Recorder;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>Playback of a recording folder as the recorders leave it, through PlayingManager and RecordData.</summary>
    public class PlaybackTests
    {
        private static string MakeRecording()
        {
            // The GUID in "N" format has no dashes, so each call gets its own folder and tests
            // never share files.
            string dir = Path.Combine(Path.GetTempPath(), "play" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Each key=value line names a file relative to this folder; the names match the files
            // written below.
            File.WriteAllLines(Path.Combine(dir, "RC.dat"), new[] { "AN=Door_A", "DT=" + DateTime.Now, "VO=VO-1.mjpg", "AO=AO-1.wav", "AI=AI-1.wav" });
            using (MjpgWriter writer = new MjpgWriter(Path.Combine(dir, "VO-1.mjpg")))
            using (Bitmap bitmap = new Bitmap(32, 24))
            {
                // Writes the same blank bitmap four times, each under its own IO-n.jpg name,
                // giving four frames.
                for (int i = 0; i < 4; i++) writer.Record(bitmap, "IO-" + i + ".jpg", 300);
            }
            foreach (string name in new[] { "AO-1.wav", "AI-1.wav" })
            {
                WaveWriter wave = new WaveWriter(Path.Combine(dir, name), 1, 8000, 16, 1);
                wave.Record(new byte[16000]);
                // Close ends each WAV file before the folder is handed to a test.
                wave.Close();
            }
            return dir;
        }

        [Fact]
        public void PlayingManagerPlaysPausesSlowsAndStops()
        {
            RecordData data = new RecordData();
            // Init takes the full path of RC.dat and must report Success before anything is
            // played.
            Assert.Equal(RecordData.Result.Success, data.Init(MakeRecording() + "\\RC.dat"));
            int shown = 0;
            PlayingManager.PlayingStateType state = PlayingManager.PlayingStateType.Stop;
            using (Form form = new Form())
            {
                PlayingManager manager = new PlayingManager(image => { if (image != null) shown++; }, form);
                // The handler keeps the last reported state, so each assert below checks the state
                // that the preceding call reported before it returned.
                manager.PlayingStateChangedEvent += s => state = s;
                // Any error report fails the test by throwing from the handler.
                manager.ErrorOccurredEvent += e => { throw new Exception("playing error " + e); };
                manager.PlayList = new List<RecordData> { data };
                manager.Select(0);
                manager.PlayNormal();
                Assert.Equal(PlayingManager.PlayingStateType.PlayNormal, state);
                // Pause is only tried once at least one non-null frame has reached the callback,
                // so playback really ran.
                Wait.Until(() => shown > 0, "a frame shown");
                manager.Pause();
                Assert.Equal(PlayingManager.PlayingStateType.Pause, state);
                manager.PlaySlow();
                Assert.Equal(PlayingManager.PlayingStateType.PlaySlow, state);
                manager.Stop();
                Assert.Equal(PlayingManager.PlayingStateType.Stop, state);
                // The manager is disposed while the form it was given still exists.
                manager.Dispose();
            }
        }

        [Fact]
        public void RecordDataRefusesAMissingOrBrokenConfigFile()
        {
            string dir = MakeRecording();
            // A config path that does not exist gives Failure.
            Assert.Equal(RecordData.Result.Failure, new RecordData().Init(dir + "\\none.dat"));
            // "not a date" cannot be read as a date, so Init must also fail on this copy even
            // though the file exists.
            File.WriteAllLines(Path.Combine(dir, "RC.dat"), new[] { "AN=Door_A", "DT=not a date", "VO=VO-1.mjpg" });
            Assert.Equal(RecordData.Result.Failure, new RecordData().Init(dir + "\\RC.dat"));
        }
    }
}
