/*
 * Reacts to connection, recording, name and address events from the interphone logic and drives
 * the adapter list, the message line, sounds, alarms and the taskbar state. It also handles the
 * talk button with its latched pseudo press, the adapter context menu, disk-space warnings and
 * microphone muting. Adapters are found by connection id in adpterList, and most messages reach
 * the screen only for the selected item through SetMessage and ShowMsg. ShowSensorMessage and
 * ShowConnectionMessage weigh sensor messages against connection messages to decide which one is
 * shown.
 */
using System;
using System.IO;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Drawing;
using System.Reflection;
using Microsoft.Win32;
using System.Security.Policy;
using System.Security.Cryptography;
using System.Threading;
using log4net;
using log4net.Config;
using PCApp.Logic;
using System.Management;
using PCApp.Properties;
using PCApp.Forms;


namespace PCApp.Forms
{
    public partial class OperationForm : Form
    {
     
        /// <summary>
        /// Central state handler. It records the adapter's peer type, plays sounds, updates the
        /// taskbar, applies the per-state actions and sets the status icon. It may also auto-select
        /// during call-all, and it finally syncs the logic's active connection when the selected
        /// adapter has an incoming call.
        /// </summary>
        private void InterphoneLogic_ConnectionStatusChanged(int connectionid
            , ConnectionStatus conectstat
            , PeerType peerType
            , SessionDirection sessionDirection
            , bool talkStatusReceived
            , uint wParam
            , int lParam)
        {
            MouseEventArgs e;
            int ConID;
            int LogicID;
            // The connection id is expected to belong to an item in adpterList, since the lookup
            // result is used directly.
            IpAdapterListItem iplist = getAdapterList(connectionid);
            iplist.peerType = peerType;
            if (conectstat == ConnectionStatus.Disconnected) {
                // Two disconnect cases play the talk sound: wParam 0 with lParam -1, and lParam
                // 487 when the call was not a call-all.
                if (wParam == 0 && lParam == -1) {
                    soundmanager.StartTalk();
                }
                //コール先が不在で終了
                if (lParam == 487 && !callAllFlag) {
                    soundmanager.StartTalk();
                }
            }

            //タスクバー状態変更
            if (mTaskbarList != null) {
                // The colour comes from the logic's view of all connections and is applied on the
                // UI thread through a blocking Invoke.
                TaskBarBgColor taskStateColor = m_interphoneLogic.GetTaskBarStateColor();
                UpdateTaskBarIconCallBack callback = new UpdateTaskBarIconCallBack(UpdateTaskBarIconBackgroundColor);
                this.Invoke(callback, new object[] { taskStateColor });
            }

            /**********************
             * 状態変更動作
             * *********************/
            switch (conectstat) {
                //未接続 または 切断完了
                case ConnectionStatus.Idle:
                case ConnectionStatus.Offline:
                case ConnectionStatus.Disconnected:
                    // Shared teardown for Idle, Offline and Disconnected.
                    iplist.BlinkingEnd();
                    // Offline and Idle also clear the sensor lights, the alarm, the option state
                    // and the sensor message; a plain Disconnected keeps the sensor state.
                    if (conectstat == ConnectionStatus.Offline || conectstat == ConnectionStatus.Idle)
                    {                       
                        iplist.SetSensor1(false);
                        iplist.SetSensor2(false);
                        iplist.SetSensor3(false);
                        iplist.SetSensor4(false);
                        iplist.SetSensorM(false);
                        iplist.AlarmFlag = false;
                        InterphoneLogic_OptionStatusChanged(iplist.ConnectionID, false);
                        iplist.sensorMsgId = SensorMessageId.None;
                    }
                    iplist.monitorFlag = false;
                    iplist.msgId = ConnectionMessageId.None;

                    //アラーム停止判定処理
                    Boolean anotherAlarmOff = true;
                    // StopAlarm(-1) runs only when no adapter has AlarmFlag set; StopAlarm for
                    // this id then clears this adapter's own flag.
                    foreach (IpAdapterListItem l in adpterList)
                    {
                        if(l.AlarmFlag)
                        {
                            anotherAlarmOff = false;
                        }
                    }
                    if (anotherAlarmOff)
                    {
                        StopAlarm(-1);
                    }
                    StopAlarm(iplist.ConnectionID);

                    callCntListRemove(connectionid);
                    picSensor.Invalidate();
                    iplist.Invalidate();
                    // If the key button is held on this adapter while it is selected, the logic is
                    // told to release the lock before the button is reset.
                    if (key_mousebutton != MouseButtons.None)
                    {
                        if (s_currentSelectIpAdapterListItem != null)
                        {
                            if (s_currentSelectIpAdapterListItem.Equals(iplist))
                            {
                                m_interphoneLogic.Unlock(iplist.ConnectionID, false);
                            }
                        }
                    }
                    InterphoneLogic_UnlockStatusChanged(iplist.ConnectionID, false);
                    InitMessage(iplist.ConnectionID);
                    // The talk image keeps its pressed look while the mouse button or the key is
                    // still held.
                    if (m_talkBtnDown || m_talkKeyDown)
                    {
                        bmpTalk = Resources._9_TALK_BUTTON_p;
                        picTalk.Invalidate();
                    }
                    else
                    {
                        bmpTalk = Resources._9_TALK_BUTTON_n;
                        picTalk.Invalidate();
                    }
                    // Ending the session drops this adapter's latched pseudo press, and
                    // pseudoPressTalk then recomputes the talk image and the mute flag for the
                    // selection.
                    iplist.PseudoPressTalkFlag = false;
                    pseudoPressTalk();
                    break;

                //オンライン
                case ConnectionStatus.Online:
                    callCntListRemove(connectionid);
                    // A T10 message survives going Online until the user clicks the item.
                    if (iplist.msgId != ConnectionMessageId.T10) {
                        iplist.msgId = ConnectionMessageId.None;
                        ShowSensorMessage();
                    }
                    iplist.monitorFlag = false;
                    iplist.BlinkingEnd();
                    // The icon is set here, before statusFind, so this adapter no longer counts as
                    // Connected when checking whether other calls remain.
                    iplist.SetStatusIcon(conectstat);   // この項目の通話中の状態を残さずに、他の通話を調べる
                    ConnectionStatus[] c = new ConnectionStatus[] {
                    ConnectionStatus.Connected
                    };
                    // The mic watch timer is disposed once no adapter is Connected.
                    if (!statusFind(c) && timerMicWatch != null)
                    {
                        timerMicWatch.Dispose();
                        timerMicWatch = null;
                    }
                    soundmanager.StopCallTone1(connectionid);
                    break;

                //接続
                case ConnectionStatus.Connected:
                    // A call is up: ringing tones and alarms stop, and call-all ends.
                    callCntListRemove(connectionid);
                    soundmanager.StopCallTone1(-1);
                    StopAlarm(-1);
                    callAllFlag = false;
                    if (timerMicWatch == null) {
                        // MicWatch starts at once and repeats every second. The timer is created
                        // once and shared by all connections.
                        timerMicWatch = new System.Threading.Timer(timerMicWatchDelegate, null, 0, 1000);
                    }

                    //通話可能になったとき
                    if (peerType != PeerType.Parent) {
                        switch (sessionDirection) {
                            //子が親に電話
                            case SessionDirection.Incoming:
                                iplist.monitorFlag = false;
                                iplist.msgId = ConnectionMessageId.T02;
                                soundmanager.StartTalk();
                                SetMessage(iplist.ConnectionID, string.Format(labelT02.Text, iplist.GetAdapterName(), peerType - 300));
                                break;

                            //親が子に電話
                            case SessionDirection.Outgoing:
                                if (!talkStatusReceived) {
                                    iplist.msgId = ConnectionMessageId.T03;
                                    iplist.monitorFlag = true;
                                    SetMessage(iplist.ConnectionID, string.Format(labelT03.Text, iplist.GetAdapterName(), peerType - 300));
                                    break;
                                }
                                else {
                                    soundmanager.StartTalk();
                                    iplist.monitorFlag = false;
                                    iplist.msgId = ConnectionMessageId.T02;
                                    SetMessage(iplist.ConnectionID, string.Format(labelT02.Text, iplist.GetAdapterName(), peerType - 300));
                                    break;
                                }
                            default:
                                break;

                        }
                    }
                    //親の場合
                    else {
                        // With a parent peer, the message is T06 and the talk sound plays.
                        soundmanager.StartTalk();
                        iplist.msgId = ConnectionMessageId.T06;
                        SetMessage(iplist.ConnectionID, string.Format(labelT06.Text, iplist.GetAdapterName()));
                    }
                    break;
                //着信時
                case ConnectionStatus.Getcall:
                    // Incoming call: alarms and call-all stop, and the message and balloon depend
                    // on the peer type. The id is then added to the call list and the window may
                    // be enlarged.
                    StopAlarm(-1);
                    callAllFlag = false;
                    if (peerType != PeerType.Parent)
                    {
                        SetMessage(iplist.ConnectionID, string.Format(labelT01.Text, iplist.GetAdapterName(), peerType - 300));
                        iplist.msgId = ConnectionMessageId.T01;
                        if (confData.SettingData.eventBalloon)
                        {
                            // If the disk-space warning labelB04 is the current balloon text, the
                            // call notice goes above it on a new line instead of replacing it.
                            if (notifyIcon1.BalloonTipText == labelB04.Text)
                            {
                                notifyIcon1.BalloonTipText = labelB01.Text + "\n" + labelB04.Text;
                            }
                            else
                            {
                               notifyIcon1.BalloonTipText = labelB01.Text;
                            }
                            ShowBalloonTip(10000);
                        }
                        // The chime plays only when chimes are enabled and no adapter is in a
                        // Connected session that is not monitoring.
                        if (confData.SettingData.eventChime && this.TeleCallFind())
                        {
                            soundmanager.StartCallTone1(connectionid);
                        }
                    }
                    else
                    {
                        SetMessage(iplist.ConnectionID, string.Format(labelT05.Text, iplist.GetAdapterName()));
                        iplist.msgId = ConnectionMessageId.T05;
                        if (confData.SettingData.eventBalloon)
                        {
                            notifyIcon1.BalloonTipText = labelB02.Text;
                            ShowBalloonTip(10000);
                        }
                        if (confData.SettingData.eventChime && this.TeleCallFind())
                        {
                            soundmanager.StartCallTone3();
                        }
                    }
                    callCntListAdd(connectionid);
                    MaxWindow();
                    
                    break;

                //コール中
                case ConnectionStatus.Trying:
                case ConnectionStatus.Ringing:
                    // Outgoing call progress changes the display only for a parent peer: call-all
                    // shows T04B and a single call shows T04A.
                    StopAlarm(-1);
                    if (peerType == PeerType.Parent)
                    {
                        if (callAllFlag)
                        {
                            iplist.msgId = ConnectionMessageId.T04B;
                            ShowMsg = labelT04B.Text;
                        }
                        else
                        {
                            iplist.msgId = ConnectionMessageId.T04A;
                            ShowMsg = string.Format(labelT04A.Text, iplist.GetAdapterName());

                            // The status icon still holds the previous state at this point, so the
                            // ringback tone starts only on the first Ringing report, not on
                            // repeats.
                            if (conectstat == ConnectionStatus.Ringing &
                                iplist.StatusIconNo != ConnectionStatus.Ringing)
                            {
                                soundmanager.StartCallTone2();
                            }
                        }
                    }
                    break;
            }
            // The icon is set after the switch for every state; for Online it is therefore set
            // twice.
            iplist.SetStatusIcon(conectstat);
            // Any connection message lowers the priority of the item's sensor message.
            if(iplist.msgId !=  ConnectionMessageId.None)
            {
                iplist.SetSensorPriorityLow();
            }
           
            //コール非表示の際の自動選択
            if (callAllFlag && conectstat != ConnectionStatus.Disconnected)
            {
                // During call-all, a Ringing, Trying or Online report sends a synthetic left click
                // to an item whose background is not white. OnClickListItem then deselects that
                // item if it is the current selection, and selects it otherwise.
                if (conectstat == ConnectionStatus.Ringing | conectstat == ConnectionStatus.Trying | conectstat == ConnectionStatus.Online)
                {
                    if (iplist.BackColor != Color.White) {
                        e = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 1);
                        OnClickListItem(iplist, e);
                    }
                }
            }

