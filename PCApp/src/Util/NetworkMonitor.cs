/*
 * Polls the adapter name list from NetworkUtil once a second on a thread-pool timer and raises
 * NetworkDowned or NetworkUpped when a name disappears or comes back. Start takes the first
 * snapshot and creates the timer; Stop and Dispose remove it. Handlers run on the timer thread
 * while the monitor's lock is held.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace PCApp.Util
{
    /// ---------------------------------------------------------------------------------------
    /// <summary>
    /// Class   : NetworkMonitor
    /// 
    /// NetworkUtil が返すネットワークアダプタ名を監視し、ダウン・復帰を通知する
    /// </summary>
    /// ---------------------------------------------------------------------------------------
    public class NetworkMonitor : IDisposable
    {
        public delegate void NetworkDownedEventHandler(string nicName);
        public delegate void NetworkUppedEventHandler(string nicName);

        public event NetworkDownedEventHandler NetworkDowned;
        public event NetworkUppedEventHandler NetworkUpped;

        private const int CHECK_INTERVAL = 1000;

        private Timer m_timer;
        /// <summary>
        /// Names seen at the previous check; an adapter first seen after Start joins it silently,
        /// with no event.
        /// </summary>
        private List<string> m_upNicNameList;
        /// <summary>
        /// Names reported down and not yet back; kept across Stop and Start.
        /// </summary>
        private List<string> m_downNicNameList = new List<string>();

        public void Start()
        {
            if (m_timer == null)
            {
                m_upNicNameList = NetworkUtil.GetNetworkAdapterNameList();
                m_timer = new Timer(new TimerCallback(Check), null, CHECK_INTERVAL, CHECK_INTERVAL);
            }
        }

        public void Stop()
        {
            if (m_timer != null)
            {
                m_timer.Dispose();
                m_timer = null;
            }
        }

        /// <summary>
        /// 前回一覧にあって今回ないものはダウン、ダウン済みで今回あるものは復帰として通知する
        /// </summary>
        private void Check(object state)
        {
            // Serialises checks, since a timer tick can begin while the previous one is still
            // running.
            lock (this)
            {
                List<string> nicNameList;
                try
                {
                    nicNameList = NetworkUtil.GetNetworkAdapterNameList();
                }
                catch (Exception)
                {
                    // A failed lookup skips this tick and keeps both lists, so it is not taken as
                    // every adapter going down.
                    return;
                }
                foreach (string nicName in m_upNicNameList)
                {
                    if (!nicNameList.Contains(nicName))
                    {
                        m_downNicNameList.Add(nicName);
                        if (NetworkDowned != null) NetworkDowned(nicName);
                    }
                }
                // Iterates a copy because matching names are removed inside the loop. E.g.
                // previous {A,B} and now {A} marks B down; a later check listing {A,B} reports B
                // up.
                foreach (string nicName in m_downNicNameList.ToArray())
                {
                    if (nicNameList.Contains(nicName))
                    {
                        m_downNicNameList.Remove(nicName);
                        if (NetworkUpped != null) NetworkUpped(nicName);
                    }
                }
                m_upNicNameList = nicNameList;
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
