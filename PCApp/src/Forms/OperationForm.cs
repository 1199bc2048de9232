/*
 * The main window of an interphone client, which builds its borderless rounded layout and routes
 * events from an interphone logic object to twenty adapter list items. The constructor reads
 * settings and the recording folder, creates the logic object with those values and subscribes to
 * its events, then prepares button bitmaps, clipping regions and taskbar overlay icons. Each event
 * handler maps a connection id to a list item through getAdapterList and updates messages, chimes
 * or the selection. The static s_currentSelectIpAdapterListItem holds the selected item that the
 * handlers compare against. callCntList keeps the order of pending calls, and each item's
 * callCount mirrors its place in that list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using PCApp.Logic;
using System.Globalization;
using System.Collections.Generic;
using UserControls;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using PCApp.Media;

namespace PCApp.Forms
{
    public partial class OperationForm : Form
	{
		/// <summary>
		///音声用タイマー
		/// </summary>
		private TimerCallback timerMicWatchDelegate;

		/// <summary>
		///音声用タイマー
		/// </summary>
		private System.Threading.Timer timerMicWatch;

		/// <summary>
		/// 多国語対応ステータス取得
		/// </summary>
		public CultureInfo userState;

        // InterphoneLogic
        private IInterphoneLogic m_interphoneLogic;

		// PlayingForm
		private PlayingForm m_playForm;

        /// <summary>
        /// Currently selected list item, or null when none is selected; the priority-call and
        /// recall handlers compare incoming connections against it, and ConnectionId returns -1
        /// while it is null.
        /// </summary>
        public static IpAdapterListItem s_currentSelectIpAdapterListItem = null;

        #region In_Outボタン画像保持用
        private Point mousePoint;

        private MouseButtons play_mousebutton;

        /// <summary>
        /// Starts true, so the play button begins in its first state.
        /// </summary>
        private bool play_sw = true;

        /// <summary>
        /// Solid pure-red brush.
        /// </summary>
        private readonly Brush SensorLit = new SolidBrush(Color.FromArgb(255, 0, 0));

        /// <summary>
        /// Holds all twenty list items in declaration order; the constructor fills it, and
        /// ResetAllAdapterListItemBkColor walks it.
        /// </summary>
        private List<IpAdapterListItem> adpterList = new List<IpAdapterListItem>();

        /// <summary>
        /// Narrow layout size; only the height of 716 matches the wide layout.
        /// </summary>
        private Size min = new Size(390, 716);

        /// <summary>
        /// Wide layout size; the constructor builds the window's rounded region from this size.
        /// </summary>
        private Size max = new Size(1004, 716);

        //IN_OUT
        private MouseButtons key_mousebutton;

        private MouseButtons option_musebutton;

        private Bitmap bmpTitle = PCApp.Properties.Resources._2_title;

        private Bitmap bmpIcon = PCApp.Properties.Resources._1_ICON;

        private Bitmap bmpSensor = PCApp.Properties.Resources._3_SENSOR;

        private Bitmap bmpOption;//4_OPTION_BUTTON_n

        private bool option_sw;

        private Bitmap bmpKey;//5_キー解除ボタン(ON/OFF)

        private bool key_sw;

        private Bitmap bmpAdjust;

        private Bitmap bmpCall;

        private Bitmap bmpMonitor;

        private Bitmap bmpTalk;

        private Bitmap bmpOff;

        private Bitmap bmpRec;//13_1_REC_BUTTON_n

        private bool rec_sw;

        private Bitmap bmpPlay;//14_PLAY_BUTTON_n
        
        private Bitmap bmpRecPlay;

        private Bitmap bmpPcSetting;//15_PC_SETTING_BUTTON_n

        private Bitmap bmpPantilt;//11_PAN_TILT

        private Bitmap bmpZoomW;//12_ZOOM_WIDE_BUTTON_n

        private Bitmap bmpDown;//17_DOWN_BUTTON_n

        private Bitmap bmpUp;//18_UP_BUTTON_n

        private Bitmap bmpSetting;//19_SETTING_BUTTON_n

        private Bitmap bmpConnect;//20_CON_BUTTON_n

        private Bitmap bmpMinA;//21_1_MIN_BUTTON_n

        private Bitmap bmpMaxA;//24_BUTTON_n

        private Bitmap bmpCloseA;//23_1_CLOSE_BUTTON_n

        private Bitmap bmpMinB;//21_2_MIN_BUTTON_n

        private Bitmap bmpReduce;//22_MIN_BUTTON_n

        private Bitmap bmpCloseB;//23_2_CLOSE_BUTTON_n

        /// <summary>
        /// Key colour that bmpTransparent turns transparent in every button bitmap.
        /// </summary>
        private Color traColor = Color.FromArgb(0, 255, 128);
        #endregion

        #region コンフィグ保持用
        private ConfigRegist confData;
        #endregion

        #region マスター情報用
        private SoundManager soundmanager;

        //コール音用リスト
        private List<int> callCntList = new List<int>();

        /// <summary>
        /// Default folder; the constructor replaces it with the folder read from the registry.
        /// </summary>
        public string recordDirectoryPath = @"C:\log";
        #endregion

        #region タスクバー制御用
        public TaskbarList mTaskbarList = new TaskbarListClass();
        #endregion

        #region タスクバー加工用
        private Icon iconTaskbarOverlay000;

        private Icon iconTaskbarOverlay001;

        private Icon iconTaskbarOverlay002;

        private Icon iconTaskbarOverlay003;
        #endregion

        #region PTZ情報保持用
        /// <summary>
        /// Starts at -1 before any pan/tilt state is stored.
        /// </summary>
        private int pantiltState = -1;

        private int pantiltStateSince;
        #endregion

        #region 音声入力用
        private bool playStartFlag = false;
        #endregion

        #region 全起動音専用
        /// <summary>
        /// When true, the busy-error handler shows its message but plays no error sound.
        /// </summary>
        private bool callAllFlag = false;
        #endregion

        #region 注意書き
        private string showMsg;

        private bool balloonClickFlag = false;
        #region ↓ インターホンキーファイル無しキーダウン用
        private bool m_talkKeyDown;

        private bool m_talkBtnDown;

        private bool m_offKeyDown;

        private System.Threading.Timer m_alarmRingTimer;

        private bool m_noKeyFileKeyDownFlg = false;
        #endregion
        #endregion

        private bool pseudoPressTalkMuteFlag;

        /// <summary>
        /// Lock object for sensor changes, kept apart from the one for recording changes.
        /// </summary>
        private object lockObjSensorChange = new object();

        private object lockObjRecChange = new object();

        #region ↓ BSP353対応 [Master w MediaStreamingLogic2] ↓
        public static IpAdapterListItem s_unlockedIpAdapterListItem;
        #endregion

        #region コントロール
        private System.ComponentModel.IContainer components;
        private DragablePanel panel1;
        private PictureBox picIcon;
        private PictureBox picTitle;
        private PictureBox picSensor;
        private PictureBox picOption;
        private PictureBox picVideo;
        private PictureBox picKey;
        private PictureBox picPanTilt;
        private PictureBox picCall;
        private PictureBox picAdjust;
        private PictureBox picTalk;
        private PictureBox picMonitor;
        private PictureBox picOff;
        private PictureBox picRec;
        private PictureBox picPlay;
        private PictureBox picPcSetting;
        private PictureBox picCloseA;
        private PictureBox picMaxA;
        private PictureBox picMinA;
        private PictureBox picBar;
        private PictureBox pictureBox8;
        private PictureBox picDown;
        private PictureBox picUp;
        private PictureBox picSettings;
        private PictureBox picZoomW;
        private PictureBox picMinB;
        private PictureBox picReduce;
        private PictureBox picCloseB;
        private IpAdapterListItem ipAdapterListItem0;
        private ContextMenuStrip contextMenuStrip1;
        private IpAdapterListItem ipAdapterListItem1;
        private IpAdapterListItem ipAdapterListItem2;
        private IpAdapterListItem ipAdapterListItem3;
        private IpAdapterListItem ipAdapterListItem4;
        private IpAdapterListItem ipAdapterListItem5;
        private IpAdapterListItem ipAdapterListItem6;
        private IpAdapterListItem ipAdapterListItem7;
        private IpAdapterListItem ipAdapterListItem8;
        private IpAdapterListItem ipAdapterListItem9;
        private IpAdapterListItem ipAdapterListItem10;
        private IpAdapterListItem ipAdapterListItem11;
        private IpAdapterListItem ipAdapterListItem12;
        private IpAdapterListItem ipAdapterListItem13;
        private IpAdapterListItem ipAdapterListItem14;
        private IpAdapterListItem ipAdapterListItem15;
        private IpAdapterListItem ipAdapterListItem16;
        private IpAdapterListItem ipAdapterListItem17;
        private IpAdapterListItem ipAdapterListItem18;
        private IpAdapterListItem ipAdapterListItem19;
        private System.Windows.Forms.Timer timer1;
        private NotifyIcon notifyIcon1;
        private Label labelB01;
        private Label labelB02;
        private Label labelB03;
        private Label labelB04;
        private Label labelT01;
        private Label labelT02;
        private Label labelT04A;
        private Label labelT04B;
        private Label labelT03;
        private Label labelT05;
        private Label labelT07;
        private Label labelT06;
        private Label labelT08;
        private Label labelT09;
        private Label labelT10;
        private Label labelDelMsg;
        private ToolStripMenuItem connectToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolTip toolTip;
        private Label version;
        private ToolStripMenuItem DesConectToolStripMenuItem;
        private ToolStripMenuItem regKeyToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.Timer timerPlay;
        private Label MsgLabel;
        private PictureBox picMessage;
        private System.Windows.Forms.Timer keyBtnTimer;
        private System.Windows.Forms.Timer optionBtnTimer;
        private System.Windows.Forms.Timer AdjustBtnTimer;
        private System.Windows.Forms.Timer zoomBtnTimer;
        private System.Windows.Forms.Timer pantiltBtnTimer;
        private System.Windows.Forms.Timer callBtnTimer;
        private System.Windows.Forms.Timer pseudoPressTalkTimer;
        #endregion

        /// <summary>
        /// Hit-test message and the results that WndProc swaps so the client area acts as a title
        /// bar.
        /// </summary>
        private const int WM_NCHITTEST = 0x84;

        private const int HTCLIENT = 1;

        private const int HTCAPTION = 2;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Lets base processing compute the hit-test result first and then reports a client-area
        /// hit as a caption hit, so dragging anywhere in the client area moves the window; other
        /// results, such as borders, are left as they are.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == WM_NCHITTEST)
            {
                if (m.Result.ToInt32() == HTCLIENT)
                {
                    m.Result = (IntPtr)HTCAPTION;
                }
            }
        }

        /// <summary>
        /// Creates the folder only when it is absent; CreateDirectory also builds any missing
        /// parent folders.
        /// </summary>
        public static void CheckDirectory(string path)
        {
            if (Directory.Exists(path) == true)
            {
                return;
            }

            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Native export that writes the volume into the referenced pointer and returns a success
        /// flag.
        /// </summary>
        [DllImport("mixer.dll", EntryPoint = "GetMicVolume")]
        private static extern bool GetMicVolume(ref IntPtr volume);

        #region ↓ コネクションIDを取得 ↓

        /// <summary>
        /// Returns the selected item's connection id, or -1 when nothing is selected or the item is
        /// Offline or Disconnected; every other status yields the real id.
        /// </summary>
        private int ConnectionId()
        {
            if (null == s_currentSelectIpAdapterListItem)
            {
                return -1;
            }
            else if (ConnectionStatus.Offline == s_currentSelectIpAdapterListItem.StatusIconNo)
            {
                return -1;
            }
            else if (ConnectionStatus.Disconnected == s_currentSelectIpAdapterListItem.StatusIconNo)
            {
                return -1;
            }


            return s_currentSelectIpAdapterListItem.ConnectionID;
        }

        #endregion

        #region ↓ アダプタ背景色リセット ↓
        /// <summary>
        /// Clears selection highlighting by painting each item in adpterList white.
        /// </summary>
        public void ResetAllAdapterListItemBkColor()
        {
            foreach (IpAdapterListItem item in this.adpterList)
            {
                item.BackColor = Color.White;
            }
        }
        #endregion

        /// <summary>
        /// Changes the given bitmap in place, making traColor pixels transparent, and returns the
        /// same instance so calls can be chained.
        /// </summary>
        private Bitmap bmpTransparent(Bitmap bmpdata)
        {
            bmpdata.MakeTransparent(traColor);
            return bmpdata;
        }

        /// <summary>
        /// Order matters: configuration must exist before SoundManager and the logic object take
        /// values from it, and InitializeComponent must run before any control is touched.
        /// </summary>
        public OperationForm()
        {
            confData = new ConfigRegist();

            // Only the callback is created here; the mic-watch timer itself is created elsewhere.
            this.timerMicWatchDelegate = new TimerCallback(this.MicWatch);

            InitializeComponent();

            this.WindowState = FormWindowState.Normal;

            // The chime volume setting is passed into the sound manager once, at construction.
            soundmanager = new SoundManager(this, confData.SettingData.chimeVol);

            // Reads the recording folder from the RecDirPath value under a local-machine key,
            // opened read-only and closed straight after.
            RegistryKey installDir = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\VALBETO\VALBETO_JKW", false);
            recordDirectoryPath = (string)installDir.GetValue("RecDirPath");
            installDir.Close();

            // Makes sure the recording folder exists before the logic object starts writing into
            // it.
            CheckDirectory(recordDirectoryPath);

            bool autoRec = confData.SettingData.autoRec;

            this.version.Text = "Ver 1.2.1";
            // The recMode flag selects the format: true records still images, false records
            // movies.
            RecordFormat format;
            if (confData.SettingData.recMode == true)
            {
                format = RecordFormat.Image;
            }
            else
            {
                format = RecordFormat.Movie;
            }

            // The setting is in gigabytes and becomes bytes by multiplying by 1024 three times;
            // for example 2.5 gives 2684354560, and the long cast drops any fraction.
            double capacity = confData.SettingData.recCapacity;
            this.m_interphoneLogic = new InterphoneLogicImple(this.recordDirectoryPath, format,
                            autoRec, confData.SettingData.talkRec, (long)(capacity * 1024 * 1024 * 1024));

            // All events from the logic object are routed to the handlers below; each handler gets
            // a connection id and looks up its list item with getAdapterList.
            this.m_interphoneLogic.OptionStatusChanged += new OptionStatusEventHandler(InterphoneLogic_OptionStatusChanged);
            this.m_interphoneLogic.UnlockStatusChanged += new UnlockStatusEventHandler(InterphoneLogic_UnlockStatusChanged);
            this.m_interphoneLogic.SensorInfoChanged += new SensorInfoEventHandler(InterphoneLogic_SensorInfoChanged);
            this.m_interphoneLogic.ConnectionStatusChanged += new ConnectionStatusEventHandler(InterphoneLogic_ConnectionStatusChanged);
            this.m_interphoneLogic.IpAdapterIpAddressChanged += new IpAdapterIpAddressEventHandler(InterphoneLogic_IpAdapterIpAddressChanged);
            this.m_interphoneLogic.IpAdapterMacAddressChanged += new IpAdapterMacAddressEventHandler(InterphoneLogic_IpAdapterMacAddressChanged);
            this.m_interphoneLogic.AlarmRingTimeChanged += new AlarmRingTimeEventHandler(InterphoneLogic_AlarmRingTimeChanged);
            this.m_interphoneLogic.ConnectionErrorReceived += new ConnectionErrorEventHandler(InterphoneLogic_ConnectionErrorReceived);
            this.m_interphoneLogic.AudioErrorOccurred += new AudioErrorEventHandler(InterphoneLogic_AudioErrorOccurred);
            this.m_interphoneLogic.IpAdapterNameChanged += new IpAdapterNameEventHandler(InterphoneLogic_IpAdapterNameChanged);
            this.m_interphoneLogic.RecallReceived += new ReCallEventHandler(InterphoneLogic_RecallReceived);
            this.m_interphoneLogic.RecallSend += new ReCallEventHandler(InterphoneLogic_RecallSend);

            //ビデオ切り替え
            this.m_interphoneLogic.VideoChanged += new VideoEventHandler(InterphoneLogic_VideoChanged);

            this.m_interphoneLogic.SusCallReceived += new SusCallEventHandler(InterphoneLogic_SusCallReceived);
            //モニター状態変更
            this.m_interphoneLogic.MonitorStatusChanged += new MonitorStatusEventHandler(InterphoneLogic_MonitorStatusChanged);
            //録画開始・停止
            this.m_interphoneLogic.RecordStatusChanged += new RecordStatusEventHandler(InterphoneLogic_RecordStatusChanged);

            // Two handlers watch priority changes: the first sets whether playback is allowed, the
            // second changes which item is selected.
            this.m_interphoneLogic.TopPriorityCallChanged_BeforeMediaProcess += new CallPriorityEventHandler(InterphoneLogic_TopPriorityCallChanged_BeforeMediaProcess);
            this.m_interphoneLogic.TopPriorityCallChanged += new CallPriorityEventHandler(InterphoneLogic_TopPriorityCallChanged);


            // Hands the logic object the image it should show while waiting.
            this.m_interphoneLogic.SetWaitImage(PCApp.Properties.Resources.wait);
            #region Init

            #region ↓ TitleボタンBG初期化 ↓
            this.picTitle.BackColor = Color.Transparent;
            this.picIcon.BackColor = Color.Transparent;
            this.picPanTilt.BackColor = Color.Transparent;
            this.picOption.BackColor = Color.Transparent;
            #endregion

            #region ↓ボタンNormal作成↓
            // Each normal-state button bitmap is loaded from resources and has its key colour made
            // transparent before use.
            this.bmpOption = bmpTransparent(PCApp.Properties.Resources._4_OPTION_BUTTON_n);

            this.bmpKey = bmpTransparent(PCApp.Properties.Resources._5_KEY_BUTTON_n);//OFF用

            this.bmpAdjust = bmpTransparent(PCApp.Properties.Resources._6_ADJUSTBUTTON_n);

            this.bmpCall = bmpTransparent(PCApp.Properties.Resources._7_CALL_BUTTON_n);

            this.bmpMonitor = bmpTransparent(PCApp.Properties.Resources._8_MONITOR_BUTTON_n);

            this.bmpTalk = bmpTransparent(PCApp.Properties.Resources._9_TALK_BUTTON_n);

            this.bmpOff = bmpTransparent(PCApp.Properties.Resources._10_OFF_BUTTON_n);

            this.bmpRec = bmpTransparent(PCApp.Properties.Resources._13_1_REC_BUTTON_n);

            this.bmpPlay = bmpTransparent(PCApp.Properties.Resources._14_PLAY_BUTTON_n);

            // The record-play bitmap starts from the same resource as the record button.
            this.bmpRecPlay = bmpTransparent(PCApp.Properties.Resources._13_1_REC_BUTTON_n);

            this.bmpPcSetting = bmpTransparent(PCApp.Properties.Resources._15_PC_SETTING_BUTTON_n);

            this.bmpPantilt = bmpTransparent(PCApp.Properties.Resources._11_PAN_TILT_n);

            this.bmpZoomW = bmpTransparent(PCApp.Properties.Resources._12_ZOOM_WIDE_BUTTON_n);

            this.bmpDown = bmpTransparent(PCApp.Properties.Resources._17_DOWN_BUTTON_n);

            this.bmpUp = bmpTransparent(PCApp.Properties.Resources._18_UP_BUTTON_n);

            this.bmpSetting = bmpTransparent(PCApp.Properties.Resources._19_SETTING_BUTTON_n);

            this.bmpConnect = bmpTransparent(PCApp.Properties.Resources._20_CON_BUTTON_n);

            this.bmpMinA = bmpTransparent(PCApp.Properties.Resources._21_1_MIN_BUTTON_n);

            this.bmpMaxA = bmpTransparent(PCApp.Properties.Resources._24_BUTTON_n);

            this.bmpCloseA = bmpTransparent(PCApp.Properties.Resources._23_1_CLOSE_BUTTON_n);

            this.bmpMinB = bmpTransparent(PCApp.Properties.Resources._21_2_MIN_BUTTON_n);

            this.bmpReduce = bmpTransparent(PCApp.Properties.Resources._22_MIN_BUTTON_n);

            this.bmpCloseB = bmpTransparent(PCApp.Properties.Resources._23_2_CLOSE_BUTTON_n);
            #endregion

            #region Region

            // Clips the window to a rounded rectangle the size of the wide layout, with corner
            // arcs 26 by 20 pixels.
            Size offset = new Size(26, 20);
            GraphicsPath roundedpath = CreateRoundedRectangleForm(max.Width, max.Height, offset);
            this.Region = new Region(roundedpath);

            Color infcol = Color.FromArgb(24, 255, 0);//現行の透過色

            offset = new Size(26, 20);
            // The panel gets its own rounded region in its own coordinates, so no border offset is
            // applied.
            GraphicsPath backpath = CreateRoundedRectangle(panel1.Width, panel1.Height, offset);
            panel1.Region = new Region(backpath);

            #region ↓radiusControl ↓

            // The pan/tilt and zoom controls are clipped to ellipses that fill their bounds, so
            // clicks and drawing outside the circle are cut off.
            GraphicsPath gp = new GraphicsPath();
            gp.AddEllipse(new Rectangle(0, 0, this.picPanTilt.Size.Width, this.picPanTilt.Size.Height));
            this.picPanTilt.Region = new Region(gp);

            GraphicsPath gp2 = new GraphicsPath();
            gp2.AddEllipse(new Rectangle(0, 0, this.picZoomW.Size.Width, this.picZoomW.Size.Height));
            this.picZoomW.Region = new Region(gp2);
            #endregion
            #endregion

            // The four overlay icons come from resources embedded in the running assembly, not
            // from the resource designer.
            Assembly asm = Assembly.GetExecutingAssembly();
            iconTaskbarOverlay000 = new Icon(asm.GetManifestResourceStream(@"PCApp.taskbar_overlay_000.ico"));
            iconTaskbarOverlay001 = new Icon(asm.GetManifestResourceStream(@"PCApp.taskbar_overlay_001.ico"));
            iconTaskbarOverlay002 = new Icon(asm.GetManifestResourceStream(@"PCApp.taskbar_overlay_002.ico"));
            iconTaskbarOverlay003 = new Icon(asm.GetManifestResourceStream(@"PCApp.taskbar_overlay_003.ico"));

            #region リストにアダプタ詰めて操作用の情報ダ
            // The list order is fixed here and follows the field names from 0 to 19.
            this.adpterList.Add(this.ipAdapterListItem0);
            this.adpterList.Add(this.ipAdapterListItem1);
            this.adpterList.Add(this.ipAdapterListItem2);
            this.adpterList.Add(this.ipAdapterListItem3);
            this.adpterList.Add(this.ipAdapterListItem4);
            this.adpterList.Add(this.ipAdapterListItem5);
            this.adpterList.Add(this.ipAdapterListItem6);
            this.adpterList.Add(this.ipAdapterListItem7);
            this.adpterList.Add(this.ipAdapterListItem8);
            this.adpterList.Add(this.ipAdapterListItem9);
            this.adpterList.Add(this.ipAdapterListItem10);
            this.adpterList.Add(this.ipAdapterListItem11);
            this.adpterList.Add(this.ipAdapterListItem12);
            this.adpterList.Add(this.ipAdapterListItem13);
            this.adpterList.Add(this.ipAdapterListItem14);
            this.adpterList.Add(this.ipAdapterListItem15);
            this.adpterList.Add(this.ipAdapterListItem16);
            this.adpterList.Add(this.ipAdapterListItem17);
            this.adpterList.Add(this.ipAdapterListItem18);
            this.adpterList.Add(this.ipAdapterListItem19);
            //詰まった情報ダにイベント登録
            foreach (IpAdapterListItem item in this.adpterList)
            {
                //ここでリストの情報ダとクリック時の処理を結び付け
                item.ClickedAltanative +=  this.OnClickListItem;
                // Key events from each item go to the form's own key handlers, so talk and off
                // keys work while an item has focus.
                item.KeyDownAlternative += OperationForm_KeyDown;
                item.KeyUpAlternative += OperationForm_KeyUp;
            }
            #endregion
            #endregion
        }

        #region リスト用アダプタの表示順番整理
        /// <summary>
        /// Comparison for sorting items top to bottom by their Y position; an item at Y 40 comes
        /// before one at Y 80, and equal Y gives 0.
        /// </summary>
        public int IpadapterListSortFunc(IpAdapterListItem x, IpAdapterListItem y)
        {
            return x.Location.Y.CompareTo(y.Location.Y);
        }
        #endregion
        #region イベントハンドル
        #region インターホン系
        /// <summary>
        /// When a call back is sent, the second call tone starts.
        /// </summary>
        private void InterphoneLogic_RecallSend(int connectionId)
        {
            //呼び返したら呼び出し音鳴らす
            this.soundmanager.StartCallTone2();
        }

        /// <summary>
        /// Only error code 7 shows the sound initialisation error message; every other code is
        /// ignored.
        /// </summary>
        private void InterphoneLogic_AudioErrorOccurred(int connectionId, AudioException audioException)
        {
            switch (audioException.ErrorCode)
            {
                case 7:
                    {
                        ErrMsg.ShowErrMessage(this, ErrorCode.SoundInitError);
                    }
                    break;
            }
        }

        /// <summary>
        /// Only code 486 is handled; the message takes its format from labelT10's text with the
        /// adapter name filled in, and the item remembers T10 as its message id.
        /// </summary>
        private void InterphoneLogic_ConnectionErrorReceived(int connectionId, int errorCode)
        {
            IpAdapterListItem target = getAdapterList(connectionId);

            switch (errorCode)
            {
                case 486:
                    {
                            // The error sound is skipped while callAllFlag is set, but the message
                            // is still shown.
                            if (callAllFlag == false)
                            {
                                soundmanager.StartError();
                            }
                            this.ShowMsg = String.Format(labelT10.Text, target.GetAdapterName());
                            target.msgId = ConnectionMessageId.T10;
                    }
                    break;
            }
        }

        /// <summary>
        /// Stores the reported MAC address on the matching list item.
        /// </summary>
        private void InterphoneLogic_IpAdapterMacAddressChanged(int connectionId, string macAddress)
        {
            IpAdapterListItem target = getAdapterList(connectionId);
            target.macAddress = macAddress;
        }

        /// <summary>
        /// Acts only when video is received and the connection is the selected item; other
        /// connections change nothing.
        /// </summary>
        private void InterphoneLogic_MonitorStatusChanged(int connectionId, int number, bool recvVideo)
        {
            if (recvVideo)
            {
                // The reported number is shifted down by 300 before display; for example 305 is
                // shown as 5.
                number = (number - 300);
                IpAdapterListItem target = getAdapterList(connectionId);

                if (null != s_currentSelectIpAdapterListItem)
                {
                    if (s_currentSelectIpAdapterListItem.ConnectionID == connectionId)
                    {
                        this.ShowMsg = String.Format(labelT03.Text, target.GetAdapterName(), number.ToString());
                    }
                }
            } 
        }
        #endregion

        /// <summary>
        /// If the balloon already shows labelB01's text, the size-limit text is appended on a new
        /// line; otherwise it replaces whatever was there; the tip is then shown with a value of
        /// 10000.
        /// </summary>
        private void MaxRecordSizeReached()
        {
            if (notifyIcon1.BalloonTipText == labelB01.Text)
            {
                notifyIcon1.BalloonTipText = notifyIcon1.BalloonTipText + "\n" + labelB04.Text;
            }
            else
            {
                notifyIcon1.BalloonTipText = labelB04.Text;
            }
            ShowBalloonTip(10000);
        }

        /// <summary>
        /// With no play window open there is nothing to change; otherwise playback is allowed only
        /// when the id is -1, meaning no priority call, and blocked for any real id.
        /// </summary>
        private void InterphoneLogic_TopPriorityCallChanged_BeforeMediaProcess(int connectionId)
        {
            if (this.m_playForm == null)
            {
                return;
            }

            if (connectionId == -1)
            {
                m_playForm.PlayingEnable = true;
            }
            else
            {
                m_playForm.PlayingEnable = false;
            }
        }

        /// <summary>
        /// Id of the current top-priority call, or -1 when there is none.
        /// </summary>
        private int TopPriorityCallId = -1;

        /// <summary>
        /// When a priority call arrives for an item other than the selected one, the selected
        /// item's held option and unlock actions are released first, then the priority item is
        /// selected through a simulated left click.
        /// </summary>
        private void InterphoneLogic_TopPriorityCallChanged(int connectionId)
        {
            this.TopPriorityCallId = connectionId;

            if (connectionId != -1)
            {
                if (null != s_currentSelectIpAdapterListItem )
                {

                    // If the priority item is already selected, nothing else happens.
                    if (!s_currentSelectIpAdapterListItem.Equals(this.getAdapterList(connectionId)))
                    {
                        System.Windows.Forms.MouseEventArgs targetMe = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 1);

                        // A left-held option button means option is active on the old item, so it
                        // is switched off before the selection moves.
                        if (this.option_musebutton == MouseButtons.Left)
                        {
                            this.m_interphoneLogic.Option(s_currentSelectIpAdapterListItem.ConnectionID, false);
                        }
                        if (this.key_mousebutton == MouseButtons.Left)
                        {
                            // Unlock is released only in the Trying, Ringing, Getcall and
                            // Connected states; other states are left as they are.
                            switch (s_currentSelectIpAdapterListItem.StatusIconNo)
                            {
                                case ConnectionStatus.Trying:
                                case ConnectionStatus.Ringing:
                                case ConnectionStatus.Getcall:
                                case ConnectionStatus.Connected:
                                    this.m_interphoneLogic.Unlock(s_currentSelectIpAdapterListItem.ConnectionID, false);
                                    break;
                            }
                        }
                        // Reuses the list item's click handler with a synthetic single left click,
                        // so selection follows the same path as a user click.
                        OnClickListItem(this.getAdapterList(connectionId), targetMe);
                        return;
                    }
                }
                else
                {
                    // With nothing selected, the priority item is selected directly.
                    System.Windows.Forms.MouseEventArgs targetMe = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 1);
                    OnClickListItem(this.getAdapterList(connectionId), targetMe);
                }
            }
        }

        /// <summary>
        /// Stores the alarm ring time reported for the connection on its list item.
        /// </summary>
        private void InterphoneLogic_AlarmRingTimeChanged(int connectionId, int alarmRingTime)
        {
            getAdapterList(connectionId).AlarmRingTime = alarmRingTime;
        }

        /// <summary>
        /// Every new frame is shown, whatever its video type.
        /// </summary>
        private void InterphoneLogic_VideoChanged(Image image, VideoType videoType)
        {
            this.ShowImageToVideoPictureBox(image);
        }

        /// <summary>
        /// Unlike the priority handler, when another item is selected this releases that item's
        /// option and unlock but keeps the selection; only when nothing is selected is the
        /// recalling item clicked.
        /// </summary>
        private void InterphoneLogic_RecallReceived(int connectionId)
        {
            if (connectionId != -1)
            {
                if (null != s_currentSelectIpAdapterListItem)
                {
                    if (!s_currentSelectIpAdapterListItem.Equals(this.getAdapterList(connectionId)))
                    {
                        System.Windows.Forms.MouseEventArgs targetMe = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 1);
                        if (this.option_musebutton == MouseButtons.Left)
                        {
                            this.m_interphoneLogic.Option(s_currentSelectIpAdapterListItem.ConnectionID, false);
                        }
                        if (this.key_mousebutton == MouseButtons.Left)
                        {
                            switch (s_currentSelectIpAdapterListItem.StatusIconNo)
                            {
                                case ConnectionStatus.Trying:
                                case ConnectionStatus.Ringing:
                                case ConnectionStatus.Getcall:
                                case ConnectionStatus.Connected:
                                    this.m_interphoneLogic.Unlock(s_currentSelectIpAdapterListItem.ConnectionID, false);
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    System.Windows.Forms.MouseEventArgs targetMe = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 1);
                    OnClickListItem(this.getAdapterList(connectionId), targetMe);
                }
            }

            // The chime is skipped when event chimes are turned off in settings, or when
            // statusFind reports a Connected status.
            if (false == confData.SettingData.eventChime)
            {
                return;
            }
            // 通話時は音鳴らさないように
            if (statusFind(ConnectionStatus.Connected))
            {
                return;
            }
            // A connection id with no list item plays nothing.
            IpAdapterListItem target = getAdapterList(connectionId);
            if (target == null)
            {
                return;
            }
            // A Parent peer plays the third call tone; any other peer plays the first tone, keyed
            // by connection id; both happen only in Getcall state.
            if (target.peerType == PeerType.Parent)
            { 
                if (target.StatusIconNo == ConnectionStatus.Getcall)
                {
                    this.soundmanager.StartCallTone3();
                }
            }
            else if (target.StatusIconNo == ConnectionStatus.Getcall)
            {
                this.soundmanager.StartCallTone1(connectionId);
            }
        }

        /// <summary>
        /// Starts or stops blinking and keeps the call order list in step with it.
        /// </summary>
        private void InterphoneLogic_SusCallReceived(int connectionId, PeerType unitType, SusCallStatus susCallStatus)
        {
            IpAdapterListItem target = getAdapterList(connectionId);
            // Ignores unknown connections, and ignores end notices for items that are neither
            // Getcall nor Connected; a Begin notice always passes for a known item.
            if (target == null || (ConnectionStatus.Getcall != target.StatusIconNo && ConnectionStatus.Connected != target.StatusIconNo && susCallStatus != SusCallStatus.Begin))
            {
                return;
            }
            if (susCallStatus == SusCallStatus.Begin)
            {
                target.BlinkingBeginn();
                callCntListAdd(connectionId);
            }
            else
            {
                callCntListRemove(connectionId);
                target.BlinkingEnd();
            }
        }

        /// <summary>
        /// Adds a connection once; a duplicate is ignored, so its callCount keeps its first value.
        /// </summary>
        private void callCntListAdd(int connectionId)
        {
            if (this.callCntList.IndexOf(connectionId) != -1)
            {
                return;
            }
            else
            {
                this.callCntList.Add(connectionId);
                // callCount is the zero-based position in the list; for example adding 9 to [3, 7]
                // gives it 2.
                getAdapterList(connectionId).callCount = this.callCntList.Count - 1;
            }
        }

        /// <summary>
        /// Removes a connection and closes the gap so the remaining callCount values stay
        /// consecutive from 0.
        /// </summary>
        private void callCntListRemove(int connectionId)
        {
            int removeedCount;
            removeedCount = getAdapterList(connectionId).callCount;
            // The item's count is reset before the membership check, so an id that is not in the
            // list still ends with callCount 0.
            getAdapterList(connectionId).callCount = 0;

            if (this.callCntList.IndexOf(connectionId) != -1)
            {
                this.callCntList.Remove(connectionId);
            }
            else
            {
                return;
            }

            // Example: with [3, 7, 9] holding counts 0, 1, 2, removing 7 lowers 9 from 2 to 1 and
            // leaves 3 at 0.
            IpAdapterListItem target;
            foreach (int id in this.callCntList)
            {
                target = getAdapterList(id);
                if (target != null)
                {
                    // Only items after the removed one shift down, and each redraws its status
                    // icon so the new order is shown.
                    if (target.callCount > removeedCount)
                    {
                        target.callCount--;
                        target.SetStatusIcon(target.StatusIconNo);
                    }
                }
            }
        }
        #endregion
        #region ↓グラフィック制御系 ↓
        /// <summary>
        /// Builds a rounded rectangle at the origin from four corner arcs drawn clockwise from the
        /// top right; offset sets each arc's width and height.
        /// </summary>
        private GraphicsPath CreateRoundedRectangle(int width, int height, Size offset)
        {
            GraphicsPath gp = new GraphicsPath(FillMode.Winding);
            //右上
            gp.AddArc(width - offset.Width, 0, offset.Width, offset.Height, 270f, 90f);
            //右下
            gp.AddArc(width - offset.Width, height - offset.Height, offset.Width, offset.Height, 0f, 90f);
            //左下
            gp.AddArc(0, height - offset.Height, offset.Width, offset.Height, 90f, 90f);
            //左上
            gp.AddArc(0, 0, offset.Width, offset.Height, 180f, 90f);
            // Adding the top-right arc again joins the outline from the top-left corner back to
            // its start.
            gp.AddArc(width - offset.Width, 0, offset.Width, offset.Height, 270f, 90f);
            return gp;
        }

        /// <summary>
        /// Same shape as CreateRoundedRectangle, but shifted so it sits over the client area in
        /// window coordinates, because a form's Region is measured from the outer window corner.
        /// </summary>
        private GraphicsPath CreateRoundedRectangleForm(int width, int height, Size offset)
        {
            // Border width is half the difference between window and client width; for example
            // 1020 and 1004 give 8, and the top offset is the caption height plus that 8.
            int formBoarderWidth = (this.Width - this.ClientSize.Width) / 2;
            int formBoarderHeigth = SystemInformation.CaptionHeight + formBoarderWidth;
            Rectangle form = new Rectangle(new Point(formBoarderWidth, formBoarderHeigth), this.ClientSize);

            GraphicsPath gp = new GraphicsPath(FillMode.Winding);
            //右上
            gp.AddArc(form.X + width - offset.Width, form.Y, offset.Width, offset.Height, 270f, 90f);
            //右下
            gp.AddArc(form.X + width - offset.Width, form.Y + height - offset.Height, offset.Width, offset.Height, 0f, 90f);
            //左下
            gp.AddArc(form.X, form.Y + height - offset.Height, offset.Width, offset.Height, 90f, 90f);
            //左上
            gp.AddArc(form.X, form.Y, offset.Width, offset.Height, 180f, 90f);
            gp.AddArc(form.X + width - offset.Width, form.Y, offset.Width, offset.Height, 270f, 90f);
            return gp;
        }
        #endregion

        #region ↓アクティベートウィンドウ↓
        /// <summary>
        /// Activating the window while it is minimized brings it back to the normal state.
        /// </summary>
        private void OperationForm_Activated(object sender, EventArgs e)
        {
            //アクティブ時最小化制御解除
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }
        }
        #endregion
    }
}
