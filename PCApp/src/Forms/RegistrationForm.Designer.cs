namespace PCApp.Forms
{
    partial class RegistrationForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistrationForm));
            this.ipAddresslabel = new System.Windows.Forms.Label();
            this.iDlabel = new System.Windows.Forms.Label();
            this.passwordlabel = new System.Windows.Forms.Label();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.ipAddressTxtbox = new System.Windows.Forms.TextBox();
            this.IDTxtbox = new System.Windows.Forms.TextBox();
            this.passwordTxtbox = new System.Windows.Forms.TextBox();
            this.OkBtn = new System.Windows.Forms.Button();
            this.serverIpSetting = new System.Windows.Forms.GroupBox();
            this.webPortTextBox = new System.Windows.Forms.MaskedTextBox();
            this.webPortLabel = new System.Windows.Forms.Label();
            this.SipPassword = new System.Windows.Forms.TextBox();
            this.connectPwLabel = new System.Windows.Forms.Label();
            this.portTxtBox = new System.Windows.Forms.MaskedTextBox();
            this.portNumLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.nicCmbx = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.pcVideoPortLabel = new System.Windows.Forms.Label();
            this.VideoPCPortTxtBox = new System.Windows.Forms.MaskedTextBox();
            this.voicePCPortTxtBox = new System.Windows.Forms.MaskedTextBox();
            this.SIPPCPortTxtBox = new System.Windows.Forms.MaskedTextBox();
            this.pcVoicePortLabel = new System.Windows.Forms.Label();
            this.pcSipPortlabel = new System.Windows.Forms.Label();
            this.PCIpAddressTxtBox = new System.Windows.Forms.TextBox();
            this.PcIpaddressLabel = new System.Windows.Forms.Label();
            this.wanVideoPortLabel = new System.Windows.Forms.Label();
            this.VideoWanPortTxtBox = new System.Windows.Forms.MaskedTextBox();
            this.voiceWanPortTxtBox = new System.Windows.Forms.MaskedTextBox();
            this.SIPWanPortTxtBox = new System.Windows.Forms.MaskedTextBox();
            this.wanVoicePortLabel = new System.Windows.Forms.Label();
            this.wanSipPortLabel = new System.Windows.Forms.Label();
            this.WanIpAddressTxtBox = new System.Windows.Forms.TextBox();
            this.WanIpaddressLabel = new System.Windows.Forms.Label();
            this.UpnpRadioBoxDisable = new System.Windows.Forms.RadioButton();
            this.UpnpRadioBoxEnable = new System.Windows.Forms.RadioButton();
            this.UpnpCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.registChkbox = new System.Windows.Forms.CheckBox();
            this.serverIpSetting.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // ipAddresslabel
            // 
            this.ipAddresslabel.AccessibleDescription = null;
            this.ipAddresslabel.AccessibleName = null;
            resources.ApplyResources(this.ipAddresslabel, "ipAddresslabel");
            this.ipAddresslabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ipAddresslabel.Name = "ipAddresslabel";
            // 
            // iDlabel
            // 
            this.iDlabel.AccessibleDescription = null;
            this.iDlabel.AccessibleName = null;
            resources.ApplyResources(this.iDlabel, "iDlabel");
            this.iDlabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.iDlabel.Name = "iDlabel";
            // 
            // passwordlabel
            // 
            this.passwordlabel.AccessibleDescription = null;
            this.passwordlabel.AccessibleName = null;
            resources.ApplyResources(this.passwordlabel, "passwordlabel");
            this.passwordlabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.passwordlabel.Name = "passwordlabel";
            // 
            // cancelBtn
            // 
            this.cancelBtn.AccessibleDescription = null;
            this.cancelBtn.AccessibleName = null;
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.BackgroundImage = null;
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.No;
            this.cancelBtn.Font = null;
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.button1_Click);
            // 
            // ipAddressTxtbox
            // 
            this.ipAddressTxtbox.AccessibleDescription = null;
            this.ipAddressTxtbox.AccessibleName = null;
            resources.ApplyResources(this.ipAddressTxtbox, "ipAddressTxtbox");
            this.ipAddressTxtbox.BackgroundImage = null;
            this.ipAddressTxtbox.Font = null;
            this.ipAddressTxtbox.Name = "ipAddressTxtbox";
            // 
            // IDTxtbox
            // 
            this.IDTxtbox.AccessibleDescription = null;
            this.IDTxtbox.AccessibleName = null;
            resources.ApplyResources(this.IDTxtbox, "IDTxtbox");
            this.IDTxtbox.BackgroundImage = null;
            this.IDTxtbox.Font = null;
            this.IDTxtbox.Name = "IDTxtbox";
            // 
            // passwordTxtbox
            // 
            this.passwordTxtbox.AccessibleDescription = null;
            this.passwordTxtbox.AccessibleName = null;
            resources.ApplyResources(this.passwordTxtbox, "passwordTxtbox");
            this.passwordTxtbox.BackgroundImage = null;
            this.passwordTxtbox.Font = null;
            this.passwordTxtbox.Name = "passwordTxtbox";
            // 
            // OkBtn
            // 
            this.OkBtn.AccessibleDescription = null;
            this.OkBtn.AccessibleName = null;
            resources.ApplyResources(this.OkBtn, "OkBtn");
            this.OkBtn.BackgroundImage = null;
            this.OkBtn.Font = null;
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.UseVisualStyleBackColor = true;
            this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
            // 
            // serverIpSetting
            // 
            this.serverIpSetting.AccessibleDescription = null;
            this.serverIpSetting.AccessibleName = null;
            resources.ApplyResources(this.serverIpSetting, "serverIpSetting");
            this.serverIpSetting.BackgroundImage = null;
            this.serverIpSetting.Controls.Add(this.webPortTextBox);
            this.serverIpSetting.Controls.Add(this.webPortLabel);
            this.serverIpSetting.Controls.Add(this.SipPassword);
            this.serverIpSetting.Controls.Add(this.connectPwLabel);
            this.serverIpSetting.Controls.Add(this.portTxtBox);
            this.serverIpSetting.Controls.Add(this.portNumLabel);
            this.serverIpSetting.Controls.Add(this.ipAddressTxtbox);
            this.serverIpSetting.Controls.Add(this.ipAddresslabel);
            this.serverIpSetting.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.serverIpSetting.Name = "serverIpSetting";
            this.serverIpSetting.TabStop = false;
            // 
            // webPortTextBox
            // 
            this.webPortTextBox.AccessibleDescription = null;
            this.webPortTextBox.AccessibleName = null;
            resources.ApplyResources(this.webPortTextBox, "webPortTextBox");
            this.webPortTextBox.BackgroundImage = null;
            this.webPortTextBox.Font = null;
            this.webPortTextBox.Name = "webPortTextBox";
            this.webPortTextBox.ValidatingType = typeof(int);
            // 
            // webPortLabel
            // 
            this.webPortLabel.AccessibleDescription = null;
            this.webPortLabel.AccessibleName = null;
            resources.ApplyResources(this.webPortLabel, "webPortLabel");
            this.webPortLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.webPortLabel.Name = "webPortLabel";
            // 
            // SipPassword
            // 
            this.SipPassword.AccessibleDescription = null;
            this.SipPassword.AccessibleName = null;
            resources.ApplyResources(this.SipPassword, "SipPassword");
            this.SipPassword.BackgroundImage = null;
            this.SipPassword.Font = null;
            this.SipPassword.Name = "SipPassword";
            // 
            // connectPwLabel
            // 
            this.connectPwLabel.AccessibleDescription = null;
            this.connectPwLabel.AccessibleName = null;
            resources.ApplyResources(this.connectPwLabel, "connectPwLabel");
            this.connectPwLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.connectPwLabel.Name = "connectPwLabel";
            // 
            // portTxtBox
            // 
            this.portTxtBox.AccessibleDescription = null;
            this.portTxtBox.AccessibleName = null;
            resources.ApplyResources(this.portTxtBox, "portTxtBox");
            this.portTxtBox.BackgroundImage = null;
            this.portTxtBox.Font = null;
            this.portTxtBox.Name = "portTxtBox";
            this.portTxtBox.ValidatingType = typeof(int);
            // 
            // portNumLabel
            // 
            this.portNumLabel.AccessibleDescription = null;
            this.portNumLabel.AccessibleName = null;
            resources.ApplyResources(this.portNumLabel, "portNumLabel");
            this.portNumLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.portNumLabel.Name = "portNumLabel";
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.nicCmbx);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // nicCmbx
            // 
            this.nicCmbx.AccessibleDescription = null;
            this.nicCmbx.AccessibleName = null;
            resources.ApplyResources(this.nicCmbx, "nicCmbx");
            this.nicCmbx.BackgroundImage = null;
            this.nicCmbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.nicCmbx.Font = null;
            this.nicCmbx.FormattingEnabled = true;
            this.nicCmbx.Name = "nicCmbx";
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.pcVideoPortLabel);
            this.groupBox2.Controls.Add(this.VideoPCPortTxtBox);
            this.groupBox2.Controls.Add(this.voicePCPortTxtBox);
            this.groupBox2.Controls.Add(this.SIPPCPortTxtBox);
            this.groupBox2.Controls.Add(this.pcVoicePortLabel);
            this.groupBox2.Controls.Add(this.pcSipPortlabel);
            this.groupBox2.Controls.Add(this.PCIpAddressTxtBox);
            this.groupBox2.Controls.Add(this.PcIpaddressLabel);
            this.groupBox2.Controls.Add(this.wanVideoPortLabel);
            this.groupBox2.Controls.Add(this.VideoWanPortTxtBox);
            this.groupBox2.Controls.Add(this.voiceWanPortTxtBox);
            this.groupBox2.Controls.Add(this.SIPWanPortTxtBox);
            this.groupBox2.Controls.Add(this.wanVoicePortLabel);
            this.groupBox2.Controls.Add(this.wanSipPortLabel);
            this.groupBox2.Controls.Add(this.WanIpAddressTxtBox);
            this.groupBox2.Controls.Add(this.WanIpaddressLabel);
            this.groupBox2.Controls.Add(this.UpnpRadioBoxDisable);
            this.groupBox2.Controls.Add(this.UpnpRadioBoxEnable);
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // pcVideoPortLabel
            // 
            this.pcVideoPortLabel.AccessibleDescription = null;
            this.pcVideoPortLabel.AccessibleName = null;
            resources.ApplyResources(this.pcVideoPortLabel, "pcVideoPortLabel");
            this.pcVideoPortLabel.Font = null;
            this.pcVideoPortLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pcVideoPortLabel.Name = "pcVideoPortLabel";
            // 
            // VideoPCPortTxtBox
            // 
            this.VideoPCPortTxtBox.AccessibleDescription = null;
            this.VideoPCPortTxtBox.AccessibleName = null;
            resources.ApplyResources(this.VideoPCPortTxtBox, "VideoPCPortTxtBox");
            this.VideoPCPortTxtBox.BackgroundImage = null;
            this.VideoPCPortTxtBox.Font = null;
            this.VideoPCPortTxtBox.Name = "VideoPCPortTxtBox";
            this.VideoPCPortTxtBox.ValidatingType = typeof(int);
            // 
            // voicePCPortTxtBox
            // 
            this.voicePCPortTxtBox.AccessibleDescription = null;
            this.voicePCPortTxtBox.AccessibleName = null;
            resources.ApplyResources(this.voicePCPortTxtBox, "voicePCPortTxtBox");
            this.voicePCPortTxtBox.BackgroundImage = null;
            this.voicePCPortTxtBox.Font = null;
            this.voicePCPortTxtBox.Name = "voicePCPortTxtBox";
            this.voicePCPortTxtBox.ValidatingType = typeof(int);
            // 
            // SIPPCPortTxtBox
            // 
            this.SIPPCPortTxtBox.AccessibleDescription = null;
            this.SIPPCPortTxtBox.AccessibleName = null;
            resources.ApplyResources(this.SIPPCPortTxtBox, "SIPPCPortTxtBox");
            this.SIPPCPortTxtBox.BackgroundImage = null;
            this.SIPPCPortTxtBox.Font = null;
            this.SIPPCPortTxtBox.Name = "SIPPCPortTxtBox";
            this.SIPPCPortTxtBox.ValidatingType = typeof(int);
            // 
            // pcVoicePortLabel
            // 
            this.pcVoicePortLabel.AccessibleDescription = null;
            this.pcVoicePortLabel.AccessibleName = null;
            resources.ApplyResources(this.pcVoicePortLabel, "pcVoicePortLabel");
            this.pcVoicePortLabel.Font = null;
            this.pcVoicePortLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pcVoicePortLabel.Name = "pcVoicePortLabel";
            // 
            // pcSipPortlabel
            // 
            this.pcSipPortlabel.AccessibleDescription = null;
            this.pcSipPortlabel.AccessibleName = null;
            resources.ApplyResources(this.pcSipPortlabel, "pcSipPortlabel");
            this.pcSipPortlabel.Font = null;
            this.pcSipPortlabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pcSipPortlabel.Name = "pcSipPortlabel";
            // 
            // PCIpAddressTxtBox
            // 
            this.PCIpAddressTxtBox.AccessibleDescription = null;
            this.PCIpAddressTxtBox.AccessibleName = null;
            resources.ApplyResources(this.PCIpAddressTxtBox, "PCIpAddressTxtBox");
            this.PCIpAddressTxtBox.BackgroundImage = null;
            this.PCIpAddressTxtBox.Font = null;
            this.PCIpAddressTxtBox.Name = "PCIpAddressTxtBox";
            // 
            // PcIpaddressLabel
            // 
            this.PcIpaddressLabel.AccessibleDescription = null;
            this.PcIpaddressLabel.AccessibleName = null;
            resources.ApplyResources(this.PcIpaddressLabel, "PcIpaddressLabel");
            this.PcIpaddressLabel.Font = null;
            this.PcIpaddressLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.PcIpaddressLabel.Name = "PcIpaddressLabel";
            // 
            // wanVideoPortLabel
            // 
            this.wanVideoPortLabel.AccessibleDescription = null;
            this.wanVideoPortLabel.AccessibleName = null;
            resources.ApplyResources(this.wanVideoPortLabel, "wanVideoPortLabel");
            this.wanVideoPortLabel.Font = null;
            this.wanVideoPortLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wanVideoPortLabel.Name = "wanVideoPortLabel";
            // 
            // VideoWanPortTxtBox
            // 
            this.VideoWanPortTxtBox.AccessibleDescription = null;
            this.VideoWanPortTxtBox.AccessibleName = null;
            resources.ApplyResources(this.VideoWanPortTxtBox, "VideoWanPortTxtBox");
            this.VideoWanPortTxtBox.BackgroundImage = null;
            this.VideoWanPortTxtBox.Font = null;
            this.VideoWanPortTxtBox.Name = "VideoWanPortTxtBox";
            this.VideoWanPortTxtBox.ValidatingType = typeof(int);
            // 
            // voiceWanPortTxtBox
            // 
            this.voiceWanPortTxtBox.AccessibleDescription = null;
            this.voiceWanPortTxtBox.AccessibleName = null;
            resources.ApplyResources(this.voiceWanPortTxtBox, "voiceWanPortTxtBox");
            this.voiceWanPortTxtBox.BackgroundImage = null;
            this.voiceWanPortTxtBox.Font = null;
            this.voiceWanPortTxtBox.Name = "voiceWanPortTxtBox";
            this.voiceWanPortTxtBox.ValidatingType = typeof(int);
            // 
            // SIPWanPortTxtBox
            // 
            this.SIPWanPortTxtBox.AccessibleDescription = null;
            this.SIPWanPortTxtBox.AccessibleName = null;
            resources.ApplyResources(this.SIPWanPortTxtBox, "SIPWanPortTxtBox");
            this.SIPWanPortTxtBox.BackgroundImage = null;
            this.SIPWanPortTxtBox.Font = null;
            this.SIPWanPortTxtBox.Name = "SIPWanPortTxtBox";
            this.SIPWanPortTxtBox.ValidatingType = typeof(int);
            // 
            // wanVoicePortLabel
            // 
            this.wanVoicePortLabel.AccessibleDescription = null;
            this.wanVoicePortLabel.AccessibleName = null;
            resources.ApplyResources(this.wanVoicePortLabel, "wanVoicePortLabel");
            this.wanVoicePortLabel.Font = null;
            this.wanVoicePortLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wanVoicePortLabel.Name = "wanVoicePortLabel";
            // 
            // wanSipPortLabel
            // 
            this.wanSipPortLabel.AccessibleDescription = null;
            this.wanSipPortLabel.AccessibleName = null;
            resources.ApplyResources(this.wanSipPortLabel, "wanSipPortLabel");
            this.wanSipPortLabel.Font = null;
            this.wanSipPortLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wanSipPortLabel.Name = "wanSipPortLabel";
            // 
            // WanIpAddressTxtBox
            // 
            this.WanIpAddressTxtBox.AccessibleDescription = null;
            this.WanIpAddressTxtBox.AccessibleName = null;
            resources.ApplyResources(this.WanIpAddressTxtBox, "WanIpAddressTxtBox");
            this.WanIpAddressTxtBox.BackgroundImage = null;
            this.WanIpAddressTxtBox.Font = null;
            this.WanIpAddressTxtBox.Name = "WanIpAddressTxtBox";
            // 
            // WanIpaddressLabel
            // 
            this.WanIpaddressLabel.AccessibleDescription = null;
            this.WanIpaddressLabel.AccessibleName = null;
            resources.ApplyResources(this.WanIpaddressLabel, "WanIpaddressLabel");
            this.WanIpaddressLabel.Font = null;
            this.WanIpaddressLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.WanIpaddressLabel.Name = "WanIpaddressLabel";
            // 
            // UpnpRadioBoxDisable
            // 
            this.UpnpRadioBoxDisable.AccessibleDescription = null;
            this.UpnpRadioBoxDisable.AccessibleName = null;
            resources.ApplyResources(this.UpnpRadioBoxDisable, "UpnpRadioBoxDisable");
            this.UpnpRadioBoxDisable.BackgroundImage = null;
            this.UpnpRadioBoxDisable.Font = null;
            this.UpnpRadioBoxDisable.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UpnpRadioBoxDisable.Name = "UpnpRadioBoxDisable";
            this.UpnpRadioBoxDisable.TabStop = true;
            this.UpnpRadioBoxDisable.UseVisualStyleBackColor = true;
            this.UpnpRadioBoxDisable.CheckedChanged += new System.EventHandler(this.UpnpRadioBox2_CheckedChanged);
            // 
            // UpnpRadioBoxEnable
            // 
            this.UpnpRadioBoxEnable.AccessibleDescription = null;
            this.UpnpRadioBoxEnable.AccessibleName = null;
            resources.ApplyResources(this.UpnpRadioBoxEnable, "UpnpRadioBoxEnable");
            this.UpnpRadioBoxEnable.BackgroundImage = null;
            this.UpnpRadioBoxEnable.Checked = true;
            this.UpnpRadioBoxEnable.Font = null;
            this.UpnpRadioBoxEnable.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UpnpRadioBoxEnable.Name = "UpnpRadioBoxEnable";
            this.UpnpRadioBoxEnable.TabStop = true;
            this.UpnpRadioBoxEnable.UseVisualStyleBackColor = true;
            // 
            // UpnpCheckBox
            // 
            this.UpnpCheckBox.AccessibleDescription = null;
            this.UpnpCheckBox.AccessibleName = null;
            resources.ApplyResources(this.UpnpCheckBox, "UpnpCheckBox");
            this.UpnpCheckBox.BackgroundImage = null;
            this.UpnpCheckBox.Checked = true;
            this.UpnpCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.UpnpCheckBox.Font = null;
            this.UpnpCheckBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UpnpCheckBox.Name = "UpnpCheckBox";
            this.UpnpCheckBox.UseVisualStyleBackColor = true;
            this.UpnpCheckBox.CheckedChanged += new System.EventHandler(this.UpnpCheckBox_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.AccessibleDescription = null;
            this.groupBox3.AccessibleName = null;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.BackgroundImage = null;
            this.groupBox3.Controls.Add(this.passwordTxtbox);
            this.groupBox3.Controls.Add(this.IDTxtbox);
            this.groupBox3.Controls.Add(this.passwordlabel);
            this.groupBox3.Controls.Add(this.iDlabel);
            this.groupBox3.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // registChkbox
            // 
            this.registChkbox.AccessibleDescription = null;
            this.registChkbox.AccessibleName = null;
            resources.ApplyResources(this.registChkbox, "registChkbox");
            this.registChkbox.BackgroundImage = null;
            this.registChkbox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.registChkbox.Name = "registChkbox";
            this.registChkbox.UseVisualStyleBackColor = true;
            // 
            // RegistrationForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.UpnpCheckBox);
            this.Controls.Add(this.registChkbox);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.serverIpSetting);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "RegistrationForm";
            this.Load += new System.EventHandler(this.RegistrationForm_Load);
            this.serverIpSetting.ResumeLayout(false);
            this.serverIpSetting.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label ipAddresslabel;
        private System.Windows.Forms.Label iDlabel;
        private System.Windows.Forms.Label passwordlabel;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.TextBox ipAddressTxtbox;
        private System.Windows.Forms.TextBox IDTxtbox;
        private System.Windows.Forms.TextBox passwordTxtbox;
        private System.Windows.Forms.Button OkBtn;
        private System.Windows.Forms.GroupBox serverIpSetting;
        private System.Windows.Forms.MaskedTextBox portTxtBox;
        private System.Windows.Forms.Label portNumLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox nicCmbx;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton UpnpRadioBoxEnable;
        private System.Windows.Forms.RadioButton UpnpRadioBoxDisable;
        private System.Windows.Forms.TextBox WanIpAddressTxtBox;
        private System.Windows.Forms.Label WanIpaddressLabel;
        private System.Windows.Forms.Label wanVoicePortLabel;
        private System.Windows.Forms.Label wanSipPortLabel;
        private System.Windows.Forms.Label wanVideoPortLabel;
        private System.Windows.Forms.MaskedTextBox VideoWanPortTxtBox;
        private System.Windows.Forms.MaskedTextBox voiceWanPortTxtBox;
        private System.Windows.Forms.MaskedTextBox SIPWanPortTxtBox;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label pcVideoPortLabel;
        private System.Windows.Forms.MaskedTextBox VideoPCPortTxtBox;
        private System.Windows.Forms.MaskedTextBox voicePCPortTxtBox;
        private System.Windows.Forms.MaskedTextBox SIPPCPortTxtBox;
        private System.Windows.Forms.Label pcVoicePortLabel;
        private System.Windows.Forms.Label pcSipPortlabel;
        private System.Windows.Forms.TextBox PCIpAddressTxtBox;
        private System.Windows.Forms.Label PcIpaddressLabel;
        private System.Windows.Forms.CheckBox UpnpCheckBox;
        private System.Windows.Forms.Label connectPwLabel;
        private System.Windows.Forms.CheckBox registChkbox;
        private System.Windows.Forms.TextBox SipPassword;
        private System.Windows.Forms.Label webPortLabel;
        private System.Windows.Forms.MaskedTextBox webPortTextBox;
    }
}
