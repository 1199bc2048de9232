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
                Application.DoEvents();
                List<IpAdapterListItem> slots = Descendants(form).OfType<IpAdapterListItem>().ToList();
                Assert.Equal(20, slots.Count);
                Assert.All(slots, slot => Assert.Equal(ConnectionStatus.Disconnected, slot.StatusIconNo));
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
                if (key.GetValue("RecDirPath") == null)
                {
                    key.SetValue("RecDirPath", Path.Combine(Path.GetTempPath(), "PCAppRecord") + "/");
                }
                ErrMsg.colture = new CultureInfo("en");
                ErrMsg.LoadFromXmlFile();
                return (string)key.GetValue("RecDirPath");
            }
        }

        internal static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child)) yield return grandChild;
            }
        }
    }
}
