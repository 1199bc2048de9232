/*
 * Runs a background thread that polls the SIP connection status every 50 ms and hangs up calls
 * that stay too long in one state. A waiting incoming call (Getcall) gets a provisional 18x reply
 * resent every 60 s and is hung up after 80 s. An outgoing call stuck in Trying or Ringing is hung
 * up after 80 s. A connected call is limited to 80 s while awaiting talk status, and otherwise to
 * 720 s. A connected call is also hung up if the audio manager's received RTP packet count stays
 * unchanged for 60 s. Other threads can restart the Getcall, Ringing and monitor timers through
 * the Reset methods.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using PCApp.Logic;
using PCApp.Media;

namespace PCApp.Connections
{
    public class SipStateCheckTimer
    {
        /// <summary>
        /// All limits are in seconds and are compared against TimeSpan.TotalSeconds; the parent and
        /// child connect limits are both 720.
        /// </summary>
        public const int TIMER_LIMIT_GETCALL = 80;
        public const int TIMER_LIMIT_RINGING = 80;
        public const int TIMER_LIMIT_MONITOR = 80;
        public const int TIMER_LIMIT_CONNECT_CHILDE = 720;
        public const int TIMER_LIMIT_CONNECT_PARENT = 720;
        public const int TIMER_LIMIT_RTP_STOP = 60;
        /// <summary>
        /// With a 60 s resend interval and an 80 s Getcall limit, a waiting call gets one resend at
        /// about 60 s and is hung up at about 80 s, before a second resend is due.
        /// </summary>
        public const int TIMER_RINGING_INTERVAL = 60;

        private Thread m_timerThread;
        private bool m_isStopTimerThread;

        private _SipConnection m_sipCon;
        private AudioManager m_audioMgr;
        private IpAdapterConnection m_ipAdapterCon;

        /// <summary>
        /// Each flag is true while its phase timer runs; clearing a flag from another thread makes
        /// the next poll start that phase's timer again from the current time.
        /// </summary>
        private bool isGetCalled;
        private bool isRinginged;
        private bool isMonitored;
        private bool isConnected;

        public SipStateCheckTimer(_SipConnection sipCon, AudioManager audioMgr, IpAdapterConnection ipAdapterCon)
        {
            m_sipCon = sipCon;
            m_audioMgr = audioMgr;
            m_ipAdapterCon = ipAdapterCon;
        }

        public void StartTimerThread()
        {
            if (m_timerThread == null)
            {
                m_isStopTimerThread = false;
                m_timerThread = new Thread(new ThreadStart(TimerThreadFunc));
                m_timerThread.Start();
            }
        }

        public void StopTimerThread()
        {
            if (m_timerThread != null)
            {
                m_isStopTimerThread = true;
                m_timerThread.Join();
                m_timerThread = null;
            }
        }

        public void ResetMonitorTimer()
        {
            isMonitored = false;
        }

        public void ResetGetCallTimer()
        {
            isGetCalled = false;
        }

        public void ResetRingingTimer()
        {
            isRinginged = false;
        }

        private void TimerThreadFunc()
        {
            SipConnectionStatus status;
            PeerType peerType;

            // A single start time and limit serve the Getcall, Ringing, monitor and connected
            // timers. Each tick sees one status, and within Connected the monitor and connected
            // branches exclude each other, so only one of these timers uses them at a time.
            DateTime startStateTimer = DateTime.Now;
            DateTime endStateTimer = DateTime.Now;
            int timerStateLimit = 0;

            // The RTP timer has its own variables because it runs alongside the Connected-phase
            // timer.
            bool isRTPChecked = false;
            int oldRtpCount = 0;
            DateTime startRtpRecvTimer = DateTime.Now;
            DateTime endRtpRecvTimer = DateTime.Now;
            int timerRtpRecvLimit = 0;

            DateTime ringingResendTimer = System.DateTime.Now;
            DateTime ringingResendTimer2 = System.DateTime.Now;
            bool isRingingResend = false;

            while (!m_isStopTimerThread)
            {
                status = m_sipCon.GetConnectionStatus();

                //Ringging Resend
                if (status == SipConnectionStatus.Getcall)
                {
                    // The first Getcall tick records the time. A later tick at or after 60 s
                    // resends the 18x reply and clears the flag, so the following tick starts a
                    // new 60 s interval.
                    if (!isRingingResend)
                    {
                        isRingingResend = true;
                        ringingResendTimer = System.DateTime.Now;
                    }
                    else
                    {
                        ringingResendTimer2 = System.DateTime.Now;
                        if ((ringingResendTimer2.Subtract(ringingResendTimer)).TotalSeconds >= TIMER_RINGING_INTERVAL)
                        {
                            try
                            {
                                // Reply18x failures are swallowed, so the polling loop keeps
                                // running.
                                m_sipCon.Reply18x(false, false, default(SipSessionInfo));
                            }
                            catch (System.Exception)
                            {
                            }

                            isRingingResend = false;

                        }
                    }
                }
                else
                {
                    isRingingResend = false;
                }

                //GetCall
                if (status == SipConnectionStatus.Getcall)
                {
                    // Getcall timer: the first tick stores the start time and the 80 s limit, and
                    // later ticks hang up once 80 s have passed.
                    if (!isGetCalled)
                    {
                        isGetCalled = true;
                        timerStateLimit = TIMER_LIMIT_GETCALL;
                        startStateTimer = System.DateTime.Now;
                    }
                    else
                    {
                        endStateTimer = System.DateTime.Now;
                        TimeSpan interval = endStateTimer.Subtract(startStateTimer);
                        if (interval.TotalSeconds >= timerStateLimit)
                        {
                            try
                            {
                                m_sipCon.Hangup();
                            }
                            catch (System.Exception)
                            {

                            }

                            // Clearing the flag after Hangup means that if the status is still
                            // Getcall on the next tick, a fresh 80 s timer starts.
                            isGetCalled = false;
                        }
                    }
                }
                else
                {
                    isGetCalled = false;
                }

                //Ringging
                if (status == SipConnectionStatus.Trying || status == SipConnectionStatus.Ringing)
                {
                    // Trying and Ringing share one timer, so moving from Trying to Ringing does
                    // not restart it.
                    if (!isRinginged)
                    {
                        isRinginged = true;
                        timerStateLimit = TIMER_LIMIT_RINGING;
                        startStateTimer = System.DateTime.Now;
                    }
                    else
                    {
                        endStateTimer = System.DateTime.Now;
                        TimeSpan interval = endStateTimer.Subtract(startStateTimer);
                        if (interval.TotalSeconds >= timerStateLimit)
                        {
                            try
                            {
                                m_sipCon.Hangup();
                            }
                            catch (System.Exception)
                            {

                            }
                            isRinginged = false;
                        }
                    }
                }
                else
                {
                    isRinginged = false;
                }

                //Monitoring
                if (status == SipConnectionStatus.Connected)
                {
                    // The 80 s monitor limit applies only to an outgoing call whose peer is not
                    // the Monitor peer and that has not yet received talk status; other connected
                    // calls use the longer connect limit below.
                    if (!m_ipAdapterCon.m_sipConnectionInfo.sipInfoTalkStatusReceived
                         && m_sipCon.GetSessionDirection() == SipSessionDirection.Outgoing
                         && m_sipCon.GetPeerNumber() != (int)PeerType.Monitor)
                    {
                        if (!isMonitored)
                        {
                            isMonitored = true;
                            timerStateLimit = TIMER_LIMIT_MONITOR;
                            startStateTimer = System.DateTime.Now;
                        }
                        else
                        {
                            endStateTimer = System.DateTime.Now;
                            TimeSpan interval = endStateTimer.Subtract(startStateTimer);
                            if (interval.TotalSeconds >= timerStateLimit)
                            {
                                try
                                {
                                    m_sipCon.Hangup();
                                }
                                catch (System.Exception)
                                {
                                }

                                isMonitored = false;
                            }
                        }
                    }
                    else
                    {
                        // The connect timer starts on the first tick that reaches this branch. If
                        // the call was first under the monitor limit, the 720 s are counted from
                        // when talk status arrived, not from when the call connected.
                        isMonitored = false;
                        if (!isConnected)
                        {
                            isConnected = true;
                            // The peer is read once when the timer starts, so it picks between the
                            // parent and child limits.
                            peerType = (PeerType)m_sipCon.GetPeerNumber();
                            if (peerType == PeerType.Parent)
                            {
                                timerStateLimit = TIMER_LIMIT_CONNECT_PARENT;
                            }
                            else
                            {
                                timerStateLimit = TIMER_LIMIT_CONNECT_CHILDE;
                            }
                            startStateTimer = System.DateTime.Now;
                        }
                        else
                        {
                            endStateTimer = System.DateTime.Now;
                            TimeSpan interval = endStateTimer.Subtract(startStateTimer);
                            if (interval.TotalSeconds >= timerStateLimit)
                            {
                                try
                                {
                                    m_sipCon.Hangup();
                                }
                                catch (System.Exception)
                                {
                                }

                                isConnected = false;
                            }
                        }

                    }
                }
                else
                {
                    // Leaving Connected clears both flags, so a later connection starts both
                    // timers from scratch.
                    isMonitored = false;
                    isConnected = false;
                }

                //RTP transmit check
                if (status == SipConnectionStatus.Connected)
                {
                    // If the count is unchanged since the previous 50 ms tick, no packet arrived.
                    // For example, if the count stays at 500 from t = 10 s, the call is hung up at
                    // about t = 70 s; any change clears the check.
                    if (oldRtpCount == m_audioMgr.RecvRtpPacketCount) 
                    {
                        if (!isRTPChecked)
                        {
                            isRTPChecked = true;
                            timerRtpRecvLimit = TIMER_LIMIT_RTP_STOP;
                            startRtpRecvTimer = System.DateTime.Now;
                        }
                        else
                        {
                            endRtpRecvTimer = System.DateTime.Now;
                            TimeSpan interval = endRtpRecvTimer.Subtract(startRtpRecvTimer);
                            if (interval.TotalSeconds >= timerRtpRecvLimit)
                            {
                                try
                                {
                                    m_sipCon.Hangup();
                                }
                                catch (System.Exception)
                                {
                                }

                                 isRTPChecked = false;
                            }
                        }
                    }
                    else
                    {
                        isRTPChecked = false;
                    }

                    // The count is recorded only while Connected, so the first Connected tick of a
                    // later call compares against the last count seen in the previous call.
                    oldRtpCount = m_audioMgr.RecvRtpPacketCount;
                }
                else
                {
                    isRTPChecked = false;
                }

                // Fixed 50 ms poll: every timer can fire up to one tick late, and each loop pass
                // also reads the connection status once.
                Thread.Sleep(50);

            }
        }

    }
}