            // When the selected adapter gets a call while the logic has a different active
            // connection, the logic is switched to this one.
            ConID = this.ConnectionId();
            LogicID = m_interphoneLogic.CurrentActiveConnectionId;
            if (ConID == connectionid && conectstat == ConnectionStatus.Getcall) {
                if (LogicID != connectionid) {
                    m_interphoneLogic.Select(connectionid);
                }
            }
        }

        /// <summary>
        /// With -1, clears every adapter's AlarmFlag and stops all alarm sound. With an id, clears
        /// only that adapter and stops the sound only when no other adapter is still alarming.
        /// </summary>
        private void StopAlarm(int connectionId)
        {
            if (connectionId == -1)
            {
                foreach (IpAdapterListItem iplist in adpterList)
                {
                    iplist.AlarmFlag = false;
                }
                soundmanager.StopAlarm(connectionId);
            }
            else
            {

                IpAdapterListItem iplist = getAdapterList(connectionId);
                iplist.AlarmFlag = false;

                //アラーム停止判定処理
                Boolean anotherAlarmOff = true;
                foreach (IpAdapterListItem l in adpterList)
                {
                    if (l.AlarmFlag)
                    {
                        anotherAlarmOff = false;
                    }
                }
                if (anotherAlarmOff)
                {
                    soundmanager.StopAlarm(-1);
                }
            }
        }

