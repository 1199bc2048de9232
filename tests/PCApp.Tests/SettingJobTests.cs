/*
 * Drives SettingForm through its controls as a user would. An out-of-range capacity is refused
 * with a message box, leaving the form open and no file written. A valid capacity is saved to
 * PCApp.config next to the executable and closes the form with Retry. Help opens help.html through
 * the browser program that UseBrowserStandIn logs. Message boxes are answered by the
 * AnswerMessageBoxes timer, which is disposed in finally along with the config file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PCApp.Forms;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>PC settings: the capacity rule, Save to PCApp.config with the restart answer, and Help.</summary>
    public class SettingJobTests
    {
        [Fact]
        public void CapacityOutOfRangeIsRefusedAndAChangedCapacityIsSavedAskingForARestart()
        {
            string config = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "PCApp.config");
            string browserLog = StartTests.UseBrowserStandIn();
            // Both the message table and the UI culture are set to English, so the texts checked
            // are the English ones.
            ErrMsg.colture = new CultureInfo("en");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");   // as run-pcapp.sh's LANG gives; first run takes the OS language
            ErrMsg.LoadFromXmlFile();
            List<string> messages = new List<string>();
            Timer closer = StartTests.AnswerMessageBoxes(messages);
            try
            {
                using (SettingForm form = new SettingForm(new ConfigRegist()))
                {
                    form.Show();
                    Control capacity = form.Controls.Find("capaTextBox", true)[0];
                    Button save = (Button)form.Controls.Find("saveBtn", true)[0];
                    capacity.Text = "10.01";
                    save.PerformClick();
                    // The refusal message must contain "00.01", and the form stays open with no
                    // config file written.
                    Assert.Contains(messages, m => m.Contains("00.01"));
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Assert.False(File.Exists(config));

                    // "5." is accepted; a new ConfigRegist reads back 5.0, showing that the value
                    // reached the file, and Retry is the restart answer.
                    capacity.Text = "5.";
                    save.PerformClick();
                    Assert.Equal(DialogResult.Retry, form.DialogResult);
                    Assert.Equal(5.0, new ConfigRegist().SettingData.recCapacity);

                    ((Button)form.Controls.Find("helpBtn", true)[0]).PerformClick();
                    Wait.Until(() => File.ReadAllText(browserLog).Length > 0, "browser opened");
                    // The browser log must end with the help page path followed by a newline.
                    Assert.EndsWith(@"\help\help.html" + "\n", File.ReadAllText(browserLog));
                }
            }
            finally
            {
                closer.Dispose();
                File.Delete(config);
            }
        }
    }
}
