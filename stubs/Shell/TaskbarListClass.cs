// Stand-in for the Windows shell taskbar object (TaskbarListClass, the ITaskbarList3 COM class).
// Compiled into PCApp. Keeps, per window handle, the progress value/total and progress state it
// was told; each change writes "Taskbar: state=<TBPFLAG> value=<v>/<t>" to the console and to
// the file named by the environment variable PCAPP_TASKBAR_LOG (when set).
using System;
using System.Collections.Generic;
using System.IO;

namespace PCApp
{
    public class TaskbarListClass : TaskbarList
    {
        class Progress
        {
            public TBPFLAG State = TBPFLAG.TBPF_NOPROGRESS;
            public ulong Completed, Total;
        }

        static readonly Dictionary<IntPtr, Progress> windows = new Dictionary<IntPtr, Progress>();

        /// <summary>The progress state last set for the window (TBPF_NOPROGRESS when none).</summary>
        public static TBPFLAG StateOf(IntPtr hwnd)
        {
            lock (windows) { Progress p; return windows.TryGetValue(hwnd, out p) ? p.State : TBPFLAG.TBPF_NOPROGRESS; }
        }

        /// <summary>The progress value and total last set for the window (0/0 when none).</summary>
        public static (ulong Completed, ulong Total) ProgressOf(IntPtr hwnd)
        {
            lock (windows) { Progress p; return windows.TryGetValue(hwnd, out p) ? (p.Completed, p.Total) : (0UL, 0UL); }
        }

        public void HrInit() { }
        public void AddTab(IntPtr hwnd) { }
        public void ActivateTab(IntPtr hwnd) { }
        public void SetActivateAlt(IntPtr hwnd) { }
        public void MarkFullscreenWindow(IntPtr hwnd, int fFullscreen) { }

        /// <summary>The window's button is gone: forget what it showed.</summary>
        public void DeleteTab(IntPtr hwnd)
        {
            lock (windows) windows.Remove(hwnd);
        }

        public void SetProgressValue(IntPtr hwnd, ulong ullCompleted, ulong ullTotal)
        {
            lock (windows)
            {
                Progress p = Get(hwnd);
                p.Completed = Math.Min(ullCompleted, ullTotal);
                p.Total = ullTotal;
                Log(p);
            }
        }

        public void SetProgressState(IntPtr hwnd, TBPFLAG tbpFlags)
        {
            lock (windows)
            {
                Progress p = Get(hwnd);
                p.State = tbpFlags;
                Log(p);
            }
        }

        static Progress Get(IntPtr hwnd)
        {
            Progress p;
            if (!windows.TryGetValue(hwnd, out p)) windows[hwnd] = p = new Progress();
            return p;
        }

        static void Log(Progress p)
        {
            string line = "Taskbar: state=" + p.State + " value=" + p.Completed + "/" + p.Total;
            Console.WriteLine(line);
            string path = Environment.GetEnvironmentVariable("PCAPP_TASKBAR_LOG");
            if (!string.IsNullOrEmpty(path))
            {
                try { File.AppendAllText(path, line + Environment.NewLine); }
                catch (IOException) { }
            }
        }
    }
}