        /// <summary>
        /// Updates the record button from record events under lockObjRecChange, and requests the
        /// play button blink after a successful automatic recording.
        /// </summary>
        private void InterphoneLogic_RecordStatusChanged
    (
        RecordFormat recordMode,
        RecordMethod recordMethod,
        RecordAction recordAction,
        RecordResult recordResult
    )
        {
            lock (lockObjRecChange)
            {

            // For movies, a successful start shows the stop image and any non-start action
            // restores the record image. Other formats leave the button to the result switch
            // below.
            if (recordMode == RecordFormat.Movie) {
                if (recordAction == RecordAction.Start) {
                    if (recordResult == RecordResult.Success) {
                        bmpRec = Resources._13_2_STOP_BUTTON_n;
                        rec_sw =  true;
                    }
                } else {
                    bmpRec = Resources._13_1_REC_BUTTON_n;
                    rec_sw = false;
                }
            }

            switch (recordResult)
            {
                case RecordResult.Success:

                    //録画成功で録画開始方法が自動録画だった場合、再生フォームを表示する。
                    if (recordMethod == RecordMethod.Automatic)
                    {
                        // An automatic movie blinks the play button only once its recording stops;
                        // any other format blinks on any success. In both cases this happens only
                        // while no player window is open.
                        if (recordMode == RecordFormat.Movie)
                        {
                            if (this.m_playForm == null && recordAction == RecordAction.Stop)
                                playStartFlag = true;
                        }
                        else
                        {
                            if (this.m_playForm == null)
                                playStartFlag = true;
                        }
                    }
                    break;
                // Reaching the size limit runs MaxRecordSizeReached and resets the button, as
                // every other failure also does.
                case RecordResult.Failure_MaxRecordSizeReached:
                    MaxRecordSizeReached();
                    bmpRec = Resources._13_1_REC_BUTTON_n;
                    rec_sw = false;
                    break;
                default:
                     bmpRec = Resources._13_1_REC_BUTTON_n;
                     rec_sw = false;
                     break;
            }
            picRec.Invalidate();

            }
        }

