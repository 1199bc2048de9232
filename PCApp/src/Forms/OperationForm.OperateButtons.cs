/*
 * Handles keyboard and mouse input for the operation window's picture-box buttons, and sets up the
 * adapter list when the form loads. Each button keeps its current picture in a bmp field: its
 * MouseDown and MouseUp handlers swap that field between pressed and normal resources and
 * invalidate or refresh the box, and its Paint handler draws it. Call-related actions go through
 * m_interphoneLogic for the item in s_currentSelectIpAdapterListItem, addressed by ConnectionId();
 * a result of -1 is treated as no target and skips the request. Space and Escape mirror the Talk
 * and Off buttons. Pan-tilt, Option and Key start their timers after sending a command, and their
 * handlers ignore input while that timer is enabled.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PCApp.Logic;
using PCApp.Forms;

using System.Net.NetworkInformation;
using System.Management;

namespace PCApp.Forms
{
    /// <summary>
    /// 操作画面クラスです。
    /// </summary>
    public partial class OperationForm : Form
    {
        /// <summary>
        /// Space works as hold-to-talk. The first KeyDown marks the key as held and shows the
        /// pressed Talk image. When the selected adapter is Connected and not monitoring, it sends
        /// PressTalk(true) and then either runs pseudoPressTalk at once or starts
        /// pseudoPressTalkTimer. Escape only shows the pressed Off image here; the Off action
        /// itself runs on KeyUp.
        /// </summary>
        private void OperationForm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Windows repeats KeyDown while a key is held, so without the m_talkKeyDown guard
                // every repeat would resend PressTalk. A Talk button already held with the mouse
                // (m_talkBtnDown) takes precedence over the key.
                case Keys.Space://スペースキーが押された
                    //ボタンプレス済みの場合
                    if (m_talkBtnDown)
                    {
                        break;
                    }

                    //PCのスペースキーが押下済みの場合
                    if (m_talkKeyDown)
                    {
                        break;
                    }

                    //PCのスペースキー押下
                    m_talkKeyDown = true;
                    //PCのTalkボタンのON画像を表示
                    bmpTalk = Properties.Resources._9_TALK_BUTTON_p;
                    picTalk.Invalidate();

                    //対象のインターフォンが存在しない場合
                    if (ConnectionId() == -1)
                    {
                        // With no target, the pressed image stays on screen and only the request
                        // is skipped; the same holds for any state other than Connected below.
                        break;
                    }

                    //呼出可能な状態でない場合
                    if (s_currentSelectIpAdapterListItem.StatusIconNo != ConnectionStatus.Connected)
                    {
                        break;
                    }

                    // In monitor mode nothing is sent. Otherwise PressTalk(true) is issued and the
                    // image switches to its "on" variant. When PseudoPressTalkFlag is set,
                    // pseudoPressTalk runs immediately; when it is not, the call is deferred to
                    // pseudoPressTalkTimer, which KeyUp stops.
                    if (!s_currentSelectIpAdapterListItem.monitorFlag)
                    {
                        //通信プレス要求
                        m_interphoneLogic.PressTalk(ConnectionId(), true);
                        //TalkボタンのON画像を表示
                        bmpTalk = Properties.Resources._9_TALK_BUTTON_p_on;
                        picTalk.Invalidate();

                        //接続先機器が特定
                        if (s_currentSelectIpAdapterListItem.PseudoPressTalkFlag)
                        {
                            pseudoPressTalk();
                        }
                        else
                        {
                            pseudoPressTalkTimer.Start();
                        }
                    }
                    break;

                case Keys.Escape://エスケープキーが押された
                    //OFFキー押下済みの場合
                    if (m_offKeyDown)
                    {
                        // m_offKeyDown absorbs auto-repeated KeyDown events, so the pressed Off
                        // image is set only once per physical press.
                        break;
                    }

                    //Offボタンのプレス開始
                    m_offKeyDown = true;
                    //Offボタンのプレス画像を表示
                    bmpOff = Properties.Resources._10_OFF_BUTTON_p;
                    picOff.Invalidate();
                    break;
            }
        }

        /// <summary>
        /// Releasing Space restores the Talk image and acts on the selected adapter's state. In
        /// Getcall only BeginTalk is sent. In Connected, BeginTalk is sent and, unless monitoring,
        /// PressTalk(false) and pseudoPressTalk follow; this is the branch that pairs with
        /// KeyDown's PressTalk(true). Releasing Escape runs the same Off logic as
        /// picOff_MouseClick.
        /// </summary>
        private void OperationForm_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Space://スペースキーが解除された
                    //ボタンプレス済みの場合
                    if (m_talkBtnDown)
                    {
                        // While the mouse holds the Talk button, the key release must not clear
                        // the talk state or stop its timer.
                        break;
                    }


                    //PCのスペースキー解除
                    m_talkKeyDown = false;

                    // Stopping the timer here means a pseudoPressTalk that KeyDown deferred can no
                    // longer tick after the key is released.
                    pseudoPressTalkTimer.Stop();

                    //PCのTalkボタンのOFF画像に戻す
                    bmpTalk = Properties.Resources._9_TALK_BUTTON_n;
                    picTalk.Invalidate();

                    //対象のインターフォンが存在しない場合
                    if (ConnectionId() == -1)
                    {
                        break;
                    }

                    switch (s_currentSelectIpAdapterListItem.StatusIconNo)
                    {
                        case ConnectionStatus.Getcall:
                            //呼出要請処理を行う
                            m_interphoneLogic.BeginTalk(ConnectionId());
                            break;

                        case ConnectionStatus.Connected:
                            // 呼出中(発呼中)
                            // 通話開始処理を行なう。
                            m_interphoneLogic.BeginTalk(ConnectionId());

                            //モニター中ではない場合
                            if (!s_currentSelectIpAdapterListItem.monitorFlag)
                            {
                                 //通信解除要求
                                m_interphoneLogic.PressTalk(ConnectionId(), false);
                                //接続先機器が特定
                                pseudoPressTalk();
                            }
                            break;
                    }

                    break;

                case Keys.Escape://エスケープキーが解除された
                    m_offKeyDown = false;

                    //Offボタンのプレス解除
                    bmpOff = Properties.Resources._10_OFF_BUTTON_n;
                    picOff.Invalidate();

                    // Call-all path: when nothing is selected or callAllFlag is already set, and
                    // statusFind matches Trying or Ringing, the whole call-all is ended with
                    // EndCallAll instead of a single call. While callAllFlag is true, every Off
                    // press takes this branch and breaks here.
                    if (s_currentSelectIpAdapterListItem == null || callAllFlag == true)
                    {
                        ConnectionStatus[] statusArrays = new ConnectionStatus[]{ ConnectionStatus.Trying, ConnectionStatus.Ringing};

                        if (statusFind(statusArrays) || callAllFlag == true)
                        {
                            callAllFlag = true;
                            m_interphoneLogic.EndCallAll();
                            soundmanager.StartTalk();
                            break;
                        }
                    }

                    //対象のインターフォンが存在しない場合
                    if (ConnectionId() == -1)
                    {
                        // The switch below reads fields of the selected item, so this target check
                        // has to come before it.
                        break;
                    }
                    callAllFlag = false;

                    // Trying, Ringing and Connected all end the call with EndTalk. Any other state
                    // acts only when the item's SensorValid is set: the form's StopAlarm(-1) runs
                    // first, then a StopAlarm request is sent for this connection.
                    switch (s_currentSelectIpAdapterListItem.StatusIconNo)
                    {
                        case ConnectionStatus.Trying:
                            // 発呼中
                        case ConnectionStatus.Ringing:
                            // 呼出中(着呼中)
                        case ConnectionStatus.Connected:
                            // 通話終了要求を発行する。
                            m_interphoneLogic.EndTalk(ConnectionId());
                            break;

                        default:
                            if (s_currentSelectIpAdapterListItem.SensorValid)
                            {
                                //緊急呼出中
                                //全ての緊急呼出を解除する。
                                StopAlarm(-1);
                                //対象のインターフォンの緊急呼出を解除する。
                                m_interphoneLogic.StopAlarm(ConnectionId());
                            }
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Loadエベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OperationForm_Load(object sender, EventArgs e)
        {

            // Width of the border on each side; for example, Width 816 with ClientSize.Width 800
            // gives 8.
            int windowBorder = (this.Width - this.ClientSize.Width) / 2;
            // Height above the client area, taking the top border to equal a side border; for
            // example, CaptionHeight 23 plus 8 gives 31.
            int captionBAR = SystemInformation.CaptionHeight + windowBorder;

            // A negative location pushes the border and caption off-screen, so the client area
            // starts at the screen's top-left, for example (-8, -31).
            this.Location = new Point(-windowBorder, -captionBAR) ;

            // adpterIndex is the 1-based display number used for defaults, and connectId is the
            // 0-based ID passed to m_interphoneLogic. Both advance once per item, so IDs follow
            // list order as it stands before the Sort at the end.
            int adpterIndex = 1;  //ループカウンタ
            int connectId = 0;    //インターフォンのコネクションIDを指定します。

            //全アダプタリストに対して反復処理
            foreach (IpAdapterListItem item in adpterList)
            {
                // The ID is fixed before sorting, so after Sort an item's position in adpterList
                // no longer has to equal its ConnectionID; find items by ID, not by index.
                item.ConnectionID = connectId;      //接続IDを設定

                //非接続状態
                item.SetStatusIcon(ConnectionStatus.Disconnected);

                // Defaults are applied when IpAdapterFirstBoot is false, and the saved
                // IpAdapterConfig for item.Name is loaded when it is true. Location is set only
                // from saved config; the defaults branch leaves it unchanged.
                if (!confData.IpAdapterFirstBoot) //初回起動
                {
                    //初期化
                    item.SetNo(adpterIndex.ToString());
                    item.SetAdapterName("");
                    item.SetIpAddress("");
                    item.RegFlag = true;
                    item.UserId = "";
                    item.UserPass = "";
                    item.nic = "";
                    // Default ports are 5060 for portNum and 443 for webPortNum. The SIP, voice
                    // and video ports get 10000, 20002 and 30002 on both the PC side and the WAN
                    // side.
                    item.portNum = "5060";
                    item.webPortNum = "443";
                    item.upnpConnectType = NatTravarsalType.UPnP;
                    item.keyFilePath = "";
                    item.SipPassWord = "";
                    item.PcIpAddress = "";
                    item.sipPcPort = "10000";
                    item.voicePcPort = "20002";
                    item.videoPcPort = "30002";
                    item.wanIpAddress = "";
                    item.sipWanPort = "10000";
                    item.voiceWanPort = "20002";
                    item.videoWanPort = "30002";
                }
                else
                {
                    // The result is dereferenced right away, so a null from the lookup for
                    // item.Name makes the next line throw.
                    IpAdapterConfig setAdaptConfig = confData.IpAdapterConfigGetItem(item.Name);

                    //初期化
                    item.Location = setAdaptConfig.Location;
                    item.SetAdapterName(setAdaptConfig.adapterName);
                    item.SetIpAddress(setAdaptConfig.ipAddress);
                    item.RegFlag = setAdaptConfig.regFlag;
                    item.UserId = setAdaptConfig.userId;
                    item.UserPass = setAdaptConfig.userPass;
                    item.SetNo(setAdaptConfig.no);
                    item.SipPassWord = setAdaptConfig.sipPassword;
                    item.keyFilePath = setAdaptConfig.keyFilePath;
                    item.nic = setAdaptConfig.nic;
                    item.portNum = setAdaptConfig.portNum;
                    item.webPortNum = setAdaptConfig.webPortNum;
                    item.upnpConnectType = setAdaptConfig.upnpConnectType;
                    item.PcIpAddress = setAdaptConfig.PcIpAddress;
                    item.videoPcPort = setAdaptConfig.videoPcPort;
                    item.voicePcPort = setAdaptConfig.voicePcPort;
                    item.sipPcPort = setAdaptConfig.sipPcPort;
                    item.wanIpAddress = setAdaptConfig.wanIpAddress;
                    item.voiceWanPort = setAdaptConfig.voiceWanPort;
                    item.videoWanPort = setAdaptConfig.videoWanPort;
                    item.sipWanPort = setAdaptConfig.sipWanPort;
                }

                //チェックボックスがONの場合
                if (item.IsConnect())
                {   //コンタクト接続を行う
                    // Only items whose IsConnect() returns true are connected. The key file path
                    // is registered with m_interphoneLogic before Connect for the same connectId;
                    // a null or empty path skips that step.
                    AccountInfo account = item.GetUserAccount(true);

                    // 鍵ファイルが設定されていた場合、復号化を許可
                    if (item.keyFilePath != null && item.keyFilePath.Length != 0)
                    {
                        m_interphoneLogic.SetCryptKeyFilePath(connectId, item.keyFilePath);
                    }

                    m_interphoneLogic.Connect(connectId, account);
                }

                ++connectId;    //＋１
                ++adpterIndex;
            }

            // 緊急呼出の場合に備えて、接続状態にかかわらず、buttonの位置を
            // IpAdapterListの形に並び替える
            adpterList.Sort(new Comparison<IpAdapterListItem>(IpadapterListSortFunc));

            picMaxA.Hide();     //非表示
            picMinA.Hide();
            picCloseA.Hide();
        }

        /// <summary>
        /// パンチルトの操作を開始する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picPanTilt_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Maps a left press to one of eight 44x44 cells in a 3x3 grid measured from the box's
        /// top-left, and stores the direction in pantiltState; nothing is sent until MouseUp. Cells
        /// are tested in this order: top-left LeftUp, top-middle Up, top-right RightUp, middle-left
        /// Left, middle-right Right, bottom-left LeftDown, bottom-middle Down, bottom-right
        /// RightDown.
        /// </summary>
        private void picPanTilt_MouseDown(object sender, MouseEventArgs e)
        {
            // なにもなければ抜ける
            if (e.Button != MouseButtons.Left) return;

            // タイマー中は無視する
            if (pantiltBtnTimer.Enabled)
            {
                return;
            }

            // ポイント
            Size around = new Size(44, 44);
            // Both bounds are exclusive. For example, (50,10) fails the first cell because 50 is
            // not below 44, then matches the cell at (44,0) with pt2 (88,44), giving Up. A point
            // lying exactly on a grid line, such as x = 44, matches no cell.
            Point pt = new Point(0, 0);
            Point pt2 = new Point();

            // rightDown
            if (e.Y > pt.Y && e.X > pt.X)
            {
                pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                if (e.Y < pt2.Y && e.X < pt2.X)
                {
                    // ボタンが表示されている場合
                    this.pantiltState = (int)PanTiltDirectionType.LeftUp;
                    return;
                }
            }

            // up
            pt = new Point(44, 0);
            if (e.Y > pt.Y && e.X > pt.X)
            {
                pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                if (e.Y < pt2.Y && e.X < pt2.X)
                {
                    // ボタンが表示されている場合
                    this.pantiltState = (int)PanTiltDirectionType.Up;
                    return;
                }
            }

            // leftUp
            pt = new Point(88, 0);
            if (e.Y > pt.Y && e.X > pt.X)
            {
                pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                if (e.Y < pt2.Y && e.X < pt2.X)
                {
                    // ボタンが表示されている場合
                    this.pantiltState = (int)PanTiltDirectionType.RightUp;
                    return;
                }
            }


            // right
            pt = new Point(0, 44);
            if (e.Y > pt.Y && e.X > pt.X)
            {
                pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                if (e.Y < pt2.Y && e.X < pt2.X)
                {
                    // ボタンが表示されている場合
                    this.pantiltState = (int)PanTiltDirectionType.Left;
                    return;
                }
            }

            // left
            pt = new Point(88, 44);
            if (e.Y > pt.Y && e.X > pt.X)
            {
                pt2 = new Point(pt.X + around.Width, pt.Y+ around.Height);
                if (e.Y < pt2.Y && e.X < pt2.X)
                {
                    // ボタンが表示されている場合
                    this.pantiltState = (int)PanTiltDirectionType.Right;
                    return;
                }
            }

            // rightDown
            pt = new Point(0,88);
            if (e.Y > pt.Y && e.X > pt.X)
            {
                pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                if (e.Y < pt2.Y && e.X < pt2.X)
                {
                    // ボタンが表示されている場合
                    this.pantiltState = (int)PanTiltDirectionType.LeftDown;
                    return;
                }
            }

            // down
            pt = new Point(44,88);
            if (e.Y > pt.Y && e.X > pt.X)
            {
                pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                if (e.Y < pt2.Y && e.X < pt2.X)
                {
                    // ボタンが表示されている場合
                    this.pantiltState = (int)PanTiltDirectionType.Down;
                    return;
                }
            }

            // leftDown
            pt = new Point(88, 88);
            if (e.Y > pt.Y && e.X > pt.X)
            {
                pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                if (e.Y < pt2.Y && e.X < pt2.X)
                {
                    // ボタンが表示されている場合
                    this.pantiltState = (int)PanTiltDirectionType.RightDown;
                    return;
                }
            }

            // The centre cell, grid lines and points beyond 132 pixels fall through to -1, meaning
            // no direction.
            this.pantiltState = -1;
        }

        /// <summary>
        /// パンチルトの動作を解除する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picPanTilt_MouseUp(object sender, MouseEventArgs e)
        {
            // Sends one PanTilt command per press and release, and only when a direction is stored
            // and a target exists. pantiltBtnTimer starts before the send, so Down, Move and Up
            // ignore input while it stays enabled.
            if (pantiltState != -1 && ConnectionId() != -1)
            {
                // タイマー中は無視する
                if (pantiltBtnTimer.Enabled)
                {
                    return;
                }

                // タイマー起動
                pantiltBtnTimer.Start();

                m_interphoneLogic.PanTilt(ConnectionId(), (PanTiltDirectionType)this.pantiltState);
            }
            // Always cleared, so a release swallowed by the timer leaves no stale direction for
            // the next release.
            this.pantiltState = -1;
        }

        /// <summary>
        /// パンチルトの操作中の移動を解除する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picPanTilt_MouseMove(object sender, MouseEventArgs e)
        {
            // タイマー中は無視する
            if (pantiltBtnTimer.Enabled)
            {
                return;
            }

            // ポイント
            Size around = new Size(44, 44);

            // While the left button is held, the same grid as in MouseDown is checked again.
            // Sliding onto another cell changes the direction sent on release; sliding onto the
            // centre or off the grid cancels it to -1. A move without the left button also resets
            // pantiltState to -1.
            if (e.Button == MouseButtons.Left)
            {
                Point pt = new Point(0, 0);
                Point pt2 = new Point();

                // rightDown
                if (e.Y > pt.Y && e.X > pt.X)
                {
                    pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                    if (e.Y < pt2.Y && e.X < pt2.X)
                    {
                        // ボタンが表示されている場合
                        this.pantiltState = (int)PanTiltDirectionType.LeftUp;
                        return;
                    }
                }

                // up
                pt = new Point(44, 0);
                if (e.Y > pt.Y && e.X > pt.X)
                {
                    pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                    if (e.Y < pt2.Y && e.X < pt2.X)
                    {
                        // ボタンが表示されている場合
                        this.pantiltState = (int)PanTiltDirectionType.Up;
                        return;
                    }
                }

                // leftUp
                pt = new Point(88, 0);
                if (e.Y > pt.Y && e.X > pt.X)
                {
                    pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                    if (e.Y < pt2.Y && e.X < pt2.X)
                    {
                        // ボタンが表示されている場合
                        this.pantiltState = (int)PanTiltDirectionType.RightUp;
                        return;
                    }
                }


                // right
                pt = new Point(0, 44);
                if (e.Y > pt.Y && e.X > pt.X)
                {
                    pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                    if (e.Y < pt2.Y && e.X < pt2.X)
                    {
                        // ボタンが表示されている場合
                        this.pantiltState = (int)PanTiltDirectionType.Left;
                        return;
                    }
                }

                // left
                pt = new Point(88, 44);
                if (e.Y > pt.Y && e.X > pt.X)
                {
                    pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                    if (e.Y < pt2.Y && e.X < pt2.X)
                    {
                        // ボタンが表示されている場合
                        this.pantiltState = (int)PanTiltDirectionType.Right;
                        return;
                    }
                }

                // rightDown
                pt = new Point(0, 88);
                if (e.Y > pt.Y && e.X > pt.X)
                {
                    pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                    if (e.Y < pt2.Y && e.X < pt2.X)
                    {
                        // ボタンが表示されている場合
                        this.pantiltState = (int)PanTiltDirectionType.LeftDown;
                        return;
                    }
                }

                // down
                pt = new Point(44, 88);
                if (e.Y > pt.Y && e.X > pt.X)
                {
                    pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                    if (e.Y < pt2.Y && e.X < pt2.X)
                    {
                        // ボタンが表示されている場合
                        this.pantiltState = (int)PanTiltDirectionType.Down;
                        return;
                    }
                }

                // leftDown
                pt = new Point(88, 88);
                if (e.Y > pt.Y && e.X > pt.X)
                {
                    pt2 = new Point(pt.X + around.Width, pt.Y + around.Height);
                    if (e.Y < pt2.Y && e.X < pt2.X)
                    {
                        // ボタンが表示されている場合
                        this.pantiltState = (int)PanTiltDirectionType.RightDown;
                        return;
                    }
                }
            }
            this.pantiltState = -1;
        }

        private void picPanTilt_Paint(object sender, PaintEventArgs e)
        {
            // MakeTransparent changes the bitmap itself, turning traColor pixels transparent on
            // every paint. This box draws the image at its natural size, while the other buttons
            // stretch theirs to fill the box.
            bmpPantilt.MakeTransparent(traColor);
            e.Graphics.DrawImage(bmpPantilt, 0, 0);
        }

        /// <summary>
        /// Zoomワイドの操作を開始する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picZoomW_MouseDown(object sender, MouseEventArgs e)
        {
            // なにもなければ抜ける
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // タイマー中は無視する
            if (zoomBtnTimer.Enabled)
            {
                return;
            }

            // The zoom handlers only swap images, and presses are ignored while zoomBtnTimer is
            // enabled.
            bmpZoomW = Properties.Resources._12_ZOOM_WID_BUTTON_p;

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();
        }

        private void picZoomW_MouseUp(object sender, MouseEventArgs e)
        {
            // The normal image is restored before the button test, so releasing any mouse button
            // resets it.
            bmpZoomW = Properties.Resources._12_ZOOM_WIDE_BUTTON_n;

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();

            if (e.Button != MouseButtons.Left)                  //左クリックではなかった場合
            {
                return;
            }
        }

        private void picZoomW_Paint(object sender, PaintEventArgs e)
        {
            bmpZoomW.MakeTransparent(traColor);
            e.Graphics.DrawImage(
                //イメージを描く
                bmpZoomW,
                //イメージの左上の座標
                0, 0,
                ((PictureBox)sender).Size.Width, ((PictureBox)sender).Size.Height);
        }

        /// <summary>
        /// optionの操作を開始する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picOption_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (optionBtnTimer.Enabled)                             //btn_TimerがEnabled＝true(=有効)だった場合
            {
                return;
            }

            // option_sw chooses the "on" or the plain pressed image. Refresh repaints
            // synchronously instead of queuing a repaint like Invalidate, so the pressed look
            // appears before the request below.
            if (option_sw == true)                                  //押下中だった場合
            {
                bmpOption = Properties.Resources._4_OPTION_BUTTON_p_on;
            }
            else
            {
                bmpOption = Properties.Resources._4_OPTION_BUTTON_p;
            }

            ((PictureBox)sender).Refresh();                         //描画はイベント中にバッファされて指定されたコントロールを再描画
            //呼出機器の接続ID
            // 無効
            if (ConnectionId() == -1)
            {
                return;
            }

            //keyファイルが設定されていた場合、発信を行う
            if (s_currentSelectIpAdapterListItem.keyFilePath != null && s_currentSelectIpAdapterListItem.keyFilePath.Length != 0)
            {
                // The press sends Option(true) only when the selected item has a non-empty key
                // file; the matching Option(false) is sent from MouseUp.
                m_interphoneLogic.Option(ConnectionId(), true);
            }
            //押されているボタンの情報取得
            option_musebutton = MouseButtons.Left;
        }

        private void picOption_MouseUp(object sender, MouseEventArgs e)
        {
            //左クリック判定
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Cleared on every left release, even when MouseDown returned early and never set it.
            option_musebutton = MouseButtons.None;

            // png差し替え
            if (option_sw == true)
            {
                bmpOption = Properties.Resources._4_OPTION_BUTTON_n_on;
            }
            else
            {
                bmpOption = Properties.Resources._4_OPTION_BUTTON_n;
            }
            picOption.Refresh();



            // A missing key file is reported on release rather than on press; with no target,
            // nothing is shown at all.
            if (ConnectionId() == -1)
            {
                return;
            }
            if (s_currentSelectIpAdapterListItem.keyFilePath != null && s_currentSelectIpAdapterListItem.keyFilePath.Length != 0)
            {             //選択されているインターフォンは「鍵ファイル」を持っている
                // This mirrors MouseDown's timer guard, so a release whose press was ignored sends
                // no Option(false). optionBtnTimer starts after the send and blocks the next press
                // and release while it is enabled.
                if (optionBtnTimer.Enabled)                         //「オプションボタン」用タイマで、enabled=trueなら＝連続押しされブロックした処理だった場合
                {
                    return;
                }
                m_interphoneLogic.Option(ConnectionId(), false);

                // タイマー起動
                optionBtnTimer.Start();
            }
            else
            {
                ErrMsg.ShowErrMessage(this, ErrorCode.OperatioKkeyFileRegistNonErr);
            }
        }

        private void picOption_Paint(object sender, PaintEventArgs e)
        {
            // As in the other stretched buttons, traColor pixels are made transparent and the
            // image is scaled to the box size.
            bmpOption.MakeTransparent(traColor);

            e.Graphics.DrawImage(
                bmpOption,                                      //描画されるイメージを取得または設定
                //イメージの左上の座標を示す Point 構造体を取得または設定
                0, 0,
                ((PictureBox)sender).Size.Width, ((PictureBox)sender).Size.Height);
        }

        /// <summary>
        /// keyの操作を開始する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picKey_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)                              //ボタンの指定
            {
                return;
            }

            if (keyBtnTimer.Enabled)                                        //btn_TimerがEnabled＝true(=有効)だった場合
            {
                return;
            }

            if (key_sw == true)                                             //KEYボタン押下中
            {
                bmpKey = Properties.Resources._5_KEY_BUTTON_p;
            }
            else
            {
                bmpKey = Properties.Resources._5_KEY_BUTTON_n_p;
            }

            ((PictureBox)sender).Refresh();
            // Set before the target check, unlike Option, so it is recorded even when no unlock
            // request follows.
            key_mousebutton = MouseButtons.Left;                            //押されているボタン

            //呼出機器の接続ID
            // 無効
            if (ConnectionId() == -1)
            {
                // With no target, s_unlockedIpAdapterListItem keeps whatever value it held before
                // this press.
                return;
            }

            //keyファイルが設定されていた場合、解錠を許可
            if (s_currentSelectIpAdapterListItem.keyFilePath != null && s_currentSelectIpAdapterListItem.keyFilePath.Length != 0)
            {
                // Unlock(true) is sent only in Trying, Ringing, Getcall or Connected. The item for
                // this connection is remembered in s_unlockedIpAdapterListItem, so MouseUp
                // releases that same device even if the selection changes while the button is
                // held; any other state clears it so that MouseUp sends nothing.
                switch (s_currentSelectIpAdapterListItem.StatusIconNo)      //インデックス番号
                {
                    case ConnectionStatus.Trying:                           // 発呼
                    case ConnectionStatus.Ringing:                          // 着呼
                    case ConnectionStatus.Getcall:
                    case ConnectionStatus.Connected:                        //  呼出可能
                        // 発信（success）
                        // ピッ音（鍵音）を再生する。                   
                        // メッセージ(ステータスはRegid　ユーザ名は”-------”を作成する）
                        m_interphoneLogic.Unlock(ConnectionId(), true);
                        s_unlockedIpAdapterListItem = getAdapterList(ConnectionId());
                        break;

                    default:                                                //上記以外の場合
                        s_unlockedIpAdapterListItem = null;
                        break;
                }
            }
            else
            {
                // No key file: the remembered item is cleared and a flag is set so MouseUp shows
                // the missing-key-file error exactly once.
                s_unlockedIpAdapterListItem = null;
                m_noKeyFileKeyDownFlg = true;
            }
        }

        private void picKey_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)                                  //左クリック判定
            {
                return;
            }

            key_mousebutton = MouseButtons.None;

            if (key_sw == true)                                                 //KEYボタン押下中
            {
                bmpKey = Properties.Resources._5_KEY_BUTTON_n_on;
            }
            else
            {
                bmpKey = Properties.Resources._5_KEY_BUTTON_n;
            }

            ((PictureBox)sender).Refresh();

            // Null arises in two cases. After a press with no key file, the flag makes the error
            // show once and is then cleared. After a press in a state that allowed no unlock, the
            // release stays silent.
            if (null == s_unlockedIpAdapterListItem)
            {
                if (true == m_noKeyFileKeyDownFlg)
                {
                    ErrMsg.ShowErrMessage(this, ErrorCode.OperatioKkeyFileRegistNonErr);
                    m_noKeyFileKeyDownFlg = false;
                }
                return;
            }

            // Uses the remembered item, not the current selection. Unlock(false) is sent and the
            // item cleared only if the item is still in a callable state. keyBtnTimer starts
            // either way and blocks the next press and release while enabled.
            if (s_unlockedIpAdapterListItem.keyFilePath != null && s_unlockedIpAdapterListItem.keyFilePath.Length != 0)
            {
                if (keyBtnTimer.Enabled)
                {
                    return;
                }
                switch (s_unlockedIpAdapterListItem.StatusIconNo)
                {
                    case ConnectionStatus.Trying:                           // 発呼
                    case ConnectionStatus.Ringing:                          // 着呼
                    case ConnectionStatus.Getcall:
                    case ConnectionStatus.Connected:                        // 呼出可能
                        // 発信（fail）成功フラグ=false
                        // 解錠要求中メッセージを作成
                        // センサーの解除が必要な場合は解除する
                        m_interphoneLogic.Unlock(s_unlockedIpAdapterListItem.ConnectionID, false);

                        s_unlockedIpAdapterListItem = null;
                        break;


                }

                // タイマー起動
                keyBtnTimer.Start();
            }
            else
            {
                ErrMsg.ShowErrMessage(this, ErrorCode.OperatioKkeyFileRegistNonErr);
            }
        }

        private void picKey_Paint(object sender, PaintEventArgs e)
        {
            // Drawn with traColor made transparent and the image stretched to the box, matching
            // Option and Adjust.
            bmpKey.MakeTransparent(traColor);
            e.Graphics.DrawImage(
                bmpKey,
                //イメージの左上の座標
                0, 0,
                ((PictureBox)sender).Size.Width, ((PictureBox)sender).Size.Height);
        }

        /// <summary>
        /// Adjustの操作を開始する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picAdjust_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // タイマー中は無視する
            if (AdjustBtnTimer.Enabled)
            {
                return;
            }

            // The Adjust handlers only swap images. Presses are ignored while AdjustBtnTimer is
            // enabled, but releases are not.
            bmpAdjust = Properties.Resources._6_ADJUST_BUTTON_p;

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();
        }

        private void picAdjust_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            bmpAdjust = Properties.Resources._6_ADJUSTBUTTON_n;

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();
        }

        private void picAdjust_Paint(object sender, PaintEventArgs e)
        {
            bmpAdjust.MakeTransparent(traColor);
            e.Graphics.DrawImage(
                bmpAdjust,
                0, 0,
                ((PictureBox)sender).Size.Width, ((PictureBox)sender).Size.Height);
        }

        /// <summary>
        /// Callの操作を開始する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picCall_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // タイマー中は無視する
            if (callBtnTimer.Enabled)
            {
                return;
            }

            bmpCall = Properties.Resources._7_CALL_BUTTON_p;

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();
        }

        private void picCall_MouseUp(object sender, MouseEventArgs e)
        {
            // Restores the image on any button release, whereas MouseDown reacts only to the left
            // button and respects callBtnTimer.
            bmpCall = Properties.Resources._7_CALL_BUTTON_n;

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();
        }

        private void picCall_Paint(object sender, PaintEventArgs e)
        {
            bmpCall.MakeTransparent(traColor);
            e.Graphics.DrawImage(
                bmpCall,
                0, 0,
                ((PictureBox)sender).Size.Width, ((PictureBox)sender).Size.Height);
        }

        /// <summary>
        /// Monitor操作を開始する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picMonitor_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            bmpMonitor = Properties.Resources._8_MONITOR_BUTTON_p;

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();
        }

        private void picMonitor_MouseUp(object sender, MouseEventArgs e)
        {
            bmpMonitor = Properties.Resources._8_MONITOR_BUTTON_n;

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();
        }

        private void picMonitor_Paint(object sender, PaintEventArgs e)
        {
            // Unlike most buttons, bmpMonitor is drawn without calling MakeTransparent; the Off,
            // Rec and Play boxes do the same.
            e.Graphics.DrawImage(
                bmpMonitor,
                0, 0,
                ((PictureBox)sender).Size.Width, ((PictureBox)sender).Size.Height);
        }

        /// <summary>
        /// Off操作を開始する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picOff_MouseClick(object sender, MouseEventArgs e)
        {
            // Runs the same Off logic as an Escape release, including the call-all branch. The
            // only difference is that the alarm request uses the item's ConnectionID field
            // directly instead of ConnectionId().
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            // While callAllFlag is true, this branch always sends EndCallAll, calls
            // soundmanager.StartTalk and returns.
            if (s_currentSelectIpAdapterListItem == null || callAllFlag == true)
            {
                ConnectionStatus[] statusArrays = new ConnectionStatus[] { ConnectionStatus.Trying, ConnectionStatus.Ringing};

                if (statusFind(statusArrays) || callAllFlag == true)
                {
                    callAllFlag = true;
                    m_interphoneLogic.EndCallAll();
                    soundmanager.StartTalk();
                    return;
                }
            }
            //対象のインターフォンが存在しない場合
            if (ConnectionId() == -1)
            {
                return;
            }
            callAllFlag = false;

            switch (s_currentSelectIpAdapterListItem.StatusIconNo)
            {
                case ConnectionStatus.Trying:                           // 発呼
                case ConnectionStatus.Ringing:                          // 呼出中(着呼中)
                case ConnectionStatus.Connected:
                        m_interphoneLogic.EndTalk(ConnectionId());
                        break;
                default:
                    if (s_currentSelectIpAdapterListItem.SensorValid)
                    {
                    //緊急呼出中
                    //全ての緊急呼出を解除する。
                    StopAlarm(-1);
                    //対象のインターフォンの緊急呼出を解除する。
                    m_interphoneLogic.StopAlarm(s_currentSelectIpAdapterListItem.ConnectionID);
                    }
                    break;
            }
        }

        private void picOff_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            bmpOff = Properties.Resources._10_OFF_BUTTON_p;

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();

        }

        private void picOff_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            bmpOff = Properties.Resources._10_OFF_BUTTON_n;

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();

        }

        private void picOff_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // When the pointer is dragged outside the box with the left button held, the
                // normal image comes back. The tests use < 0 and > Height/Width, so a pointer
                // exactly at Width or Height still counts as inside. The pressed image is not
                // shown again if the pointer returns.
                if (e.X < 0 || e.Y < 0)
                {
                    bmpOff = Properties.Resources._10_OFF_BUTTON_n;

                    PictureBox pbx = (PictureBox)sender;
                    pbx.Invalidate();
                }

                if (e.Y > ((PictureBox)sender).Height || e.X > ((PictureBox)sender).Width)
                {
                    bmpOff = Properties.Resources._10_OFF_BUTTON_n;

                    PictureBox pbx = (PictureBox)sender;
                    pbx.Invalidate();
                }
            }
        }

        private void picOff_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawImage(
                bmpOff,
                0, 0,
                ((PictureBox)sender).Size.Width, ((PictureBox)sender).Size.Height);
        }

        private void picRec_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // When recMode is true, a click captures a still image if CanRecordImage allows it.
            // Otherwise rec_sw decides between stopping and starting a movie, each gated by its
            // own Can flag. rec_sw itself is never changed in these handlers.
            if (confData.SettingData.recMode == true)
            {
                if (m_interphoneLogic.CanRecordImage == false)
                {
                    return;
                }

                m_interphoneLogic.RecordImage();
            }
            else
            {
                if (rec_sw == true)
                {
                    if (m_interphoneLogic.CanRecordMovieStop == false)
                    {
                        return;
                    }

                    m_interphoneLogic.RecordMovieStop();
                }
                else
                {
                    if (m_interphoneLogic.CanRecordMovieStart == false)
                    {
                        return;
                    }

                    m_interphoneLogic.RecordMovieStart();
                }
            }
        }

        private void picRec_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Forwards a double click to the click handler, so a quick second press acts as
            // another click.
            picRec_MouseClick(sender, e);
        }

        private void picRec_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Applies the same Can checks as MouseClick, so the pressed image appears only when a
            // click would actually act. rec_sw picks the pressed Stop or Rec image.
            if (confData.SettingData.recMode == true)
            {
                if (m_interphoneLogic.CanRecordImage == false)
                {
                    return;
                }
            }
            else
            {
                if ((rec_sw == true && m_interphoneLogic.CanRecordMovieStop == false) ||
                    (rec_sw == false && m_interphoneLogic.CanRecordMovieStart == false))
                {
                    return;
                }
            }

            if (rec_sw == true)
            {
                bmpRec = Properties.Resources._13_2_STOP_BUTTON_p;
            }
            else
            {
                bmpRec = Properties.Resources._13_1_REC_BUTTON_p;
            }

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();
        }

        private void picRec_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Restores the normal Stop or Rec image without checking the Can flags, so it also
            // runs after a press that never showed a pressed image.
            if (rec_sw == true)
            {
                bmpRec = Properties.Resources._13_2_STOP_BUTTON_n;
            }
            else
            {
                bmpRec = Properties.Resources._13_1_REC_BUTTON_n;
            }

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();
        }

        private void picRec_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Like the Off button, dragging outside the box with the left button held shows
                // the normal image for the current rec_sw state.
                if (e.X < 0 || e.Y < 0)
                {
                    if (rec_sw == true)
                    {
                        bmpRec = Properties.Resources._13_2_STOP_BUTTON_n;
                    }
                    else
                    {
                        bmpRec = Properties.Resources._13_1_REC_BUTTON_n;
                    }

                    PictureBox pbx = (PictureBox)sender;
                    pbx.Invalidate();
                }

                if (e.Y > ((PictureBox)sender).Height || e.X > ((PictureBox)sender).Width)
                {
                    if (rec_sw == true)
                    {
                        bmpRec = Properties.Resources._13_2_STOP_BUTTON_n;
                    }
                    else
                    {
                        bmpRec = Properties.Resources._13_1_REC_BUTTON_n;
                    }

                    PictureBox pbx = (PictureBox)sender;
                    pbx.Invalidate();
                }
            }
        }

        private void picRec_Paint(object sender, PaintEventArgs e)
        {
            // Stretched to the box size and drawn without MakeTransparent.
            e.Graphics.DrawImage(bmpRec,
                            0, 0,
                            ((PictureBox)sender).Size.Width, ((PictureBox)sender).Size.Height);
        }

        private void picPlay_MouseDown(object sender, MouseEventArgs e)
        {
            // play_mousebutton records whether the left button is held; any other button clears
            // it. play_sw chooses the _p_off or the _p pressed image.
            if (e.Button != MouseButtons.Left)
            {
                play_mousebutton = MouseButtons.None;
                return;
            }
            play_mousebutton = MouseButtons.Left;
            if (play_sw == true)
            {
                bmpPlay = Properties.Resources._14_PLAY_BUTTON_p_off;
            }
            else
            {
                bmpPlay = Properties.Resources._14_PLAY_BUTTON_p;
            }

            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();
        }

        private void picPlay_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // The release always shows _14_PLAY_BUTTON_n, whatever the value of play_sw.
            bmpPlay = Properties.Resources._14_PLAY_BUTTON_n;
            play_mousebutton = MouseButtons.None;
          
            PictureBox pbx = (PictureBox)sender;
            pbx.Invalidate();
        }

        private void picPlay_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawImage(
                bmpPlay,
                0, 0,
                ((PictureBox)sender).Size.Width, ((PictureBox)sender).Size.Height);
        }

    }
}
