using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PCApp.Tests
{
    /// <summary>The intercom stand-in (stubs/Intercom) run on 127.0.0.1, its printed lines kept for the test.</summary>
    internal sealed class IntercomProcess : IDisposable
    {
        private static int s_nextPort = 25060 + (Process.GetCurrentProcess().Id % 200) * 20;
        private readonly Process m_process;
        private readonly List<string> m_lines = new List<string>();
        public readonly int Port;

        public IntercomProcess(string password, string extraArgs = "")
        {
            Port = Interlocked.Add(ref s_nextPort, 2);
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/Intercom/bin/Debug/net48/Intercom.exe"));
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" --address 127.0.0.1 --port " + Port + " --password " + password + " --name Door_A " + extraArgs)
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            m_process = Process.Start(info);
            m_process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_lines) { m_lines.Add(e.Data); Monitor.PulseAll(m_lines); } };
            m_process.BeginOutputReadLine();
            WaitFor("listening");
        }

        public void Send(string command)
        {
            m_process.StandardInput.WriteLine(command);
            m_process.StandardInput.Flush();
        }

        /// <summary>Waits for a printed line holding the text and returns it.</summary>
        public string WaitFor(string text, int timeoutMs = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            lock (m_lines)
            {
                while (true)
                {
                    string line = m_lines.Find(l => l.Contains(text));
                    if (line != null) { m_lines.Remove(line); return line; }
                    int left = (int)(end - DateTime.Now).TotalMilliseconds;
                    if (left <= 0) throw new TimeoutException("intercom did not print '" + text + "': " + string.Join(" | ", m_lines));
                    Monitor.Wait(m_lines, left);
                }
            }
        }

        public bool Printed(string text)
        {
            lock (m_lines) return m_lines.Exists(l => l.Contains(text));
        }

        public void Dispose()
        {
            try { m_process.StandardInput.Close(); if (!m_process.WaitForExit(3000)) m_process.Kill(); } catch (Exception) { }
        }
    }

    /// <summary>Waits until a condition holds, polling.</summary>
    internal static class Wait
    {
        public static void Until(Func<bool> condition, string what, int timeoutMs = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException(what);
                Thread.Sleep(50);
            }
        }
    }
}

namespace PCApp.Tests
{
    /// <summary>
    /// InterphoneLogicImple as OperationForm makes it, connected to a fresh intercom stand-in as adapter 0,
    /// after the adapter reached standby and sent its name.
    /// </summary>
    internal sealed class ConnectedLogic : IDisposable
    {
        public readonly PCApp.Logic.InterphoneLogicImple Logic;
        public readonly IntercomProcess Intercom;
        public readonly string RecordDir = Path.Combine(Path.GetTempPath(), "rec" + Guid.NewGuid().ToString("N")) + "/";
        private readonly List<string> m_statuses = new List<string>();
        private string m_name;

        public ConnectedLogic(PCApp.Logic.RecordFormat format = PCApp.Logic.RecordFormat.Movie, bool autoRecord = false,
            long maxRecordSize = 1L << 30, string intercomArgs = "", Action<PCApp.Logic.InterphoneLogicImple> subscribe = null)
        {
            Directory.CreateDirectory(RecordDir);
            Logic = new PCApp.Logic.InterphoneLogicImple(RecordDir, format, autoRecord, true, maxRecordSize);
            Logic.ConnectionStatusChanged += (id, status, peer, dir, talk, w, l) => { lock (m_statuses) m_statuses.Add(status + " " + peer + " " + l); };
            Logic.IpAdapterNameChanged += (id, name) => m_name = name;
            Logic.VideoChanged += (image, type) => { };   // as the window does: the frames are shown (and recorded)
            if (subscribe != null) subscribe(Logic);
            Intercom = new IntercomProcess("secret", intercomArgs);
            Logic.Connect(0, Account(Intercom.Port, "secret"));
            WaitStatus("Online");
            Wait.Until(() => m_name != null, "adapter name");
        }

        public static PCApp.Logic.AccountInfo Account(int port, string password)
        {
            PCApp.Logic.AccountInfo account = new PCApp.Logic.AccountInfo();
            account.userName = "200";
            account.passWord = password;
            account.serverIpAddress = "127.0.0.1";
            account.serverPortNumber = port;
            account.sipTargetServiceDomain = "127.0.0.1";
            account.natTravarsalType = PCApp.Logic.NatTravarsalType.None;
            account.networkAdapterName = "lo";
            return account;
        }

        public string Name { get { return m_name; } }

        /// <summary>Waits for a status report that starts with the text ("Online", "Getcall Child1", "Disconnected Parent 486"), then forgets the reports so far.</summary>
        public void WaitStatus(string text)
        {
            Wait.Until(() => { lock (m_statuses) return m_statuses.Exists(e => e.StartsWith(text)); }, "status " + text);
            lock (m_statuses) m_statuses.Clear();
        }

        public bool Saw(string text)
        {
            lock (m_statuses) return m_statuses.Exists(e => e.StartsWith(text));
        }

        public void Dispose()
        {
            Logic.Dispose();
            Intercom.Dispose();
        }
    }
}
