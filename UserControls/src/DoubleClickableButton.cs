/*
 * Delays the button's click handling so that a single click and a double click raise different
 * events. Each click inside the system double-click time is counted, and a System.Timers.Timer
 * started on the first click decides when counting ends. Its Elapsed callback is moved onto the UI
 * thread, then raises Click for one counted click or DoubleClick for two or more, and resets the
 * count.
 */
using System;
using System.Windows.Forms;
using Timer=System.Timers.Timer;

namespace UserControls
{
    public class DoubleClickableButton : Button
    {
        /// <summary>
        /// Zero means no timing window is open; m_eventArgs keeps the last click's arguments for
        /// the delayed event.
        /// </summary>
        int m_clickCount=0;
        Timer m_timer;
        EventArgs m_eventArgs;
        private bool m_doubleClickable = true;
        private EventHandler m_clickEventHandler;
        private EventHandler m_doubleClickEventHandler;
        /// <summary>
        /// Hides Button.Click. OnClick never calls base.OnClick, so handlers added through a
        /// Button-typed reference are not raised by clicks.
        /// </summary>
        public new event EventHandler Click
        {
            add
            {
                this.m_clickEventHandler += value;
            }
            remove
            {
                this.m_clickEventHandler -= value;
            }
        }
        public new event EventHandler DoubleClick
        {
            add
            {
                this.m_doubleClickEventHandler += value;
            }
            remove
            {
                this.m_doubleClickEventHandler -= value;
            }
        }
        public bool DoubleClickable
        {
            get { return m_doubleClickable; }
            set { m_doubleClickable = value; }
        }
        public DoubleClickableButton()
        {
            // With a 500 ms double-click time, clicks within 500 ms of the first are counted
            // together.
            m_timer = new Timer(SystemInformation.DoubleClickTime);
            m_timer.Elapsed += m_timer_Elapsed;
        }

        void m_timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so Invoke reruns this method on the control's
            // thread.
            if (InvokeRequired)
            {
                object[] args = {sender,e};
                this.Invoke(new System.Timers.ElapsedEventHandler(m_timer_Elapsed),args);
                return;
            }
            // After Dispose the timer is null, so a callback that was already queued stops here.
            if (m_timer == null)
            {
                return;
            }
            // AutoReset is true by default, so without Stop the timer would fire again every
            // interval.
            m_timer.Stop();
            if (1 == m_clickCount)
            {
                // single-click
                if (m_clickEventHandler != null)
                {
                    m_clickEventHandler(this, m_eventArgs);
                }
            }
            else if (2 <= m_clickCount)
            {
                // double-click
                if (m_doubleClickEventHandler != null)
                {
                    m_doubleClickEventHandler(this, m_eventArgs);
                }
            }
            m_clickCount = 0;
            m_eventArgs = null;
        }
        protected override void OnClick(EventArgs e)
        {
            if (m_doubleClickable)
            {
                // Only the first click starts the timer. Three quick clicks still raise
                // DoubleClick once.
                if (0 == m_clickCount)
                {
                    m_timer.Start();
                }
                ++m_clickCount;
                m_eventArgs = e;
            }
            else
            {
                // With DoubleClickable off, Click is raised at once with no delay.
                if (m_clickEventHandler != null)
                {
                    m_clickEventHandler(this, e);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (m_timer != null)
            {
                m_timer.Stop();
                m_timer.Dispose();
                m_timer = null;
            }
            base.Dispose(disposing);
        }
    }
}
