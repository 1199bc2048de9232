/*
 * Shows one station in the list as a user control, with two labels for the station number and
 * name, one picture box for the connection icon and five for alarm sensor lamps. Callers push
 * state in through SetStatusIcon, the SetSensor methods and the blink methods. Each of these
 * stores a chosen bitmap in a field and invalidates its picture box, and the matching Paint
 * handler draws that stored bitmap stretched to the box. Connection settings live in public fields
 * and properties, and three methods read them back: createConfigData for saving, IsConnect for a
 * completeness check and GetUserAccount for building an AccountInfo. Copy clones one entry into
 * another, and methods that check InvokeRequired hand the work to the UI thread through Invoke.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PCApp.Logic;

namespace PCApp.Forms
{
	/// <summary>
	/// One list entry; the owner reacts to clicks and keys through ClickedAltanative,
	/// KeyDownAlternative and KeyUpAlternative rather than the control's own events.
	/// </summary>
	public class IpAdapterListItem : UserControl
	{
		//*******************************
		//*    メンバー変数宣言         *
		//*******************************
		#region

		// UI เฉพาะ(None of UI related object)

		// 接続ID
		private int connectionID;

		// ｻﾌﾞの場合のSIPパスﾜｰﾄﾞ
		private string sipPassWord;

		// セキュリティアラームチェックボックスのフラグ
		private bool alarmFlag;

		// 遠隔監視中フラグ
		public bool monitorFlag;

		// ﾕｰｻﾞｰID
		private string userId;

		// パスワード
		private string userPass;

		// 登録
		private bool regFlag;

		// UI
		private IContainer components;

        /// <summary>
        /// Shows the station number; its Text is what GetNo returns and what createConfigData saves
        /// as no.
        /// </summary>
        private Label No;

		/// <summary>
		/// Shows the station name; SetAdapterName also picks its font size and position from the
		/// name's length.
		/// </summary>
		private Label AdapterName;

        #endregion

        // セキュリティアラーム：センサー１
        private bool sensor1;

		// セキュリティアラーム：センサー２
		private bool sensor2;

		// セキュリティアラーム：センサー３
		private bool sensor3;

		// セキュリティアラーム：センサー４
		private bool sensor4;

		// セキュリティアラーム：人感センサー
		private bool sensorM;

        /// <summary>
        /// Only stored and exposed through PseudoPressTalkFlag; Copy does not carry it over.
        /// </summary>
        private bool pseudoPressTalkFlag;

        #region UI

        //************************
		//* Controls *
		//************************
		private PictureBox picConnect;

		/// <summary>
		/// Lamp for sensor 1; its own Paint handler draws bmpSensor1 over it.
		/// </summary>
		private PictureBox picSensor1;

		private PictureBox picSensor2;

		private PictureBox picSensor3;

		private PictureBox picSensor4;

		/// <summary>
		/// Lamp for the motion sensor; it paints bmpSensorM, not a fifth numbered sensor.
		/// </summary>
		private PictureBox picSensor5;

        /// <summary>
        /// Runs every 1000 ms while blinking; each tick swaps the connection icon.
        /// </summary>
        private Timer timerBlink;

        /// <summary>
        /// Twenty call images, index 0 to 19, chosen by callCount when peerType is Parent.
        /// </summary>
        private ImageList imgListCallMaster;
		/// <summary>
		/// Twenty call images, index 0 to 19, chosen by callCount for non-Parent peers and by every
		/// blink tick.
		/// </summary>
		private ImageList imgListCallDoor;
		/// <summary>
		/// Only indexes 2, 3 and 4 are read, for the connected, trying or ringing, and blink-off
		/// icons.
		/// </summary>
		private ImageList imgListConnect;

		/// <summary>
		/// Starts at 30 and is only stored and exposed through AlarmRingTime here.
		/// </summary>
		private int alarmRingTime = 30;

        protected override void Dispose(bool disposing)
		{
			// The designer's components container owns the timer and image lists, so disposing it
			// releases them with the control.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//*******************************************
		//*   Initialize designed UI                *
		//*******************************************
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(IpAdapterListItem));
            imgListCallMaster = new ImageList(components);
            imgListCallDoor = new ImageList(components);
            imgListConnect = new ImageList(components);
            timerBlink = new Timer(components);
            No = new Label();
            AdapterName = new Label();
            picSensor5 = new PictureBox();
            picSensor4 = new PictureBox();
            picSensor3 = new PictureBox();
            picSensor2 = new PictureBox();
            picSensor1 = new PictureBox();
            picConnect = new PictureBox();
            
            ((ISupportInitialize)picSensor5).BeginInit();
            ((ISupportInitialize)picSensor4).BeginInit();
            ((ISupportInitialize)picSensor3).BeginInit();
            ((ISupportInitialize)picSensor2).BeginInit();
            ((ISupportInitialize)picSensor1).BeginInit();
            ((ISupportInitialize)picConnect).BeginInit();
            
            SuspendLayout();

            //
            // No
            //
            No.AccessibleDescription = null;
            No.AccessibleName = null;
            resources.ApplyResources(No, "No");

            No.Name = "No";
            No.MouseDown += No_MouseDown;
            //
            // AdapterName
            //
            AdapterName.AccessibleDescription = null;
            AdapterName.AccessibleName = null;
            resources.ApplyResources(AdapterName, "AdapterName");
            AdapterName.Name = "AdapterName";
            AdapterName.UseMnemonic = false;
            AdapterName.MouseDown += No_MouseDown;
            
            //
            // timerBlink
            //
            timerBlink.Interval = 1000;
            timerBlink.Tick += timerBlink_Tick;
            // 
            // imgListConnect
            // 
            imgListConnect.ImageStream = ((ImageListStreamer)(resources.GetObject("imgListConnect.ImageStream")));
            imgListConnect.TransparentColor = Color.Transparent;
            imgListConnect.Images.SetKeyName(0, "");
            imgListConnect.Images.SetKeyName(1, "");
            imgListConnect.Images.SetKeyName(2, "30_接続ｱｲｺﾝ（緑）_MONITOR.bmp");
            imgListConnect.Images.SetKeyName(3, "29_接続ｱｲｺﾝ（橙）_RUF.bmp");
            imgListConnect.Images.SetKeyName(4, "30_接続ｱｲｺﾝ（緑）_COMMUNICAZIONE.bmp");
            // 
            // imgListCallMaster
            // 
            imgListCallMaster.ImageStream = ((ImageListStreamer)(resources.GetObject("imgListCallMaster.ImageStream")));
            imgListCallMaster.TransparentColor = Color.Transparent;
            imgListCallMaster.Images.SetKeyName(0, "29_接続ｱｲｺﾝ（橙）_1 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(1, "29_接続ｱｲｺﾝ（橙）_2 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(2, "29_接続ｱｲｺﾝ（橙）_3 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(3, "29_接続ｱｲｺﾝ（橙）_4 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(4, "29_接続ｱｲｺﾝ（橙）_5 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(5, "29_接続ｱｲｺﾝ（橙）_6 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(6, "29_接続ｱｲｺﾝ（橙）_7 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(7, "29_接続ｱｲｺﾝ（橙）_8 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(8, "29_接続ｱｲｺﾝ（橙）_9 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(9, "29_接続ｱｲｺﾝ（橙）_10 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(10, "29_接続ｱｲｺﾝ（橙）_11 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(11, "29_接続ｱｲｺﾝ（橙）_12 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(12, "29_接続ｱｲｺﾝ（橙）_13 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(13, "29_接続ｱｲｺﾝ（橙）_14 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(14, "29_接続ｱｲｺﾝ（橙）_15 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(15, "29_接続ｱｲｺﾝ（橙）_16 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(16, "29_接続ｱｲｺﾝ（橙）_17 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(17, "29_接続ｱｲｺﾝ（橙）_18 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(18, "29_接続ｱｲｺﾝ（橙）_19 RUF INNENST.bmp");
            imgListCallMaster.Images.SetKeyName(19, "29_接続ｱｲｺﾝ（橙）_20 RUF INNENST.bmp");
            // 
            // imgListCallDoor
            // 
            imgListCallDoor.ImageStream = ((ImageListStreamer)(resources.GetObject("imgListCallDoor.ImageStream")));
            imgListCallDoor.TransparentColor = Color.Transparent;
            imgListCallDoor.Images.SetKeyName(0, "27_接続ｱｲｺﾝ（赤）_1 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(1, "27_接続ｱｲｺﾝ（赤）_2 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(2, "27_接続ｱｲｺﾝ（赤）_3 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(3, "27_接続ｱｲｺﾝ（赤）_4 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(4, "27_接続ｱｲｺﾝ（赤）_5 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(5, "27_接続ｱｲｺﾝ（赤）_6 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(6, "27_接続ｱｲｺﾝ（赤）_7 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(7, "27_接続ｱｲｺﾝ（赤）_8 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(8, "27_接続ｱｲｺﾝ（赤）_9 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(9, "27_接続ｱｲｺﾝ（赤）_10 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(10, "27_接続ｱｲｺﾝ（赤）_11 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(11, "27_接続ｱｲｺﾝ（赤）_12 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(12, "27_接続ｱｲｺﾝ（赤）_13 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(13, "27_接続ｱｲｺﾝ（赤）_14 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(14, "27_接続ｱｲｺﾝ（赤）_15 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(15, "27_接続ｱｲｺﾝ（赤）_16 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(16, "27_接続ｱｲｺﾝ（赤）_17 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(17, "27_接続ｱｲｺﾝ（赤）_18 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(18, "27_接続ｱｲｺﾝ（赤）_19 RUF TURST.bmp");
            imgListCallDoor.Images.SetKeyName(19, "27_接続ｱｲｺﾝ（赤）_20 RUF TURST.bmp");
            // 
            // picSensor5
            // 
            picSensor5.AccessibleDescription = null;
            picSensor5.AccessibleName = null;
            resources.ApplyResources(picSensor5, "picSensor5");
            picSensor5.BackColor = SystemColors.ActiveBorder;
            picSensor5.BackgroundImage = null;
            picSensor5.Font = null;
            picSensor5.Image = Properties.Resources._36_M_GRAY;
            picSensor5.ImageLocation = null;
            picSensor5.Name = "picSensor5";
            picSensor5.TabStop = false;
            picSensor5.MouseDown += No_MouseDown;
            picSensor5.Paint += picSensor5_Paint;
            // 
            // picSensor4
            // 
            picSensor4.AccessibleDescription = null;
            picSensor4.AccessibleName = null;
            resources.ApplyResources(picSensor4, "picSensor4");
            picSensor4.BackColor = Color.Black;
            picSensor4.BackgroundImage = null;
            picSensor4.Font = null;
            picSensor4.Image = Properties.Resources._35_4_GRAY;
            picSensor4.ImageLocation = null;
            picSensor4.Name = "picSensor4";
            picSensor4.TabStop = false;
            picSensor4.MouseDown += No_MouseDown;
            picSensor4.Paint += picSensor4_Paint;
            // 
            // picSensor3
            // 
            picSensor3.AccessibleDescription = null;
            picSensor3.AccessibleName = null;
            resources.ApplyResources(picSensor3, "picSensor3");
            picSensor3.BackColor = Color.Blue;
            picSensor3.BackgroundImage = null;
            picSensor3.Font = null;
            picSensor3.Image = Properties.Resources._34_3_GRAY;
            picSensor3.ImageLocation = null;
            picSensor3.Name = "picSensor3";
            picSensor3.TabStop = false;
            picSensor3.MouseDown += No_MouseDown;
            picSensor3.Paint += picSensor3_Paint;
            // 
            // picSensor2
            // 
            picSensor2.AccessibleDescription = null;
            picSensor2.AccessibleName = null;
            resources.ApplyResources(picSensor2, "picSensor2");
            picSensor2.BackColor = Color.Yellow;
            picSensor2.BackgroundImage = null;
            picSensor2.Font = null;
            picSensor2.Image = Properties.Resources._33_2_GRAY;
            picSensor2.ImageLocation = null;
            picSensor2.Name = "picSensor2";
            picSensor2.TabStop = false;
            picSensor2.MouseDown += No_MouseDown;
            picSensor2.Paint += picSensor2_Paint;
            // 
            // picSensor1
            // 
            picSensor1.AccessibleDescription = null;
            picSensor1.AccessibleName = null;
            resources.ApplyResources(picSensor1, "picSensor1");
            picSensor1.BackColor = Color.Red;
            picSensor1.BackgroundImage = null;
            picSensor1.Font = null;
            picSensor1.Image = Properties.Resources._32_1_GRAY;
            picSensor1.ImageLocation = null;
            picSensor1.Name = "picSensor1";
            picSensor1.TabStop = false;
            picSensor1.MouseDown += No_MouseDown;
            picSensor1.Paint += picSensor1_Paint;
            // 
            // picConnect
            // 
            picConnect.AccessibleDescription = null;
            picConnect.AccessibleName = null;
            resources.ApplyResources(picConnect, "picConnect");
            picConnect.BackColor = Color.FromArgb(0, 255, 24);
            picConnect.BackgroundImage = null;
            picConnect.Font = null;
            picConnect.Image = Properties.Resources._28_CON_ICON_GRAY;
            picConnect.ImageLocation = null;
            picConnect.InitialImage = null;
            picConnect.Name = "picConnect";
            picConnect.TabStop = false;
            picConnect.MouseDown += No_MouseDown;
            picConnect.Paint += picConnect_Paint;

            //
            // IpAdapterListItem
            //
            AccessibleDescription = null;
            AccessibleName = null;
            AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            BackColor = Color.White;
            BackgroundImage = null;
            Controls.Add(AdapterName);
            Controls.Add(picSensor5);
            Controls.Add(picSensor4);
            Controls.Add(picSensor3);
            Controls.Add(picSensor2);
            Controls.Add(picSensor1);
            Controls.Add(picConnect);
            Controls.Add(No);
            Font = null;
            Name = "IpAdapterListItem";
            Load += IpAdaptorListItem_Load;
            KeyUp += IpAdapterListItem_KeyUp;
            KeyDown += IpAdapterListItem_KeyDown;
            ((ISupportInitialize)picSensor5).EndInit();
            ((ISupportInitialize)picSensor4).EndInit();
            ((ISupportInitialize)picSensor3).EndInit();
            ((ISupportInitialize)picSensor2).EndInit();
            ((ISupportInitialize)picSensor1).EndInit();
            ((ISupportInitialize)picConnect).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }


		/// <summary>
		///  接続IDのPropaty GET SET
		/// </summary>
		public int ConnectionID{
			get
			{
				return connectionID;
			} 
			set
			{
				connectionID = value;
			} 
		}

		/// <summary>
		///  SIPパスワードのPropaty GET SET
		/// </summary>
		public string SipPassWord{
			get
			{
				return sipPassWord;
			} 
			set
			{
				sipPassWord = value;
			} 
		}

		/// <summary>
		///  セキュリティアラームチェックボックスのフラグのPropaty GET SET
		/// </summary>
		public bool AlarmFlag{
			get
			{
				return alarmFlag;
			} 
			set
			{
				alarmFlag = value;
			} 
		}

		/// <summary>
		///  ユーザーIDのPropaty GET SET
		/// </summary>
		public string UserId{
			get
			{
				return userId;
			} 
			set
			{
				userId = value;
			} 
		}

		/// <summary>
		///  パスワードのPropaty GET SET
		/// </summary>
		public string UserPass{
			get
			{
				return userPass;
			} 
			set
			{
				userPass = value;
			} 
		}

		/// <summary>
		///  レジスタのフラグのPropaty GET SET
		/// </summary>
		public bool RegFlag{
			get
			{
				return regFlag;
			} 
			set
			{
				regFlag = value;
			} 
		}

        public bool Sensor1 {
            get {
                    return sensor1;
            }
            set {
                   sensor1 = value;
            } 
        }
        public bool Sensor2 {
            get {
                    return sensor2;
            }
            set {
                   sensor2 = value;
            } 
        }
        public bool Sensor3 {
            get {
                    return sensor3;
            }
            set {
                   sensor3 = value;
            } 
        }
        public bool Sensor4 {
            get {
                    return sensor4;
            }
            set {
                   sensor4 = value;
            } 
        }

        public bool SensorM {
            get {
                    return sensorM;
            }
            set {
                   sensorM = value;
            } 
        }

        /// <summary>
        /// True as soon as any of the five sensor flags is set; for example sensor3 true with all
        /// others false returns true, and all five false returns false.
        /// </summary>
        public bool SensorValid {
             get {
                if ( sensor1 == true ) {
                    return true;
                }
                if ( sensor2 == true ) {
                    return true;
                }
                if ( sensor3 == true ) {
                    return true;
                }
                if ( sensor4 == true ) {
                    return true;
                }
                if ( sensorM == true ) {
                    return true;
                }
                return false;
             }
        }

        public bool PseudoPressTalkFlag  {
             get {
                    return pseudoPressTalkFlag;
            }
            set {
                   pseudoPressTalkFlag = value;
            } 
        }
        public int AlarmRingTime {
            get {
                            return alarmRingTime;
            }
            set {
                alarmRingTime = value;
            }
        }

        // ピクチャーボックスのステータス
        private ConnectionStatus statusIconNo;

		//アダプターＩＰアドレス＋ポート名
		private string ipAddressText = "";

		//WAN IPアドレス
		public string wanIpAddress;
		//PC  IPアドレス
		public string PcIpAddress;

		/// <summary>
		/// Exposed read-only through IpaddressPort; it is kept apart from ipAddressText, which
		/// holds the address itself.
		/// </summary>
		private string ipaddressPort;

		public string sipWanPort;
		public string voiceWanPort;
		public string videoWanPort;

		//PC側sipポート番号
		public string sipPcPort;
		//PC側voiceポート番号
		public string voicePcPort;
		//PC側videoポート番号
		public string videoPcPort;
		//接続ポート番号
		public string portNum;
        public string webPortNum;

		
        /// <summary>
        /// Starts true, so the first timer tick after blinking starts shows the call image.
        /// </summary>
        private bool blinkFlag = true;

		//Bitmapリソース
		private Bitmap bmpConnect;

		// SS Master通常ステータス
		private Bitmap bmpSensor1 = PCApp.Properties.Resources._32_1_GRAY;

		/// <summary>
		/// Each sensor bitmap starts gray and turns green only through its SetSensor method.
		/// </summary>
		private Bitmap bmpSensor2 = PCApp.Properties.Resources._33_2_GRAY;

		private Bitmap bmpSensor3 = PCApp.Properties.Resources._34_3_GRAY;

		private Bitmap bmpSensor4 = PCApp.Properties.Resources._35_4_GRAY;

		private Bitmap bmpSensorM = PCApp.Properties.Resources._36_M_GRAY;

		
        //呼び出し回数 
        public int callCount;

		/// <summary>
		/// Copied by Copy but not written by createConfigData.
		/// </summary>
		public string macAddress;

		//キーファイルパス
		public string keyFilePath = null;

		//オプションスイッチ ON/OFF
		public  bool option_sw;

		//ロックスイッチ ON/OFF
		public  bool lock_sw;

		//UPNP接続タイプ
		public NatTravarsalType upnpConnectType;

		//NICアダプター名
		public string nic;

		// for upnp
		public ConnectionMessageId msgId;

		/// <summary>
		/// Lowered by SetSensorPriorityLow; Copy carries it over together with msgId.
		/// </summary>
		public SensorMessageId sensorMsgId;

		/// <summary>
		/// Overlay text drawn on the connection icon whenever it is non-null; statusCount is drawn
		/// beside it.
		/// </summary>
		private string statusString;

		private string statusCount;

        //***************************
        //* End  redundant creation *
        //***************************
        #endregion

        #region "Normal size point"
        // in case of line-height 12
        private Point normalSizePoint = new Point(64, 2);          
        /// <summary>
        /// Used for names longer than 17 characters, which get a smaller font, so the label sits 2
        /// pixels lower than at normalSizePoint.
        /// </summary>
        private Point miniSizePoint = new Point(64, 4);            
        #endregion

        public IpAdapterListItem()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Builds a hidden clone of another entry, so the copy is not shown until the caller
		/// decides to.
		/// </summary>
		public IpAdapterListItem(IpAdapterListItem copydata)
		{
			InitializeComponent();
			Copy(copydata);
			this.Hide();
		}

		// CopyData
		public void Copy(IpAdapterListItem copydata)
		{
			// Fields that are not listed below, such as alarmRingTime, pseudoPressTalkFlag,
			// ipaddressPort and blinkFlag, keep this instance's own values.
			monitorFlag = copydata.monitorFlag;
			peerType = copydata.peerType;
			sensor1 = copydata.Sensor1;
			sensor2 = copydata.Sensor2;
			sensor3 = copydata.Sensor3;
			sensor4 = copydata.Sensor4;
			sensorM = copydata.SensorM;

			keyFilePath = copydata.keyFilePath;
			macAddress = copydata.macAddress;
			voicePcPort = copydata.voicePcPort;
			videoPcPort = copydata.videoPcPort;
			sipPcPort = copydata.sipPcPort;
			voiceWanPort = copydata.voiceWanPort;
			videoWanPort = copydata.videoWanPort;
			sipWanPort = copydata.sipWanPort;
			wanIpAddress = copydata.wanIpAddress;
			PcIpAddress = copydata.PcIpAddress;
			alarmFlag = copydata.AlarmFlag;
			upnpConnectType = copydata.upnpConnectType;
			nic = copydata.nic;
			portNum = copydata.portNum;
            webPortNum = copydata.webPortNum;
			SetNo(copydata.GetNo());
			SetIpAddress(copydata.GetIpAddress() );

			// Sets the status through the property, which only stores it, so nothing is drawn yet.
			StatusIconNo = copydata.statusIconNo;
			SetAdapterName(copydata.GetAdapterName());
			connectionID = copydata.ConnectionID;
			option_sw = copydata.option_sw;
			lock_sw = copydata.lock_sw;
			callCount = copydata.callCount;
			UserId = copydata.UserId;
			UserPass = copydata.UserPass;

			regFlag = copydata.RegFlag;
			sipPassWord = copydata.SipPassWord;

			msgId = copydata.msgId;
			sensorMsgId = copydata.sensorMsgId;
            // This has to stay last: BlinkingEnd rebuilds the icon from statusIconNo, peerType,
            // monitorFlag, keyFilePath and callCount, so all of them must already be copied.
            if (copydata.timerBlink.Enabled)
			{
				// Start blinking
				BlinkingBeginn();
            }
            else
			{
				// Turn off blinking
				BlinkingEnd();
			}
		}

		// Down the priority of sensor event
		public void SetSensorPriorityLow()
		{
			// Drops the ID by 64 only when it is above 64; for example 70 becomes 6, while 64 and
			// anything lower stay unchanged.
			if (sensorMsgId > SensorMessageId.Priority){
				// Set message ID
				sensorMsgId = (SensorMessageId)((int)sensorMsgId - (int)SensorMessageId.Priority);
			}
		}

        /// <summary>
        /// Stores the flag, picks the green or gray bitmap and invalidates the box so that
        /// picSensor1_Paint redraws it; the other SetSensor methods work the same way.
        /// </summary>
        public void SetSensor1( bool value ) 
        {
            sensor1 = value;
            if ( sensor1 == true ) {
                bmpSensor1 = PCApp.Properties.Resources._32_1_GREEN;
            } else {
                bmpSensor1 = PCApp.Properties.Resources._32_1_GRAY;
            }
            picSensor1.Invalidate();
        }

        public void SetSensor2( bool value ) {
            sensor2 = value;
            if ( sensor2 == true ) {
                bmpSensor2 = PCApp.Properties.Resources._33_2_GREEN;
            } else {
                bmpSensor2 = PCApp.Properties.Resources._33_2_GRAY;
            }
            picSensor2.Invalidate();
        }
        public void SetSensor3( bool value ) {
            sensor3 = value;
            if ( sensor3 == true ) {
                bmpSensor3 = PCApp.Properties.Resources._34_3_GREEN;
            } else {
                bmpSensor3 = PCApp.Properties.Resources._34_3_GRAY;
            }
            picSensor3.Invalidate();
        }
        public void SetSensor4( bool value ) {
            sensor4 = value;
            if ( sensor4 == true ) {
                bmpSensor4 = PCApp.Properties.Resources._35_4_GREEN;
            } else {
                bmpSensor4 = PCApp.Properties.Resources._35_4_GRAY;
            }
            picSensor4.Invalidate();
        }

        public void SetSensorM( bool value ) {
            sensorM = value;
            if ( sensorM == true ) {
                bmpSensorM = PCApp.Properties.Resources._36_M_GREEN;
            } else {
                bmpSensorM = PCApp.Properties.Resources._36_M_GRAY;
            }
            picSensor5.Invalidate();
        }

        /// <summary>
        /// Unlike SetStatusIcon, the setter neither changes bmpConnect nor repaints.
        /// </summary>
        public PCApp.Logic.ConnectionStatus StatusIconNo  {
            get {
                    return statusIconNo;
            }
            set {
                   statusIconNo = value;
            } 
        }


		//**************************************
		//*	ステータス表示画像更新             *
		//**************************************
        public void SetStatusIcon( PCApp.Logic.ConnectionStatus value ) {

            statusIconNo = value;
            // Enum values that have no case leave bmpConnect as it was, so the previous icon
            // stays.
            switch (statusIconNo) {
                // StatusType.Police エリアマネージャー  ConnectionStatus.Idle アイドリングステータス
                // StatusType.CenterOffice 本部
                // SS Master<-------- 接続状態確認後に判断した端末情報で画像ｽﾃｰﾀｽ切り替え
                case ConnectionStatus.Idle:             // AUTO
                case ConnectionStatus.Offline:          // Offline
                case ConnectionStatus.Disconnected:     // Terminated
                    bmpConnect = PCApp.Properties.Resources._28_CON_ICON_GRAY;
                    break;

                case ConnectionStatus.Connected: // Connect
                    // A non-Parent peer shows the monitoring icon while monitorFlag is set; a
                    // Parent peer always shows the communication icon.
                    if ( peerType != PCApp.Logic.PeerType.Parent ) {
                        if ( monitorFlag ) { // 遠隔監視中判定
                            bmpConnect = new Bitmap(imgListConnect.Images[2]); // 緑_MONITOR
                        } else {
                            bmpConnect = new Bitmap(imgListConnect.Images[4]); // 緑_COMMUNICAZIONE
                        }
                    } else {
                        bmpConnect = new Bitmap(imgListConnect.Images[4]); // 緑_COMMUNICAZIONE
                    }
                    break;

                case ConnectionStatus.Getcall: //呼出し中等
                    if ( peerType != PCApp.Logic.PeerType.Parent )  //子側
                    {
                        // callCount indexes a 20-image list, so it must lie between 0 and 19.
                        bmpConnect = new Bitmap(imgListCallDoor.Images[callCount]);
                    } else { //親側
                        bmpConnect = new Bitmap(imgListCallMaster.Images[callCount]);
                    }
                    break;

                case ConnectionStatus.Online:    // Stanby  
                    // A blue icon means a key file path is set; a null or empty path gives gray.
                    if ( keyFilePath != null && keyFilePath.Length>0) {
                        bmpConnect = PCApp.Properties.Resources._31_CON_ICON_BLUE;
                    } else {
                        bmpConnect = PCApp.Properties.Resources._31_CON_ICON_GRAY;
                    }
                    break;

                case ConnectionStatus.Trying:
                case ConnectionStatus.Ringing: // Double Call
                    bmpConnect = new Bitmap(imgListConnect.Images[3]); // 橙_RUF
                    break;
            }

            // Invalidation only queues a repaint; picConnect_Paint then draws bmpConnect.
            picConnect.Invalidate();
        }


        //***************************
        //*		アドレス設定         *
        //***************************
        public void SetIpAddress( string value ) {
            // Stored only; GetIpAddress, IsConnect, createConfigData and GetUserAccount read it
            // back.
            ipAddressText = value;
        }


		//***************************
		//*		No設定         *
		//***************************
		public void SetNo(string value)
		{
			No.Text = value;
			// Refresh repaints the label at once instead of waiting for the next paint cycle.
			No.Refresh();
		}

		//***************************
		//*		アダプタ名設定     *
		//***************************
		public void SetAdapterName( string value){
				// Called off the UI thread, this re-enters itself on the UI thread through Invoke
				// and blocks until that call finishes.
				if (this.AdapterName.InvokeRequired) {
					SetAdapterNameCallback d = new SetAdapterNameCallback(SetAdapterName);
					this.Invoke(d, new object[] { value });
				} else {
					this.AdapterName.Text = value;

					System.Drawing.Font myfont = System.Windows.Forms.Control.DefaultFont;
					Graphics g = this.CreateGraphics();
					int horizontalDpi = (int)g.DpiX;
					g.Dispose();

					// A DPI above 96 or a default font taller than 12 pixels selects the smaller
					// pair of sizes, 8 and 12 point, instead of 11 and 15 point.
					if (horizontalDpi > 96 || myfont.Height > 12) { // It was Windows Vista or later
						// The number label follows the name's font; for example an 18-character
						// name at 120 DPI gets 8 point at miniSizePoint, and a 10-character one
						// gets 12 point at normalSizePoint.
						if ( value.Length >17) {
							this.AdapterName.Font = new System.Drawing.Font("MS UI Gothic", 8.0f);
							this.No.Font = new System.Drawing.Font("MS UI Gothic", 8.0f);
							this.AdapterName.Location = miniSizePoint;
						} else {
							this.AdapterName.Font = new System.Drawing.Font("MS UI Gothic", 12.0f);
							this.No.Font = new System.Drawing.Font("MS UI Gothic", 12.0f);
							this.AdapterName.Location = normalSizePoint;
						}
					} else { // Old windows dlls was in used
						if ( value.Length >17) {
							this.AdapterName.Font = new System.Drawing.Font("MS UI Gothic", 11.0f);
							this.No.Font = new System.Drawing.Font("MS UI Gothic", 11.0f);
							this.AdapterName.Location = miniSizePoint;
						} else {
							this.AdapterName.Font = new System.Drawing.Font("MS UI Gothic", 15.0f);
							this.No.Font = new System.Drawing.Font("MS UI Gothic", 15.0f);
							this.AdapterName.Location = normalSizePoint;
						}
					}

					this.AdapterName.Refresh();
				}
		}
		//***************************
		//*		No取得         *
		//***************************
		public string GetNo()
		{
			return No.Text;
		}

		//***************************
		//*		アドレス取得         *
		//***************************
		public string GetIpAddress()
		{
			return ipAddressText;
		}

        public string IpaddressPort{
			get
			{
				return ipaddressPort;
			} 
		}


		//***************************
		//*		アダプタ名取得         *
		//***************************
		public string GetAdapterName()
		{
			return AdapterName.Text;
		}

		//***************************
		//*     キャンバス描画時の動作 *
		//***************************
		void IpAdaptorListItem_Load(object sender, EventArgs e)
		{
		}

		//***************************
		//*   コネクションIconの描画   *
		//***************************
		void picConnect_Paint(object sender, PaintEventArgs e)
		{
			// In the designer bmpConnect has not been set yet, so drawing is skipped.
			if (this.DesignMode) return;
			e.Graphics.DrawImage(bmpConnect, 0, 0, ((PictureBox) sender).Size.Width,
				((PictureBox) sender).Size.Height);

			// For debug 
			if (statusString == null) {
				return;
			}
			// The overlay text is drawn in bold 8 point black at (12,12), and statusCount at
			// (100,12).
			Font myfont3 = new Font("MS UI Gothic", 8F, FontStyle.Bold);
			e.Graphics.DrawString(statusString, myfont3, Brushes.Black, 12, 12);
			if (statusCount != null){
				e.Graphics.DrawString(statusCount, myfont3, Brushes.Black, 100, 12);
			}
		}

		//***************************
		//*   sencerIcon 1の描画       *
		//***************************
		void picSensor1_Paint(object sender, PaintEventArgs e)
		{
			// Stretches the stored bitmap to the box, so a bitmap swapped in by SetSensor1 shows
			// on the next paint.
			e.Graphics.DrawImage(bmpSensor1, 0, 0, ((PictureBox) sender).Size.Width,
				((PictureBox) sender).Size.Height);
		}
		
		//***************************
		//*   sencerIcon 2の描画       *
		//***************************
		void picSensor2_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawImage(bmpSensor2, 0, 0, ((PictureBox) sender).Size.Width,
				((PictureBox) sender).Size.Height);
		}
		
		//***************************
		//*   sencerIcon 3の描画       *
		//***************************
		void picSensor3_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawImage(bmpSensor3, 0, 0, ((PictureBox) sender).Size.Width,
				((PictureBox) sender).Size.Height);
		}
		
		//***************************
		//*   sencerIcon 4の描画       *
		//***************************
		void picSensor4_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawImage(bmpSensor4, 0, 0, ((PictureBox) sender).Size.Width,
				((PictureBox) sender).Size.Height);
		}

		private void picSensor5_Paint(object sender, PaintEventArgs e)
		{
			// Draws the motion-sensor bitmap, which SetSensorM keeps up to date.
			e.Graphics.DrawImage(bmpSensorM, 0, 0, ((PictureBox) sender).Size.Width, ((PictureBox) sender)
				.Size.Height);
		}

		//***********************************************
		//**       Event for mouse single click         *
		//***********************************************
		public event MouseEventHandler ClickedAltanative{
			// Any number of handlers can be attached; each is called through m_clickedAltenative.
			add { m_clickedAltenative += value; }
			remove { m_clickedAltenative -= value; }
		}

		private void No_MouseDown(object sender, MouseEventArgs e)
		{
			// Every label and picture box sends its MouseDown here, so a press anywhere on the
			// entry reaches the owner with this entry as sender.
			m_clickedAltenative(this, e);
		}

		private MouseEventHandler m_clickedAltenative;

		//SetAdapterNameCallbackのデリゲートを宣言
		private delegate void SetAdapterNameCallback(string value);

		/// <summary>
		///     ディスプレイを更新するメソッド(for Native GUI access)
		/// </summary>
		public void InvalidateAdapterList(){
			// Re-applies the stored sensor flags so that each lamp's bitmap is chosen again and
			// repainted, then invalidates the whole entry.
			SetSensor1(sensor1);
			SetSensor2(sensor2);
			SetSensor3(sensor3);
			SetSensor4(sensor4);
			SetSensorM(sensorM);
			this.Invalidate();
		}

		//***************************
		//*   ipAdapterInfo取得      *
		//***************************
		public IpAdapterConfig createConfigData()
		{
			// Builds a save record; name, number, registration flag, key file path and location
			// are always written.
			IpAdapterConfig data = new IpAdapterConfig();
			data.adapterName = AdapterName.Text;
			data.name = this.Name;
			data.no = No.Text;
			data.regFlag = regFlag;
			// These defaults stand unless the entry is registered.
			data.ipAddress = "";
			data.userId = "";
			data.userPass = "";
			data.portNum = "5060";
			data.nic = "";
			data.keyFilePath = keyFilePath;
			data.upnpConnectType = NatTravarsalType.UPnP;
			data.sipPcPort = "10000";
			data.videoPcPort = "30002";
			data.voicePcPort = "20002";
			data.wanIpAddress = "";
			data.PcIpAddress = "";
			data.sipWanPort = "10000";
			data.videoWanPort = "30002";
			data.voiceWanPort = "20002";
			data.Location = this.Location;

			// Only a registered entry saves its real address, NIC, ports, NAT type and
			// credentials; webPortNum and sipPassword are set only in this branch.
			if (data.regFlag) {
				data.ipAddress = ipAddressText;
				data.nic = nic;
				data.portNum = portNum;
				data.webPortNum = webPortNum;
				data.userId = userId;
				data.userPass = userPass;
				data.sipPassword = SipPassWord;
				data.upnpConnectType = upnpConnectType;
				data.sipPcPort = sipPcPort;
				data.videoPcPort = videoPcPort;
				data.voicePcPort = voicePcPort;
				data.wanIpAddress = wanIpAddress;
				data.PcIpAddress = PcIpAddress;
				data.sipWanPort = sipWanPort;
				data.videoWanPort = videoWanPort;
				data.voiceWanPort = voiceWanPort;
			}
			return data;
		}

		private void AdaptorName_Click(object sender, EventArgs e)
		{
		}

        #region "Blinking"
        // Master SlavePanel画像の点滅開始を管理
        public void BlinkingBeginn()
		{
            // The timer belongs to the UI thread, so a call from another thread is handed to it
            // and waits there.
            if ( this.InvokeRequired ) {
                TimeBlinkCallBack d = new TimeBlinkCallBack(BlinkingBeginn);
                this.Invoke(d);

            } else {
               // Starting an already running timer keeps it running.
               timerBlink.Start();
            }
		}

		//  Master Slave Panel画像の点滅終了を管理
		public void BlinkingEnd()
		{
            if ( this.InvokeRequired ) {
                TimeBlinkCallBack d = new TimeBlinkCallBack(BlinkingEnd);
                this.Invoke(d);
            } else {
               timerBlink.Stop();
               // Stopping alone would leave whichever blink frame was drawn last, so the icon is
               // rebuilt from the current status.
               SetStatusIcon(StatusIconNo);
            }
		}

		//点滅間で適応するコールバックを記述
        private delegate void TimeBlinkCallBack();

		//***************************
		//*         Timerイベント    *
		//***************************
		void timerBlink_Tick(object sender, EventArgs e)
		{
			// With the 1000 ms interval, the icon shows the door-call image at 1 s, the green
			// communication image at 2 s, the call image again at 3 s, and so on.
			if (blinkFlag){
               bmpConnect = new Bitmap(imgListCallDoor.Images[callCount]);
			} else {
				bmpConnect = new Bitmap(imgListConnect.Images[4]); // 緑_COMMUNICAZIONE
			}
			blinkFlag = !blinkFlag;

			// Only the picture box is invalidated; picConnect_Paint draws the new frame.
			picConnect.Invalidate();
		}
		#endregion


		/// <summary>
		/// Returns false on the first SIP password, address, port or web port that is null or
		/// empty, so the entry counts as usable only when all of them are filled.
		/// </summary>
		public bool IsConnect() {
			if (sipPassWord == null){
				return false;
			}
			if (sipPassWord.Length == 0){
				return false;
			}
			if (ipAddressText == null){
				return false;
			}
			if (ipAddressText.Length == 0){
				return false;
			}
			if (portNum == null){
				return false;
			}
			if (portNum.Length == 0){
				return false;
			}
			if (webPortNum == null){
				return false;
			}
			if (webPortNum.Length == 0){
				return false;
			}
            // In FixedPort mode the eight PC and WAN values must also be non-empty; their Length
            // is read directly, so none of them may be null here.
            if ( upnpConnectType == NatTravarsalType.FixedPort ) {
				if (PcIpAddress.Length == 0){
					return false;
				}
				if (videoPcPort.Length == 0){
					return false;
				}
				if (voicePcPort.Length == 0){
					return false;
				}
				if (sipPcPort.Length == 0){
					return false;
				}

				if (wanIpAddress.Length == 0){
					return false;
				}
				if (videoWanPort.Length == 0){
					return false;
				}
				if (voiceWanPort.Length == 0){
					return false;
				}
				if (sipWanPort.Length == 0){
					return false;
				}
			}
			return true;
		}

		//接続先のパスワード取得
		public AccountInfo GetUserAccount(bool sipconect)
		{
			// Chooses the credentials: sipconect true takes the SIP password with the fixed user
			// name "200", and false takes UserId and UserPass.
			AccountInfo acc = new AccountInfo();
			if (sipconect){
				acc.passWord = sipPassWord;
				acc.userName = "200";
			} else {
				acc.passWord = UserPass;
				acc.userName = UserId;
			}
			// The same address serves as both the SIP target domain and the server IP.
			acc.sipTargetServiceDomain = GetIpAddress();
			acc.serverIpAddress = GetIpAddress();
			// portNum must hold a decimal integer, or int.Parse throws; IsConnect checks only that
			// it is non-empty.
			acc.serverPortNumber = int.Parse(portNum);
			acc.natTravarsalType = upnpConnectType;

			// External and internal addresses and ports are filled only for FixedPort, and each
			// port string is parsed with int.Parse.
			if (acc.natTravarsalType == NatTravarsalType.FixedPort)
			{
				acc.fixedExternalIP = wanIpAddress;
				acc.fixedExternalSipPort = int.Parse(sipWanPort);
				acc.fixedExternalVideoPort = int.Parse(videoWanPort);
				acc.fixedExternalAudioPort = int.Parse(voiceWanPort);

				acc.fixedInternalIP = PcIpAddress; 
				acc.fixedInternalSipPort = int.Parse(sipPcPort);
				acc.fixedInternalVideoPort = int.Parse(videoPcPort);
				acc.fixedInternalAudioPort = int.Parse(voicePcPort);
			}
			acc.networkAdapterName = nic;
			return acc;
		}

		/// <summary>
		///   キーが押されたとき
		/// </summary>
		public event KeyEventHandler KeyDownAlternative{
			// Lets the owner receive key presses made while this entry has focus.
			add { m_keyDownAlternative += value; }
			remove { m_keyDownAlternative -= value; }
		}

		/// <summary>
		///   キーが話されたとき
		/// </summary>
		public event KeyEventHandler KeyUpAlternative{
			add { m_keyUpAlternative += value; }
			remove { m_keyUpAlternative -= value; }
		}

		/// <summary>
		///  キーを押されたときのイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void IpAdapterListItem_KeyDown(object sender, KeyEventArgs e){
			//フォーカスを取得してイベント処理
			if (m_keyDownAlternative != null){
				// Forwards the original sender, not this entry, and does nothing when no handler
				// is attached.
				m_keyDownAlternative(sender, e);
			}
		}

		/// <summary>
		///  キーから手をはなしたときのイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void IpAdapterListItem_KeyUp(object sender, KeyEventArgs e){
			//フォーカスを取得してイベント処理
			if (m_keyUpAlternative != null){
				// Same forwarding rule as the key-down handler.
				m_keyUpAlternative(sender, e);
			}
		}

		/// <summary>
		///  Return designmode True or false
		/// </summary>
		private bool DesignMode{
			get
			{
				// base.DesignMode is true only for a control sited directly on the designer, so a
				// nested entry would report false without the walk below.
				bool isDesignMode = base.DesignMode;

				// Walks up the parent chain and stops as soon as any ancestor's site reports
				// design mode.
				for (Control ctrl = this.Parent; !isDesignMode && ctrl != null; ctrl = ctrl.Parent)
				{
					ISite site = ctrl.Site;
					if (site != null)
					{
						isDesignMode |= site.DesignMode;
					}
				}
				return isDesignMode;
			}
		}

		/// <summary>
		/// Starts as Parent; SetStatusIcon picks the master or door image set and the monitoring
		/// icon from this value.
		/// </summary>
		public PCApp.Logic.PeerType peerType = PCApp.Logic.PeerType.Parent;

		/// <summary>
		/// Backing delegates for the alternative key events; a null value means no one has
		/// subscribed.
		/// </summary>
		KeyEventHandler m_keyDownAlternative;

		KeyEventHandler m_keyUpAlternative;
	}
}