        private void InterphoneLogic_IpAdapterNameChanged(int connectionid, string changeName)
        {
            IpAdapterListItem iplist = getAdapterList(connectionid);
            // Trim removes every leading and trailing double quote, so a name received as "Door"
            // in quotes becomes Door.
            iplist.SetAdapterName(changeName.Trim('"'));
            this.ShowSensorMessage();

        }

        private void InterphoneLogic_IpAdapterIpAddressChanged(int connectionid, string changeIp)
        {
            IpAdapterListItem iplist = getAdapterList(connectionid);
            iplist.SetIpAddress(changeIp);

        }

        //画像を受信してインカメラのPictureBoxに表示する
        public void PlayingForm_ImageShowEventHandler(Image image)
        {
            this.ShowImageToVideoPictureBox(image);
        }

        /// <summary>
        /// Marshals the image to the UI thread with a non-blocking BeginInvoke and returns at once.
        /// </summary>
        private void ShowImageToVideoPictureBox(Image image)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetVideoImageCallback(ShowImageToVideoPictureBox), new object[] { image });
                return;
            }
            picVideo.Image = image;
        }

        //バルーンはフォームのスレッドで表示する
        private void ShowBalloonTip(int timeout)
        {
            // When called from another thread, the method queues itself on the UI thread with
            // BeginInvoke.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<int>(ShowBalloonTip), new object[] { timeout });
                return;
            }
            notifyIcon1.ShowBalloonTip(timeout);
        }

        /// <summary>
        /// A linear search that returns the first item with the id, or null when none matches.
        /// </summary>
        public IpAdapterListItem getAdapterList(int id) {
            foreach(Object lb in adpterList){
                IpAdapterListItem iplist = (IpAdapterListItem)lb;
                if(iplist.ConnectionID == id){
                    return iplist;
                }
            }
            return null;
        }
        private void picMessage_Paint(object sender, PaintEventArgs e)
        {
            Font fnt = new Font("MS UI Gothic", 9);
            String msg = showMsg;
            fnt.Dispose();
        }

        /// <summary>
        /// Repaints the sensor strip. When balloons are enabled, it also warns with labelB04 if the
        /// drive holding the executable has less free space than recCapacity gigabytes.
        /// </summary>
        private void timerHddMonitor_Tick(object sender, EventArgs e) {
            picSensor.Invalidate();
            if (!confData.SettingData.eventBalloon) return;
            string sDevName = Path.GetPathRoot(Assembly.GetExecutingAssembly().Location);
            DriveInfo di = new DriveInfo(sDevName);
            if (!di.IsReady) return;
            // recCapacity is multiplied by 1024 three times, so 2 gives 2147483648 bytes; the
            // product is computed as a float and cast to Int64.
            float fts = (float)confData.SettingData.recCapacity * 1024 * 1024 * 1024;
            Int64 ts = (Int64)fts;
            if (ts > di.TotalFreeSpace) {
                notifyIcon1.BalloonTipText = labelB04.Text;
                ShowBalloonTip(10000);                         
            }
        }

        /// <summary>
        /// Disconnects the selected adapter only when it is Online. Disconnected is ignored
        /// silently, and any other state shows an error.
        /// </summary>
        private void ModToolStripMenuItem_Click(object sender, EventArgs e) {
            if (s_currentSelectIpAdapterListItem == null) return;
            if (s_currentSelectIpAdapterListItem.StatusIconNo == ConnectionStatus.Disconnected) return;
            if (s_currentSelectIpAdapterListItem.StatusIconNo != ConnectionStatus.Online) {
                ErrMsg.ShowErrMessage(this, ErrorCode.adaptorDesconnectErr);
                return;
            }
            this.Refresh();
            m_interphoneLogic.Disconnect(s_currentSelectIpAdapterListItem.ConnectionID);
        }

        /// <summary>
        /// Connects only from Disconnected, Idle or Offline. The registration dialog edits the item
        /// under the context menu; on OK the list is saved and the logic connects with the fresh
        /// account.
        /// </summary>
        private void connectToolStripMenuItem_Click(object sender, EventArgs e) {
            if (s_currentSelectIpAdapterListItem == null) return;
            if (s_currentSelectIpAdapterListItem.StatusIconNo != ConnectionStatus.Disconnected 
                && s_currentSelectIpAdapterListItem.StatusIconNo != ConnectionStatus.Idle 
                && s_currentSelectIpAdapterListItem.StatusIconNo != ConnectionStatus.Offline) {
                ErrMsg.ShowErrMessage(this, ErrorCode.adaptorConnectErr);
                return;
            }
            // The item comes from the menu's SourceControl, not from the selection.
            IpAdapterListItem iplist = (IpAdapterListItem)contextMenuStrip1.SourceControl;
            RegistrationForm frm = new RegistrationForm(iplist, adpterList);
            DialogResult ret = frm.ShowDialog(this);
            if (ret == DialogResult.OK) {
                this.Refresh();
                confData.IpAdapterConfigSaveAll(adpterList);
                // GetUserAccount is called with true here, while the web page path uses false.
                AccountInfo newAcount = iplist.GetUserAccount(true);
                m_interphoneLogic.Connect(iplist.ConnectionID, newAcount);
            }
        }

        private void notifyIcon1_BalloonTipClicked(object sender, EventArgs e)
        {

        }

        private void notifyIcon1_BalloonTipClosed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A click ends with the normal talk image and begins talk for a selection in Getcall or
        /// Connected. A held keyboard talk key takes precedence over the mouse.
        /// </summary>
        private void picTalk_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (this.m_talkKeyDown)
            {
                return;
            }
            bmpTalk = Resources._9_TALK_BUTTON_n;
            ((PictureBox)sender).Invalidate();
            if (this.ConnectionId() == -1)
                return;

            switch (s_currentSelectIpAdapterListItem.StatusIconNo)
            {
                case ConnectionStatus.Getcall:
                    m_interphoneLogic.BeginTalk(this.ConnectionId());
                    break;
                case ConnectionStatus.Connected:
                    m_interphoneLogic.BeginTalk(this.ConnectionId());
                    break;
            }
        }

        /// <summary>
        /// A press starts push-to-talk for a Connected selection that is not monitoring. If the
        /// pseudo press is already latched, it is re-evaluated at once; otherwise
        /// pseudoPressTalkTimer starts, and if the timer fires before release, the press latches.
        /// </summary>
        private void picTalk_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (this.m_talkKeyDown)
            {
                return;
            }
            m_talkBtnDown = true;
            bmpTalk = Resources._9_TALK_BUTTON_p;
            ((PictureBox)sender).Invalidate();
            if (this.ConnectionId() == -1)
                return;

            if(s_currentSelectIpAdapterListItem.StatusIconNo == ConnectionStatus.Connected)
            {
                if(!s_currentSelectIpAdapterListItem.monitorFlag){

                    m_interphoneLogic.PressTalk(ConnectionId(), true);
                    bmpTalk = Resources._9_TALK_BUTTON_p_on;
                    ((PictureBox)sender).Invalidate();
                    if (s_currentSelectIpAdapterListItem.PseudoPressTalkFlag)
                    {
                        pseudoPressTalk();
                    }
                    else
                    {
                        pseudoPressTalkTimer.Start();
                    }
                }
            }

        }

        /// <summary>
        /// Dragging out of the button while it is held releases talk exactly as MouseUp does.
        /// </summary>
        private void picTalk_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            // The bounds test is strict, so a pointer at x or y 0 counts as outside.
            if ((0 < e.X && e.X < ((PictureBox)sender).Width) && (0 < e.Y && e.Y < ((PictureBox)sender).Height))
                return;

            if (this.m_talkKeyDown)
            {
                return;
            }
            if (!this.m_talkBtnDown)
            {
                return;
            }
            m_talkBtnDown = false;
            pseudoPressTalkTimer.Stop();
            bmpTalk = Resources._9_TALK_BUTTON_n;
            ((PictureBox)sender).Invalidate();
            if (this.ConnectionId() == -1)
                return;
            switch (s_currentSelectIpAdapterListItem.StatusIconNo)
            {
                case ConnectionStatus.Connected:
                    if (!s_currentSelectIpAdapterListItem.monitorFlag)
                    {
                        m_interphoneLogic.PressTalk(ConnectionId(), false);
                        pseudoPressTalk();
                    }
                    break;
            }
        }

        /// <summary>
        /// Release stops the latch timer and ends talk. With the latch set, pseudoPressTalk then
        /// shows the normal image and sets the mute flag that MicWatch reads.
        /// </summary>
        private void picTalk_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (this.m_talkKeyDown)
            {
                return;
            }
            if (!this.m_talkBtnDown)
            {
                return;
            }
            m_talkBtnDown = false;
            pseudoPressTalkTimer.Stop();
            bmpTalk = Resources._9_TALK_BUTTON_n;
            ((PictureBox)sender).Invalidate();
            if (this.ConnectionId() == -1)
                return;
            switch (s_currentSelectIpAdapterListItem.StatusIconNo)
            {
                case ConnectionStatus.Connected:
                    if (!s_currentSelectIpAdapterListItem.monitorFlag)
                    {
                        m_interphoneLogic.PressTalk(ConnectionId(), false);
                        pseudoPressTalk();
                    }
                    break;
            }
        }

        private void picTalk_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawImage(bmpTalk, 0, 0, ((PictureBox)sender).Size.Width, ((PictureBox)sender).Size.Height);
        }

        /// <summary>
        /// Registers a key file for the item under the context menu. The path is stored on the
        /// item, saved with the list and passed to the logic, and the status icon is redrawn with
        /// its current state.
        /// </summary>
        private void regKeyToolStripMenuItem_Click(object sender, EventArgs e) {
            if (s_currentSelectIpAdapterListItem == null) return;

            IpAdapterListItem iplist = (IpAdapterListItem)contextMenuStrip1.SourceControl;
            KeyRegistrationForm frm = new KeyRegistrationForm(iplist);
            DialogResult ret = frm.ShowDialog(this);
            if (ret == DialogResult.OK) {
                iplist.keyFilePath = frm.GetKeyPath();
                confData.IpAdapterConfigSaveAll(adpterList);
                m_interphoneLogic.SetCryptKeyFilePath(iplist.ConnectionID
                    , frm.GetKeyPath());
                iplist.SetStatusIcon(iplist.StatusIconNo);
            }
        }

        /// <summary>
        /// States without a connection enable Connect and Delete; any other state enables
        /// Disconnect and key registration instead.
        /// </summary>
        private void contextMenuStrip1_Opened(object sender, EventArgs e) {
            if (s_currentSelectIpAdapterListItem == null) return;

            if (s_currentSelectIpAdapterListItem.StatusIconNo == ConnectionStatus.Disconnected) {
                connectToolStripMenuItem.Enabled = true;
                DesConectToolStripMenuItem.Enabled = false;
                deleteToolStripMenuItem.Enabled = true;
                regKeyToolStripMenuItem.Enabled = false;
            } else if (s_currentSelectIpAdapterListItem.StatusIconNo == ConnectionStatus.Idle) {
                connectToolStripMenuItem.Enabled = true;
                DesConectToolStripMenuItem.Enabled = false;
                deleteToolStripMenuItem.Enabled = true;
                regKeyToolStripMenuItem.Enabled = false;
            } else if (s_currentSelectIpAdapterListItem.StatusIconNo == ConnectionStatus.Offline) {
                connectToolStripMenuItem.Enabled = true;
                DesConectToolStripMenuItem.Enabled = false;
                deleteToolStripMenuItem.Enabled = true;
                regKeyToolStripMenuItem.Enabled = false;
            } else {
                connectToolStripMenuItem.Enabled = false;
                DesConectToolStripMenuItem.Enabled = true;
                deleteToolStripMenuItem.Enabled = false;
                regKeyToolStripMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Returns true when any adapter has any of the given states; an empty list gives false.
        /// </summary>
        private bool statusFind(params ConnectionStatus[] targetStatus)
        {
            int i;
            for (i = 0; i < targetStatus.Length; i++)
            {
                foreach (IpAdapterListItem iplist in adpterList)
                {
                    if (iplist.StatusIconNo == targetStatus[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when no adapter is in a Connected session that is not monitoring.
        /// </summary>
        private Boolean TeleCallFind()
        {
            foreach (IpAdapterListItem iplist in adpterList)
            {
                if (!iplist.monitorFlag && iplist.StatusIconNo == ConnectionStatus.Connected)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clearing the text on close or click means a later call balloon no longer merges with an
        /// old disk warning.
        /// </summary>
        private void notifyIcon1_BalloonTipClosed_1(object sender, EventArgs e)
        {
            notifyIcon1.BalloonTipText = "";
        }

        private void notifyIcon1_BalloonTipClicked_1(object sender, EventArgs e)
        {
            notifyIcon1.BalloonTipText = "";
        }

        /// <summary>
        /// Writes the message only when the connection is the selected one, so events from other
        /// adapters do not overwrite the line.
        /// </summary>
        private void SetMessage(int conectionId, String message)
        {
            if (s_currentSelectIpAdapterListItem == null) return;
            if (s_currentSelectIpAdapterListItem.ConnectionID != conectionId)
            {
                return;
            }
            this.ShowMsg = message;
        }

        /// <summary>
        /// Resets the line to the adapter name, again only for the selected connection.
        /// </summary>
        private void InitMessage(int conectionId)
        {
            if (s_currentSelectIpAdapterListItem == null) return;
            if (s_currentSelectIpAdapterListItem.ConnectionID != conectionId)
            {
                return;
            }
            this.ShowMsg = s_currentSelectIpAdapterListItem.GetAdapterName();
        }

        private void contextMenuStrip1_MouseLeave(object sender, EventArgs e)
        {
            if (connectToolStripMenuItem.Enabled != true)
            {
                connectToolStripMenuItem.Enabled = true;
                connectToolStripMenuItem.Enabled = false;
            }
            if (DesConectToolStripMenuItem.Enabled != true)
            {
                DesConectToolStripMenuItem.Enabled = true;
                DesConectToolStripMenuItem.Enabled = false;
            }
            if (deleteToolStripMenuItem.Enabled != true)
            {
                deleteToolStripMenuItem.Enabled = true;
                deleteToolStripMenuItem.Enabled = false;
            }
            if (regKeyToolStripMenuItem.Enabled != true)
            {
                regKeyToolStripMenuItem.Enabled = true;
                regKeyToolStripMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// Timer callback, run every second from the Connected handler. It unmutes the logic's
        /// microphone only when the level read is above 0 and no pseudo-press mute is active;
        /// otherwise it mutes it.
        /// </summary>
        public void MicWatch(object o)
        {
            IntPtr v = IntPtr.Zero;
            GetMicVolume(ref v);
            if (v.ToInt32() > 0 && !pseudoPressTalkMuteFlag)
            {
                m_interphoneLogic.SetMicMute(false);
            }
            else
            {
                m_interphoneLogic.SetMicMute(true);
            }

        }

        /// <summary>
        /// Shows the selected item's connection message, deferring to ShowSensorMessage when the
        /// item's sensor message is above Priority.
        /// </summary>
        private void ShowConnectionMessage() {
            if (s_currentSelectIpAdapterListItem != null) {
                if (s_currentSelectIpAdapterListItem.sensorMsgId > SensorMessageId.Priority) {
                    ShowSensorMessage();
                } else {
                    switch (s_currentSelectIpAdapterListItem.msgId) {
                        case ConnectionMessageId.T04A:
                            ShowMsg = string.Format(labelT04A.Text, s_currentSelectIpAdapterListItem.GetAdapterName());
                            break;
                        case ConnectionMessageId.T04B:
                            ShowMsg = labelT04B.Text;
                            break;
                        case ConnectionMessageId.T01:
                            ShowMsg = string.Format(labelT01.Text, s_currentSelectIpAdapterListItem.GetAdapterName(), (int)s_currentSelectIpAdapterListItem.peerType - 300);
                            break;
                        case ConnectionMessageId.T02:
                            ShowMsg = string.Format(labelT02.Text, s_currentSelectIpAdapterListItem.GetAdapterName(), (int)s_currentSelectIpAdapterListItem.peerType - 300);
                            break;
                        case ConnectionMessageId.T03:
                            ShowMsg = string.Format(labelT03.Text, s_currentSelectIpAdapterListItem.GetAdapterName(), (int)s_currentSelectIpAdapterListItem.peerType - 300);
                            break;
                        case ConnectionMessageId.T05:
                            ShowMsg = string.Format(labelT05.Text, s_currentSelectIpAdapterListItem.GetAdapterName());
                            break;
                        case ConnectionMessageId.T06:
                            ShowMsg = string.Format(labelT06.Text, s_currentSelectIpAdapterListItem.GetAdapterName());
                            break;
                        case ConnectionMessageId.T10:
                            ShowMsg = string.Format(labelT10.Text, s_currentSelectIpAdapterListItem.GetAdapterName());
                            break;
                        // With no connection message, the adapter name is shown, but only when
                        // there is no sensor message either.
                        default:
                            if (s_currentSelectIpAdapterListItem.sensorMsgId == SensorMessageId.None) {
                                ShowMsg = s_currentSelectIpAdapterListItem.GetAdapterName();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Priority sensor ids always set the line, while plain ids set it only when no connection
        /// message is set. Unmatched ids go to ShowConnectionMessage, and so does any id below
        /// Priority after the switch, so a connection message can replace a plain sensor message.
        /// </summary>
        private void ShowSensorMessage()
        {
            if (s_currentSelectIpAdapterListItem != null)
            {
                SensorMessageId sensorMsgtmp = s_currentSelectIpAdapterListItem.sensorMsgId;
                switch (s_currentSelectIpAdapterListItem.sensorMsgId)
                {
                    case SensorMessageId.PrioritySensor01:
                        ShowMsg = String.Format(labelT08.Text, s_currentSelectIpAdapterListItem.GetAdapterName(), "1");
                        break;
                    case SensorMessageId.PrioritySensor02:
                        ShowMsg = String.Format(labelT08.Text, s_currentSelectIpAdapterListItem.GetAdapterName(), "2");
                        break;
                    case SensorMessageId.PrioritySensor03:
                        ShowMsg = String.Format(labelT08.Text, s_currentSelectIpAdapterListItem.GetAdapterName(), "3");
                        break;
                    case SensorMessageId.PrioritySensor04:
                        ShowMsg = String.Format(labelT08.Text, s_currentSelectIpAdapterListItem.GetAdapterName(), "4");
                        break;
                    case SensorMessageId.PrioritySensorM:
                        ShowMsg = String.Format(labelT07.Text, s_currentSelectIpAdapterListItem.GetAdapterName());
                        break;
                    case SensorMessageId.Sensor01:
                        if(s_currentSelectIpAdapterListItem.msgId == ConnectionMessageId.None){
                            ShowMsg = String.Format(labelT08.Text, s_currentSelectIpAdapterListItem.GetAdapterName(), "1");
                        }
                        break;
                    case SensorMessageId.Sensor02:
                        if(s_currentSelectIpAdapterListItem.msgId == ConnectionMessageId.None){
                            ShowMsg = String.Format(labelT08.Text, s_currentSelectIpAdapterListItem.GetAdapterName(),"2");
                        }
                        break;
                    case SensorMessageId.Sensor03:
                        if(s_currentSelectIpAdapterListItem.msgId == ConnectionMessageId.None){
                            ShowMsg = String.Format(labelT08.Text, s_currentSelectIpAdapterListItem.GetAdapterName(), "3");
                        }
                        break;
                    case SensorMessageId.Sensor04:
                        if(s_currentSelectIpAdapterListItem.msgId == ConnectionMessageId.None){
                            ShowMsg = String.Format(labelT08.Text, s_currentSelectIpAdapterListItem.GetAdapterName(), "4");
                        }
                        break;
                    case SensorMessageId.SensorM:
                        if (s_currentSelectIpAdapterListItem.msgId == ConnectionMessageId.None)
                        {
                            ShowMsg = String.Format(labelT07.Text, s_currentSelectIpAdapterListItem.GetAdapterName());
                        }
                        break;
                    default:
                        ShowConnectionMessage();
                        return;
                }
                if (sensorMsgtmp < SensorMessageId.Priority)
                {
                    ShowConnectionMessage();
                }
            }
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawImage(Resources.messageView, 34, 322, Resources.messageView.Width, Resources.messageView.Height);
        }

        /// <summary>
        /// Each button timer is a one-shot lockout: its tick stops it, and the click handlers
        /// ignore clicks while it is enabled.
        /// </summary>
        private void keyBtnTimer_Tick(object sender, EventArgs e)
        {
            this.keyBtnTimer.Stop();
        }

        private void optionBtnTimer_Tick(object sender, EventArgs e)
        {
            this.optionBtnTimer.Stop();
        }

        private void AdjustBtnTimer_Tick(object sender, EventArgs e)
        {
            this.AdjustBtnTimer.Stop();
        }

        private void zoomBtnTimer_Tick(object sender, EventArgs e)
        {
            this.zoomBtnTimer.Stop();
        }

        private void pantiltBtnTimer_Tick(object sender, EventArgs e)
        {
            this.pantiltBtnTimer.Stop();
        }

        private void callBtnTimer_Tick(object sender, EventArgs e)
        {
            this.callBtnTimer.Stop();
        }
        /// <summary>
        /// Fires while talk is still held: it latches the pseudo press on the selected item, clears
        /// the mute flag and redraws the talk button.
        /// </summary>
        private void pseudoPressTalkTimer_Tick(object sender, EventArgs e)
        {
            pseudoPressTalkTimer.Stop();
            s_currentSelectIpAdapterListItem.PseudoPressTalkFlag = true;
            pseudoPressTalkMuteFlag = false;
            pseudoPressTalk();
        }

        /// <summary>
        /// Works out the talk image and pseudoPressTalkMuteFlag for the selection. Without a
        /// latched pseudo press, the mute is off. With one, holding the button or the key shows the
        /// on image and unmutes; otherwise the normal image is shown and MicWatch mutes.
        /// </summary>
        private void pseudoPressTalk()
        {
            if (s_currentSelectIpAdapterListItem == null)
            {
                pseudoPressTalkMuteFlag = false;
                return;
            }
            if (!s_currentSelectIpAdapterListItem.PseudoPressTalkFlag)
            {
                pseudoPressTalkMuteFlag = false;
                return;
            }
            if (m_talkBtnDown || m_talkKeyDown)
            {
                pseudoPressTalkMuteFlag = false;
                bmpTalk = Resources._9_TALK_BUTTON_p_on;
                picTalk.Invalidate();
            }
            else
            {
                pseudoPressTalkMuteFlag = true;
                bmpTalk = Resources._9_TALK_BUTTON_n;
                picTalk.Invalidate();
            }
        }

        /// <summary>
        /// Disposes the sound manager and the interphone logic before the designer components and
        /// the base form, whatever the disposing argument.
        /// </summary>
        protected override void Dispose(bool disposing){
            soundmanager.Dispose();
            m_interphoneLogic.Dispose();
            if(disposing && (components != null)){
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
