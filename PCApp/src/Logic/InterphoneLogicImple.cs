/*
 * Coordinates twenty intercom SIP connections that share one audio path, one video path and one
 * recorder. SIP status, INFO and MESSAGE events arrive through static _SipConnection events and
 * are forwarded to the matching IpAdapterConnection. They then apply cross-connection rules that
 * end conflicting ringing or monitor sessions, and feed a CallPriorityManager whose top-priority
 * changes, like an explicit Select, set the active connection id. That id drives UpdateMedia,
 * which sets audio mute states, endpoints and the video target, and UpdateRecord, which starts or
 * stops automatic image or movie recording on worker threads. Decoded video frames are shown,
 * buffered for still capture and written into movies, and finished recordings move from the temp
 * folder into the save directory only within a size limit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using PCApp.Util;
using PCApp.Util.Recorder;
using PCApp.Connections;
using System.IO;
using PCApp.Media;
using System.Drawing;

namespace PCApp.Logic
{
	/// <summary>
	/// Most public operations catch, log and swallow their exceptions, so callers get no failure
	/// signal. The constructor instead logs and rethrows. GetTaskBarStateColor and ResetNicName let
	/// exceptions through.
	/// </summary>
	public class InterphoneLogicImple : IInterphoneLogic, IDisposable
	{
		#region > Const <

		/// <summary>
		/// Fixed number of connection slots. Ids 0 to 19 index m_ipAdapterConnectionArray and
		/// m_accountInfoList, and the count is also passed to Crypt.Initialize.
		/// </summary>
		private const int MAX_CONNECTION_COUNT	= 20;
		/// <summary>
		/// Marks that no connection is active. ValidId rejects it, which makes UpdateMedia stop
		/// audio and blank video and makes UpdateRecord stop a running movie.
		/// </summary>
		private const int INVALID_ID			= -1;
		private const int MIN_ID				= 0;
		private const int MAX_ID				= MAX_CONNECTION_COUNT - 1;


		#endregion

		#region > Variables <

		public static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private IpAdapterConnection[]	m_ipAdapterConnectionArray;
		private AudioManager			m_audioManager;
		private VideoManager			m_videoManager;

		/// <summary>
		/// Set once in the constructor. Only the recorder for this format is created, so the other
		/// recorder field stays null, and the record paths check the format or a null reference
		/// before touching either recorder.
		/// </summary>
		private RecordFormat			m_recordFormat = RecordFormat.Movie;
		private MovieRecorder			m_movieRecorder;
		private ImageRecorder			m_imageRecorder;

		private DirectoryInfo			m_recordSaveDirectoryInfo;
		private bool					m_autoRecord = true;
		private bool					m_audioRecord = true;
		private long					m_maxRecordSize;
		/// <summary>
		/// Set when UpdateRecord or a re-call message starts an automatic recording. The record
		/// methods report Automatic instead of Manual while it is set, and they clear it on failure
		/// or completion. For movies it stays set from a successful start until EndMovieRecord,
		/// which stops UpdateRecord from starting a second automatic movie meanwhile.
		/// </summary>
		private bool					m_autoRecording = false;

		/// <summary>
		/// Environment.TickCount of the last frame written to a movie. BeginMovieRecord resets it
		/// to 0, so the first frame gets a delay of 0 and each later frame gets the milliseconds
		/// since the one before.
		/// </summary>
		private int						m_tickCount_prev = 0;
		/// <summary>
		/// Holds the newest decoded frame for still capture. The video handler fills it only in
		/// Image format, and BeginImageRecord takes it.
		/// </summary>
		private VideoRecordDataBuffer	m_videoRecordDataBuffer = new VideoRecordDataBuffer();
		/// <summary>
		/// Worker threads for starting a still capture, starting a movie and ending a movie. Their
		/// Running flags back the CanRecord* properties.
		/// </summary>
		private ThreadWrapper			m_beginImageRecordThread = new ThreadWrapper();
		private ThreadWrapper			m_beginMovieRecordThread = new ThreadWrapper();
		private ThreadWrapper			m_endMovieRecordThread = new ThreadWrapper();

		// Select の排他用（録画スレッドが取る this とは別にし、録画開始スレッドの終了待ちで止まらないように）
		private object					m_selectLock = new object();
		/// <summary>
		/// Connection whose audio, video and recording are live, or INVALID_ID when none is. Select
		/// and TopPriorityCallChangedEventHandler write it, and each saves the old value into
		/// m_connectionId_active_prev first.
		/// </summary>
		private int						m_connectionId_active_crnt = INVALID_ID;
		/// <summary>
		/// Previous active id. UpdateRecord compares it with the new one to end a movie that
		/// belongs to the connection that lost focus.
		/// </summary>
		private int						m_connectionId_active_prev = INVALID_ID;

		private CallPriorityManager		m_callPriorityManager;

		private NetworkMonitor			m_networkMonitor;

		/// <summary>
		/// Account info from the last Connect for each slot. NetworkUppedEventHandler reuses it to
		/// reconnect the slot.
		/// </summary>
		private AccountInfo[]			m_accountInfoList;



		#endregion

		#region > Events <

		/// <summary>
		/// Each public event keeps its subscribers in a private delegate field through explicit add
		/// and remove. The class raises events by invoking those fields directly, and several raise
		/// sites first check the field for null.
		/// </summary>
		public event IpAdapterNameEventHandler IpAdapterNameChanged
		{
			add
			{
				m_ipAdapterNameChanged += value;
			}
			remove
			{
				m_ipAdapterNameChanged -= value;
			}
		}
		private IpAdapterNameEventHandler m_ipAdapterNameChanged;

		public event IpAdapterIpAddressEventHandler IpAdapterIpAddressChanged
		{
			add
			{
				m_ipAdapterIpAddressChanged += value;
			}
			remove
			{
				m_ipAdapterIpAddressChanged -= value;
			}
		}
		private IpAdapterIpAddressEventHandler m_ipAdapterIpAddressChanged;

		public event IpAdapterMacAddressEventHandler IpAdapterMacAddressChanged
		{
			add
			{
				m_ipAdapterMacAddressChanged += value;
			}
			remove
			{
				m_ipAdapterMacAddressChanged -= value;
			}
		}
		private IpAdapterMacAddressEventHandler m_ipAdapterMacAddressChanged;

		/// <summary>
		/// Raised once for each alarm-autostop entry in an info message: with 30 when its value is
		/// on, and with -1 otherwise.
		/// </summary>
		public event AlarmRingTimeEventHandler AlarmRingTimeChanged
		{
			add
			{
				m_alarmRingTimeChanged += value;
			}
			remove
			{
				m_alarmRingTimeChanged -= value;
			}
		}
		private AlarmRingTimeEventHandler m_alarmRingTimeChanged;
		public event ConnectionStatusEventHandler ConnectionStatusChanged
		{
			add
			{
				m_connectionStatusChanged += value;
			}
			remove
			{
				m_connectionStatusChanged -= value;
			}
		}
		private ConnectionStatusEventHandler m_connectionStatusChanged;
		public event SensorInfoEventHandler SensorInfoChanged
		{
			add
			{
				m_sensorInfoChanged += value;
			}
			remove
			{
				m_sensorInfoChanged -= value;
			}
		}
		private SensorInfoEventHandler m_sensorInfoChanged;
		public event UnlockStatusEventHandler UnlockStatusChanged
		{
			add
			{
				m_unlockStatusChanged += value;
			}
			remove
			{
				m_unlockStatusChanged -= value;
			}
		}
		private UnlockStatusEventHandler m_unlockStatusChanged;

		public event OptionStatusEventHandler OptionStatusChanged
		{
			add
			{
				m_optionStatusChanged += value;
			}
			remove
			{
				m_optionStatusChanged -= value;
			}
		}
		private OptionStatusEventHandler m_optionStatusChanged;

		/// <summary>
		/// Raised with Begin and the sender's peer type for susp-call INFO content, and with End
		/// and PeerType.None for end-sup-call.
		/// </summary>
		public event SusCallEventHandler SusCallReceived
		{
			add
			{
				m_susCallReceived += value;
			}
			remove
			{
				m_susCallReceived -= value;
			}
		}
		private SusCallEventHandler m_susCallReceived;

		public event ReCallEventHandler RecallReceived
		{
			add
			{
				m_recallReceived += value;
			}
			remove
			{
				m_recallReceived -= value;
			}
		}
		private ReCallEventHandler m_recallReceived;

		/// <summary>
		/// Raised by Call just before it calls a parent connection that is still Ringing or Trying.
		/// </summary>
		public event ReCallEventHandler RecallSend
		{
			add
			{
				m_recallSend += value;
			}
			remove
			{
				m_recallSend -= value;
			}
		}
		private ReCallEventHandler m_recallSend;

		public event VideoEventHandler VideoChanged
		{
			add
			{
				m_videoChanged += value;
			}
			remove
			{
				m_videoChanged -= value;
			}
		}
		private VideoEventHandler m_videoChanged;
		public event MonitorStatusEventHandler MonitorStatusChanged
		{
			add
			{
				m_monitorStatusChanged += value;
			}
			remove
			{
				m_monitorStatusChanged -= value;
			}
		}
		private MonitorStatusEventHandler m_monitorStatusChanged;
		public event RecordStatusEventHandler RecordStatusChanged
		{
			add
			{
				m_recordStatusChanged += value;
			}
			remove
			{
				m_recordStatusChanged -= value;
			}
		}
		private RecordStatusEventHandler m_recordStatusChanged;

		/// <summary>
		/// Raised by TopPriorityCallChangedEventHandler after the active id changes but before
		/// UpdateMedia and UpdateRecord run. TopPriorityCallChanged follows after both have
		/// finished.
		/// </summary>
		public event CallPriorityEventHandler TopPriorityCallChanged_BeforeMediaProcess
		{
			add
			{
				m_topPriorityCallChanged_beforeMediaProcess += value;
			}
			remove
			{
				m_topPriorityCallChanged_beforeMediaProcess -= value;
			}
		}
		private CallPriorityEventHandler m_topPriorityCallChanged_beforeMediaProcess;

		public event CallPriorityEventHandler TopPriorityCallChanged
		{
			add
			{
				m_topPriorityCallChanged += value;
			}
			remove
			{
				m_topPriorityCallChanged -= value;
			}
		}
		private CallPriorityEventHandler m_topPriorityCallChanged;

		/// <summary>
		/// Raised with the status handler's lParam whenever the raw status value equals
		/// Disconnected.
		/// </summary>
		public event ConnectionErrorEventHandler ConnectionErrorReceived
		{
			add
			{
				m_connectionErrorReceived += value;
			}
			remove
			{
				m_connectionErrorReceived -= value;
			}
		}
		private ConnectionErrorEventHandler m_connectionErrorReceived;

		public event AudioErrorEventHandler AudioErrorOccurred
		{
			add
			{
				m_audioErrorOccurred += value;
			}
			remove
			{
				m_audioErrorOccurred -= value;
			}
		}
		private AudioErrorEventHandler m_audioErrorOccurred;



		#endregion

		#region > Constructor <

		/// <summary>
		/// Wires audio, SIP, network and video events, builds the slots and the priority manager
		/// over them, normalises the save path and creates the recorder for the chosen format. An
		/// exception at any step is logged and rethrown, which leaves the object only partly set
		/// up.
		/// </summary>
		public InterphoneLogicImple(
			string					recordSaveDirectoryPath,
			RecordFormat			recordMode,
			bool					autoRecord,
			bool					audioRecord,
			long					maxRecordSize
			)
		{
			try
			{
				m_audioManager = AudioManager.GetInstance();
				m_audioManager.Init();
				// Microphone data goes to InputAudioDataReceivedEventHandler and received audio
				// goes to OutputAudioDataReceivedEventHandler. Both write only into a running
				// movie recording.
				m_audioManager.SendAudioDataNotified += new AudioManager.AudioDataEventHandler(InputAudioDataReceivedEventHandler);
				m_audioManager.RecvAudioDataNotified += new AudioManager.AudioDataEventHandler(OutputAudioDataReceivedEventHandler);
				// These SIP events are static and shared, and each callback names its connection
				// id. Dispose removes the same handlers; otherwise this instance would keep
				// receiving them.
				_SipConnection.ConnectionStatusChanged += new _SipConnection.ConnectionStatusEventHandler(SipConnectionStatusChangedEventHandler);
				_SipConnection.ConnectionEventsChanged += new _SipConnection.ConnectionEventsEventHandler(SipConnectionEventsChangedEventHandler);
				_SipConnection.SipInfoReceived += new _SipConnection.SipEventHandler(SipInfoReceivedEventHandler);
				_SipConnection.SipMessageReceived += new _SipConnection.SipEventHandler(SipMessageReceivedEventHandler);


				List<IpAdapterConnection> ipAdapterConnectionList = new List<IpAdapterConnection>();
				// Slot i gets connection id i, so the id in every SIP callback indexes the array
				// directly.
				for (int connectionId=0; connectionId<MAX_CONNECTION_COUNT; connectionId++)
				{
					ipAdapterConnectionList.Add(new IpAdapterConnection(connectionId, m_audioManager));
				}
				m_ipAdapterConnectionArray = ipAdapterConnectionList.ToArray();

				m_networkMonitor = new NetworkMonitor();
				m_networkMonitor.NetworkDowned += new NetworkMonitor.NetworkDownedEventHandler(NetworkDownedEventHandler);
				m_networkMonitor.NetworkUpped += new NetworkMonitor.NetworkUppedEventHandler(NetworkUppedEventHandler);
				m_networkMonitor.Start();

				// The priority manager ranks this same array and reports a new top connection
				// through TopPriorityCallChangedEventHandler.
				m_callPriorityManager = new CallPriorityManager(m_ipAdapterConnectionArray);
				m_callPriorityManager.TopPriorityCallChanged += new CallPriorityManager.CallPriorityEventHandler(TopPriorityCallChangedEventHandler);

				m_videoManager = VideoManager.GetInstance();
				m_videoManager.OutputVideoDataReceived += new VideoManager.VideoDataEventHandler(OutputVideoDataReceivedEventHandler);

				// Appends a backslash when the path lacks one. The record methods later build the
				// destination by joining FullName and a folder name, which needs this separator.
				if (String.Compare("\\", recordSaveDirectoryPath.Substring(recordSaveDirectoryPath.Length - 1)) != 0)
				{
					recordSaveDirectoryPath += "\\";
				}
				this.m_recordSaveDirectoryInfo = new DirectoryInfo(recordSaveDirectoryPath);
				this.m_recordFormat = recordMode;
				this.m_autoRecord = autoRecord;
				this.m_audioRecord = audioRecord;
				this.m_maxRecordSize = maxRecordSize;

				// Exactly one recorder exists for Movie or Image. Any other format value leaves
				// both recorder fields null.
				switch (this.m_recordFormat)
				{
					case RecordFormat.Movie:	this.m_movieRecorder = new MovieRecorder();		break;
					case RecordFormat.Image:	this.m_imageRecorder = new ImageRecorder();		break;
				}

				Crypt.Initialize(MAX_CONNECTION_COUNT);

				m_accountInfoList = new AccountInfo[MAX_CONNECTION_COUNT];

				// Scans the save directory once on a separate thread, so the constructor returns
				// without waiting for the disk walk.
				Thread recordSaveDirectoryFetchThread = new Thread(new ThreadStart(RecordSaveDirectoryFetchThreadHandler));
				recordSaveDirectoryFetchThread.Start();
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
				throw ex;
			}
		}

		#endregion

		#region > SetCryptKeyFilePath <

		public void SetCryptKeyFilePath(int connectionId, string cryptKeyFilePath)
		{
			try
			{
				// Loads the key file for one slot into Crypt. A failure here is only logged.
				Crypt.SetKey(connectionId, cryptKeyFilePath);
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > SetWaitImage <

		/// <summary>
		/// Image shown while a child call rings and no video from the peer has arrived yet.
		/// </summary>
		private ImageLocker m_waitImageLocker = new ImageLocker();

		public void SetWaitImage(Image image)
		{
			try
			{
				m_waitImageLocker.Image = image;
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		/// <summary>
		/// Guards one Image reference with a lock on the instance, so SetWaitImage and the handlers
		/// that read the image do not interleave.
		/// </summary>
		public class ImageLocker
		{
			private Image m_image;
			public Image Image
			{
				get
				{
					Image image;
					lock (this)
					{
						image = m_image;
					}
					return image;
				}

				set
				{
					lock (this)
					{
						m_image = value;
					}
				}
			}

			/// <summary>
			/// Copies the image while holding the lock. Each caller gets its own Image, which the
			/// receiver can dispose without affecting the stored one.
			/// </summary>
			public Image Clone()
			{
				Image image;
				lock (this)
				{
					image = (Image)(m_image.Clone());
				}
				return image;
			}
		}

		#endregion

		#region > SetMicMute <
		/// <summary>
		/// Changes only the send-side mute. It acts only while the active connection is a talking
		/// child (incoming, or outgoing after a talk notice) or a connected parent; in any other
		/// state, or with no active connection, the call is ignored. The next UpdateMedia that
		/// starts audio sets the mute state again.
		/// </summary>
		public void SetMicMute(bool status)
		{
			try
			{
				if (!ValidId(m_connectionId_active_crnt))
				{
					return;
				}

				IpAdapterConnection ipAdapterConnection = this.m_ipAdapterConnectionArray[m_connectionId_active_crnt];
				SipConnectionInfo connectionInfo = ipAdapterConnection.ConnectionInfo;
				if (!IsChildTalking(connectionInfo) && !IsParentTalking(connectionInfo))
				{
					return;
				}
				if (status)
				{
					this.m_audioManager.SendAudioMuteState = AudioManager.MuteState.MuteState_On1;
				}
				else
				{
					m_audioManager.SendAudioMuteState = AudioManager.MuteState.MuteState_Off;
				}

				
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region > ResetNicName <
		public void ResetNicName(int connectionId)
		{
			// NetworkDownedEventHandler and NetworkUppedEventHandler pick connections by comparing
			// NicName, so changing it changes which adapter events reach this slot.
			m_ipAdapterConnectionArray[connectionId].NicName = "";
		}
		#endregion

		#region > InterphoneLogic <

		#region Interphone Function

		#region > Connect <

		/// <summary>
		/// SIP Connection を接続する
		/// </summary>
		public void Connect(int connectionId, AccountInfo accountInfo)
		{
			try
			{
				// Stored before connecting, so a later NetworkUpped on this slot's adapter can
				// reconnect with the same account.
				m_accountInfoList[connectionId] = accountInfo;
				m_ipAdapterConnectionArray[connectionId].Connect(accountInfo);
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > Disconnect <

		/// <summary>
		/// SIP Connection を切断する
		/// </summary>
		public void Disconnect(int connectionId)
		{
			try
			{
				m_ipAdapterConnectionArray[connectionId].Disconnect();
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > Call <

		/// <summary>
		/// 着信を開始する
		/// </summary>
		public void Call(int connectionId)
		{
			try
			{
				// A connection already in Getcall is not called again, whether it is a child or a
				// parent.
				if (PeerType.Child1 == m_ipAdapterConnectionArray[connectionId].ConnectionInfo.peerType ||
					PeerType.Child2 == m_ipAdapterConnectionArray[connectionId].ConnectionInfo.peerType)
				{
					if (SipConnectionStatus.Getcall == m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipConnectionStatus)
					{
						return;
					}
				}
				if (PeerType.Parent == m_ipAdapterConnectionArray[connectionId].ConnectionInfo.peerType)
				{
					if (SipConnectionStatus.Getcall == this.m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipConnectionStatus)
					{
						return;
					}
				}
				// Any other child in a monitor session (connected, outgoing, no talk notice yet)
				// blocks the call.
				for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
				{
					if (i != connectionId)
					{
						if (PeerType.Child1 == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType ||
							PeerType.Child2 == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType)
						{
							if (SipConnectionStatus.Connected == m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus &&
								SipSessionDirection.Outgoing == m_ipAdapterConnectionArray[i].ConnectionInfo.sipSessionDirection &&
								false == m_ipAdapterConnectionArray[i].ConnectionInfo.sipInfoTalkStatusReceived)
							{
								return;
							}
						}
					}
				}
				// Any other child in conversation blocks the call: either incoming, or outgoing
				// after a talk notice.
				for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
				{
					if (i != connectionId)
					{
						if (PeerType.Child1 == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType ||
							PeerType.Child2 == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType)
						{
							if ((SipConnectionStatus.Connected == m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus &&
								SipSessionDirection.Incoming == m_ipAdapterConnectionArray[i].ConnectionInfo.sipSessionDirection) ||
								(SipConnectionStatus.Connected == m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus &&
								SipSessionDirection.Outgoing == m_ipAdapterConnectionArray[i].ConnectionInfo.sipSessionDirection &&
								true == m_ipAdapterConnectionArray[i].ConnectionInfo.sipInfoTalkStatusReceived))
							{
								return;
							}
						}
					}
				}
				// Any other connected parent blocks the call.
				for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
				{
					if (i != connectionId)
					{
						if (PeerType.Parent == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType)
						{
							if (SipConnectionStatus.Connected == m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus)
							{
								return;
							}
						}
					}
				}
				// Calling a parent that is still Ringing or Trying is reported through RecallSend
				// before the slot's Call runs.
				if (PeerType.Parent == this.m_ipAdapterConnectionArray[connectionId].ConnectionInfo.peerType)
				{
					if (SipConnectionStatus.Ringing == m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipConnectionStatus ||
						SipConnectionStatus.Trying == m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipConnectionStatus)
					{
						if (m_recallSend != null)
						{
							m_recallSend(connectionId);
						}
					}
				}
				m_ipAdapterConnectionArray[connectionId].Call();
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > BeginCallAll <

		/// <summary>
		/// 着信中のSIP Connection以外をすべて着信する
		/// </summary>
		public void BeginCallAll()
		{
			try
			{
				// Aborts entirely if any child is talking, any parent is connected or any child is
				// monitoring. Unlike Call, these loops include every slot.
				for (int i = 0; i < m_ipAdapterConnectionArray.Length; i++)
				{
					SipConnectionInfo connectionInfo = m_ipAdapterConnectionArray[i].ConnectionInfo;
					if (PeerType.Child1 == connectionInfo.peerType ||
						PeerType.Child2 == connectionInfo.peerType)
					{
						if (
								(
									SipConnectionStatus.Connected == connectionInfo.sipConnectionStatus &&
									SipSessionDirection.Incoming == connectionInfo.sipSessionDirection
								) ||
								(
									SipConnectionStatus.Connected == connectionInfo.sipConnectionStatus &&
									SipSessionDirection.Outgoing == connectionInfo.sipSessionDirection &&
									true == connectionInfo.sipInfoTalkStatusReceived
								)
							)
						{
							return;
						}
					}
				}
				for (int i = 0; i < m_ipAdapterConnectionArray.Length; i++)
				{
					SipConnectionInfo connectionInfo = m_ipAdapterConnectionArray[i].ConnectionInfo;
					if (PeerType.Parent == connectionInfo.peerType)
					{
						if (SipConnectionStatus.Connected == connectionInfo.sipConnectionStatus)
						{
							return;
						}
					}
				}
				for (int i = 0; i < m_ipAdapterConnectionArray.Length; i++)
				{
					SipConnectionInfo connectionInfo = m_ipAdapterConnectionArray[i].ConnectionInfo;
					if (PeerType.Child1 == connectionInfo.peerType ||
						PeerType.Child2 == connectionInfo.peerType)
					{
						if (
								SipConnectionStatus.Connected == connectionInfo.sipConnectionStatus &&
								SipSessionDirection.Outgoing == connectionInfo.sipSessionDirection &&
								false == connectionInfo.sipInfoTalkStatusReceived
							)
						{
							return;
						}
					}
				}

				// Calls every slot. Each Call repeats its own checks, so slots in Getcall or
				// otherwise blocked are skipped one by one.
				for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
				{
					Call(i);
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > EndCallAll <

		/// <summary>
		/// 着信中のSIP Connectionをすべて切断する
		/// </summary>
		public void EndCallAll()
		{
			try
			{
				// Ends every connection that is Online, Ringing or Trying. An exception from one
				// EndTalk is discarded, so the remaining slots are still processed.
				for (int connectionId = 0; connectionId < MAX_CONNECTION_COUNT; connectionId++)
				{
					IpAdapterConnection ipAdapterConnection = m_ipAdapterConnectionArray[connectionId];
					SipConnectionInfo connectionInfo = ipAdapterConnection.ConnectionInfo;
					if (connectionInfo.sipConnectionStatus == SipConnectionStatus.Online ||
						connectionInfo.sipConnectionStatus == SipConnectionStatus.Ringing ||
						connectionInfo.sipConnectionStatus == SipConnectionStatus.Trying)
					{
						try
						{
							ipAdapterConnection.EndTalk();
						}
						catch (Exception) { }
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > Monitor <

		/// <summary>
		/// モニタを開始する
		/// </summary>
		public void Monitor(int connectionId)
		{
			try
			{
				// Refuses when the target is in Getcall, when any other parent is Ringing or
				// Trying, or when the target is itself a connected parent. Otherwise it starts
				// monitoring on the target.
				if (PeerType.Child1 == m_ipAdapterConnectionArray[connectionId].ConnectionInfo.peerType ||
					PeerType.Child2 == m_ipAdapterConnectionArray[connectionId].ConnectionInfo.peerType)
				{
					if (SipConnectionStatus.Getcall == m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipConnectionStatus)
					{
						return;
					}
				}
				if (PeerType.Parent == m_ipAdapterConnectionArray[connectionId].ConnectionInfo.peerType)
				{
					if (SipConnectionStatus.Getcall == this.m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipConnectionStatus)
					{
						return;
					}
				}

				for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
				{
					if (i != connectionId)
					{
						if (PeerType.Parent == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType)
						{
							if (SipConnectionStatus.Ringing == m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus ||
								SipConnectionStatus.Trying == m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus)
							{
								return;
							}
						}
					}
				}
				if (PeerType.Parent == m_ipAdapterConnectionArray[connectionId].ConnectionInfo.peerType)
				{
					if (SipConnectionStatus.Connected == this.m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipConnectionStatus)
					{
						return;
					}
				}
				m_ipAdapterConnectionArray[connectionId].Monitor();
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > BeginTalk <

		/// <summary>
		/// 通話を開始する
		/// </summary>
		public void BeginTalk(int connectionId)
		{
			try
			{
				m_ipAdapterConnectionArray[connectionId].BeginTalk();
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > EndTalk <

		/// <summary>
		/// 通話を終了する
		/// </summary>
		public void EndTalk(int connectionId)
		{
			try
			{
				m_ipAdapterConnectionArray[connectionId].EndTalk();
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > Select <

		/// <summary>
		/// Makes connectionId the active one under m_selectLock, then updates priority, media and
		/// recording. Selecting the current id does nothing. A target that is Idle, Disconnected,
		/// Offline or Online becomes INVALID_ID: selecting an idle slot 3 stops audio, closes video
		/// and, in Movie format, ends a running movie instead of activating slot 3.
		/// </summary>
		public void Select(int connectionId)
		{
			lock (m_selectLock)
			{
				try
				{
					if (m_connectionId_active_crnt == connectionId)
					{
						return;
					}
					SipConnectionInfo connectionInfo = m_ipAdapterConnectionArray[connectionId].ConnectionInfo;
					switch (connectionInfo.sipConnectionStatus)
					{
						case SipConnectionStatus.Idle:
						case SipConnectionStatus.Disconnected:
						case SipConnectionStatus.Offline:
						case SipConnectionStatus.Online:
						{
							connectionId = INVALID_ID;
							break;
						}
					}

					// The previous id must be saved before the current one changes, because
					// UpdateRecord compares the two.
					m_connectionId_active_prev = m_connectionId_active_crnt;
					m_connectionId_active_crnt = connectionId;
					m_callPriorityManager.BringToTop(m_connectionId_active_crnt);
					UpdateMedia(m_connectionId_active_crnt);
					UpdateRecord(m_connectionId_active_crnt);
				}
				catch (Exception ex)
				{
					logger.Error(ex.ToString(), ex);
				}
			}
		}

		#endregion

		#region > Unlock <

		/// <summary>
		/// 解錠する
		/// </summary>
		public void Unlock(int connectionId, bool unlockStatus)
		{
			try
			{
				m_ipAdapterConnectionArray[connectionId].Unlock(unlockStatus);
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > Option <

		public void Option(int connectionId, bool optionStatus)
		{
			try
			{
				m_ipAdapterConnectionArray[connectionId].Option(optionStatus);
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		
		#endregion

		#region > ZoomWide <
		
		/// <summary>
		/// The camera, door and alarm operations below forward to the slot without state checks. An
		/// id outside 0 to 19 throws, and the exception is logged and swallowed.
		/// </summary>
		public void ZoomWide(int connectionId)
		{
			try
			{
				m_ipAdapterConnectionArray[connectionId].ZoomWide();
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region > Adjust <

		public void Adjust(int connectionId)
		{
			try
			{
				m_ipAdapterConnectionArray[connectionId].Adjust();
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > PanTilt <

		public void PanTilt(int connectionId, PanTiltDirectionType directionType)
		{
			try
			{
				m_ipAdapterConnectionArray[connectionId].PanTilt(directionType);
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > PressTalk <

		public void PressTalk(int connectionId, bool press)
		{
			try
			{
				m_ipAdapterConnectionArray[connectionId].PressTalk(press);
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > StopAlarm <

		public void StopAlarm(int connectionId)
		{
			try
			{
				m_ipAdapterConnectionArray[connectionId].StopAlarm();
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region > Dispose <

		/// <summary>
		/// Releases resources in a fixed order: recorders; audio and video, each unsubscribed
		/// before disposal; the priority manager and the network monitor; the static SIP
		/// subscriptions and every slot; and finally Crypt. Each field is nulled after release, so
		/// a second call skips those steps, although Crypt.Uninitialize runs again.
		/// </summary>
		public void Dispose()
		{
			try
			{

				if (m_movieRecorder != null)
				{
					m_movieRecorder.Dispose();
					m_movieRecorder = null;
				}

				if (m_imageRecorder != null)
				{
					m_imageRecorder.Dispose();
					m_imageRecorder = null;
				}

				if (m_audioManager != null)
				{
					// Removing with a new delegate works because delegates compare equal when
					// their target and method match.
					m_audioManager.SendAudioDataNotified -= new AudioManager.AudioDataEventHandler(InputAudioDataReceivedEventHandler);
					m_audioManager.RecvAudioDataNotified -= new AudioManager.AudioDataEventHandler(OutputAudioDataReceivedEventHandler);
					m_audioManager.Dispose();
					m_audioManager = null;
				}

				if (m_videoManager != null)
				{
					m_videoManager.OutputVideoDataReceived -= new VideoManager.VideoDataEventHandler(OutputVideoDataReceivedEventHandler);
					m_videoManager.Close();
					m_videoManager.Dispose();
					m_videoManager = null;
				}

				if (m_callPriorityManager != null)
				{
					m_callPriorityManager.TopPriorityCallChanged -= new CallPriorityManager.CallPriorityEventHandler(TopPriorityCallChangedEventHandler);
					m_callPriorityManager = null;
				}
				
				if (m_networkMonitor != null)
				{
					m_networkMonitor.NetworkDowned -= new NetworkMonitor.NetworkDownedEventHandler(NetworkDownedEventHandler);
					m_networkMonitor.NetworkUpped -= new NetworkMonitor.NetworkUppedEventHandler(NetworkUppedEventHandler);
					m_networkMonitor.Stop();
					m_networkMonitor.Dispose();
					m_networkMonitor = null;
				}

				if (m_ipAdapterConnectionArray != null)
				{
					// Removed before the slots are disposed, because these handlers index the slot
					// array.
					_SipConnection.ConnectionStatusChanged -= new _SipConnection.ConnectionStatusEventHandler(SipConnectionStatusChangedEventHandler);
					_SipConnection.ConnectionEventsChanged -= new _SipConnection.ConnectionEventsEventHandler(SipConnectionEventsChangedEventHandler);
					_SipConnection.SipInfoReceived -= new _SipConnection.SipEventHandler(SipInfoReceivedEventHandler);
					_SipConnection.SipMessageReceived -= new _SipConnection.SipEventHandler(SipMessageReceivedEventHandler);
					foreach (IpAdapterConnection ipAdapterConnection in m_ipAdapterConnectionArray)
					{
						ipAdapterConnection.Dispose();
					}
					m_ipAdapterConnectionArray = null;
				}

				Crypt.Uninitialize();
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#endregion

		#region Record Function

		#region > RecordImage <
		
		/// <summary>
		/// 録画を開始する
		/// </summary>
		public void RecordImage()
		{
			try
			{
				// Runs BeginImageRecord on its worker thread. The outcome arrives later through
				// RecordStatusChanged, not as a return value.
				m_beginImageRecordThread.Start(new ThreadStart(BeginImageRecord));
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#region > RecordMovieStart <

		public void RecordMovieStart()
		{
			try
			{
				// Runs BeginMovieRecord on its worker thread. Success or the reason for failure is
				// reported through RecordStatusChanged.
				m_beginMovieRecordThread.Start(new ThreadStart(BeginMovieRecord));
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region > RecordMovieStop <

		public void RecordMovieStop()
		{
			try
			{
				// Waits for a pending start to finish before launching EndMovieRecord, so a stop
				// requested right after a start ends the movie that start created.
				if (m_beginMovieRecordThread.Running)
				{
					m_beginMovieRecordThread.WaitStop();
				}
				m_endMovieRecordThread.Start(new ThreadStart(EndMovieRecord));
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		#endregion

		#endregion

		#region Query Function

		#region > CanRecordImage <

		public bool CanRecordImage
		{
			get
			{
				// True while the capture thread is idle. Callers can use it to avoid a second
				// capture during BeginImageRecord's wait of up to about five seconds.
				return !this.m_beginImageRecordThread.Running;
			}
		}
		#endregion

		#region > CanRecordMovieStart <

		public bool CanRecordMovieStart
		{
			get
			{
				return !this.m_beginMovieRecordThread.Running;
			}
		}
		#endregion

		#region > CanRecordMovieStop <

		public bool CanRecordMovieStop
		{
			get
			{
				return !this.m_endMovieRecordThread.Running;
			}
		}
		#endregion

		#region > CurrentActiveConnectionId <

		public int CurrentActiveConnectionId
		{
			get
			{
				// INVALID_ID (-1) when no connection is active.
				return m_connectionId_active_crnt;
			}
		}
		#endregion

		#region > GetTaskBarStateColor <

		/// <summary>
		/// Returns the colour of the most urgent state across all slots, checked in a fixed order.
		/// Any conversation gives GREEN, then a child in Getcall gives RED, then a parent in
		/// Getcall, Ringing or Trying gives YELLOW, then a child monitor gives GREEN, and otherwise
		/// NONE. For example, slot 2 monitoring a child while slot 5 has a parent Trying gives
		/// YELLOW, because the third loop runs before the fourth.
		/// </summary>
		public TaskBarBgColor GetTaskBarStateColor()
		{
			for (int connectionId = 0; connectionId < MAX_CONNECTION_COUNT; connectionId++)
			{
				SipConnectionStatus sipConnectionStatus = m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipConnectionStatus;
				bool sipStateTalkReceived = m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipInfoTalkStatusReceived;
				PeerType peerType = m_ipAdapterConnectionArray[connectionId].ConnectionInfo.peerType;
				SipSessionDirection sipSessionDirection = m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipSessionDirection;

				if (sipConnectionStatus == SipConnectionStatus.Connected)
				{
					// A connected parent always counts as talking. A connected child counts when
					// its session is not outgoing, or when a talk notice was received.
					if (
							sipSessionDirection != SipSessionDirection.Outgoing ||
							peerType == PeerType.Parent ||
							sipStateTalkReceived == true
						)
					{
						return TaskBarBgColor.GREEN;
					}
				}
			}

			for (int connectionId = 0; connectionId < MAX_CONNECTION_COUNT; connectionId++)
			{
				SipConnectionStatus sipConnectionStatus = m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipConnectionStatus;
				PeerType peerType = m_ipAdapterConnectionArray[connectionId].ConnectionInfo.peerType;
				if (
						sipConnectionStatus == SipConnectionStatus.Getcall &&
						(peerType == PeerType.Child1 || peerType == PeerType.Child2)
					)
				{
					return TaskBarBgColor.RED;
				}
			}

			for (int connectionId = 0; connectionId < MAX_CONNECTION_COUNT; connectionId++)
			{
				SipConnectionStatus sipConnectionStatus = m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipConnectionStatus;
				PeerType peerType = m_ipAdapterConnectionArray[connectionId].ConnectionInfo.peerType;
				if (
						sipConnectionStatus == SipConnectionStatus.Getcall &&
						peerType == PeerType.Parent
					)
				{
					return TaskBarBgColor.YELLOW;
				}
				if (
						sipConnectionStatus == SipConnectionStatus.Ringing ||
						sipConnectionStatus == SipConnectionStatus.Trying
					)
				{
					if (peerType == PeerType.Parent)
					{
						return TaskBarBgColor.YELLOW;
					}
				}
			}

			for (int connectionId = 0; connectionId < MAX_CONNECTION_COUNT; connectionId++)
			{
				SipConnectionStatus sipConnectionStatus = m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipConnectionStatus;
				bool sipStateTalkReceived = m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipInfoTalkStatusReceived;
				PeerType peerType = m_ipAdapterConnectionArray[connectionId].ConnectionInfo.peerType;
				SipSessionDirection sipSessionDirection = m_ipAdapterConnectionArray[connectionId].ConnectionInfo.sipSessionDirection;
				if (
						sipConnectionStatus == SipConnectionStatus.Connected &&
						sipSessionDirection == SipSessionDirection.Outgoing &&
						peerType != PeerType.Parent &&
						sipStateTalkReceived == false
					)
				{
					return TaskBarBgColor.GREEN;
				}
			}
			return TaskBarBgColor.NONE;
		}
		#endregion

		#endregion

		#region Private Function

		#region > ValidId <
		private static bool ValidId(int connectionId)
		{
			// True only for 0 to 19 inclusive. INVALID_ID (-1) and larger ids such as 20 give
			// false.
			if (MIN_ID <= connectionId && connectionId <= MAX_ID)
			{
				return true;
			}
			return false;
		}
		#endregion

		#region > IsChild* <
		/// <summary>
		/// The child helpers classify one connection: incoming means Getcall; monitoring means a
		/// connected outgoing session without a talk notice; talking means a connected session that
		/// is incoming or has a talk notice.
		/// </summary>
		private static bool IsChildIncoming(SipConnectionInfo sipConnectionInfo)
		{
			if (PeerType.Child1 == sipConnectionInfo.peerType ||
				PeerType.Child2 == sipConnectionInfo.peerType)
			{
				if (SipConnectionStatus.Getcall == sipConnectionInfo.sipConnectionStatus)
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsChildMonitoring(SipConnectionInfo sipConnectionInfo)
		{
			if (PeerType.Child1 == sipConnectionInfo.peerType ||
				PeerType.Child2 == sipConnectionInfo.peerType)
			{
				if (
						SipConnectionStatus.Connected == sipConnectionInfo.sipConnectionStatus &&
						SipSessionDirection.Outgoing == sipConnectionInfo.sipSessionDirection &&
						false == sipConnectionInfo.sipInfoTalkStatusReceived
					)
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsChildTalking(SipConnectionInfo sipConnectionInfo)
		{
			if (PeerType.Child1 == sipConnectionInfo.peerType ||
				PeerType.Child2 == sipConnectionInfo.peerType)
			{
				if (SipConnectionStatus.Connected == sipConnectionInfo.sipConnectionStatus)
				{
					if (SipSessionDirection.Incoming == sipConnectionInfo.sipSessionDirection)
					{
						return true;
					}
					if (true == sipConnectionInfo.sipInfoTalkStatusReceived)
					{
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		#region > IsParent* <
		/// <summary>
		/// The parent helpers: incoming means Getcall, outgoing means Ringing or Trying, and
		/// talking means any Connected state, whatever the direction.
		/// </summary>
		private static bool IsParentIncoming(SipConnectionInfo sipConnectionInfo)
		{
			if (PeerType.Parent == sipConnectionInfo.peerType)
			{
				if (SipConnectionStatus.Getcall == sipConnectionInfo.sipConnectionStatus)
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsParentOutgoing(SipConnectionInfo sipConnectionInfo)
		{
			if (PeerType.Parent == sipConnectionInfo.peerType)
			{
				if (
						SipConnectionStatus.Ringing == sipConnectionInfo.sipConnectionStatus ||
						SipConnectionStatus.Trying == sipConnectionInfo.sipConnectionStatus
					)
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsParentTalking(SipConnectionInfo sipConnectionInfo)
		{
			if (PeerType.Parent == sipConnectionInfo.peerType)
			{
				if (SipConnectionStatus.Connected == sipConnectionInfo.sipConnectionStatus)
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region > GetTotalRecordDataSize <
		/// <summary>
		/// Sums the sizes stored in the RS.dat of each immediate subdirectory. A subdirectory whose
		/// file is missing or unreadable adds nothing. If listing the directory throws, the result
		/// is -1 instead of a partial sum. For example, folders holding 120 and 300 plus one
		/// without RS.dat give 420.
		/// </summary>
		private static long GetTotalRecordDataSize(DirectoryInfo directoryInfo)
		{
			long totalRecordDataSize = 0;
			long recordDataSize = 0;
			try
			{
				foreach (DirectoryInfo recordDirectoryInfo in directoryInfo.GetDirectories())
				{
					recordDataSize = GetRecordDataSize(recordDirectoryInfo);
					if (recordDataSize != -1)
					{
						totalRecordDataSize += recordDataSize;
					}
				}
			}
			catch (Exception)
			{
				totalRecordDataSize = -1;
			}
			return totalRecordDataSize;
		}

		private static long GetRecordDataSize(DirectoryInfo directoryInfo)
		{
			long recordDataSize = 0;
			string recordDataFileName = directoryInfo.FullName + "\\" + "RS.dat";
			if (!File.Exists(recordDataFileName))
			{
				return -1;
			}
			StreamReader recordDataStreamReader = null;
			try
			{
				recordDataStreamReader = new StreamReader(recordDataFileName);
				while (!recordDataStreamReader.EndOfStream)
				{
					recordDataSize = int.Parse(recordDataStreamReader.ReadLine());
				}
			}
			catch (Exception)
			{
				return -1;
			}
			finally
			{
				// Runs on every path, including the early return from the catch, so the file
				// handle is always released.
				if (recordDataStreamReader != null)
				{
					recordDataStreamReader.Close();
					recordDataStreamReader.Dispose();
					recordDataStreamReader = null;
				}
			}
			return recordDataSize;
		}
		#endregion

		#region RecordSaveDirectoryFetchThreadHandler <

		private void RecordSaveDirectoryFetchThreadHandler()
		{
			// The computed total is not stored.
			if (m_recordSaveDirectoryInfo != null)
			{
				GetTotalRecordDataSize(m_recordSaveDirectoryInfo);
			}
		}
		#endregion

		#endregion

		#region Privete Class

		#region > Exceptions <
		/// <summary>
		/// Carries a plain message string that replaces the base Message.
		/// </summary>
		public class InterphoneLogicException : ApplicationException
		{
			private string m_errorMessage;

			public InterphoneLogicException(string errorMessage)
			{
				this.m_errorMessage = errorMessage;
			}

			public override string Message
			{
				get
				{
					return this.m_errorMessage;
				}
			}
		}

		#endregion

		#region > VideoRecordDataBuffer <
		/// <summary>
		/// One-slot mailbox between the video handler and BeginImageRecord. Set overwrites the
		/// slot, so only the newest frame survives; Get takes the frame and empties the slot, so
		/// each frame is returned once. Set(null) clears the slot.
		/// </summary>
		public class VideoRecordDataBuffer
		{
			private Data m_data;

			public void Set(Data data)
			{
				lock (this)
				{
					this.m_data = data;
				}
			}

			public Data Get()
			{
				Data data;
				lock (this)
				{
					data = this.m_data;
					this.m_data = null;
				}
				return data;
			}

			/// <summary>
			/// Pairs a frame with the address it came from, so BeginImageRecord can skip frames
			/// from other senders.
			/// </summary>
			public class Data
			{
				private Image m_image;
				private InetAddr m_sourceAddress;

                public Data(Image image, InetAddr sourceAddress)
				{
					this.m_image = image;
					this.m_sourceAddress = sourceAddress;
				}

				public Image Image
				{
					get
					{
						return this.m_image;
					}
					set
					{
						this.m_image = value;
					}
				}

                public InetAddr SourceAddress
				{
					get
					{
						return this.m_sourceAddress;
					}
					set
					{
						this.m_sourceAddress = value;
					}
				}
			}
		}
		#endregion

		#endregion

		#region EventHandler

		#region > SipConnectionStatusChangedEventHandler <
		/// <summary>
		/// Applies a new raw status to one slot. It then ends sessions that conflict with a newly
		/// ringing or talking connection, forwards the state to the slot and the priority manager,
		/// raises ConnectionStatusChanged, refreshes the wait image, and reports disconnections
		/// with lParam.
		/// </summary>
		private void SipConnectionStatusChangedEventHandler(int connectionId, uint status, uint wParam, int lParam)
		{
			// Runs outside the try, so an exception here leaves the handler unlogged. Everything
			// below reads the updated ConnectionInfo.
			m_ipAdapterConnectionArray[connectionId].UpdateConnectionInfo(status);
			try
			{
				SipConnectionInfo connectionInfo = m_ipAdapterConnectionArray[connectionId].ConnectionInfo;
				switch (connectionInfo.sipConnectionStatus)
				{
					// A new Getcall, from a child or a parent, ends every other parent that is
					// Ringing or Trying and every other child monitor session. Both peer cases run
					// the same two loops.
					case SipConnectionStatus.Getcall:
					{
						switch (connectionInfo.peerType)
						{
							case PeerType.Child1:
							case PeerType.Child2:
							{
								for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
								{
									if (i != connectionId &&
										m_ipAdapterConnectionArray[i].ConnectionInfo.peerType == PeerType.Parent)
									{
										if (m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus == SipConnectionStatus.Ringing ||
											m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus == SipConnectionStatus.Trying)
										{
											m_ipAdapterConnectionArray[i].EndTalk();
										}
									}
								}
								for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
								{
									if (i != connectionId)
									{
										if (PeerType.Child1 == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType ||
											PeerType.Child2 == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType)
										{
											if (SipConnectionStatus.Connected == m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus &&
												SipSessionDirection.Outgoing == m_ipAdapterConnectionArray[i].ConnectionInfo.sipSessionDirection &&
												false == m_ipAdapterConnectionArray[i].ConnectionInfo.sipInfoTalkStatusReceived)
											{
												m_ipAdapterConnectionArray[i].EndTalk();
											}
										}
									}
								}
								break;
							}
							case PeerType.Parent:
							{
								for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
								{
									if (i != connectionId &&
										m_ipAdapterConnectionArray[i].ConnectionInfo.peerType == PeerType.Parent)
									{
										if (m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus == SipConnectionStatus.Ringing ||
											m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus == SipConnectionStatus.Trying)
										{
											m_ipAdapterConnectionArray[i].EndTalk();
										}
									}
								}
								for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
								{
									if (i != connectionId)
									{
										if (PeerType.Child1 == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType ||
											PeerType.Child2 == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType)
										{
											if (SipConnectionStatus.Connected == m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus &&
												SipSessionDirection.Outgoing == m_ipAdapterConnectionArray[i].ConnectionInfo.sipSessionDirection &&
												false == m_ipAdapterConnectionArray[i].ConnectionInfo.sipInfoTalkStatusReceived)
											{
												m_ipAdapterConnectionArray[i].EndTalk();
											}
										}
									}
								}
								break;
							}
						}
						break;
					}
					case SipConnectionStatus.Connected:
					{
						switch (connectionInfo.peerType)
						{
							case PeerType.Child1:
							case PeerType.Child2:
							{
								// Continues only when the child is really talking, meaning
								// Incoming, or Outgoing with a talk notice. A plain outgoing
								// monitor session breaks out here and ends nothing.
								if (SipSessionDirection.Incoming != connectionInfo.sipSessionDirection &&
									(!(SipSessionDirection.Outgoing == connectionInfo.sipSessionDirection && connectionInfo.sipInfoTalkStatusReceived)))
								{
									break;
								}
								for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
								{
									if (i != connectionId &&
										m_ipAdapterConnectionArray[i].ConnectionInfo.peerType == PeerType.Parent)
									{
										if (m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus == SipConnectionStatus.Ringing ||
											m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus == SipConnectionStatus.Trying)
										{
											m_ipAdapterConnectionArray[i].EndTalk();
										}
									}
								}
								for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
								{
									if (i != connectionId)
									{
										if (PeerType.Child1 == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType ||
											PeerType.Child2 == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType)
										{
											if (SipConnectionStatus.Connected == m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus &&
												SipSessionDirection.Outgoing == m_ipAdapterConnectionArray[i].ConnectionInfo.sipSessionDirection &&
												false == m_ipAdapterConnectionArray[i].ConnectionInfo.sipInfoTalkStatusReceived)
											{
												m_ipAdapterConnectionArray[i].EndTalk();
											}
										}
									}
								}
								break;
							}
							// A connected parent ends other child monitor sessions and other
							// parents still Ringing or Trying. It runs these loops in the opposite
							// order from the child case.
							case PeerType.Parent:
							{
								for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
								{
									if (i != connectionId)
									{
										if (PeerType.Child1 == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType ||
											PeerType.Child2 == m_ipAdapterConnectionArray[i].ConnectionInfo.peerType)
										{
											if (SipConnectionStatus.Connected == m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus &&
												SipSessionDirection.Outgoing == m_ipAdapterConnectionArray[i].ConnectionInfo.sipSessionDirection &&
												false == m_ipAdapterConnectionArray[i].ConnectionInfo.sipInfoTalkStatusReceived)
											{
												m_ipAdapterConnectionArray[i].EndTalk();
											}
										}
									}
								}
								for (int i = 0; i < MAX_CONNECTION_COUNT; i++)
								{
									if (i != connectionId &&
										m_ipAdapterConnectionArray[i].ConnectionInfo.peerType == PeerType.Parent)
									{
										if (m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus == SipConnectionStatus.Ringing ||
											m_ipAdapterConnectionArray[i].ConnectionInfo.sipConnectionStatus == SipConnectionStatus.Trying)
										{
											m_ipAdapterConnectionArray[i].EndTalk();
										}
									}
								}
								break;
							}
						}
						break;
					}
				}

				// The slot is told the derived state first, then the priority manager re-ranks
				// this connection, and only then do subscribers see the change.
				m_ipAdapterConnectionArray[connectionId].SipConnectionStatusChangedEventHandler(
					connectionInfo.peerType,
					connectionInfo.sipConnectionStatus,
					connectionInfo.sipSessionDirection,
					connectionInfo.sipInfoTalkStatusReceived
					);
				m_callPriorityManager.SipConnectionStatusChangedEventHandler(connectionId);

				if (this.m_connectionStatusChanged != null)
				{
					// The internal status and direction enums are cast to the public
					// ConnectionStatus and SessionDirection, so their numeric values must stay
					// aligned.
					m_connectionStatusChanged(
						connectionId,
						(ConnectionStatus)connectionInfo.sipConnectionStatus,
						connectionInfo.peerType,
						(SessionDirection)connectionInfo.sipSessionDirection,
						connectionInfo.sipInfoTalkStatusReceived,
						wParam,
						lParam
						);
				}
				// If the active connection is a ringing child whose peer has sent no video yet,
				// the wait image is shown. A copy is passed so the receiver can dispose it.
				if (ValidId(m_connectionId_active_crnt))
				{
					IpAdapterConnection ipAdapterConnection = m_ipAdapterConnectionArray[m_connectionId_active_crnt];
					SipConnectionInfo activeSipConnectionInfo = ipAdapterConnection.ConnectionInfo;
					switch (activeSipConnectionInfo.sipConnectionStatus)
					{
						case (SipConnectionStatus.Getcall):
						{
							switch (activeSipConnectionInfo.peerType)
							{
								case PeerType.Child1:
								case PeerType.Child2:
								{
									if (!ipAdapterConnection.VideoRtpPacketReceived &&
										this.m_waitImageLocker != null)
									{
										m_videoChanged(this.m_waitImageLocker.Clone(), VideoType.Wait);
									}
									break;
								}
							}
							break;
						}
					}
				}

				// Checks the raw status argument against Disconnected, not the derived
				// sipConnectionStatus.
				if (status == (uint)SipConnectionStatus.Disconnected)
				{
					if (this.m_connectionErrorReceived != null)
					{
						this.m_connectionErrorReceived(connectionId, lParam);
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region > SipConnectionEventsChangedEventHandler <
		private void SipConnectionEventsChangedEventHandler(int connectionId, uint status, uint wParam, int lParam)
		{
			try
			{
				// Only a received re-INVITE is acted on, by replying 200 through the slot. Other
				// event codes are ignored.
				SipEventCode sipEventCode = (SipEventCode)status;
				switch (sipEventCode)
				{
					case SipEventCode.RecvReInv:
					{
						m_ipAdapterConnectionArray[connectionId].Reply200ForReInv();
						break;
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region > TopPriorityCallChangedEventHandler <
		/// <summary>
		/// Adopts the priority manager's top connection as active without taking m_selectLock. It
		/// then raises the before event, updates media and recording, and raises the after event,
		/// in that order.
		/// </summary>
		private void TopPriorityCallChangedEventHandler(int connectionId)
		{
			try
			{
				m_connectionId_active_prev = m_connectionId_active_crnt;
				m_connectionId_active_crnt = connectionId;
				if (m_topPriorityCallChanged_beforeMediaProcess != null)
				{
					m_topPriorityCallChanged_beforeMediaProcess(m_connectionId_active_crnt);
				}
				UpdateMedia(m_connectionId_active_crnt);
				UpdateRecord(m_connectionId_active_crnt);
				if (m_topPriorityCallChanged != null)
				{
					m_topPriorityCallChanged(m_connectionId_active_crnt);
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region > UpdateMedia <
		/// <summary>
		/// Sets up the shared audio and video for the given connection. An invalid id stops audio
		/// and, if video is open, closes it and blanks the view. Otherwise video is opened, the
		/// session endpoints are fetched, and the connection's state picks the mute states, the
		/// audio peer and the video target.
		/// </summary>
		private void UpdateMedia(int connectionId)
		{
			if (!ValidId(connectionId))
			{
				m_audioManager.Stop();
				if (m_videoManager.Opened)
				{
					m_videoManager.Close();
					m_videoChanged(null, VideoType.Blank);
				}
			}
			else
			{
				if (!this.m_videoManager.Opened)
				{
					m_videoManager.Open();
				}
				SipConnectionInfo connectionInfo = m_ipAdapterConnectionArray[connectionId].ConnectionInfo;
                SipSessionInfo peerSessionInfo = new SipSessionInfo();
				try
				{
					// A SipConnectionException with ErrorCode 21040 leaves the default
					// SipSessionInfo in place. Any other error code is rethrown to the caller.
					peerSessionInfo = this.m_ipAdapterConnectionArray[connectionId].PeerSessionInfo;
				}
				catch (SipConnectionException sipEx)
				{
					if (21040 != sipEx.ErrorCode)
					{
						throw sipEx;
					}
				}

                SipSessionInfo selfSessionInfo = new SipSessionInfo();
				try
				{
					selfSessionInfo = this.m_ipAdapterConnectionArray[connectionId].SelfSessionInfo;
				}
				catch (SipConnectionException sipEx)
				{
					if (21040 != sipEx.ErrorCode)
					{
						throw sipEx;
					}
				}

				// With FixedPort traversal, the local audio and video addresses and ports are
				// replaced by the fixed internal ones. With UPnP, only the addresses are replaced
				// by the slot's own IP, and the negotiated ports are kept.
				if (m_ipAdapterConnectionArray[connectionId].m_natTravarsalType == NatTravarsalType.FixedPort)
				{
					selfSessionInfo.a_ip = m_ipAdapterConnectionArray[connectionId].m_fixedInternalIP;
					selfSessionInfo.v_ip = m_ipAdapterConnectionArray[connectionId].m_fixedInternalIP;
					selfSessionInfo.a_port = m_ipAdapterConnectionArray[connectionId].m_fixedInternalAudioPort;
					selfSessionInfo.v_port = m_ipAdapterConnectionArray[connectionId].m_fixedInternalVideoPort;
				}
				else if (m_ipAdapterConnectionArray[connectionId].m_natTravarsalType == NatTravarsalType.UPnP)
				{
					selfSessionInfo.a_ip = m_ipAdapterConnectionArray[connectionId].m_selfIpAddress;
					selfSessionInfo.v_ip = m_ipAdapterConnectionArray[connectionId].m_selfIpAddress;
				}

				switch (connectionInfo.sipConnectionStatus)
				{
					case SipConnectionStatus.Idle:
					case SipConnectionStatus.Disconnected:
					case SipConnectionStatus.Offline:
					case SipConnectionStatus.Online:
					{
						// Inactive states stop audio and detach video with a null address and port
						// 0. Every branch that starts audio calls Stop first, so audio restarts
						// with the new endpoints.
						m_audioManager.Stop();
						m_videoManager.Control(null, 0);
						m_videoChanged(null, VideoType.Blank);
						return;
					}
					case SipConnectionStatus.Getcall:
					{
						switch (connectionInfo.peerType)
						{
							case PeerType.Child1:
							case PeerType.Child2:
							{
								// Ringing child: both directions are muted, and audio starts
								// without a peer endpoint. Video points at the local video
								// address, so the caller's picture can reach the video handler
								// before the call is answered.
								m_audioManager.Stop();
								m_audioManager.SendAudioMuteState = AudioManager.MuteState.MuteState_On1;
								m_audioManager.RecvAudioMuteState = AudioManager.MuteState.MuteState_On1;
								m_audioManager.Start(
									selfSessionInfo.a_ip,
									(ushort)selfSessionInfo.a_port,
                                    null,
                                    0
									);
								m_videoManager.Control(
									new StringBuilder(selfSessionInfo.v_ip),
									(ushort)selfSessionInfo.v_port
									);
								break;
							}
							// Ringing parent: audio stops, and video is detached and blanked.
							case PeerType.Parent:
							{
								m_audioManager.Stop();
								m_videoManager.Control(null, 0);
								m_videoChanged(null, VideoType.Blank);
								break;
							}
						}
						break;
					}
					case SipConnectionStatus.Ringing:
					case SipConnectionStatus.Trying:
					{
						switch (connectionInfo.peerType)
						{
							case PeerType.Child1:
							case PeerType.Child2:
							{
								// An outgoing ring to a child leaves the current media as it is.
								break;
							}
							case PeerType.Parent:
							{
								m_audioManager.Stop();
								m_videoManager.Control(null, 0);
								m_videoChanged(null, VideoType.Blank);
								break;
							}
						}
						break;
					}
					case SipConnectionStatus.Connected:
					{
						switch (connectionInfo.peerType)
						{
							case PeerType.Child1:
							case PeerType.Child2:
							{
								switch (connectionInfo.sipSessionDirection)
								{
									case SipSessionDirection.Incoming:
									{
										// An answered incoming child call gets two-way audio with
										// both mute states off.
										m_audioManager.Stop();
										m_audioManager.SendAudioMuteState = AudioManager.MuteState.MuteState_Off;
										m_audioManager.RecvAudioMuteState = AudioManager.MuteState.MuteState_Off;
										m_audioManager.Start(
											selfSessionInfo.a_ip,
											(ushort)selfSessionInfo.a_port,
											peerSessionInfo.a_ip,
											(ushort)peerSessionInfo.a_port
											);
										m_videoManager.Control(
											new StringBuilder(selfSessionInfo.v_ip),
											(ushort)selfSessionInfo.v_port
											);
										break;
									}
									case SipSessionDirection.Outgoing:
									{
										// Without a talk notice the outgoing session is a monitor:
										// sending is muted, receiving is open and no peer endpoint
										// is given. After the notice it switches to two-way audio,
										// like an incoming call.
										if (connectionInfo.sipInfoTalkStatusReceived == false)
										{
											m_audioManager.Stop();
											m_audioManager.SendAudioMuteState = AudioManager.MuteState.MuteState_On1;
											m_audioManager.RecvAudioMuteState = AudioManager.MuteState.MuteState_Off;
											m_audioManager.Start(
												selfSessionInfo.a_ip,
												(ushort)selfSessionInfo.a_port,
                                                null,
                                                0
												);
											m_videoManager.Control(
												new StringBuilder(selfSessionInfo.v_ip),
												(ushort)selfSessionInfo.v_port
												);
										}
										else
										{
											m_audioManager.Stop();
											m_audioManager.SendAudioMuteState = AudioManager.MuteState.MuteState_Off;
											m_audioManager.RecvAudioMuteState = AudioManager.MuteState.MuteState_Off;
											m_audioManager.Start(
												selfSessionInfo.a_ip,
												(ushort)selfSessionInfo.a_port,
												peerSessionInfo.a_ip,
												(ushort)peerSessionInfo.a_port
												);
											m_videoManager.Control(
												new StringBuilder(selfSessionInfo.v_ip),
												(ushort)selfSessionInfo.v_port
												);
										}
										
										break;
									}
								}
								break;
							}
							case PeerType.Parent:
							{
								// A connected parent gets two-way audio but no video, and the view
								// is blanked.
								m_audioManager.Stop();
								m_audioManager.SendAudioMuteState = AudioManager.MuteState.MuteState_Off;
								m_audioManager.RecvAudioMuteState = AudioManager.MuteState.MuteState_Off;
								m_audioManager.Start(
									selfSessionInfo.a_ip,
									(ushort)selfSessionInfo.a_port,
									peerSessionInfo.a_ip,
									(ushort)peerSessionInfo.a_port
									);
								m_videoManager.Control(
									null,
									0
									);
								m_videoChanged(null, VideoType.Blank);
								break;
							}
						}
						break;
					}
				}
			}
		}
		#endregion

		#region UpdateRecord
		/// <summary>
		/// Starts or stops automatic recording as the active connection's state changes. In Image
		/// format, only a ringing child with auto-record on triggers a capture. In Movie format, a
		/// movie ends when focus moves to another connection, when a child call is answered as
		/// incoming, when the active peer is a parent, or when nothing is active; a ringing child
		/// starts one if auto-record is on and no automatic recording is running.
		/// </summary>
		private void UpdateRecord(int connectionId_active)
		{
			if (m_recordFormat == RecordFormat.Image)
			{
				if (ValidId(connectionId_active))
				{
					SipConnectionInfo connectionInfo = m_ipAdapterConnectionArray[connectionId_active].ConnectionInfo;
					switch (connectionInfo.peerType)
					{
						case PeerType.Child1:
						case PeerType.Child2:
						{
							switch (connectionInfo.sipConnectionStatus)
							{
								case SipConnectionStatus.Getcall:
								{
									if (m_autoRecord)
									{
										m_autoRecording = true;
										m_beginImageRecordThread.Start(new ThreadStart(BeginImageRecord));
									}
									break;
								}
							}
							break;
						}
					}
				}
			}
			else if (RecordFormat.Movie == m_recordFormat)
			{
				if (ValidId(connectionId_active))
				{
					// This switch-away stop waits for any running start and then runs
					// EndMovieRecord on this thread, so the old movie is finished before the new
					// connection's state is handled.
					if (ValidId(m_connectionId_active_prev) && m_connectionId_active_prev != connectionId_active)
					{
						if (m_movieRecorder.Recording)
						{
							if (m_beginMovieRecordThread.Running)
							{
								m_beginMovieRecordThread.WaitStop();
							}
							EndMovieRecord();
						}
					}
					SipConnectionInfo connectionInfo = m_ipAdapterConnectionArray[connectionId_active].ConnectionInfo;
					switch (connectionInfo.peerType)
					{
						case PeerType.Child1:
						case PeerType.Child2:
						{
							switch (connectionInfo.sipConnectionStatus)
							{
								case SipConnectionStatus.Getcall:
								{
									if (m_autoRecord && !m_autoRecording)
									{
										m_autoRecording = true;
										m_beginMovieRecordThread.Start(new ThreadStart(BeginMovieRecord));
									}
									break;
								}
								case SipConnectionStatus.Connected:
								{
									// Only incoming sessions stop here. An outgoing child session,
									// whether monitored or talking, keeps a running movie going.
									if (SipSessionDirection.Incoming == connectionInfo.sipSessionDirection)
									{
										if (m_movieRecorder.Recording)
										{
											if (m_beginMovieRecordThread.Running)
											{
												m_beginMovieRecordThread.WaitStop();
											}
											// Stops on the end thread after waiting for any
											// running start, so a stop never overtakes its start.
											m_endMovieRecordThread.Start(new ThreadStart(EndMovieRecord));
										}
									}
									break;
								}
							}
							break;
						}
						case PeerType.Parent:
						{
							if (m_movieRecorder.Recording)
							{
								if (m_beginMovieRecordThread.Running)
								{
									m_beginMovieRecordThread.WaitStop();
								}
								m_endMovieRecordThread.Start(new ThreadStart(EndMovieRecord));
							}
							break;
						}
					}
				}
				else
				{
					if (m_movieRecorder.Recording)
					{
						if (m_beginMovieRecordThread.Running)
						{
							m_beginMovieRecordThread.WaitStop();
						}
						m_endMovieRecordThread.Start(new ThreadStart(EndMovieRecord));
					}
				}
			}
		}
		#endregion

		#region > SipInfoReceivedEventHandler <
		/// <summary>
		/// Lets the slot handle the INFO content first, then parses it and raises the matching
		/// public event. Values have their double quotes stripped before being compared or parsed.
		/// A malformed value throws, which is logged, and no event is raised.
		/// </summary>
		private void SipInfoReceivedEventHandler(int connectionId, string content)
		{
			try
			{
				m_ipAdapterConnectionArray[connectionId].SipInfoReceivedEventHandler(content);

				CLine msgLine = CLine.Parse(content);
				if ("susp-call" == msgLine.c)
				{
					// The first value is parsed as an integer and cast to PeerType, so the sender
					// must use the same numbering.
					m_susCallReceived(connectionId, (PeerType)int.Parse(msgLine.p[0].v[0].Replace("\"", "")), SusCallStatus.Begin);
				}
				else if ("end-sup-call" == msgLine.c)
				{
					m_susCallReceived(connectionId, PeerType.None, SusCallStatus.End);
				}
				else if ("monitor" == msgLine.c)
				{
					bool status = false;
					// The second parameter counts as on only for an exact match. The first
					// parameter is passed on as an integer.
					if ("on" == msgLine.p[1].v[0].Replace("\"", ""))
					{
						status = true;
					}
					m_monitorStatusChanged(connectionId, int.Parse(msgLine.p[0].v[0].Replace("\"", "")), status);
				}
				else if ("talk" == msgLine.c)
				{
					// A talk notice re-ranks the connection and republishes its status with zero
					// wParam and lParam. ConnectionInfo is read after the slot has handled the
					// same content above.
					m_callPriorityManager.SipConnectionStatusChangedEventHandler(connectionId);
					SipConnectionInfo connectionInfo = m_ipAdapterConnectionArray[connectionId].ConnectionInfo;
					m_connectionStatusChanged(
						connectionId,
						(ConnectionStatus)connectionInfo.sipConnectionStatus,
						connectionInfo.peerType,
						(SessionDirection)connectionInfo.sipSessionDirection,
						connectionInfo.sipInfoTalkStatusReceived,
						0,
						0
						);
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region > SipMessageReceivedEventHandler <
		/// <summary>
		/// After the slot handles the MESSAGE, an info message is scanned parameter by parameter,
		/// each keyed by its first value. A re-call message triggers recording and a priority
		/// update.
		/// </summary>
		private void SipMessageReceivedEventHandler(int connectionId, string content)
		{
			try
			{
				m_ipAdapterConnectionArray[connectionId].SipMessageReceivedEventHandler(content);

				CLine msgLine = CLine.Parse(content);
				if ("info" == msgLine.c)
				{
					for (int i=0; i < msgLine.p.Length; i++)
					{
						if ("alarm" == msgLine.p[i].v[0])
						{
							SensorInfo sensorInfo = new SensorInfo();
							sensorInfo.sensor1 = false;
							// Five sensor flags are read from the values at positions 2, 4, 6, 8
							// and 10. Only an exact on after quote removal counts as true. A
							// parameter with fewer than eleven values throws, which ends
							// processing of the whole message.
							if ("on" == msgLine.p[i].v[2].Replace("\"", ""))
							{
								sensorInfo.sensor1 = true;
							}
							sensorInfo.sensor2 = false;
							if ("on" == msgLine.p[i].v[4].Replace("\"", ""))
							{
								sensorInfo.sensor2 = true;
							}
							sensorInfo.sensor3 = false;
							if ("on" == msgLine.p[i].v[6].Replace("\"", ""))
							{
								sensorInfo.sensor3 = true;
							}
							sensorInfo.sensor4 = false;
							if ("on" == msgLine.p[i].v[8].Replace("\"", ""))
							{
								sensorInfo.sensor4 = true;
							}
							sensorInfo.sensorM = false;
							if ("on" == msgLine.p[i].v[10].Replace("\"", ""))
							{
								sensorInfo.sensorM = true;
							}
							if (m_sensorInfoChanged != null)
							{
								m_sensorInfoChanged(connectionId, sensorInfo);
							}
						}
						else if ("name" == msgLine.p[i].v[0])
						{
							if (m_ipAdapterNameChanged != null)
							{
								string name = msgLine.p[i].v[1].Replace("\"", "");
								m_ipAdapterNameChanged(connectionId, name);
							}
						}
						else if ("door2-set" == msgLine.p[i].v[0])
						{

						}
						else if ("door2-video" == msgLine.p[i].v[0])
						{

						}
						else if ("mac" == msgLine.p[i].v[0])
						{
							// Joins the values after the key with colons once quotes are stripped.
							// For example, three values give three parts separated by two colons.
							string mac = "";
							for (int ii = 1; ii < msgLine.p[i].v.Length; ii++)
							{
								mac += msgLine.p[i].v[ii].Replace("\"", "");
								if (ii < msgLine.p[i].v.Length - 1)
								{
									mac += ":";
								}
							}

							if (m_ipAdapterMacAddressChanged != null)
							{
								m_ipAdapterMacAddressChanged(connectionId, mac);
							}
						}
						else if ("alarm-autostop" == msgLine.p[i].v[0])
						{
							int ringTime = -1;
							if ("on" == msgLine.p[i].v[1].Replace("\"", ""))
							{
								ringTime = 30;
							}
							if (m_alarmRingTimeChanged != null)
							{
								m_alarmRingTimeChanged(connectionId, ringTime);
							}
						}
						else if ("ele-lock" == msgLine.p[i].v[0])
						{
							bool unlockStatus = false;
							if ("on" == msgLine.p[i].v[1].Replace("\"", ""))
							{
								unlockStatus = true;
							}
							if (m_unlockStatusChanged != null)
							{
								m_unlockStatusChanged(connectionId, unlockStatus);
							}
						}
						else if ("option" == msgLine.p[i].v[0])
						{
							bool optionStatus = false;
							if ("on" == msgLine.p[i].v[1].Replace("\"", ""))
							{
								optionStatus = true;
							}
							if (m_optionStatusChanged != null)
							{
								m_optionStatusChanged(connectionId, optionStatus);
							}
						}
					}
				}
				else if ("re-call" == msgLine.c)
				{
					// In Image format with auto-record on, a re-call also starts a still capture.
					// The priority manager then re-ranks the slot and RecallReceived is raised.
					if (m_recordFormat == RecordFormat.Image)
					{
						if (m_autoRecord)
						{
							m_autoRecording = true;
							m_beginImageRecordThread.Start(new ThreadStart(BeginImageRecord));
						}
					}
					m_callPriorityManager.SipConnectionStatusChangedEventHandler(connectionId);
					m_recallReceived(connectionId);
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region InputAudioDataReceivedEventHandler
		/// <summary>
		/// Writes microphone data into the movie only while a movie is recording with audio enabled
		/// and a connection is active. In Image format it does nothing.
		/// </summary>
		private void InputAudioDataReceivedEventHandler(Byte[] data)
		{
			try
			{
				if (RecordFormat.Movie == m_recordFormat && m_movieRecorder != null && m_movieRecorder.Recording && m_movieRecorder.RecorAudio)
				{
					if (ValidId(m_connectionId_active_crnt))
					{
						m_movieRecorder.RecordInputAudioData(data);
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}

		/// <summary>
		/// Shared converter that decodes each received frame's bytes into an Image.
		/// </summary>
		private static ImageConverter s_imageConverter = new ImageConverter();
		private static Byte[] s_silentData = new Byte[320];

		#endregion

		#region OutputAudioDataReceivedEventHandler
		/// <summary>
		/// Same conditions as the input handler, applied to audio received from the peer.
		/// </summary>
		private void OutputAudioDataReceivedEventHandler(Byte[] data)
		{
			try
			{
				if (RecordFormat.Movie == m_recordFormat && m_movieRecorder != null && m_movieRecorder.Recording && m_movieRecorder.RecorAudio)
				{
					if (ValidId(m_connectionId_active_crnt))
					{
						m_movieRecorder.RecordOutputAudioData(data);
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region OutputVideoDataReceivedEventHandler
		/// <summary>
		/// Decodes each frame, buffers a copy for still capture, and decides what to show for the
		/// active connection. Movie frames are written only when a frame from the peer's video
		/// address is shown.
		/// </summary>
		private void OutputVideoDataReceivedEventHandler(Byte[] data, VideoManager.VideoDataEventResult result, object args)
		{
			try
			{
				try
				{
					Image image = null;
					// Only Success yields an image. Both failure results leave it null.
					switch (result)
					{
						case VideoManager.VideoDataEventResult.Success:
						{
							image = (Image)s_imageConverter.ConvertFrom(data);
							break;
						}
						case VideoManager.VideoDataEventResult.Failure_NonReceiving:
						{
							break;
						}
						case VideoManager.VideoDataEventResult.Failure_DataLoss:
						{
							break;
						}
					}

					// In Image format, a good frame replaces the buffered one. A failure empties
					// the buffer, so BeginImageRecord never saves a stale frame.
					if (m_recordFormat == RecordFormat.Image)
					{
						switch (result)
						{
							case VideoManager.VideoDataEventResult.Success:
							{
								if (image != null)
								{
									m_videoRecordDataBuffer.Set(new VideoRecordDataBuffer.Data((Image)image.Clone(), (InetAddr)args));
								}
								break;
							}
							case VideoManager.VideoDataEventResult.Failure_NonReceiving:
							case VideoManager.VideoDataEventResult.Failure_DataLoss:
							{
								m_videoRecordDataBuffer.Set(null);
								break;
							}
						}
						
					}

					// Display and movie-frame recording both sit inside this check, so without a
					// VideoChanged subscriber no movie frames are written.
					if (m_videoChanged != null)
					{
						if (!ValidId(m_connectionId_active_crnt))
						{
							m_videoChanged(null, VideoType.Blank);
						}
						else
						{
							IpAdapterConnection ipAdapterConnection = m_ipAdapterConnectionArray[m_connectionId_active_crnt];
							SipConnectionInfo activeConnectionInfo = ipAdapterConnection.ConnectionInfo;
							switch (activeConnectionInfo.peerType)
							{
								case PeerType.Child1:
								case PeerType.Child2:
								{
									switch (activeConnectionInfo.sipConnectionStatus)
									{
										case SipConnectionStatus.Getcall:
										{
											switch (result)
											{
												// Data loss leaves the last shown picture unchanged.
												case VideoManager.VideoDataEventResult.Failure_DataLoss:
												{
													break;
												}
												case VideoManager.VideoDataEventResult.Success:
												{
													InetAddr sourceAddress = (InetAddr)args;
													SipSessionInfo peerSessionInfo = new SipSessionInfo();
													try
													{
														peerSessionInfo = ipAdapterConnection.PeerSessionInfo;
													}
													catch (Exception) { break; }

													// A frame is accepted only when its source equals
													// the peer's negotiated video IP. The first such
													// frame sets VideoRtpPacketReceived, and after that
													// the wait image is no longer shown for this
													// connection.
													if (String.Compare(peerSessionInfo.v_ip, sourceAddress.Addr) == 0)
													{
														if (!ipAdapterConnection.VideoRtpPacketReceived)
														{
															ipAdapterConnection.VideoRtpPacketReceived = true;
														}
														if (image != null)
														{
															m_videoChanged((Image)image.Clone(), VideoType.Normal);
															if (m_recordFormat == RecordFormat.Movie && m_movieRecorder != null && m_movieRecorder.Recording)
															{
																// The delay passed with each frame is the tick
																// difference from the previous recorded frame. Right
																// after a start, frames at ticks 5000 and 5066 get
																// delays of 0 and 66.
																int tickCount = Environment.TickCount;
																if (m_tickCount_prev == 0)
																{
																	m_tickCount_prev = tickCount;
																}
																if (image != null)
																{
																	m_movieRecorder.RecordOutputVideoData((Image)image.Clone(), (tickCount - m_tickCount_prev));
																}
																m_tickCount_prev = tickCount;
															}
														}
													}
													else
													{
														// Frames from another source that arrive before any
														// peer frame keep the wait image up.
														if (!ipAdapterConnection.VideoRtpPacketReceived)
														{
															if (this.m_waitImageLocker != null)
															{
																m_videoChanged(m_waitImageLocker.Clone(), VideoType.Wait);
															}
														}
													}
													break;
												}
												case VideoManager.VideoDataEventResult.Failure_NonReceiving:
												{
													if (!ipAdapterConnection.VideoRtpPacketReceived)
													{
														if (this.m_waitImageLocker != null)
														{
															m_videoChanged(m_waitImageLocker.Clone(), VideoType.Wait);
														}
													}
													break;
												}
											}
											break;
										}
										case SipConnectionStatus.Connected:
										{
											switch (result)
											{
												case VideoManager.VideoDataEventResult.Failure_DataLoss:
												{
													break;
												}
												case VideoManager.VideoDataEventResult.Success:
												{
													InetAddr sourceAddress = (InetAddr)args;
													SipSessionInfo peerSessionInfo = new SipSessionInfo();
													try
													{
														peerSessionInfo = ipAdapterConnection.PeerSessionInfo;
													}
													catch (Exception) { break; }
													// During a connected call, a frame from another
													// source is ignored. A NonReceiving result blanks
													// the view.
													if (String.Compare(peerSessionInfo.v_ip, sourceAddress.Addr) == 0)
													{
														if (!ipAdapterConnection.VideoRtpPacketReceived)
														{
															ipAdapterConnection.VideoRtpPacketReceived = true;
														}
														if (image != null)
														{
															m_videoChanged((Image)image.Clone(), VideoType.Normal);
															if (m_recordFormat == RecordFormat.Movie && m_movieRecorder != null && m_movieRecorder.Recording)
															{
																int tickCount = Environment.TickCount;
																if (m_tickCount_prev == 0)
																{
																	m_tickCount_prev = tickCount;
																}
																if (image != null)
																{
																	m_movieRecorder.RecordOutputVideoData((Image)image.Clone(), (tickCount - m_tickCount_prev));
																}
																m_tickCount_prev = tickCount;
															}
														}
													}
													break;
												}
												case VideoManager.VideoDataEventResult.Failure_NonReceiving:
												{
													m_videoChanged(null, VideoType.Blank);
													break;
												}
											}
											break;
										}
										// Any other child status, and every parent or unknown
										// peer, blanks the view.
										default:
										{
											m_videoChanged(null, VideoType.Blank);
											break;
										}
									}
									break;
								}
								case PeerType.Parent:
								default:
								{
									m_videoChanged(null, VideoType.Blank);
									break;
								}
							}
						}
					}
					// 渡した先はそれぞれ複製を持つので、復号した画像はここで解放する
					if (image != null)
					{
						image.Dispose();
					}
				}
				catch (ArgumentException argEx)
				{
					logger.Error(argEx.ToString(), argEx);
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region NetworkDownedEventHandler
		/// <summary>
		/// Disconnects every slot bound to the named adapter. A SipConnectionException with the
		/// Status error code is swallowed for that slot. Any other exception leaves the loop and is
		/// logged, so later slots on that adapter are skipped.
		/// </summary>
		private void NetworkDownedEventHandler(String nicName)
		{
			try
			{
				for (int i = 0; i < m_ipAdapterConnectionArray.Length; i++)
				{
					if (m_ipAdapterConnectionArray[i].NicName == nicName)
					{
						try
						{
							m_ipAdapterConnectionArray[i].Disconnect();
						}
						catch (Exception ex)
						{
							if (!(ex is SipConnectionException) || (int)SipErrorCode.Status != ((SipConnectionException)ex).ErrorCode)
							{
								throw ex;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region NetworkUppedEventHandler
		/// <summary>
		/// Reconnects every slot on the named adapter with the account info saved by Connect. It
		/// uses the same error rule as NetworkDownedEventHandler.
		/// </summary>
		private void NetworkUppedEventHandler(String nicName)
		{
			try
			{
				for (int i = 0; i < m_ipAdapterConnectionArray.Length; i++)
				{
					if (m_ipAdapterConnectionArray[i].NicName == nicName)
					{
						try
						{
							m_ipAdapterConnectionArray[i].Connect(m_accountInfoList[i]);
						}
						catch (Exception ex)
						{
							if (!(ex is SipConnectionException) || (int)SipErrorCode.Status != ((SipConnectionException)ex).ErrorCode)
							{
								throw ex;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex.ToString(), ex);
			}
		}
		#endregion

		#region > BeginImageRecord <
		/// <summary>
		/// Captures one still from the active child connection under lock(this), so it never
		/// overlaps a movie start or stop. Checks run in order: save directory, format, recorder
		/// idle, active id, child in Getcall or Connected, size limit. The first failure is
		/// reported with its RecordResult and clears m_autoRecording.
		/// </summary>
		private void BeginImageRecord()
		{
			lock (this)
			{
				RecordMethod recordMethod = RecordMethod.Manual;
				if (m_autoRecording)
				{
					recordMethod = RecordMethod.Automatic;
				}
				if (this.m_recordSaveDirectoryInfo == null || !Directory.Exists(this.m_recordSaveDirectoryInfo.FullName))
				{
					m_recordStatusChanged(RecordFormat.Image, recordMethod, RecordAction.Start, RecordResult.Failure_RecordSaveDirectoryNotExist);
					m_autoRecording = false;
					return;
				}
				if (this.m_recordFormat != RecordFormat.Image)
				{
					m_recordStatusChanged(RecordFormat.Image, recordMethod, RecordAction.Start, RecordResult.Failure_InvalidRecordFormat);
					m_autoRecording = false;
					return;
				}
				if (this.m_imageRecorder.Recording)
				{
					m_recordStatusChanged(RecordFormat.Image, recordMethod, RecordAction.Start, RecordResult.Failure_InvalidRecordStatus);
					m_autoRecording = false;
					return;
				}
				if (!ValidId(m_connectionId_active_crnt))
				{
					m_recordStatusChanged(RecordFormat.Image, recordMethod, RecordAction.Start, RecordResult.Failure_InvalidConnectionId);
					m_autoRecording = false;
					return;
				}
				SipConnectionInfo activeSipConnectionInfo = m_ipAdapterConnectionArray[m_connectionId_active_crnt].ConnectionInfo;
				if ((PeerType.Child1 != activeSipConnectionInfo.peerType && PeerType.Child2 != activeSipConnectionInfo.peerType) || (SipConnectionStatus.Getcall != activeSipConnectionInfo.sipConnectionStatus && SipConnectionStatus.Connected != activeSipConnectionInfo.sipConnectionStatus))
				{
					m_recordStatusChanged(RecordFormat.Image, recordMethod, RecordAction.Start, RecordResult.Failure_InvalidConnectionStatus);
					m_autoRecording = false;
					return;
				}
				// Refuses when the stored total already reaches the limit. With a limit of 1000, a
				// total of exactly 1000 is refused.
				if (GetTotalRecordDataSize(m_recordSaveDirectoryInfo) >= this.m_maxRecordSize)
				{
					m_recordStatusChanged(RecordFormat.Image, recordMethod, RecordAction.Start, RecordResult.Failure_MaxRecordSizeReached);
					m_autoRecording = false;
					return;
				}
				bool finished = false;
				DirectoryInfo recordDirectoryInfo = null;
				FileInfo outputVideoFileInfo = null;
				IpAdapterConnection ipAdapterConnection = m_ipAdapterConnectionArray[this.m_connectionId_active_crnt];
				// The peer video IP and the adapter name are read once, so frames are matched
				// against the peer known when capture began.
				string peerSessionInfo_v_ip = ipAdapterConnection.PeerSessionInfo.v_ip;
				string adapterName = (string)ipAdapterConnection.AdapterName.Clone();

				// Polls the buffer every 60 ms until a peer frame arrives or the waited time
				// reaches 5000 ms. After 84 sleeps the counter is 5040, which gives at most 85
				// reads and about five seconds.
				int sleepWork = 60;
				int countSum = 0;
				int countMax = 5000;
				while (true)
				{
					// Get empties the buffer, so a frame from another source is discarded rather
					// than retried.
					VideoRecordDataBuffer.Data videoRecordData = m_videoRecordDataBuffer.Get();
					if (videoRecordData != null && String.Compare(peerSessionInfo_v_ip, videoRecordData.SourceAddress.Addr) == 0)
					{
						// The recorder gets the adapter name, the system temp path and an 18-digit
						// timestamp in the yyyyMMddHHmmssffff format. Its folder and output file
						// are read before Stop.
						m_imageRecorder.Start(adapterName, Path.GetTempPath(), DateTime.Now.ToString("yyyyMMddHHmmssffff"));
						m_imageRecorder.RecordOutputVideoData(videoRecordData.Image);
						recordDirectoryInfo = this.m_imageRecorder.RecordDirectoryInfo;
						outputVideoFileInfo = this.m_imageRecorder.OutputVideoFileInfo;
						this.m_imageRecorder.Stop();
						finished = true;
						break;
					}
					if (countSum >= countMax)
					{
						break;
					}
					Thread.Sleep(sleepWork);
					countSum += sleepWork;
				}
				if (!finished)
				{
					m_recordStatusChanged(RecordFormat.Image, recordMethod, RecordAction.Start, RecordResult.Failure_TimeOut);
					m_autoRecording = false;
					return;
				}
				if (0 == outputVideoFileInfo.Length)
				{
					Directory.Delete(recordDirectoryInfo.FullName, true);
					m_recordStatusChanged(RecordFormat.Image, recordMethod, RecordAction.Start, RecordResult.Failure_OutputVideoNotExisted);
					m_autoRecording = false;
					return;
				}
				// The new capture is kept only if the stored total plus its own size stays within
				// the limit. With a limit of 1000 and 900 stored, a 100 capture is kept (1000) and
				// a 150 capture is deleted (1050).
				if ((GetTotalRecordDataSize(this.m_recordSaveDirectoryInfo) + GetRecordDataSize(recordDirectoryInfo)) > this.m_maxRecordSize)
				{
					Directory.Delete(recordDirectoryInfo.FullName, true);
					m_recordStatusChanged(RecordFormat.Image, recordMethod, RecordAction.Start, RecordResult.Failure_MaxRecordSizeReached);
					m_autoRecording = false;
					return;
				}
				// The destination is the save directory's FullName plus the temp folder's name,
				// which relies on the backslash added in the constructor.
				Microsoft.VisualBasic.FileIO.FileSystem.MoveDirectory(recordDirectoryInfo.FullName, m_recordSaveDirectoryInfo.FullName + recordDirectoryInfo.Name);
				m_recordStatusChanged(RecordFormat.Image, recordMethod, RecordAction.Start, RecordResult.Success);
				m_autoRecording = false;
			}
		}
		#endregion

		#region > BeginMovieRecord <
		/// <summary>
		/// Starts a movie for the active child connection under lock(this), with the same ordered
		/// checks as BeginImageRecord. On success m_autoRecording is left unchanged, so an
		/// automatic movie keeps the flag until EndMovieRecord; this blocks a second automatic
		/// start and makes the stop report Automatic.
		/// </summary>
		private void BeginMovieRecord()
		{
			lock (this)
			{
				RecordMethod recordMethod = RecordMethod.Manual;
				if (m_autoRecording)
				{
					recordMethod = RecordMethod.Automatic;
				}
				if (m_recordSaveDirectoryInfo == null || !Directory.Exists(m_recordSaveDirectoryInfo.FullName))
				{
					m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Start, RecordResult.Failure_RecordSaveDirectoryNotExist);
					m_autoRecording = false;
					return;
				}
				if (m_recordFormat != RecordFormat.Movie)
				{
					m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Start, RecordResult.Failure_InvalidRecordFormat);
					m_autoRecording = false;
					return;
				}
				if (m_movieRecorder.Recording)
				{
					m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Start, RecordResult.Failure_InvalidRecordStatus);
					m_autoRecording = false;
					return;
				}
				if (!ValidId(m_connectionId_active_crnt))
				{
					m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Start, RecordResult.Failure_InvalidConnectionId);
					m_autoRecording = false;
					return;
				}
				SipConnectionInfo activeSipConnectionInfo = m_ipAdapterConnectionArray[m_connectionId_active_crnt].ConnectionInfo;
				if ((PeerType.Child1 != activeSipConnectionInfo.peerType && PeerType.Child2 != activeSipConnectionInfo.peerType) || (SipConnectionStatus.Getcall != activeSipConnectionInfo.sipConnectionStatus && SipConnectionStatus.Connected != activeSipConnectionInfo.sipConnectionStatus))
				{
					m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Start, RecordResult.Failure_InvalidConnectionStatus);
					m_autoRecording = false;
					return;
				}
				if (GetTotalRecordDataSize(m_recordSaveDirectoryInfo) >= m_maxRecordSize)
				{
					m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Start, RecordResult.Failure_MaxRecordSizeReached);
					m_autoRecording = false;
					return;
				}
				if (!ValidId(m_connectionId_active_crnt))
				{
					m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Start, RecordResult.Failure_InvalidConnectionId);
					m_autoRecording = false;
					return;
				}
				// Resetting to 0 gives the first recorded frame a delay of 0.
				m_tickCount_prev = 0;
				// Records into the system temp path. Whether audio is included follows the
				// audioRecord value given to the constructor.
				m_movieRecorder.Start(m_ipAdapterConnectionArray[m_connectionId_active_crnt].AdapterName, Path.GetTempPath(), DateTime.Now.ToString("yyyyMMddHHmmssffff"), m_audioRecord);
				m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Start, RecordResult.Success);
			}
		}
		#endregion

		#region > EndMovieRecord <
		/// <summary>
		/// Stops the current movie under lock(this) and decides whether to keep it. A format or
		/// status failure returns before Stop. After Stop, the temp folder is deleted if the save
		/// directory is gone, the video output is empty, or keeping it would pass the size limit;
		/// otherwise it moves into the save directory.
		/// </summary>
		private void EndMovieRecord()
		{
			lock (this)
			{
				RecordMethod recordMethod = RecordMethod.Manual;
				if (m_autoRecording)
				{
					recordMethod = RecordMethod.Automatic;
				}
				if (m_recordFormat != RecordFormat.Movie)
				{
					m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Stop, RecordResult.Failure_InvalidRecordFormat);
					m_autoRecording = false;
					return;
				}
				if (!m_movieRecorder.Recording)
				{
					m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Stop, RecordResult.Failure_InvalidRecordStatus);
					m_autoRecording = false;
					return;
				}
				// The folder and output file are read before Stop, so they are still known after
				// the recorder ends.
				DirectoryInfo recordDirectoryInfo = m_movieRecorder.RecordDirectoryInfo;
				FileInfo outputVideoFileInfo = m_movieRecorder.OutputVideoFileInfo;
				m_movieRecorder.Stop();
				// Cleared once the recorder stops. The method reported below was captured at the
				// top.
				m_autoRecording = false;
				if (m_recordSaveDirectoryInfo == null || !Directory.Exists(m_recordSaveDirectoryInfo.FullName))
				{
					if (Directory.Exists(recordDirectoryInfo.FullName))
					{
						Directory.Delete(recordDirectoryInfo.FullName, true);
					}
					m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Stop, RecordResult.Failure_RecordSaveDirectoryNotExist);
					m_autoRecording = false;
					return;
				}
				if (0 == outputVideoFileInfo.Length)
				{
					if (Directory.Exists(recordDirectoryInfo.FullName))
					{
						Directory.Delete(recordDirectoryInfo.FullName, true);
					}
					m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Stop, RecordResult.Failure_OutputVideoNotExisted);
					m_autoRecording = false;
					return;
				}
				// Same limit rule as the still capture: the stored total plus this movie's size
				// must not exceed m_maxRecordSize.
				if (GetTotalRecordDataSize(m_recordSaveDirectoryInfo) + GetRecordDataSize(recordDirectoryInfo) > m_maxRecordSize)
				{
					Directory.Delete(recordDirectoryInfo.FullName, true);
					m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Stop, RecordResult.Failure_MaxRecordSizeReached);
					m_autoRecording = false;
					return;
				}
				Microsoft.VisualBasic.FileIO.FileSystem.MoveDirectory(recordDirectoryInfo.FullName, m_recordSaveDirectoryInfo.FullName + recordDirectoryInfo.Name);
				m_recordStatusChanged(RecordFormat.Movie, recordMethod, RecordAction.Stop, RecordResult.Success);
				m_autoRecording = false;
			}
		}
		#endregion

		#endregion

		#endregion
	}
}
