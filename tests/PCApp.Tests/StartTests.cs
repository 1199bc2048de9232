/*
 * Prepares what the application needs before its window and provides helpers that other test
 * classes share. InstallerSetup makes sure RecDirPath is in the registry and loads the English
 * message table. UseBrowserStandIn puts the stubs/bin browser first on PATH and points it at a log
 * file. AnswerMessageBoxes closes message boxes on a 100 ms timer and keeps their text, and
 * Descendants walks a control tree. The one test here builds OperationForm and checks its twenty
 * slots.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using PCApp.Forms;
using PCApp.Logic;
using Xunit;

namespace PCApp.Tests
{
    public class StartTests
    {
        /// <summary>Builds the main window the way PCApplication.Main does, after the installer's registry value.</summary>
        [Fact]
        public void MainWindowShowsTwentyDisconnectedSlots()
        {
            string recordDir = InstallerSetup();
            using (OperationForm form = new OperationForm())
            {
                form.Show();
                // DoEvents lets the shown form handle its pending messages before its controls are
                // searched.
                Application.DoEvents();
                List<IpAdapterListItem> slots = Descendants(form).OfType<IpAdapterListItem>().ToList();
                Assert.Equal(20, slots.Count);
                Assert.All(slots, slot => Assert.Equal(ConnectionStatus.Disconnected, slot.StatusIconNo));
                // Read in ConnectionID order, the "No" labels must run from 1 to 20.
                Assert.Equal(Enumerable.Range(1, 20).Select(n => n.ToString()), slots.OrderBy(s => s.ConnectionID).Select(s => s.Controls.Find("No", true)[0].Text));
                Assert.True(Directory.Exists(recordDir));
                form.Close();
            }
        }

        /// <summary>What the installer and PCApplication.Main do before the window: RecDirPath and the message table.</summary>
        internal static string InstallerSetup()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\VALBETO\VALBETO_JKW"))
            {
                // RecDirPath is only written when absent, so an existing value is kept and
                // returned.
                if (key.GetValue("RecDirPath") == null)
                {
                    key.SetValue("RecDirPath", Path.Combine(Path.GetTempPath(), "PCAppRecord") + "/");
                }
                ErrMsg.colture = new CultureInfo("en");
                ErrMsg.LoadFromXmlFile();
                return (string)key.GetValue("RecDirPath");
            }
        }

        /// <summary>Puts the browser stand-in (stubs/bin) on PATH and returns the file it writes to.</summary>
        internal static string UseBrowserStandIn()
        {
            string browserLog = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("PCAPP_BROWSER_LOG", browserLog);
            // stubs/bin is put in front with ':', so its browser is found before any other program
            // of the same name; the folder is five levels above the test binaries.
            Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/bin")) + ":" + Environment.GetEnvironmentVariable("PATH"));
            return browserLog;
        }

        /// <summary>Answers the message boxes of a modal loop, keeping their texts (read from Mono's message box).</summary>
        internal static Timer AnswerMessageBoxes(List<string> messages)
        {
            // A Windows Forms timer ticks on the UI thread while messages are pumped, which
            // includes the modal loop of a message box.
            Timer closer = new Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                // ToList copies the matching forms first, so closing them does not change
                // OpenForms while it is being walked.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    // The text is read by reflection from the private msgbox_text field.
                    messages.Add((string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            closer.Start();
            return closer;
        }

        internal static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                // Each child comes before its own children, so a parent is always yielded before
                // anything it contains.
                foreach (Control grandChild in Descendants(child)) yield return grandChild;
            }
        }
    }
}
