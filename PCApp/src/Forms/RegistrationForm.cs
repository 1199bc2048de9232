/*
 * Shows and validates one adapter's registration settings: the constructor copies the given
 * IpAdapterListItem into the controls and fills the NIC list with adapters that are up. The NAT
 * choice is held in UpnpCheckBox plus two radio buttons, and UpnpType turns them into a
 * NatTravarsalType. UpnpEnableCtrl, called from the setter, Load and the CheckedChanged handlers,
 * greys out the fixed-port fields unless fixed port mode is chosen. OkBtn_Click runs the checks in
 * a fixed order and stops at the first failure. Only when every check passes does it write the
 * fields back into the target item and set DialogResult to OK.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using PCApp.Logic;
using PCApp.Util;
using log4net;

namespace PCApp.Forms
{
    /// <summary>
    /// 登録・変更画面を表示・処理する
    /// </summary>
    public partial class RegistrationForm : Form
    {
        /// <summary>
        /// The item being edited; OkBtn_Click writes straight into this object, so the caller sees
        /// the changes without a copy.
        /// </summary>
        IpAdapterListItem targetIpAdapterListItem;
        /// <summary>
        /// Every adapter entry, including the target itself; used only by fixedPortBindErrCheck to
        /// look for port clashes.
        /// </summary>
        List<IpAdapterListItem> adpterList = null;

        /// <summary>
        /// エラーチェック用デリゲート
        /// </summary>
        private delegate ErrorCode ErrorChkDelgate(string ctr);

        /// <summary>
        ///  NatTraversalSetting Setter/Getter
        /// </summary>
        public NatTravarsalType UpnpType
        {
            // The unchecked box wins over the radio buttons: with it off the result is None
            // whatever radio is selected.
            get
            {
                if (UpnpCheckBox.Checked == false)
                {
                    return NatTravarsalType.None;
                }
                else
                {
                    // UpnpRadioBoxDisable selected means fixed port forwarding, and
                    // UpnpRadioBoxEnable means UPnP.
                    if(UpnpRadioBoxDisable.Checked)
                    {
                        return NatTravarsalType.FixedPort;
                    }
                    else
                    {
                        return NatTravarsalType.UPnP;
                    }
                }
            }
            set
            {
                // A value outside the three cases changes no control, but the enable state is
                // still refreshed below.
                switch (value)
                {
                    case NatTravarsalType.None:
                        UpnpCheckBox.Checked = false;
                        UpnpRadioBoxEnable.Checked = true;
                        UpnpRadioBoxDisable.Checked = false;
                        break;

                    case NatTravarsalType.UPnP:
                        UpnpRadioBoxEnable.Checked = true;
                        UpnpCheckBox.Checked = true;
                        UpnpRadioBoxDisable.Checked = false;
                        break;

                    case NatTravarsalType.FixedPort:
                        UpnpCheckBox.Checked = true;
                        UpnpRadioBoxEnable.Checked = false;
                        UpnpRadioBoxDisable.Checked = true;
                        break;
                }

                // Refreshes which fixed-port fields are editable, so the controls match the new
                // mode even before the form is shown.
                UpnpEnableCtrl();            
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegistrationForm(IpAdapterListItem target, List<IpAdapterListItem> allList)
        {
            // 設定対象IPアダプタの取得、アダプタのリスト取得

            // 設定対象
            targetIpAdapterListItem = target;

            // 全アダプタリスト
            adpterList = allList;

            // Must run before any control is touched, because the designer code creates the
            // controls read below.
            InitializeComponent();

            // 引数で渡された設定値をフォームに表示
            registChkbox.Checked = targetIpAdapterListItem.RegFlag;
            portTxtBox.Text = targetIpAdapterListItem.portNum;
            webPortTextBox.Text = targetIpAdapterListItem.webPortNum;
            ipAddressTxtbox.Text = targetIpAdapterListItem.GetIpAddress();
            // Assigning through the property sets the check box and radios together and refreshes
            // the enabled fields.
            UpnpType = targetIpAdapterListItem.upnpConnectType;
            SipPassword.Text = targetIpAdapterListItem.SipPassWord;
            SIPPCPortTxtBox.Text = targetIpAdapterListItem.sipPcPort;
            SIPWanPortTxtBox.Text = targetIpAdapterListItem.sipWanPort;
            VideoPCPortTxtBox.Text = targetIpAdapterListItem.videoPcPort;
            VideoWanPortTxtBox.Text = targetIpAdapterListItem.videoWanPort;
            voicePCPortTxtBox.Text = targetIpAdapterListItem.voicePcPort;
            voiceWanPortTxtBox.Text = targetIpAdapterListItem.voiceWanPort;
            PCIpAddressTxtBox.Text = targetIpAdapterListItem.PcIpAddress;
            WanIpAddressTxtBox.Text = targetIpAdapterListItem.wanIpAddress;
            IDTxtbox.Text = targetIpAdapterListItem.UserId;
            passwordTxtbox.Text = targetIpAdapterListItem.UserPass;

            //Set DefaultSetting
            if (ipAddressTxtbox.Text.Length <= 0)
            {
                // An empty server address is treated as a new entry, and fixed port mode is the
                // default then, overriding the stored type.
                UpnpType = NatTravarsalType.FixedPort;
            }

            //NICの取得
            NetworkInterface[] infs = NetworkInterface.GetAllNetworkInterfaces();
            // Holds only adapters that are up and neither loopback nor tunnel; its order is the
            // combo box order, so count is the index an adapter will have in the list.
            List<NetworkInterface> temp = new List<NetworkInterface>();
            int setDefaultIndex = 0;

            //有効なネットワークインタフェースを一覧に追加する
            int count = 0;

            // For example, with adapters [A up, loopback, B up], temp is [A, B]; if B's
            // Description equals the saved nic, setDefaultIndex becomes 1.
            foreach (NetworkInterface inf in infs)
            {
                if (OperationalStatus.Up == inf.OperationalStatus &&
                   NetworkInterfaceType.Loopback != inf.NetworkInterfaceType &&
                   NetworkInterfaceType.Tunnel != inf.NetworkInterfaceType)
                {
                    temp.Add(inf);

                    //CBOXデフォルトセットインデックス取得
                    if (inf.Description == targetIpAdapterListItem.nic && registChkbox.Checked == true)
                    {
                        // Only an item that is already registered picks its saved adapter;
                        // otherwise index 0 stays, and with repeated descriptions the last match
                        // wins.
                        setDefaultIndex = count;
                    }
                    count++;
                }
            }

            // Binding an array makes the first adapter the selection; with no adapters
            // SelectedIndex stays -1 and the next step is skipped.
            nicCmbx.DataSource = temp.ToArray();
            nicCmbx.DisplayMember = "Description";

            if (-1 != nicCmbx.SelectedIndex)
            {
                nicCmbx.SelectedIndex = setDefaultIndex;
            }

            //IPアドレス入力欄
            if (PCIpAddressTxtBox.Text.Length == 0)
            {
                // With an empty list SelectedItem is null, inf.Description throws, and the catch
                // leaves the address box empty.
                NetworkInterface inf = (NetworkInterface)nicCmbx.SelectedItem;
                try
                {
                    PCIpAddressTxtBox.Text = NetworkUtil.GetIPAddress(inf.Description);
                }
                catch (NullReferenceException)
                {
                    //何もしない
                }
            }

            // The WAN address gets the same local address as a starting value; both boxes are
            // filled only when the stored value is empty.
            if (WanIpAddressTxtBox.Text.Length == 0)
            {
                NetworkInterface inf = (NetworkInterface)nicCmbx.SelectedItem;
                try
                {
                    WanIpAddressTxtBox.Text = NetworkUtil.GetIPAddress(inf.Description);
                }
                catch (NullReferenceException)
                {
                    //何もしない
                }
            }

                    
            return;



        }

        /// <summary>
        /// エラーチェック汎用メソッド
        /// </summary>
        /// <param name="target">調べる式</param>
        /// <param name="ErrChk">実働関数</param>
        /// <param name="targetLabel">出力を変えるラベルの名前</param>
        /// <param name="lengChk">文字数チェックを行うか</param>
        /// <returns>エラーがあった場合true</returns>
        private bool ErrorChkFunction(Control target, ErrorChkDelgate ErrChk, Control targetLabel, bool lengChk)
        {
            // The checker runs first, so its result is replaced when the box is empty; for example
            // an empty port fails int.Parse, gives adaptorRegistInvalidNumber, and becomes
            // adaptorRegistNoEntry here.
            ErrorCode e = ErrChk(target.Text);

            if (lengChk == true && target.Text.Length == 0)
            {
                e = ErrorCode.adaptorRegistNoEntry;
            }

            if (e != ErrorCode.None)
            {
                // The label's text names the field in the message, so each check must be given the
                // label that sits next to its box.
                ErrMsg.ShowErrMessage(Owner, e, targetLabel.Text);
                return true;
            }
            return false;
        }

        /// <summary>
        /// ＯＫボタンを押したときに動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkBtn_Click(object sender, EventArgs e)
        {
            //IPネットワーク周りのチェック
            if (ErrorChkFunction(ipAddressTxtbox, ipaddressCheck, ipAddresslabel,true))
            {
                // Each check returns at its first failure, so the user sees one message at a time,
                // in the order the checks are listed.
                return;
            }
            if (ErrorChkFunction(portTxtBox, PortCheck, portNumLabel,true))
            {
                return;
            }

            if (ErrorChkFunction(webPortTextBox, WebPortCheck, webPortLabel,true))
            {
                return;
            }

            //接続パスワードは必須
            if (SipPassword.Text.Length == 0)
            {
                // The connection password has no format rule; only its presence is checked.
                ErrMsg.ShowErrMessage(Owner,
                    ErrorCode.adaptorRegistNoEntry, connectPwLabel.Text
                    );

                return;
            };

            // UPNP
            // UPnPの場合は総当たりチェックは行わない
            if (UpnpCheckBox.Checked == true)
            {
                // Only fixed port mode checks the forwarded addresses and ports; with UPnP or None
                // those fields are saved unchecked.
                if (UpnpType == NatTravarsalType.FixedPort)
                {
                    // 候補としてNAT後のポート登録
                    if (ErrorChkFunction(PCIpAddressTxtBox, ipaddressCheck, PcIpaddressLabel, true))
                    {
                        return;
                    }
                    if (ErrorChkFunction(SIPPCPortTxtBox, PortCheck, pcSipPortlabel, true))
                    {
                        return;
                    }
                    if (ErrorChkFunction(voicePCPortTxtBox, PortCheck, pcVoicePortLabel, true))
                    {
                        return;
                    }
                    if (ErrorChkFunction(VideoPCPortTxtBox, PortCheck, pcVideoPortLabel, true))
                    {
                        return;
                    }
                    if (ErrorChkFunction(WanIpAddressTxtBox, ipaddressCheck, WanIpaddressLabel, true))
                    {
                        return;
                    }
                    if (ErrorChkFunction(SIPWanPortTxtBox, PortCheck, wanSipPortLabel, true))
                    {
                        return;
                    }
                    if (ErrorChkFunction(voiceWanPortTxtBox, PortCheck, wanVoicePortLabel, true))
                    {
                        return;
                    }
                    if (ErrorChkFunction(VideoWanPortTxtBox, PortCheck, wanVideoPortLabel, true))
                    {
                        return;
                    }
                    //入力されたポート番号に重複が無いかの確認

                    //PC側
                    string[] Pcstr = new string[3];
                    // The int.Parse calls from here on do not throw, because PortCheck has already
                    // accepted each of these six boxes as a whole number from 1 to 65535.
                    Pcstr[0] = SIPPCPortTxtBox.Text;
                    Pcstr[1] = voicePCPortTxtBox.Text;
                    Pcstr[2] = VideoPCPortTxtBox.Text;
                    // For example, PC ports 5060, 5062, 5060 match at the first and third entry,
                    // and the dialog stops with the repetition error.
                    if (portChk(Pcstr))
                    {
                        ErrMsg.ShowErrMessage(Owner, ErrorCode.adaptorRegistPortRepetitonErr);
                        return;
                    }

                    //Wan側
                    string[] Wanstr = new string[3];
                    Wanstr[0] = VideoWanPortTxtBox.Text;
                    Wanstr[1] = SIPWanPortTxtBox.Text;
                    Wanstr[2] = voiceWanPortTxtBox.Text;
                    // WAN ports are compared among themselves only; a WAN port equal to a PC port
                    // is allowed.
                    if (portChk(Wanstr))
                    {
                        ErrMsg.ShowErrMessage(Owner, ErrorCode.adaptorRegistPortRepetitonErr);
                        return;
                    }
                    //ポート入力されたポート番号は偶数チェック

                    if (int.Parse(VideoWanPortTxtBox.Text) != 0 && int.Parse(VideoWanPortTxtBox.Text) % 2 == 1)
                    {
                        ErrMsg.ShowErrMessage(Owner, ErrorCode.adaptorRegistPortRuleErr);
                        return;
                    }

                    if (int.Parse(voiceWanPortTxtBox.Text) != 0 && int.Parse(voiceWanPortTxtBox.Text) % 2 == 1)
                    {
                        ErrMsg.ShowErrMessage(Owner, ErrorCode.adaptorRegistPortRuleErr);
                        return;
                    }

                    if (int.Parse(voicePCPortTxtBox.Text) != 0 && int.Parse(voicePCPortTxtBox.Text) % 2 == 1)
                    {
                        ErrMsg.ShowErrMessage(Owner, ErrorCode.adaptorRegistPortRuleErr);
                        return;
                    }
                    if (int.Parse(VideoPCPortTxtBox.Text) != 0 && int.Parse(VideoPCPortTxtBox.Text) % 2 == 1)
                    {
                        ErrMsg.ShowErrMessage(Owner, ErrorCode.adaptorRegistPortRuleErr);
                        return;
                    }


                    // Runs last, after the ports are known to be distinct numbers, and compares
                    // the PC ports with those of other fixed-port entries.
                    if (!fixedPortBindErrCheck(adpterList))
                    {
                        ErrMsg.ShowErrMessage(Owner, ErrorCode.adaptorRegistPortRepetitonErr);
                        return;
                    }
                }
            }

            //通信中の場合だけエラーを返す
            if (targetIpAdapterListItem.StatusIconNo != ConnectionStatus.Disconnected &&
                targetIpAdapterListItem.StatusIconNo != ConnectionStatus.Idle &&
                targetIpAdapterListItem.StatusIconNo != ConnectionStatus.Offline
                )
            {
                // The settings can't be changed while the adapter's status is anything other than
                // Disconnected, Unknown or Offline.
                ErrMsg.ShowErrMessage(Owner, ErrorCode.adaptorConnectErr);
                return;

            }


            // The cast is taken before the index check, but nic is used only after it, so a null
            // selection never reaches nic.Description.
            NetworkInterface nic = (NetworkInterface)nicCmbx.SelectedItem;

            // 選択インデックスチェック ロジック追加
            if (-1 == nicCmbx.SelectedIndex)
            {
                ErrMsg.ShowErrMessage(Owner, ErrorCode.nicValidErr);
                return;
            }

            //取得したnicがマイコン上にあるかの確認処理

            bool statusflag = false;
            // The adapters are listed again at click time, so an adapter that went down or was
            // removed after the dialog opened is caught here.
            NetworkInterface[] infs = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface inf in infs)
            {
                // Adapters are matched by Description alone; statusflag ends up true only if an
                // adapter with that description is present and up.
                if (nic.Description == inf.Description)
                {
                    statusflag = true;

                    // 有効なIPAddress（ステータスがUP）
                    if (inf.OperationalStatus != OperationalStatus.Up)
                    {
                        statusflag = false;
                    }

                }
            }

            if (infs.Length == 0 || statusflag == false)
            {
                ErrMsg.ShowErrMessage(Owner, ErrorCode.nicValidErr);
                return;
            }

            // Written only after all checks pass, so a cancelled or failed attempt leaves the
            // target item unchanged.
            targetIpAdapterListItem.portNum = portTxtBox.Text;
            targetIpAdapterListItem.webPortNum = webPortTextBox.Text;
            targetIpAdapterListItem.upnpConnectType = UpnpType;
            targetIpAdapterListItem.nic = nic.Description;
            targetIpAdapterListItem.wanIpAddress = WanIpAddressTxtBox.Text;
            targetIpAdapterListItem.voicePcPort = voicePCPortTxtBox.Text;
            targetIpAdapterListItem.videoPcPort = VideoPCPortTxtBox.Text;
            targetIpAdapterListItem.sipPcPort = SIPPCPortTxtBox.Text;
            targetIpAdapterListItem.PcIpAddress = PCIpAddressTxtBox.Text;
            targetIpAdapterListItem.voiceWanPort = voiceWanPortTxtBox.Text;
            targetIpAdapterListItem.videoWanPort = VideoWanPortTxtBox.Text;
            targetIpAdapterListItem.sipWanPort = SIPWanPortTxtBox.Text;
            targetIpAdapterListItem.SipPassWord = SipPassword.Text;

            // The server address goes through SetIpAddress rather than a field, the reverse of
            // GetIpAddress used in the constructor.
            targetIpAdapterListItem.SetIpAddress(ipAddressTxtbox.Text);
            targetIpAdapterListItem.UserId = IDTxtbox.Text;
            targetIpAdapterListItem.UserPass = passwordTxtbox.Text;
            targetIpAdapterListItem.RegFlag = registChkbox.Checked;

            // Setting DialogResult closes a modal dialog and returns OK to the caller of
            // ShowDialog.
            DialogResult = DialogResult.OK;
            return;
        }

        /// <summary>
        /// 入力された固定ポートが衝突するかのチェック
        /// adpterList内を調べて使用中かのチェック
        /// </summary>
        /// <returns></returns>
        private bool fixedPortBindErrCheck(List<IpAdapterListItem> list)
        {
            // The returned value is the reverse of portChk: true means no clash and false means a
            // clash was found.
            int p1 = int.Parse(SIPPCPortTxtBox.Text);
            int p2 = int.Parse(voicePCPortTxtBox.Text);
            int p3 = int.Parse(VideoPCPortTxtBox.Text);
            foreach (IpAdapterListItem ipitem in list)
            {
                //若干条件の内容に無駄はあるが，将来的な朴れるを考えて残す
                // 登録済み（オフライン含む）のアダプタ＆登録ボタンを自らが
                // 見ている場合はFlaseへ
                if (ipitem.StatusIconNo != ConnectionStatus.Idle &&
                    ipitem.StatusIconNo != ConnectionStatus.Disconnected &&
                    ipitem != targetIpAdapterListItem &&
                    ipitem.upnpConnectType == NatTravarsalType.FixedPort)
                {
                    // 各ポートに対し，重複をチェック（ポートは異なるように入力されていることが前提）
                    // 入力されたポート全体とのマッチングを一つづつおこなってエラー
                    if (  int.Parse(ipitem.sipPcPort) == p1 ||
                          int.Parse(ipitem.sipPcPort) == p2 ||
                          int.Parse(ipitem.sipPcPort) == p3)
                    {
                        return false;
                    }
                    else if (int.Parse(ipitem.voicePcPort) == p1 ||
                          int.Parse(ipitem.voicePcPort) == p2 ||
                          int.Parse(ipitem.voicePcPort) == p3)
                    {
                        return false;
                    }
                    else if (int.Parse(ipitem.videoPcPort) == p1 ||
                          int.Parse(ipitem.videoPcPort) == p2 ||
                          int.Parse(ipitem.videoPcPort) == p3)
                    {
                        return false;
                    }


                }
            }

            return true;
        }

        #region エラーチェック

        /// <summary>
        /// IPaddressチェック
        /// 0.0.0.0
        /// 4桁かどうか、半角数字以外、255より大きい数字ならNG
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        private ErrorCode ipaddressCheck(string ipAddress)
        {
            string[] splipAddressN;
            int i;

            try
            {
                // An empty string splits into one empty part, so an empty box fails the count
                // check with adaptorRegistErr before any parsing.
                splipAddressN = ipAddress.Split('.');

                if (splipAddressN.Length != 4)
                {
                    return ErrorCode.adaptorRegistErr;
                }

                for (i = 0; i < splipAddressN.Length; i++)
                {
                    // Each part must parse as an int from 0 to 255; a value too large for int
                    // throws and is caught below.
                    if (int.Parse(splipAddressN[i]) > 255 || int.Parse(splipAddressN[i]) < 0/*IPアドレスはデバイス上は8bitしか使わないためそれを想定*/)
                    {
                        return ErrorCode.adaptorRegistInvalidValueIpAddress;
                    }
                }

            }
            catch
            {
                // The bare catch turns any parse failure into one error code for the caller.
                return ErrorCode.adaptorRegistInvalidNumber;
            }
            return ErrorCode.None;
        }

        /// <summary>
        /// ポートチェック
        /// 1～65535までなら登録OK
        /// </summary>
        /// <param name="portnum"></param>
        /// <returns></returns>
        private ErrorCode PortCheck(string portnum)
        {
            try
            {
                // For example 0 and 70000 give adaptorRegistInvalidValuePort, while "" or "abc"
                // throw in int.Parse and give adaptorRegistInvalidNumber.
                if (int.Parse(portnum) > 65535 || int.Parse(portnum) < 1)
                {
                    return ErrorCode.adaptorRegistInvalidValuePort;
                }
            }
            catch
            {
                return ErrorCode.adaptorRegistInvalidNumber;
            }

            return ErrorCode.None;
        }



        /// <summary>
        /// Web Portチェック
        /// 1～65535までなら登録OK
        /// </summary>
        /// <param name="portnum"></param>
        /// <returns></returns>
        private ErrorCode WebPortCheck(string portnum)
        {
            try
            {
                // The same range rule as PortCheck; only the range error code differs, so the
                // message can name the web port.
                if (int.Parse(portnum) > 65535 || int.Parse(portnum) < 1)
                {
                    return ErrorCode.adaptorRegistInvalidValueWebPort;
                }
            }
            catch
            {
                return ErrorCode.adaptorRegistInvalidNumber;
            }

            return ErrorCode.None;
        }



        #endregion

        #region アダプタ情報登録変更画面

        /// <summary>
        /// アダプタ登録変更画面キャンセルボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // 画面閉じる
            Close();

            // The designer sets this button's DialogResult to No, so the caller gets No when the
            // dialog is closed this way.
            return;
        }

        /// <summary>
        /// ポート番号重複チェック
        /// Trueならエラー(ポート重複あり)
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool portChk(string[] str)
        {
            // Compares every pair once, so three entries take three comparisons; equality is
            // numeric, so "080" and "80" count as the same port.
            for (int i = 0; i < str.Length - 1; i++)
            {
                for (int j = i + 1; j < str.Length; j++)
                {
                    if (int.Parse(str[i]) == int.Parse(str[j]))
                    {
                        return true;
                    }
                }
            }
            // An empty or one-entry array has no pairs and so never counts as repeated.
            return false;
        }

        /// <summary>
        /// UPnPOFF 応答無しのときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpnpRadioBox2_CheckedChanged(object sender, EventArgs e)
        {
            // Wired to the Disable radio only; a radio pair raises CheckedChanged on both buttons,
            // so this one event sees every switch between them.
            UpnpEnableCtrl();
        }

        /// <summary>
        /// NATトラバーサル設定の画面制御
        /// </summary>
        private void UpnpEnableCtrl()
        {
            // The fixed-port fields are editable only when the box is checked and the Disable
            // radio is selected, that is when UpnpType is FixedPort.
            bool isFixedPort = UpnpRadioBoxDisable.Checked;
            if (UpnpCheckBox.Checked == false)
            {
                isFixedPort = false;
            }

            WanIpaddressLabel.Enabled = isFixedPort;
            wanSipPortLabel.Enabled = isFixedPort;
            wanVoicePortLabel.Enabled = isFixedPort;
            wanVideoPortLabel.Enabled = isFixedPort;
            pcVideoPortLabel.Enabled = isFixedPort;
            pcVoicePortLabel.Enabled = isFixedPort;
            pcSipPortlabel.Enabled = isFixedPort;
            PcIpaddressLabel.Enabled = isFixedPort;
            WanIpAddressTxtBox.Enabled = isFixedPort;
            PCIpAddressTxtBox.Enabled = isFixedPort;
            SIPPCPortTxtBox.Enabled = isFixedPort;
            SIPWanPortTxtBox.Enabled = isFixedPort;
            VideoPCPortTxtBox.Enabled = isFixedPort;
            VideoWanPortTxtBox.Enabled = isFixedPort;
            voicePCPortTxtBox.Enabled = isFixedPort;
            voiceWanPortTxtBox.Enabled = isFixedPort;

            // The radios follow the check box alone, so they stay usable in both UPnP and fixed
            // port mode.
            UpnpRadioBoxEnable.Enabled = UpnpCheckBox.Checked;
            UpnpRadioBoxDisable.Enabled = UpnpCheckBox.Checked;
        }
        #endregion

        /// <summary>
        /// フォームローデッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegistrationForm_Load(object sender, EventArgs e)
        {
            //VAIOの解像度が767のため微妙にはみ出る
            this.Location = new System.Drawing.Point(this.Location.X, 0);

            // Run again at load so the enabled state matches the controls' final values, whatever
            // order the constructor set them in.
            UpnpEnableCtrl();

            // SelectionChangeCommitted fires only for a choice made by the user, so the
            // constructor's own selection never overwrites a stored PC address.
            nicCmbx.SelectionChangeCommitted += nicCmbx_SelectionChangeCommitted;
        }

        /// <summary>
        /// UPnPチェク変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpnpCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking disables both radios and every fixed-port field at once.
            UpnpEnableCtrl();
        }

        /// <summary>
        /// 内部アダプタのIPアドレスの変更ポップアップ追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nicCmbx_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Only the PC address box is replaced with the chosen adapter's address; the WAN
            // address keeps what was entered.
            NetworkInterface inf = (NetworkInterface)nicCmbx.SelectedItem;
            PCIpAddressTxtBox.Text = NetworkUtil.GetIPAddress(inf.Description);
        }
    }
}
