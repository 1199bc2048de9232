using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PCApp.Forms;
using PCApp.Logic;
using Xunit;

namespace PCApp.Tests
{
    /// <summary>The main window with one adapter in Adapter.config: taskbar colour, web settings page, reorder, window modes and close.</summary>
    public class MainWindowJobTests
    {
        /// <summary>
        /// The config file the window loads its slots from. It is deleted in the finally, so later
        /// tests start without it.
        /// </summary>
        private static readonly string s_adapterConfig = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Adapter.config");

        [Fact]
        public void MainWindowShowsTheCallOnTheTaskbarOpensTheWebPageReordersAndUnregistersOnClose()
        {
            string browserLog = StartTests.UseBrowserStandIn();
            StartTests.InstallerSetup();
            // Cleared so that a selection left by an earlier test does not decide which slot the
            // clicks act on.
            OperationForm.s_currentSelectIpAdapterListItem = null;
            using (IntercomProcess intercom = new IntercomProcess("secret"))
            {
                try
                {
                    WriteAdapterConfig(intercom.Port);
                    OperationForm form = new OperationForm();
                    form.Show();
                    IpAdapterListItem slot = StartTests.Descendants(form).OfType<IpAdapterListItem>().First(s => s.Name == "ipAdapterListItem0");
                    Wait.Pumping(() => slot.StatusIconNo == ConnectionStatus.Online, "slot online");

                    intercom.Send("ring 301");
                    Wait.Pumping(() => TaskbarListClass.StateOf(form.Handle) == TBPFLAG.TBPF_ERROR, "red taskbar while the door calls");
                    intercom.Send("hangup");
                    Wait.Pumping(() => slot.StatusIconNo == ConnectionStatus.Online, "slot online again");
                    Assert.Equal(TBPFLAG.TBPF_NOPROGRESS, TaskbarListClass.StateOf(form.Handle));

                    if (OperationForm.s_currentSelectIpAdapterListItem != slot) Click(form, "OnClickListItem", slot);   // the call may have selected it
                    Click(form, "picSettings_MouseClick");
                    Wait.Pumping(() => File.ReadAllText(browserLog).Length > 0, "browser opened");
                    // The URL is built from slot 0's settings: web port 8443, user "admin user"
                    // encoded as admin+user, and password "p&ss" encoded as p%26ss.
                    Assert.Equal("https://127.0.0.1:8443/cgi-bin/index.cgi?login_name=admin+user&password=p%26ss&menutype=0\n", File.ReadAllText(browserLog));

                    Click(form, "picDown_MouseClick");
                    // Slots start at Y = 68 + 30 × i, so slot 0 sits at 68 and slot 1 at 98.
                    // Moving slot 0 down swaps them, and the new positions are read back from the
                    // saved config.
                    Assert.Equal(98, new ConfigRegist().IpAdapterConfigGetItem("ipAdapterListItem0").Location.Y);
                    Assert.Equal(68, new ConfigRegist().IpAdapterConfigGetItem("ipAdapterListItem1").Location.Y);

                    Click(form, "picReduce_MouseClick");
                    Assert.Equal(390, (int)form.Region.GetBounds(form.CreateGraphics()).Width);
                    Click(form, "picMaxA_MouseClick");
                    Assert.Equal(1004, (int)form.Region.GetBounds(form.CreateGraphics()).Width);
                    Click(form, "picCloseB_MouseClick");
                    intercom.WaitFor("unregistered");

                    using (OperationForm next = new OperationForm())
                    {
                        next.Show();
                        // A fresh window reads the saved config, so slot 0 should keep its moved
                        // position of 98.
                        Assert.Equal(98, StartTests.Descendants(next).OfType<IpAdapterListItem>().First(s => s.Name == "ipAdapterListItem0").Location.Y);
                        next.Close();
                    }
                }
                finally
                {
                    File.Delete(s_adapterConfig);
                }
            }
        }

        /// <summary>Adapter.config as registration leaves it: twenty slots, the first registered at the intercom stand-in.</summary>
        private static void WriteAdapterConfig(int port)
        {
            List<IpAdapterListItem> items = new List<IpAdapterListItem>();
            for (int i = 0; i < 20; i++)
            {
                IpAdapterListItem item = new IpAdapterListItem { Name = "ipAdapterListItem" + i, Location = new Point(420, 68 + 30 * i) };
                item.SetNo((i + 1).ToString());
                items.Add(item);
            }
            items[0].RegFlag = true;
            items[0].SetIpAddress("127.0.0.1");
            items[0].portNum = port.ToString();
            items[0].webPortNum = "8443";
            items[0].UserId = "admin user";
            items[0].UserPass = "p&ss";
            items[0].SipPassWord = "secret";
            items[0].nic = "lo";
            items[0].upnpConnectType = NatTravarsalType.None;
            new ConfigRegist().IpAdapterConfigSaveAll(items);
        }

        /// <summary>A left click on the form's control, through its handler.</summary>
        internal static void Click(OperationForm form, string handler, object sender = null, int x = 0, int y = 0)
        {
            // Finds the private handler by name and calls it with a single left click at (x, y). A
            // renamed handler makes GetMethod return null, and the call then fails.
            typeof(OperationForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { sender, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }
    }
}
