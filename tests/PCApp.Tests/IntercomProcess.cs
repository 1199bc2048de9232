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

        /// <summary>The intercom stand-in, on 127.0.0.1 or, given a host, inside its network namespace at its address.</summary>
        public IntercomProcess(string password, string extraArgs = "", NetnsHost host = null)
            : this("Intercom", "--password " + password + " --name Door_A " + extraArgs, "listening", host, Interlocked.Add(ref s_nextPort, 2))
        {
        }

        /// <summary>A stand-in program of stubs/ (by its name) started with the arguments (and, given a port, its address and port); ready once it printed the text.</summary>
        public IntercomProcess(string stub, string args, string ready, NetnsHost host = null, int port = 0)
        {
            Port = port;
            if (port != 0) args = "--address " + (host == null ? "127.0.0.1" : host.Address) + " --port " + port + " " + args;
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/" + stub + "/bin/Debug/net48/" + stub + ".exe"));
            args = "\"" + exe + "\" " + args;
            ProcessStartInfo info = new ProcessStartInfo(host == null ? "mono" : "ip", host == null ? args : "netns exec " + host.Name + " mono " + args)
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            m_process = Process.Start(info);
            m_process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_lines) { m_lines.Add(e.Data); Monitor.PulseAll(m_lines); } };
            m_process.BeginOutputReadLine();
            WaitFor(ready);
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

    /// <summary>
    /// A test host: a network namespace that the test makes, joined to this machine by a veth pair
    /// (PcNic 10.209.N.1/24 here, 10.209.N.2/24 there); routed, the host's Address is 10.210.N.2,
    /// outside PcNic's subnet. Dispose removes the namespace and with it the pair.
    /// </summary>
    internal sealed class NetnsHost : IDisposable
    {
        private static int s_count;
        public readonly string Name, PcNic, PcAddress, Address;

        public NetnsHost(bool routed = false)
        {
            int pid = Process.GetCurrentProcess().Id, k = Interlocked.Increment(ref s_count), n = (pid + k) % 250;
            Name = "pcapp" + pid + "n" + k;
            PcNic = "pv" + pid + "a" + k;
            PcAddress = "10.209." + n + ".1";
            Address = (routed ? "10.210." : "10.209.") + n + ".2";
            Ip("netns add " + Name);
            Ip("link add " + PcNic + " type veth peer name pv" + pid + "b" + k + " netns " + Name);
            Ip("addr add " + PcAddress + "/24 dev " + PcNic);
            Ip("link set " + PcNic + " up");
            Ip("-n " + Name + " addr add 10.209." + n + ".2/24 dev pv" + pid + "b" + k);
            Ip("-n " + Name + " link set pv" + pid + "b" + k + " up");
            Ip("-n " + Name + " link set lo up");
            if (routed)
            {
                Ip("-n " + Name + " addr add " + Address + "/32 dev lo");
                Ip("route add " + Address + "/32 via 10.209." + n + ".2 dev " + PcNic);
            }
        }

        /// <summary>Sets this side of the pair up or down.</summary>
        public void SetPcLink(bool up)
        {
            Ip("link set " + PcNic + (up ? " up" : " down"));
        }

        private static void Ip(string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("ip", args) { UseShellExecute = false, RedirectStandardError = true }))
            {
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("ip " + args + ": " + error);
            }
        }

        public void Dispose()
        {
            Ip("netns del " + Name);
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

        /// <summary>Waits while the window's messages are handled (the logic reports to it through Invoke).</summary>
        public static void Pumping(Func<bool> condition, string what, int timeoutMs = 10000)
        {
            Until(() => { System.Windows.Forms.Application.DoEvents(); return condition(); }, what, timeoutMs);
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
            long maxRecordSize = 1L << 30, string intercomArgs = "", Action<PCApp.Logic.InterphoneLogicImple> subscribe = null,
            NetnsHost host = null, PCApp.Logic.NatTravarsalType nat = PCApp.Logic.NatTravarsalType.None, Func<PCApp.Logic.AccountInfo, PCApp.Logic.AccountInfo> setAccount = null)
        {
            Directory.CreateDirectory(RecordDir);
            Logic = new PCApp.Logic.InterphoneLogicImple(RecordDir, format, autoRecord, true, maxRecordSize);
            Logic.ConnectionStatusChanged += (id, status, peer, dir, talk, w, l) => { lock (m_statuses) m_statuses.Add(status + " " + peer + " " + l); };
            Logic.IpAdapterNameChanged += (id, name) => m_name = name;
            Logic.VideoChanged += (image, type) => { };   // as the window does: the frames are shown (and recorded)
            if (subscribe != null) subscribe(Logic);
            Intercom = new IntercomProcess("secret", intercomArgs, host);
            PCApp.Logic.AccountInfo account = Account(Intercom.Port, "secret", host);
            account.natTravarsalType = nat;
            if (setAccount != null) account = setAccount(account);
            Logic.Connect(0, account);
            WaitStatus("Online");
            Wait.Until(() => m_name != null, "adapter name");
        }

        public static PCApp.Logic.AccountInfo Account(int port, string password, NetnsHost host = null)
        {
            PCApp.Logic.AccountInfo account = new PCApp.Logic.AccountInfo();
            account.userName = "200";
            account.passWord = password;
            account.serverIpAddress = host == null ? "127.0.0.1" : host.Address;
            account.serverPortNumber = port;
            account.sipTargetServiceDomain = account.serverIpAddress;
            account.natTravarsalType = PCApp.Logic.NatTravarsalType.None;
            account.networkAdapterName = host == null ? "lo" : host.PcNic;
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
