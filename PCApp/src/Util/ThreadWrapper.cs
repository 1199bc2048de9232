/*
 * Runs one handler at a time on a dedicated thread. Start creates the thread, which runs the
 * handler while holding the instance lock and then clears both fields. Running turns false, and
 * Start can succeed again, only after the handler returns.
 */
using System;
using System.Threading;

namespace PCApp.Util
{
    public class ThreadWrapper : IDisposable
    {
        private Thread m_thread;
        private ThreadStart m_handler;

        public ThreadWrapper()
        {
        }

        public void Dispose()
        {
            // Only drops the references; a thread that is already running is not stopped.
            m_thread = null;
            m_handler = null;
        }

        public Result Start(ThreadStart handler)
        {
            lock (this)
            {
                // Failure means a started thread has not yet cleared itself.
                if (m_thread != null)
                {
                    return Result.Failure;
                }
                else
                {
                    m_handler = handler;
                    m_thread = new Thread(ThreadHandler);
                    m_thread.Start();
                    return Result.Success;
                }
            }
        }

        public bool Running
        {
            get
            {
                // Read without the lock, so the value may change right after it is returned.
                return m_thread != null ? true : false;
            }
        }

        public Result WaitStop()
        {
            Thread thread;
            lock (this)
            {
                thread = m_thread;
            }
            // スレッドはロックを取って動くので、終了はロックの外で待つ（終了時にスレッドが自ら片付ける）
            if (thread != null)
            {
                thread.Join();
                return Result.Success;
            }
            else
            {
                return Result.Failure;
            }
        }

        public enum Result
        {
            Success,
            Failure
        }

        private void ThreadHandler()
        {
            // スレッドのメイン関数は排他制御がかかっている
            lock (this)
            {
                if (m_handler != null)
                {
                    m_handler();
                }
                // Clearing here, still inside the lock, is what lets a later Start create a new
                // thread.
                m_thread = null;
                m_handler = null;
            }
        }
    }
}
