/*
 * Wraps the native libipaudio.dll audio library behind one lazily created AudioManager instance.
 * Init hands the library two callbacks. Each callback copies a native buffer into a new managed
 * byte array and raises SendAudioDataNotified or RecvAudioDataNotified. Init, Start, Stop and
 * Uninit lock the instance, so they never overlap; the mute, packet-count and state properties
 * call the library without locking. Stop arms a 5-second watchdog that restarts the application if
 * the native stop does not return in time. Dispose runs Stop and then Uninit and clears the shared
 * instance.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;

using PCApp.Forms;
using System.Windows.Forms;

namespace PCApp.Media
{
    /// <summary>
    /// Carries an integer error code alongside the message, readable through ErrorCode.
    /// </summary>
    public class AudioException : ApplicationException
    {
        private int m_errorCode;
        
        public int ErrorCode
        {
            get { return this.m_errorCode; }
        }
        
        public AudioException(int errorCode, string errorMessage) : base(errorMessage)
        {
            this.m_errorCode = errorCode;
        }
    }
    
    public class AudioManager : IDisposable
    {
        /// <summary>
        /// The values 0 to 2 match LibraryState, so the integer the library writes can be cast
        /// directly.
        /// </summary>
        private enum IpAudioState : int
        {
            IpAudioState_Uninit = 0,
            IpAudioState_Init	= 1,
            IpAudioState_Start	= 2
        }
        
        public enum LibraryState : int
        {
            LibraryState_Uninit = 0,
            LibraryState_Init	= 1,
            LibraryState_Start	= 2
        }
        
        private enum IpAudioMuteState : int
        {
            IpAudioMuteState_Off    = 0,
            IpAudioMuteState_On     = 1,
            IpAudioMuteState_On_2   = 2
        }
        
        /// <summary>
        /// The setters cast these values to int unchanged: Off=0, On1=1, On2=2.
        /// </summary>
        public enum MuteState : int
        {
            MuteState_Off = 0,
            MuteState_On1 = 1,
            MuteState_On2 = 2
        }
        
        public enum IpAudioResult : int
        {
            IpAudioResult_Success = 0,
            IpAudioResult_Failure = 1
        }
        
        
        public delegate void AudioDataEventHandler( byte[] data );
        /// <summary>
        /// The native library calls this signature with a buffer pointer and its length in bytes.
        /// </summary>
        private delegate void IpAudioDataCallBackHandler( IntPtr data , uint dataSize );
        
        
        [DllImport("libipaudio.dll", EntryPoint="IpAudioInit")]
        private static extern int IpAudioInit( IpAudioDataCallBackHandler sendAudioDataCallBackHandler , IpAudioDataCallBackHandler recvAudioDataCallBackHandler );
        
        /// <summary>
        /// With CharSet.Unicode, each StringBuilder is passed as a wide-character string pointer.
        /// </summary>
        [DllImport("libipaudio.dll", EntryPoint="IpAudioStart", CharSet=CharSet.Unicode)]
        private static extern int IpAudioStart([MarshalAs(UnmanagedType.LPTStr)] System.Text.StringBuilder localHostAddr , ushort localHostPort , [MarshalAs(UnmanagedType.LPTStr)] System.Text.StringBuilder remoteHostAddr , ushort remoteHostPort );
        
        [DllImport("libipaudio.dll", EntryPoint="IpAudioStop")]
        private static extern int IpAudioStop();
        
        [DllImport("libipaudio.dll", EntryPoint="IpAudioUninit")]
        private static extern int IpAudioUninit();
        
        [DllImport("libipaudio.dll", EntryPoint="IpAudioGetSendAudioMuteState")]
        private static extern int IpAudioGetSendAudioMuteState(ref int state);

        [DllImport("libipaudio.dll", EntryPoint="IpAudioSetSendAudioMuteState")]
        private static extern int IpAudioSetSendAudioMuteState(int state);
        
        [DllImport("libipaudio.dll", EntryPoint="IpAudioGetRecvAudioMuteState")]
        private static extern int IpAudioGetRecvAudioMuteState(ref int state);

        [DllImport("libipaudio.dll", EntryPoint="IpAudioSetRecvAudioMuteState")]
        private static extern int IpAudioSetRecvAudioMuteState(int state);
        
        [DllImport("libipaudio.dll", EntryPoint="IpAudioGetRecvRtpPacketCount")]
        private static extern int IpAudioGetRecvRtpPacketCount(ref int count);
        
        [DllImport("libipaudio.dll", EntryPoint="IpAudioGetState")]
        private static extern int IpAudioGetState(ref int state);

        
        /// <summary>
        /// The delegates are stored in fields so they stay reachable for as long as this instance
        /// lives. Otherwise the garbage collector could reclaim delegates the native library still
        /// calls through the pointers given to Init.
        /// </summary>
        private AudioManager() 
        {   
             this.m_sendIpAudioDataCallBackHandler = new IpAudioDataCallBackHandler(this.SendAudioDataCallBackHandler);
             this.m_recvIpAudioDataCallBackHandler = new IpAudioDataCallBackHandler(this.RecvAudioDataCallBackHandler);
          
        }
        
        /// <summary>
        /// Shared by every GetInstance caller until Dispose sets it back to null.
        /// </summary>
        static private AudioManager s_audioManager;
		/// <summary>
		/// Creates the instance on the first call and returns that same instance afterwards; after
		/// Dispose, the next call creates a new one.
		/// </summary>
		public static AudioManager GetInstance()
		{
			if (s_audioManager == null)
			{
				s_audioManager = new AudioManager();
			}
			
			return s_audioManager;
		}
        
        private AudioManager.AudioDataEventHandler m_sendAudioDataEventHandler;
        public event AudioManager.AudioDataEventHandler SendAudioDataNotified
        {
            add{ this.m_sendAudioDataEventHandler += value; }
            remove{ this.m_sendAudioDataEventHandler -= value; }
        }
        
        private AudioManager.IpAudioDataCallBackHandler m_sendIpAudioDataCallBackHandler;
        private void SendAudioDataCallBackHandler(IntPtr data , uint dataSize)
        {
            // A zero-length call raises no event.
            if ( 0 < dataSize )
            {
                byte[] data_buff = new byte[ (int)dataSize ];
                // The native buffer is copied at once, so subscribers get their own array that
                // outlives the callback.
                Marshal.Copy( data , data_buff , 0 , data_buff.Length );
                
                // The handler is copied to a local first, so an unsubscribe between the null check
                // and the call cannot cause a null invocation.
                AudioManager.AudioDataEventHandler handler = this.m_sendAudioDataEventHandler;
                if ( null != handler )
                {
                    handler( data_buff );
                }
            }
        }
        
        private AudioManager.AudioDataEventHandler m_recvAudioDataEventHandler;
        public event AudioManager.AudioDataEventHandler RecvAudioDataNotified
        {
            add{ this.m_recvAudioDataEventHandler += value; }
            remove{ this.m_recvAudioDataEventHandler -= value; }
        }
        
        private AudioManager.IpAudioDataCallBackHandler m_recvIpAudioDataCallBackHandler;
        /// <summary>
        /// Same steps as the send callback, but it raises RecvAudioDataNotified.
        /// </summary>
        private void RecvAudioDataCallBackHandler(IntPtr data , uint dataSize)
        {
            if ( 0 < dataSize )
            {
                byte[] data_buff = new byte[ (int)dataSize ];
                Marshal.Copy( data , data_buff , 0 , data_buff.Length );
                
                AudioManager.AudioDataEventHandler handler = this.m_recvAudioDataEventHandler;
                if ( null != handler )
                {
                    handler( data_buff );
                }
            }
        }
        
        public int Init()
        {
            lock(this)
            {
                // The two stored delegates are handed over here; this must happen before the
                // library can deliver any data.
                return IpAudioInit( this.m_sendIpAudioDataCallBackHandler , this.m_recvIpAudioDataCallBackHandler );
            }
        }
        
        public int Start(string localHostAddr , ushort localHostPort , string remoteHostAddr , ushort remoteHostPort)
        {
            lock(this)
            {
                // The returned integer comes straight from the native call; this wrapper does not
                // check it.
                return IpAudioStart( new System.Text.StringBuilder( localHostAddr ) , localHostPort , new System.Text.StringBuilder( remoteHostAddr ) , remoteHostPort );
            }
        }
        
        public int Stop()
        {
            lock(this)
            {
                // Watchdog: if IpAudioStop blocks for 5000 ms, pctmr_Elapsed fires on a
                // thread-pool thread while this thread still holds the lock.
                System.Timers.Timer pctmr = new System.Timers.Timer();
                pctmr.Interval = 5000;
                pctmr.Elapsed += pctmr_Elapsed;
                pctmr.Start();

                int result = IpAudioStop();

                // When IpAudioStop returns in time, the timer is stopped and disposed before its
                // first firing.
                pctmr.Stop();
                pctmr.Close();
                pctmr.Dispose();
                return result;
            }
        }
        /// <summary>
        /// Static, so it needs no instance. It disposes its own timer first, so it runs once.
        /// </summary>
        static void pctmr_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            System.Timers.Timer tmr = (System.Timers.Timer)sender;
            tmr.Stop();
            tmr.Close();
            tmr.Dispose();
            ErrMsg.ShowErrMessageResult(null, ErrorCode.AppRestartInfo);
            // After the message call returns, Application.Restart starts a new instance. Killing
            // the current process then ends it even though the native stop is still blocked.
            Application.Restart();

            System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess();
            p.Kill();


        }

        /// <summary>
        /// Locked like Init, Start and Stop, so it cannot run while Stop is waiting on the native
        /// library.
        /// </summary>
        public int Uninit()
        {
            lock(this)
            {
                return IpAudioUninit();
            }
        }
        
        public MuteState SendAudioMuteState
        {
            get
            {
                // The state starts at Off, so Off is returned unless the native call writes
                // another value.
                int state = (int)MuteState.MuteState_Off;
                IpAudioGetSendAudioMuteState( ref state );
                
                return (MuteState)state;
            }
            set
            {
                // The enum's integer value (0, 1 or 2) is passed through as is.
                IpAudioSetSendAudioMuteState( (int)value );
            }
        }
        
        public MuteState RecvAudioMuteState
        {
            get
            {
                // The state starts at Off, as in SendAudioMuteState.
                int state = (int)MuteState.MuteState_Off;
                IpAudioGetRecvAudioMuteState( ref state );
                
                return (MuteState)state;
            }
            set
            {
                IpAudioSetRecvAudioMuteState( (int)value );
            }
        }
        
        public int RecvRtpPacketCount
        {
            get
            {
                // The count starts at 0, so 0 is returned unless the native call writes a count.
                int count = 0;
                IpAudioGetRecvRtpPacketCount( ref count );
                
                return count;
            }
        }
        
        public LibraryState State
        {
            get
            {
                // The state starts at Uninit (0), so Uninit is returned unless the native call
                // writes another value.
                int state = (int)IpAudioState.IpAudioState_Uninit;
                IpAudioGetState( ref state );
                
                return (LibraryState)state;
            }
        }
        
        public void Dispose()
        {
            // This checks the shared static field, not this object, so a second Dispose does
            // nothing.
            if(s_audioManager != null)
            {
                this.Stop();
                this.Uninit();

                // Clearing the field makes the next GetInstance call build a fresh instance.
                s_audioManager = null;
            }
        }
    }
}
