namespace PCApp.Forms {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using PCApp.Logic;
    using MyResources = Properties.Resources;
    using System.Threading;
    using System.Collections.Generic;
    using System.Text;
    
    public partial class OperationForm : Form {
        #region デザイナによって生成されたコード 
        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。 
        /// このメソッドの内容をコード エディタで変更しないでください。 
        /// </summary> 
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OperationForm));
            this.panel1 = new PCApp.Forms.DragablePanel();
            this.MsgLabel = new System.Windows.Forms.Label();
            this.version = new System.Windows.Forms.Label();
            this.picMessage = new System.Windows.Forms.PictureBox();
            this.picZoomW = new System.Windows.Forms.PictureBox();
            this.picPanTilt = new System.Windows.Forms.PictureBox();
            this.picOption = new System.Windows.Forms.PictureBox();
            this.picAdjust = new System.Windows.Forms.PictureBox();
            this.picCloseA = new System.Windows.Forms.PictureBox();
            this.picMaxA = new System.Windows.Forms.PictureBox();
            this.picMinA = new System.Windows.Forms.PictureBox();
            this.labelT03 = new System.Windows.Forms.Label();
            this.picPcSetting = new System.Windows.Forms.PictureBox();
            this.picPlay = new System.Windows.Forms.PictureBox();
            this.picRec = new System.Windows.Forms.PictureBox();
            this.picOff = new System.Windows.Forms.PictureBox();
            this.picTalk = new System.Windows.Forms.PictureBox();
            this.picMonitor = new System.Windows.Forms.PictureBox();
            this.picCall = new System.Windows.Forms.PictureBox();
            this.picKey = new System.Windows.Forms.PictureBox();
            this.picVideo = new System.Windows.Forms.PictureBox();
            this.picSensor = new System.Windows.Forms.PictureBox();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.picBar = new System.Windows.Forms.PictureBox();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.picDown = new System.Windows.Forms.PictureBox();
            this.picUp = new System.Windows.Forms.PictureBox();
            this.picSettings = new System.Windows.Forms.PictureBox();
            this.picMinB = new System.Windows.Forms.PictureBox();
            this.picReduce = new System.Windows.Forms.PictureBox();
            this.picCloseB = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.connectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DesConectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.regKeyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.timerPlay = new System.Windows.Forms.Timer(this.components);
            this.labelB01 = new System.Windows.Forms.Label();
            this.labelB02 = new System.Windows.Forms.Label();
            this.labelB03 = new System.Windows.Forms.Label();
            this.labelB04 = new System.Windows.Forms.Label();
            this.labelT01 = new System.Windows.Forms.Label();
            this.labelT02 = new System.Windows.Forms.Label();
            this.labelT04A = new System.Windows.Forms.Label();
            this.labelT04B = new System.Windows.Forms.Label();
            this.labelT05 = new System.Windows.Forms.Label();
            this.labelT07 = new System.Windows.Forms.Label();
            this.labelT06 = new System.Windows.Forms.Label();
            this.labelT08 = new System.Windows.Forms.Label();
            this.labelT09 = new System.Windows.Forms.Label();
            this.labelT10 = new System.Windows.Forms.Label();
            this.labelDelMsg = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.ipAdapterListItem18 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem16 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem19 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem17 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem14 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem13 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem15 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem11 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem12 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem10 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem7 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem9 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem5 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem8 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem6 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem0 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem4 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem3 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem2 = new PCApp.Forms.IpAdapterListItem();
            this.ipAdapterListItem1 = new PCApp.Forms.IpAdapterListItem();
            this.keyBtnTimer = new System.Windows.Forms.Timer(this.components);
            this.optionBtnTimer = new System.Windows.Forms.Timer(this.components);
            this.AdjustBtnTimer = new System.Windows.Forms.Timer(this.components);
            this.zoomBtnTimer = new System.Windows.Forms.Timer(this.components);
            this.pantiltBtnTimer = new System.Windows.Forms.Timer(this.components);
            this.callBtnTimer = new System.Windows.Forms.Timer(this.components);
            this.pseudoPressTalkTimer = new System.Windows.Forms.Timer(this.components);
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMessage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picZoomW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPanTilt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOption)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picAdjust)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCloseA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMaxA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMinA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPcSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPlay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOff)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTalk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMonitor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCall)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picKey)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picVideo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSensor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMinB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picReduce)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCloseB)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = global::PCApp.Properties.Resources._25_BACKIMAGE_MIN;
            this.panel1.Controls.Add(this.MsgLabel);
            this.panel1.Controls.Add(this.version);
            this.panel1.Controls.Add(this.picMessage);
            this.panel1.Controls.Add(this.picZoomW);
            this.panel1.Controls.Add(this.picPanTilt);
            this.panel1.Controls.Add(this.picOption);
            this.panel1.Controls.Add(this.picAdjust);
            this.panel1.Controls.Add(this.picCloseA);
            this.panel1.Controls.Add(this.picMaxA);
            this.panel1.Controls.Add(this.picMinA);
            this.panel1.Controls.Add(this.labelT03);
            this.panel1.Controls.Add(this.picPcSetting);
            this.panel1.Controls.Add(this.picPlay);
            this.panel1.Controls.Add(this.picRec);
            this.panel1.Controls.Add(this.picOff);
            this.panel1.Controls.Add(this.picTalk);
            this.panel1.Controls.Add(this.picMonitor);
            this.panel1.Controls.Add(this.picCall);
            this.panel1.Controls.Add(this.picKey);
            this.panel1.Controls.Add(this.picVideo);
            this.panel1.Controls.Add(this.picSensor);
            this.panel1.Controls.Add(this.picTitle);
            this.panel1.Controls.Add(this.picIcon);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // MsgLabel
            // 
            this.MsgLabel.BackColor = System.Drawing.Color.Transparent;
            this.MsgLabel.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.MsgLabel, "MsgLabel");
            this.MsgLabel.Name = "MsgLabel";
            this.MsgLabel.UseMnemonic = false;
            // 
            // version
            // 
            resources.ApplyResources(this.version, "version");
            this.version.BackColor = System.Drawing.Color.Transparent;
            this.version.Name = "version";
            // 
            // picMessage
            // 
            this.picMessage.Image = global::PCApp.Properties.Resources.messageView;
            resources.ApplyResources(this.picMessage, "picMessage");
            this.picMessage.Name = "picMessage";
            this.picMessage.TabStop = false;
            this.picMessage.Paint += new System.Windows.Forms.PaintEventHandler(this.picMessage_Paint);
            // 
            // picZoomW
            // 
            this.picZoomW.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picZoomW, "picZoomW");
            this.picZoomW.Name = "picZoomW";
            this.picZoomW.TabStop = false;
            this.toolTip.SetToolTip(this.picZoomW, resources.GetString("picZoomW.ToolTip"));
            this.picZoomW.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picZoomW_MouseMove);
            this.picZoomW.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picZoomW_MouseClick);
            this.picZoomW.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picZoomW_MouseDown);
            this.picZoomW.Paint += new System.Windows.Forms.PaintEventHandler(this.picZoomW_Paint);
            this.picZoomW.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picZoomW_MouseUp);
            // 
            // picPanTilt
            // 
            this.picPanTilt.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picPanTilt, "picPanTilt");
            this.picPanTilt.Name = "picPanTilt";
            this.picPanTilt.TabStop = false;
            this.toolTip.SetToolTip(this.picPanTilt, resources.GetString("picPanTilt.ToolTip"));
            this.picPanTilt.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picPanTilt_MouseMove);
            this.picPanTilt.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picPanTilt_MouseClick);
            this.picPanTilt.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picPanTilt_MouseDown);
            this.picPanTilt.Paint += new System.Windows.Forms.PaintEventHandler(this.picPanTilt_Paint);
            this.picPanTilt.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picPanTilt_MouseUp);
            // 
            // picOption
            // 
            this.picOption.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picOption, "picOption");
            this.picOption.Name = "picOption";
            this.picOption.TabStop = false;
            this.toolTip.SetToolTip(this.picOption, resources.GetString("picOption.ToolTip"));
            this.picOption.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picOption_MouseMove);
            this.picOption.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picOption_MouseClick);
            this.picOption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picOption_MouseDown);
            this.picOption.Paint += new System.Windows.Forms.PaintEventHandler(this.picOption_Paint);
            this.picOption.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picOption_MouseUp);
            // 
            // picAdjust
            // 
            this.picAdjust.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picAdjust, "picAdjust");
            this.picAdjust.Name = "picAdjust";
            this.picAdjust.TabStop = false;
            this.toolTip.SetToolTip(this.picAdjust, resources.GetString("picAdjust.ToolTip"));
            this.picAdjust.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picAdjust_MouseMove);
            this.picAdjust.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picAdjust_MouseClick);
            this.picAdjust.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picAdjust_MouseDown);
            this.picAdjust.Paint += new System.Windows.Forms.PaintEventHandler(this.picAdjust_Paint);
            this.picAdjust.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picAdjust_MouseUp);
            // 
            // picCloseA
            // 
            this.picCloseA.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picCloseA, "picCloseA");
            this.picCloseA.Name = "picCloseA";
            this.picCloseA.TabStop = false;
            this.toolTip.SetToolTip(this.picCloseA, resources.GetString("picCloseA.ToolTip"));
            this.picCloseA.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picCloseA_MouseMove);
            this.picCloseA.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picCloseA_MouseClick);
            this.picCloseA.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picCloseA_MouseDown);
            this.picCloseA.Paint += new System.Windows.Forms.PaintEventHandler(this.picCloseA_Paint);
            this.picCloseA.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picCloseA_MouseUp);
            // 
            // picMaxA
            // 
            this.picMaxA.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picMaxA, "picMaxA");
            this.picMaxA.Name = "picMaxA";
            this.picMaxA.TabStop = false;
            this.toolTip.SetToolTip(this.picMaxA, resources.GetString("picMaxA.ToolTip"));
            this.picMaxA.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picMaxA_MouseMove);
            this.picMaxA.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picMaxA_MouseClick);
            this.picMaxA.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picMaxA_MouseDown);
            this.picMaxA.Paint += new System.Windows.Forms.PaintEventHandler(this.picMaxA_Paint);
            this.picMaxA.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picMaxA_MouseUp);
            // 
            // picMinA
            // 
            this.picMinA.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picMinA, "picMinA");
            this.picMinA.Name = "picMinA";
            this.picMinA.TabStop = false;
            this.toolTip.SetToolTip(this.picMinA, resources.GetString("picMinA.ToolTip"));
            this.picMinA.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picMinA_MouseMove);
            this.picMinA.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picMinA_MouseClick);
            this.picMinA.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picMinA_MouseDown);
            this.picMinA.Paint += new System.Windows.Forms.PaintEventHandler(this.picMinA_Paint);
            this.picMinA.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picMinA_MouseUp);
            // 
            // labelT03
            // 
            resources.ApplyResources(this.labelT03, "labelT03");
            this.labelT03.Name = "labelT03";
            this.labelT03.Tag = "";
            // 
            // picPcSetting
            // 
            this.picPcSetting.Image = global::PCApp.Properties.Resources._15_PC_SETTING_BUTTON_n;
            resources.ApplyResources(this.picPcSetting, "picPcSetting");
            this.picPcSetting.Name = "picPcSetting";
            this.picPcSetting.TabStop = false;
            this.toolTip.SetToolTip(this.picPcSetting, resources.GetString("picPcSetting.ToolTip"));
            this.picPcSetting.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picPcSetting_MouseMove);
            this.picPcSetting.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picPcSetting_MouseClick);
            this.picPcSetting.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picPcSetting_MouseDown);
            this.picPcSetting.Paint += new System.Windows.Forms.PaintEventHandler(this.picPcSetting_Paint);
            this.picPcSetting.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picPcSetting_MouseUp);
            // 
            // picPlay
            // 
            this.picPlay.Image = global::PCApp.Properties.Resources._14_PLAY_BUTTON_off;
            resources.ApplyResources(this.picPlay, "picPlay");
            this.picPlay.Name = "picPlay";
            this.picPlay.TabStop = false;
            this.toolTip.SetToolTip(this.picPlay, resources.GetString("picPlay.ToolTip"));
            this.picPlay.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picPlay_MouseMove);
            this.picPlay.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picPlay_MouseClick);
            this.picPlay.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picPlay_MouseDown);
            this.picPlay.Paint += new System.Windows.Forms.PaintEventHandler(this.picPlay_Paint);
            this.picPlay.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picPlay_MouseUp);
            // 
            // picRec
            // 
            this.picRec.Image = global::PCApp.Properties.Resources._13_1_REC_BUTTON_n;
            resources.ApplyResources(this.picRec, "picRec");
            this.picRec.Name = "picRec";
            this.picRec.TabStop = false;
            this.toolTip.SetToolTip(this.picRec, resources.GetString("picRec.ToolTip"));
            this.picRec.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picRec_MouseMove);
            this.picRec.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.picRec_MouseDoubleClick);
            this.picRec.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picRec_MouseClick);
            this.picRec.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picRec_MouseDown);
            this.picRec.Paint += new System.Windows.Forms.PaintEventHandler(this.picRec_Paint);
            this.picRec.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picRec_MouseUp);
            // 
            // picOff
            // 
            this.picOff.Image = global::PCApp.Properties.Resources._10_OFF_BUTTON_n;
            resources.ApplyResources(this.picOff, "picOff");
            this.picOff.Name = "picOff";
            this.picOff.TabStop = false;
            this.toolTip.SetToolTip(this.picOff, resources.GetString("picOff.ToolTip"));
            this.picOff.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picOff_MouseMove);
            this.picOff.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picOff_MouseClick);
            this.picOff.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picOff_MouseDown);
            this.picOff.Paint += new System.Windows.Forms.PaintEventHandler(this.picOff_Paint);
            this.picOff.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picOff_MouseUp);
            // 
            // picTalk
            // 
            this.picTalk.Image = global::PCApp.Properties.Resources._9_TALK_BUTTON_n;
            resources.ApplyResources(this.picTalk, "picTalk");
            this.picTalk.Name = "picTalk";
            this.picTalk.TabStop = false;
            this.toolTip.SetToolTip(this.picTalk, resources.GetString("picTalk.ToolTip"));
            this.picTalk.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picTalk_MouseMove);
            this.picTalk.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picTalk_MouseClick);
            this.picTalk.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picTalk_MouseDown);
            this.picTalk.Paint += new System.Windows.Forms.PaintEventHandler(this.picTalk_Paint);
            this.picTalk.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picTalk_MouseUp);
            // 
            // picMonitor
            // 
            this.picMonitor.Image = global::PCApp.Properties.Resources._8_MONITOR_BUTTON_n;
            resources.ApplyResources(this.picMonitor, "picMonitor");
            this.picMonitor.Name = "picMonitor";
            this.picMonitor.TabStop = false;
            this.toolTip.SetToolTip(this.picMonitor, resources.GetString("picMonitor.ToolTip"));
            this.picMonitor.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picMonitor_MouseMove);
            this.picMonitor.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picMonitor_MouseClick);
            this.picMonitor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picMonitor_MouseDown);
            this.picMonitor.Paint += new System.Windows.Forms.PaintEventHandler(this.picMonitor_Paint);
            this.picMonitor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picMonitor_MouseUp);
            // 
            // picCall
            // 
            this.picCall.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picCall, "picCall");
            this.picCall.Name = "picCall";
            this.picCall.TabStop = false;
            this.toolTip.SetToolTip(this.picCall, resources.GetString("picCall.ToolTip"));
            this.picCall.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picCall_MouseMove);
            this.picCall.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picCall_MouseClick);
            this.picCall.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picCall_MouseDown);
            this.picCall.Paint += new System.Windows.Forms.PaintEventHandler(this.picCall_Paint);
            this.picCall.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picCall_MouseUp);
            // 
            // picKey
            // 
            this.picKey.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picKey, "picKey");
            this.picKey.Name = "picKey";
            this.picKey.TabStop = false;
            this.toolTip.SetToolTip(this.picKey, resources.GetString("picKey.ToolTip"));
            this.picKey.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picKey_MouseMove);
            this.picKey.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picKey_MouseDown);
            this.picKey.Paint += new System.Windows.Forms.PaintEventHandler(this.picKey_Paint);
            this.picKey.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picKey_MouseUp);
            // 
            // picVideo
            // 
            this.picVideo.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.picVideo, "picVideo");
            this.picVideo.Name = "picVideo";
            this.picVideo.TabStop = false;
            // 
            // picSensor
            // 
            this.picSensor.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picSensor, "picSensor");
            this.picSensor.Name = "picSensor";
            this.picSensor.TabStop = false;
            this.picSensor.Paint += new System.Windows.Forms.PaintEventHandler(this.picSensor_Paint);
            // 
            // picTitle
            // 
            this.picTitle.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picTitle, "picTitle");
            this.picTitle.Name = "picTitle";
            this.picTitle.TabStop = false;
            this.picTitle.Paint += new System.Windows.Forms.PaintEventHandler(this.picTitle_Paint);
            // 
            // picIcon
            // 
            this.picIcon.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picIcon, "picIcon");
            this.picIcon.Name = "picIcon";
            this.picIcon.TabStop = false;
            this.picIcon.Paint += new System.Windows.Forms.PaintEventHandler(this.picIcon_Paint);
            // 
            // picBar
            // 
            this.picBar.Image = global::PCApp.Properties.Resources._16_LIST_BAR;
            resources.ApplyResources(this.picBar, "picBar");
            this.picBar.Name = "picBar";
            this.picBar.TabStop = false;
            // 
            // pictureBox8
            // 
            this.pictureBox8.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.pictureBox8, "pictureBox8");
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.TabStop = false;
            // 
            // picDown
            // 
            this.picDown.Image = global::PCApp.Properties.Resources._17_DOWN_BUTTON_n;
            resources.ApplyResources(this.picDown, "picDown");
            this.picDown.Name = "picDown";
            this.picDown.TabStop = false;
            this.toolTip.SetToolTip(this.picDown, resources.GetString("picDown.ToolTip"));
            this.picDown.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picDown_MouseMove);
            this.picDown.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picDown_MouseClick);
            this.picDown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picDown_MouseDown);
            this.picDown.Paint += new System.Windows.Forms.PaintEventHandler(this.picDown_Paint);
            this.picDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picDown_MouseUp);
            // 
            // picUp
            // 
            this.picUp.Image = global::PCApp.Properties.Resources._18_UP_BUTTON_n;
            resources.ApplyResources(this.picUp, "picUp");
            this.picUp.Name = "picUp";
            this.picUp.TabStop = false;
            this.toolTip.SetToolTip(this.picUp, resources.GetString("picUp.ToolTip"));
            this.picUp.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picUp_MouseMove);
            this.picUp.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picUp_MouseClick);
            this.picUp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picUp_MouseDown);
            this.picUp.Paint += new System.Windows.Forms.PaintEventHandler(this.picUp_Paint);
            this.picUp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picUp_MouseUp);
            // 
            // picSettings
            // 
            this.picSettings.Image = global::PCApp.Properties.Resources._19_SETTING_BUTTON_n;
            resources.ApplyResources(this.picSettings, "picSettings");
            this.picSettings.Name = "picSettings";
            this.picSettings.TabStop = false;
            this.toolTip.SetToolTip(this.picSettings, resources.GetString("picSettings.ToolTip"));
            this.picSettings.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picSettings_MouseMove);
            this.picSettings.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picSettings_MouseClick);
            this.picSettings.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picSettings_MouseDown);
            this.picSettings.Paint += new System.Windows.Forms.PaintEventHandler(this.picSettings_Paint);
            this.picSettings.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picSettings_MouseUp);
            // 
            // picMinB
            // 
            this.picMinB.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picMinB, "picMinB");
            this.picMinB.Name = "picMinB";
            this.picMinB.TabStop = false;
            this.toolTip.SetToolTip(this.picMinB, resources.GetString("picMinB.ToolTip"));
            this.picMinB.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picMinB_MouseMove);
            this.picMinB.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picMinB_MouseClick);
            this.picMinB.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picMinB_MouseDown);
            this.picMinB.Paint += new System.Windows.Forms.PaintEventHandler(this.picMinB_Paint);
            this.picMinB.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picMinB_MouseUp);
            // 
            // picReduce
            // 
            this.picReduce.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picReduce, "picReduce");
            this.picReduce.Name = "picReduce";
            this.picReduce.TabStop = false;
            this.toolTip.SetToolTip(this.picReduce, resources.GetString("picReduce.ToolTip"));
            this.picReduce.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picReduce_MouseMove);
            this.picReduce.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picReduce_MouseClick);
            this.picReduce.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picReduce_MouseDown);
            this.picReduce.Paint += new System.Windows.Forms.PaintEventHandler(this.picReduce_Paint);
            this.picReduce.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picReduce_MouseUp);
            // 
            // picCloseB
            // 
            this.picCloseB.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picCloseB, "picCloseB");
            this.picCloseB.Name = "picCloseB";
            this.picCloseB.TabStop = false;
            this.toolTip.SetToolTip(this.picCloseB, resources.GetString("picCloseB.ToolTip"));
            this.picCloseB.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picCloseB_MouseMove);
            this.picCloseB.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picCloseB_MouseClick);
            this.picCloseB.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picCloseB_MouseDown);
            this.picCloseB.Paint += new System.Windows.Forms.PaintEventHandler(this.picCloseB_Paint);
            this.picCloseB.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picCloseB_MouseUp);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToolStripMenuItem,
            this.DesConectToolStripMenuItem,
            this.toolStripSeparator1,
            this.regKeyToolStripMenuItem,
            this.toolStripSeparator2,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opened += new System.EventHandler(this.contextMenuStrip1_Opened);
            this.contextMenuStrip1.MouseLeave += new System.EventHandler(this.contextMenuStrip1_MouseLeave);
            // 
            // connectToolStripMenuItem
            // 
            this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            resources.ApplyResources(this.connectToolStripMenuItem, "connectToolStripMenuItem");
            this.connectToolStripMenuItem.Click += new System.EventHandler(this.connectToolStripMenuItem_Click);
            // 
            // DesConectToolStripMenuItem
            // 
            this.DesConectToolStripMenuItem.Name = "DesConectToolStripMenuItem";
            resources.ApplyResources(this.DesConectToolStripMenuItem, "DesConectToolStripMenuItem");
            this.DesConectToolStripMenuItem.Click += new System.EventHandler(this.ModToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // regKeyToolStripMenuItem
            // 
            this.regKeyToolStripMenuItem.Name = "regKeyToolStripMenuItem";
            resources.ApplyResources(this.regKeyToolStripMenuItem, "regKeyToolStripMenuItem");
            this.regKeyToolStripMenuItem.Click += new System.EventHandler(this.regKeyToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.OnClickDeleteContextMenu);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 160;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            resources.ApplyResources(this.notifyIcon1, "notifyIcon1");
            this.notifyIcon1.BalloonTipClosed += new System.EventHandler(this.notifyIcon1_BalloonTipClosed_1);
            this.notifyIcon1.BalloonTipClicked += new System.EventHandler(this.notifyIcon1_BalloonTipClicked_1);
            // 
            // timerPlay
            // 
            this.timerPlay.Enabled = true;
            this.timerPlay.Interval = 1000;
            this.timerPlay.Tick += new System.EventHandler(this.timerPlay_Tick);
            // 
            // labelB01
            // 
            resources.ApplyResources(this.labelB01, "labelB01");
            this.labelB01.Name = "labelB01";
            // 
            // labelB02
            // 
            resources.ApplyResources(this.labelB02, "labelB02");
            this.labelB02.Name = "labelB02";
            // 
            // labelB03
            // 
            resources.ApplyResources(this.labelB03, "labelB03");
            this.labelB03.Name = "labelB03";
            // 
            // labelB04
            // 
            resources.ApplyResources(this.labelB04, "labelB04");
            this.labelB04.Name = "labelB04";
            // 
            // labelT01
            // 
            resources.ApplyResources(this.labelT01, "labelT01");
            this.labelT01.Name = "labelT01";
            // 
            // labelT02
            // 
            resources.ApplyResources(this.labelT02, "labelT02");
            this.labelT02.Name = "labelT02";
            // 
            // labelT04A
            // 
            resources.ApplyResources(this.labelT04A, "labelT04A");
            this.labelT04A.Name = "labelT04A";
            // 
            // labelT04B
            // 
            resources.ApplyResources(this.labelT04B, "labelT04B");
            this.labelT04B.Name = "labelT04B";
            // 
            // labelT05
            // 
            resources.ApplyResources(this.labelT05, "labelT05");
            this.labelT05.Name = "labelT05";
            this.labelT05.Tag = "";
            // 
            // labelT07
            // 
            resources.ApplyResources(this.labelT07, "labelT07");
            this.labelT07.Name = "labelT07";
            this.labelT07.Tag = "";
            // 
            // labelT06
            // 
            resources.ApplyResources(this.labelT06, "labelT06");
            this.labelT06.Name = "labelT06";
            this.labelT06.Tag = "";
            // 
            // labelT08
            // 
            resources.ApplyResources(this.labelT08, "labelT08");
            this.labelT08.Name = "labelT08";
            this.labelT08.Tag = "";
            // 
            // labelT09
            // 
            resources.ApplyResources(this.labelT09, "labelT09");
            this.labelT09.Name = "labelT09";
            this.labelT09.Tag = "";
            // 
            // labelT10
            // 
            resources.ApplyResources(this.labelT10, "labelT10");
            this.labelT10.Name = "labelT10";
            this.labelT10.Tag = "";
            // 
            // labelDelMsg
            // 
            resources.ApplyResources(this.labelDelMsg, "labelDelMsg");
            this.labelDelMsg.Name = "labelDelMsg";
            this.labelDelMsg.Tag = "";
            // 
            // ipAdapterListItem18
            // 
            this.ipAdapterListItem18.AlarmFlag = false;
            this.ipAdapterListItem18.AlarmRingTime = 30;
            this.ipAdapterListItem18.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem18.ConnectionID = 0;
            this.ipAdapterListItem18.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem18, "ipAdapterListItem18");
            this.ipAdapterListItem18.Name = "ipAdapterListItem18";
            this.ipAdapterListItem18.RegFlag = false;
            this.ipAdapterListItem18.Sensor1 = false;
            this.ipAdapterListItem18.Sensor2 = false;
            this.ipAdapterListItem18.Sensor3 = false;
            this.ipAdapterListItem18.Sensor4 = false;
            this.ipAdapterListItem18.SensorM = false;
            this.ipAdapterListItem18.SipPassWord = null;
            this.ipAdapterListItem18.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem18.TabStop = false;
            this.ipAdapterListItem18.UserId = null;
            this.ipAdapterListItem18.UserPass = null;
            this.ipAdapterListItem18.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem16
            // 
            this.ipAdapterListItem16.AlarmFlag = false;
            this.ipAdapterListItem16.AlarmRingTime = 30;
            this.ipAdapterListItem16.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem16.ConnectionID = 0;
            this.ipAdapterListItem16.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem16, "ipAdapterListItem16");
            this.ipAdapterListItem16.Name = "ipAdapterListItem16";
            this.ipAdapterListItem16.RegFlag = false;
            this.ipAdapterListItem16.Sensor1 = false;
            this.ipAdapterListItem16.Sensor2 = false;
            this.ipAdapterListItem16.Sensor3 = false;
            this.ipAdapterListItem16.Sensor4 = false;
            this.ipAdapterListItem16.SensorM = false;
            this.ipAdapterListItem16.SipPassWord = null;
            this.ipAdapterListItem16.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem16.TabStop = false;
            this.ipAdapterListItem16.UserId = null;
            this.ipAdapterListItem16.UserPass = null;
            this.ipAdapterListItem16.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem19
            // 
            this.ipAdapterListItem19.AlarmFlag = false;
            this.ipAdapterListItem19.AlarmRingTime = 30;
            this.ipAdapterListItem19.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem19.ConnectionID = 0;
            this.ipAdapterListItem19.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem19, "ipAdapterListItem19");
            this.ipAdapterListItem19.Name = "ipAdapterListItem19";
            this.ipAdapterListItem19.RegFlag = false;
            this.ipAdapterListItem19.Sensor1 = false;
            this.ipAdapterListItem19.Sensor2 = false;
            this.ipAdapterListItem19.Sensor3 = false;
            this.ipAdapterListItem19.Sensor4 = false;
            this.ipAdapterListItem19.SensorM = false;
            this.ipAdapterListItem19.SipPassWord = null;
            this.ipAdapterListItem19.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem19.TabStop = false;
            this.ipAdapterListItem19.UserId = null;
            this.ipAdapterListItem19.UserPass = null;
            this.ipAdapterListItem19.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem17
            // 
            this.ipAdapterListItem17.AlarmFlag = false;
            this.ipAdapterListItem17.AlarmRingTime = 30;
            this.ipAdapterListItem17.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem17.ConnectionID = 0;
            this.ipAdapterListItem17.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem17, "ipAdapterListItem17");
            this.ipAdapterListItem17.Name = "ipAdapterListItem17";
            this.ipAdapterListItem17.RegFlag = false;
            this.ipAdapterListItem17.Sensor1 = false;
            this.ipAdapterListItem17.Sensor2 = false;
            this.ipAdapterListItem17.Sensor3 = false;
            this.ipAdapterListItem17.Sensor4 = false;
            this.ipAdapterListItem17.SensorM = false;
            this.ipAdapterListItem17.SipPassWord = null;
            this.ipAdapterListItem17.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem17.TabStop = false;
            this.ipAdapterListItem17.UserId = null;
            this.ipAdapterListItem17.UserPass = null;
            this.ipAdapterListItem17.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem14
            // 
            this.ipAdapterListItem14.AlarmFlag = false;
            this.ipAdapterListItem14.AlarmRingTime = 30;
            this.ipAdapterListItem14.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem14.ConnectionID = 0;
            this.ipAdapterListItem14.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem14, "ipAdapterListItem14");
            this.ipAdapterListItem14.Name = "ipAdapterListItem14";
            this.ipAdapterListItem14.RegFlag = false;
            this.ipAdapterListItem14.Sensor1 = false;
            this.ipAdapterListItem14.Sensor2 = false;
            this.ipAdapterListItem14.Sensor3 = false;
            this.ipAdapterListItem14.Sensor4 = false;
            this.ipAdapterListItem14.SensorM = false;
            this.ipAdapterListItem14.SipPassWord = null;
            this.ipAdapterListItem14.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem14.TabStop = false;
            this.ipAdapterListItem14.UserId = null;
            this.ipAdapterListItem14.UserPass = null;
            this.ipAdapterListItem14.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem13
            // 
            this.ipAdapterListItem13.AlarmFlag = false;
            this.ipAdapterListItem13.AlarmRingTime = 30;
            this.ipAdapterListItem13.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem13.ConnectionID = 0;
            this.ipAdapterListItem13.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem13, "ipAdapterListItem13");
            this.ipAdapterListItem13.Name = "ipAdapterListItem13";
            this.ipAdapterListItem13.RegFlag = false;
            this.ipAdapterListItem13.Sensor1 = false;
            this.ipAdapterListItem13.Sensor2 = false;
            this.ipAdapterListItem13.Sensor3 = false;
            this.ipAdapterListItem13.Sensor4 = false;
            this.ipAdapterListItem13.SensorM = false;
            this.ipAdapterListItem13.SipPassWord = null;
            this.ipAdapterListItem13.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem13.TabStop = false;
            this.ipAdapterListItem13.UserId = null;
            this.ipAdapterListItem13.UserPass = null;
            this.ipAdapterListItem13.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem15
            // 
            this.ipAdapterListItem15.AlarmFlag = false;
            this.ipAdapterListItem15.AlarmRingTime = 30;
            this.ipAdapterListItem15.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem15.ConnectionID = 0;
            this.ipAdapterListItem15.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem15, "ipAdapterListItem15");
            this.ipAdapterListItem15.Name = "ipAdapterListItem15";
            this.ipAdapterListItem15.RegFlag = false;
            this.ipAdapterListItem15.Sensor1 = false;
            this.ipAdapterListItem15.Sensor2 = false;
            this.ipAdapterListItem15.Sensor3 = false;
            this.ipAdapterListItem15.Sensor4 = false;
            this.ipAdapterListItem15.SensorM = false;
            this.ipAdapterListItem15.SipPassWord = null;
            this.ipAdapterListItem15.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem15.TabStop = false;
            this.ipAdapterListItem15.UserId = null;
            this.ipAdapterListItem15.UserPass = null;
            this.ipAdapterListItem15.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem11
            // 
            this.ipAdapterListItem11.AlarmFlag = false;
            this.ipAdapterListItem11.AlarmRingTime = 30;
            this.ipAdapterListItem11.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem11.ConnectionID = 0;
            this.ipAdapterListItem11.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem11, "ipAdapterListItem11");
            this.ipAdapterListItem11.Name = "ipAdapterListItem11";
            this.ipAdapterListItem11.RegFlag = false;
            this.ipAdapterListItem11.Sensor1 = false;
            this.ipAdapterListItem11.Sensor2 = false;
            this.ipAdapterListItem11.Sensor3 = false;
            this.ipAdapterListItem11.Sensor4 = false;
            this.ipAdapterListItem11.SensorM = false;
            this.ipAdapterListItem11.SipPassWord = null;
            this.ipAdapterListItem11.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem11.TabStop = false;
            this.ipAdapterListItem11.UserId = null;
            this.ipAdapterListItem11.UserPass = null;
            this.ipAdapterListItem11.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem12
            // 
            this.ipAdapterListItem12.AlarmFlag = false;
            this.ipAdapterListItem12.AlarmRingTime = 30;
            this.ipAdapterListItem12.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem12.ConnectionID = 0;
            this.ipAdapterListItem12.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem12, "ipAdapterListItem12");
            this.ipAdapterListItem12.Name = "ipAdapterListItem12";
            this.ipAdapterListItem12.RegFlag = false;
            this.ipAdapterListItem12.Sensor1 = false;
            this.ipAdapterListItem12.Sensor2 = false;
            this.ipAdapterListItem12.Sensor3 = false;
            this.ipAdapterListItem12.Sensor4 = false;
            this.ipAdapterListItem12.SensorM = false;
            this.ipAdapterListItem12.SipPassWord = null;
            this.ipAdapterListItem12.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem12.TabStop = false;
            this.ipAdapterListItem12.UserId = null;
            this.ipAdapterListItem12.UserPass = null;
            this.ipAdapterListItem12.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem10
            // 
            this.ipAdapterListItem10.AlarmFlag = false;
            this.ipAdapterListItem10.AlarmRingTime = 30;
            this.ipAdapterListItem10.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem10.ConnectionID = 0;
            this.ipAdapterListItem10.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem10, "ipAdapterListItem10");
            this.ipAdapterListItem10.Name = "ipAdapterListItem10";
            this.ipAdapterListItem10.RegFlag = false;
            this.ipAdapterListItem10.Sensor1 = false;
            this.ipAdapterListItem10.Sensor2 = false;
            this.ipAdapterListItem10.Sensor3 = false;
            this.ipAdapterListItem10.Sensor4 = false;
            this.ipAdapterListItem10.SensorM = false;
            this.ipAdapterListItem10.SipPassWord = null;
            this.ipAdapterListItem10.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem10.TabStop = false;
            this.ipAdapterListItem10.UserId = null;
            this.ipAdapterListItem10.UserPass = null;
            this.ipAdapterListItem10.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem7
            // 
            this.ipAdapterListItem7.AlarmFlag = false;
            this.ipAdapterListItem7.AlarmRingTime = 30;
            this.ipAdapterListItem7.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem7.ConnectionID = 0;
            this.ipAdapterListItem7.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem7, "ipAdapterListItem7");
            this.ipAdapterListItem7.Name = "ipAdapterListItem7";
            this.ipAdapterListItem7.RegFlag = false;
            this.ipAdapterListItem7.Sensor1 = false;
            this.ipAdapterListItem7.Sensor2 = false;
            this.ipAdapterListItem7.Sensor3 = false;
            this.ipAdapterListItem7.Sensor4 = false;
            this.ipAdapterListItem7.SensorM = false;
            this.ipAdapterListItem7.SipPassWord = null;
            this.ipAdapterListItem7.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem7.TabStop = false;
            this.ipAdapterListItem7.UserId = null;
            this.ipAdapterListItem7.UserPass = null;
            this.ipAdapterListItem7.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem9
            // 
            this.ipAdapterListItem9.AlarmFlag = false;
            this.ipAdapterListItem9.AlarmRingTime = 30;
            this.ipAdapterListItem9.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem9.ConnectionID = 0;
            this.ipAdapterListItem9.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem9, "ipAdapterListItem9");
            this.ipAdapterListItem9.Name = "ipAdapterListItem9";
            this.ipAdapterListItem9.RegFlag = false;
            this.ipAdapterListItem9.Sensor1 = false;
            this.ipAdapterListItem9.Sensor2 = false;
            this.ipAdapterListItem9.Sensor3 = false;
            this.ipAdapterListItem9.Sensor4 = false;
            this.ipAdapterListItem9.SensorM = false;
            this.ipAdapterListItem9.SipPassWord = null;
            this.ipAdapterListItem9.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem9.TabStop = false;
            this.ipAdapterListItem9.UserId = null;
            this.ipAdapterListItem9.UserPass = null;
            this.ipAdapterListItem9.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem5
            // 
            this.ipAdapterListItem5.AlarmFlag = false;
            this.ipAdapterListItem5.AlarmRingTime = 30;
            this.ipAdapterListItem5.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem5.ConnectionID = 0;
            this.ipAdapterListItem5.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem5, "ipAdapterListItem5");
            this.ipAdapterListItem5.Name = "ipAdapterListItem5";
            this.ipAdapterListItem5.RegFlag = false;
            this.ipAdapterListItem5.Sensor1 = false;
            this.ipAdapterListItem5.Sensor2 = false;
            this.ipAdapterListItem5.Sensor3 = false;
            this.ipAdapterListItem5.Sensor4 = false;
            this.ipAdapterListItem5.SensorM = false;
            this.ipAdapterListItem5.SipPassWord = null;
            this.ipAdapterListItem5.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem5.TabStop = false;
            this.ipAdapterListItem5.UserId = null;
            this.ipAdapterListItem5.UserPass = null;
            this.ipAdapterListItem5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem8
            // 
            this.ipAdapterListItem8.AlarmFlag = false;
            this.ipAdapterListItem8.AlarmRingTime = 30;
            this.ipAdapterListItem8.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem8.ConnectionID = 0;
            this.ipAdapterListItem8.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem8, "ipAdapterListItem8");
            this.ipAdapterListItem8.Name = "ipAdapterListItem8";
            this.ipAdapterListItem8.RegFlag = false;
            this.ipAdapterListItem8.Sensor1 = false;
            this.ipAdapterListItem8.Sensor2 = false;
            this.ipAdapterListItem8.Sensor3 = false;
            this.ipAdapterListItem8.Sensor4 = false;
            this.ipAdapterListItem8.SensorM = false;
            this.ipAdapterListItem8.SipPassWord = null;
            this.ipAdapterListItem8.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem8.TabStop = false;
            this.ipAdapterListItem8.UserId = null;
            this.ipAdapterListItem8.UserPass = null;
            this.ipAdapterListItem8.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem6
            // 
            this.ipAdapterListItem6.AlarmFlag = false;
            this.ipAdapterListItem6.AlarmRingTime = 30;
            this.ipAdapterListItem6.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem6.ConnectionID = 0;
            this.ipAdapterListItem6.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem6, "ipAdapterListItem6");
            this.ipAdapterListItem6.Name = "ipAdapterListItem6";
            this.ipAdapterListItem6.RegFlag = false;
            this.ipAdapterListItem6.Sensor1 = false;
            this.ipAdapterListItem6.Sensor2 = false;
            this.ipAdapterListItem6.Sensor3 = false;
            this.ipAdapterListItem6.Sensor4 = false;
            this.ipAdapterListItem6.SensorM = false;
            this.ipAdapterListItem6.SipPassWord = null;
            this.ipAdapterListItem6.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem6.TabStop = false;
            this.ipAdapterListItem6.UserId = null;
            this.ipAdapterListItem6.UserPass = null;
            this.ipAdapterListItem6.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem0
            // 
            this.ipAdapterListItem0.AlarmFlag = false;
            this.ipAdapterListItem0.AlarmRingTime = 30;
            this.ipAdapterListItem0.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem0.ConnectionID = 0;
            this.ipAdapterListItem0.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem0, "ipAdapterListItem0");
            this.ipAdapterListItem0.Name = "ipAdapterListItem0";
            this.ipAdapterListItem0.RegFlag = false;
            this.ipAdapterListItem0.Sensor1 = false;
            this.ipAdapterListItem0.Sensor2 = false;
            this.ipAdapterListItem0.Sensor3 = false;
            this.ipAdapterListItem0.Sensor4 = false;
            this.ipAdapterListItem0.SensorM = false;
            this.ipAdapterListItem0.SipPassWord = null;
            this.ipAdapterListItem0.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem0.TabStop = false;
            this.ipAdapterListItem0.UserId = null;
            this.ipAdapterListItem0.UserPass = null;
            this.ipAdapterListItem0.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem4
            // 
            this.ipAdapterListItem4.AlarmFlag = false;
            this.ipAdapterListItem4.AlarmRingTime = 30;
            this.ipAdapterListItem4.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem4.ConnectionID = 0;
            this.ipAdapterListItem4.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem4, "ipAdapterListItem4");
            this.ipAdapterListItem4.Name = "ipAdapterListItem4";
            this.ipAdapterListItem4.RegFlag = false;
            this.ipAdapterListItem4.Sensor1 = false;
            this.ipAdapterListItem4.Sensor2 = false;
            this.ipAdapterListItem4.Sensor3 = false;
            this.ipAdapterListItem4.Sensor4 = false;
            this.ipAdapterListItem4.SensorM = false;
            this.ipAdapterListItem4.SipPassWord = null;
            this.ipAdapterListItem4.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem4.TabStop = false;
            this.ipAdapterListItem4.UserId = null;
            this.ipAdapterListItem4.UserPass = null;
            this.ipAdapterListItem4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem3
            // 
            this.ipAdapterListItem3.AlarmFlag = false;
            this.ipAdapterListItem3.AlarmRingTime = 30;
            this.ipAdapterListItem3.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem3.ConnectionID = 0;
            this.ipAdapterListItem3.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem3, "ipAdapterListItem3");
            this.ipAdapterListItem3.Name = "ipAdapterListItem3";
            this.ipAdapterListItem3.RegFlag = false;
            this.ipAdapterListItem3.Sensor1 = false;
            this.ipAdapterListItem3.Sensor2 = false;
            this.ipAdapterListItem3.Sensor3 = false;
            this.ipAdapterListItem3.Sensor4 = false;
            this.ipAdapterListItem3.SensorM = false;
            this.ipAdapterListItem3.SipPassWord = null;
            this.ipAdapterListItem3.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem3.TabStop = false;
            this.ipAdapterListItem3.UserId = null;
            this.ipAdapterListItem3.UserPass = null;
            this.ipAdapterListItem3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem2
            // 
            this.ipAdapterListItem2.AlarmFlag = false;
            this.ipAdapterListItem2.AlarmRingTime = 30;
            this.ipAdapterListItem2.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem2.ConnectionID = 0;
            this.ipAdapterListItem2.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem2, "ipAdapterListItem2");
            this.ipAdapterListItem2.Name = "ipAdapterListItem2";
            this.ipAdapterListItem2.RegFlag = false;
            this.ipAdapterListItem2.Sensor1 = false;
            this.ipAdapterListItem2.Sensor2 = false;
            this.ipAdapterListItem2.Sensor3 = false;
            this.ipAdapterListItem2.Sensor4 = false;
            this.ipAdapterListItem2.SensorM = false;
            this.ipAdapterListItem2.SipPassWord = null;
            this.ipAdapterListItem2.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem2.TabStop = false;
            this.ipAdapterListItem2.UserId = null;
            this.ipAdapterListItem2.UserPass = null;
            this.ipAdapterListItem2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // ipAdapterListItem1
            // 
            this.ipAdapterListItem1.AlarmFlag = false;
            this.ipAdapterListItem1.AlarmRingTime = 30;
            this.ipAdapterListItem1.BackColor = System.Drawing.Color.White;
            this.ipAdapterListItem1.ConnectionID = 0;
            this.ipAdapterListItem1.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.ipAdapterListItem1, "ipAdapterListItem1");
            this.ipAdapterListItem1.Name = "ipAdapterListItem1";
            this.ipAdapterListItem1.RegFlag = false;
            this.ipAdapterListItem1.Sensor1 = false;
            this.ipAdapterListItem1.Sensor2 = false;
            this.ipAdapterListItem1.Sensor3 = false;
            this.ipAdapterListItem1.Sensor4 = false;
            this.ipAdapterListItem1.SensorM = false;
            this.ipAdapterListItem1.SipPassWord = null;
            this.ipAdapterListItem1.StatusIconNo = PCApp.Logic.ConnectionStatus.Offline;
            this.ipAdapterListItem1.TabStop = false;
            this.ipAdapterListItem1.UserId = null;
            this.ipAdapterListItem1.UserPass = null;
            this.ipAdapterListItem1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnClickListItem);
            // 
            // keyBtnTimer
            // 
            this.keyBtnTimer.Interval = 3000;
            this.keyBtnTimer.Tick += new System.EventHandler(this.keyBtnTimer_Tick);
            // 
            // optionBtnTimer
            // 
            this.optionBtnTimer.Interval = 3000;
            this.optionBtnTimer.Tick += new System.EventHandler(this.optionBtnTimer_Tick);
            // 
            // AdjustBtnTimer
            // 
            this.AdjustBtnTimer.Interval = 3000;
            this.AdjustBtnTimer.Tick += new System.EventHandler(this.AdjustBtnTimer_Tick);
            // 
            // zoomBtnTimer
            // 
            this.zoomBtnTimer.Interval = 3000;
            this.zoomBtnTimer.Tick += new System.EventHandler(this.zoomBtnTimer_Tick);
            // 
            // pantiltBtnTimer
            // 
            this.pantiltBtnTimer.Interval = 3000;
            this.pantiltBtnTimer.Tick += new System.EventHandler(this.pantiltBtnTimer_Tick);
            // 
            // callBtnTimer
            // 
            this.callBtnTimer.Interval = 3000;
            this.callBtnTimer.Tick += new System.EventHandler(this.callBtnTimer_Tick);
            // 
            // pseudoPressTalkTimer
            // 
            this.pseudoPressTalkTimer.Interval = 1000;
            this.pseudoPressTalkTimer.Tick += new System.EventHandler(this.pseudoPressTalkTimer_Tick);
            // 
            // OperationForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))));
            this.BackgroundImage = global::PCApp.Properties.Resources._26_BACKIMAGE_MAX;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelT10);
            this.Controls.Add(this.labelT09);
            this.Controls.Add(this.labelDelMsg);
            this.Controls.Add(this.labelT06);
            this.Controls.Add(this.labelT08);
            this.Controls.Add(this.labelT07);
            this.Controls.Add(this.labelT05);
            this.Controls.Add(this.labelT04A);
            this.Controls.Add(this.labelT04B);
            this.Controls.Add(this.labelT02);
            this.Controls.Add(this.labelT01);
            this.Controls.Add(this.labelB04);
            this.Controls.Add(this.labelB03);
            this.Controls.Add(this.labelB02);
            this.Controls.Add(this.labelB01);
            this.Controls.Add(this.ipAdapterListItem18);
            this.Controls.Add(this.ipAdapterListItem16);
            this.Controls.Add(this.ipAdapterListItem19);
            this.Controls.Add(this.ipAdapterListItem17);
            this.Controls.Add(this.ipAdapterListItem14);
            this.Controls.Add(this.ipAdapterListItem13);
            this.Controls.Add(this.ipAdapterListItem15);
            this.Controls.Add(this.ipAdapterListItem11);
            this.Controls.Add(this.ipAdapterListItem12);
            this.Controls.Add(this.ipAdapterListItem10);
            this.Controls.Add(this.ipAdapterListItem7);
            this.Controls.Add(this.ipAdapterListItem9);
            this.Controls.Add(this.ipAdapterListItem5);
            this.Controls.Add(this.ipAdapterListItem8);
            this.Controls.Add(this.ipAdapterListItem6);
            this.Controls.Add(this.ipAdapterListItem0);
            this.Controls.Add(this.ipAdapterListItem4);
            this.Controls.Add(this.ipAdapterListItem3);
            this.Controls.Add(this.ipAdapterListItem2);
            this.Controls.Add(this.ipAdapterListItem1);
            this.Controls.Add(this.picCloseB);
            this.Controls.Add(this.picReduce);
            this.Controls.Add(this.picMinB);
            this.Controls.Add(this.picSettings);
            this.Controls.Add(this.picUp);
            this.Controls.Add(this.picDown);
            this.Controls.Add(this.pictureBox8);
            this.Controls.Add(this.picBar);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "OperationForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.OperationForm_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OperationForm_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OperationForm_KeyDown);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picZoomW)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPanTilt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOption)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picAdjust)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCloseA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMaxA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMinA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPcSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPlay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOff)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTalk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMonitor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCall)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picKey)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picVideo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSensor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMinB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picReduce)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCloseB)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
