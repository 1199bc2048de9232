namespace PCApp.Forms
{
    partial class SettingForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingForm));
            this.setting = new System.Windows.Forms.TabControl();
            this.sound = new System.Windows.Forms.TabPage();
            this.chimeComboBox = new System.Windows.Forms.ComboBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chimeLabel = new System.Windows.Forms.Label();
            this.speakerLabel = new System.Windows.Forms.Label();
            this.maikeLabel = new System.Windows.Forms.Label();
            this.chimeTrackBar = new System.Windows.Forms.TrackBar();
            this.speakerTrackBar = new System.Windows.Forms.TrackBar();
            this.maikeTrackBar = new System.Windows.Forms.TrackBar();
            this.preference = new System.Windows.Forms.TabPage();
            this.talkRecLabel = new System.Windows.Forms.Label();
            this.autoRecLabel = new System.Windows.Forms.Label();
            this.capaLabel = new System.Windows.Forms.Label();
            this.gblabel = new System.Windows.Forms.Label();
            this.capaTextBox = new System.Windows.Forms.MaskedTextBox();
            this.talkRecPanel = new System.Windows.Forms.Panel();
            this.talkOnBtn = new System.Windows.Forms.RadioButton();
            this.talkOffBtn = new System.Windows.Forms.RadioButton();
            this.autoRecPanel = new System.Windows.Forms.Panel();
            this.autoOnBtn = new System.Windows.Forms.RadioButton();
            this.autoOffBtn = new System.Windows.Forms.RadioButton();
            this.imgPanel = new System.Windows.Forms.Panel();
            this.restraintBtn = new System.Windows.Forms.RadioButton();
            this.movieBtn = new System.Windows.Forms.RadioButton();
            this.picSaveLabel = new System.Windows.Forms.Label();
            this.chimeChkBox = new System.Windows.Forms.CheckBox();
            this.infoSoundChkBox = new System.Windows.Forms.CheckBox();
            this.balloonChkBox = new System.Windows.Forms.CheckBox();
            this.maxChkBox = new System.Windows.Forms.CheckBox();
            this.eventLabel = new System.Windows.Forms.Label();
            this.langLabel = new System.Windows.Forms.Label();
            this.langComboBox = new System.Windows.Forms.ComboBox();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.saveBtn = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.trackBar2 = new System.Windows.Forms.TrackBar();
            this.trackBar3 = new System.Windows.Forms.TrackBar();
            this.langJA = new System.Windows.Forms.Label();
            this.langEN = new System.Windows.Forms.Label();
            this.langFR = new System.Windows.Forms.Label();
            this.langES = new System.Windows.Forms.Label();
            this.langIT = new System.Windows.Forms.Label();
            this.langDE = new System.Windows.Forms.Label();
            this.langNL = new System.Windows.Forms.Label();
            this.helpBtn = new System.Windows.Forms.Button();
            this.setting.SuspendLayout();
            this.sound.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chimeTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.speakerTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maikeTrackBar)).BeginInit();
            this.preference.SuspendLayout();
            this.talkRecPanel.SuspendLayout();
            this.autoRecPanel.SuspendLayout();
            this.imgPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar3)).BeginInit();
            this.SuspendLayout();
            // 
            // setting
            // 
            this.setting.Controls.Add(this.sound);
            this.setting.Controls.Add(this.preference);
            resources.ApplyResources(this.setting, "setting");
            this.setting.Name = "setting";
            this.setting.SelectedIndex = 0;
            // 
            // sound
            // 
            this.sound.Controls.Add(this.chimeComboBox);
            this.sound.Controls.Add(this.label16);
            this.sound.Controls.Add(this.label15);
            this.sound.Controls.Add(this.label14);
            this.sound.Controls.Add(this.label13);
            this.sound.Controls.Add(this.label12);
            this.sound.Controls.Add(this.label1);
            this.sound.Controls.Add(this.chimeLabel);
            this.sound.Controls.Add(this.speakerLabel);
            this.sound.Controls.Add(this.maikeLabel);
            this.sound.Controls.Add(this.chimeTrackBar);
            this.sound.Controls.Add(this.speakerTrackBar);
            this.sound.Controls.Add(this.maikeTrackBar);
            resources.ApplyResources(this.sound, "sound");
            this.sound.Name = "sound";
            this.sound.UseVisualStyleBackColor = true;
            // 
            // chimeComboBox
            // 
            this.chimeComboBox.DisplayMember = "sdf";
            this.chimeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.chimeComboBox, "chimeComboBox");
            this.chimeComboBox.FormattingEnabled = true;
            this.chimeComboBox.Name = "chimeComboBox";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.BackColor = System.Drawing.SystemColors.Control;
            this.label16.Name = "label16";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.BackColor = System.Drawing.SystemColors.Control;
            this.label15.Name = "label15";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.BackColor = System.Drawing.SystemColors.Control;
            this.label14.Name = "label14";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.BackColor = System.Drawing.SystemColors.Control;
            this.label13.Name = "label13";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.BackColor = System.Drawing.SystemColors.Control;
            this.label12.Name = "label12";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.Name = "label1";
            // 
            // chimeLabel
            // 
            resources.ApplyResources(this.chimeLabel, "chimeLabel");
            this.chimeLabel.Name = "chimeLabel";
            // 
            // speakerLabel
            // 
            resources.ApplyResources(this.speakerLabel, "speakerLabel");
            this.speakerLabel.Name = "speakerLabel";
            // 
            // maikeLabel
            // 
            resources.ApplyResources(this.maikeLabel, "maikeLabel");
            this.maikeLabel.Name = "maikeLabel";
            // 
            // chimeTrackBar
            // 
            resources.ApplyResources(this.chimeTrackBar, "chimeTrackBar");
            this.chimeTrackBar.Maximum = 100;
            this.chimeTrackBar.Name = "chimeTrackBar";
            this.chimeTrackBar.TickFrequency = 10;
            // 
            // speakerTrackBar
            // 
            resources.ApplyResources(this.speakerTrackBar, "speakerTrackBar");
            this.speakerTrackBar.Maximum = 100;
            this.speakerTrackBar.Name = "speakerTrackBar";
            this.speakerTrackBar.TickFrequency = 10;
            this.speakerTrackBar.Value = 6;
            // 
            // maikeTrackBar
            // 
            resources.ApplyResources(this.maikeTrackBar, "maikeTrackBar");
            this.maikeTrackBar.Maximum = 100;
            this.maikeTrackBar.Name = "maikeTrackBar";
            this.maikeTrackBar.TickFrequency = 10;
            this.maikeTrackBar.Value = 6;
            // 
            // preference
            // 
            this.preference.Controls.Add(this.talkRecLabel);
            this.preference.Controls.Add(this.autoRecLabel);
            this.preference.Controls.Add(this.capaLabel);
            this.preference.Controls.Add(this.gblabel);
            this.preference.Controls.Add(this.capaTextBox);
            this.preference.Controls.Add(this.talkRecPanel);
            this.preference.Controls.Add(this.autoRecPanel);
            this.preference.Controls.Add(this.imgPanel);
            this.preference.Controls.Add(this.picSaveLabel);
            this.preference.Controls.Add(this.chimeChkBox);
            this.preference.Controls.Add(this.infoSoundChkBox);
            this.preference.Controls.Add(this.balloonChkBox);
            this.preference.Controls.Add(this.maxChkBox);
            this.preference.Controls.Add(this.eventLabel);
            this.preference.Controls.Add(this.langLabel);
            this.preference.Controls.Add(this.langComboBox);
            resources.ApplyResources(this.preference, "preference");
            this.preference.Name = "preference";
            this.preference.UseVisualStyleBackColor = true;
            // 
            // talkRecLabel
            // 
            resources.ApplyResources(this.talkRecLabel, "talkRecLabel");
            this.talkRecLabel.Name = "talkRecLabel";
            // 
            // autoRecLabel
            // 
            resources.ApplyResources(this.autoRecLabel, "autoRecLabel");
            this.autoRecLabel.Name = "autoRecLabel";
            // 
            // capaLabel
            // 
            resources.ApplyResources(this.capaLabel, "capaLabel");
            this.capaLabel.Name = "capaLabel";
            // 
            // gblabel
            // 
            resources.ApplyResources(this.gblabel, "gblabel");
            this.gblabel.Name = "gblabel";
            // 
            // capaTextBox
            // 
            resources.ApplyResources(this.capaTextBox, "capaTextBox");
            this.capaTextBox.Name = "capaTextBox";
            this.capaTextBox.ShortcutsEnabled = false;
            // 
            // talkRecPanel
            // 
            this.talkRecPanel.Controls.Add(this.talkOnBtn);
            this.talkRecPanel.Controls.Add(this.talkOffBtn);
            resources.ApplyResources(this.talkRecPanel, "talkRecPanel");
            this.talkRecPanel.Name = "talkRecPanel";
            // 
            // talkOnBtn
            // 
            resources.ApplyResources(this.talkOnBtn, "talkOnBtn");
            this.talkOnBtn.Name = "talkOnBtn";
            this.talkOnBtn.UseVisualStyleBackColor = true;
            // 
            // talkOffBtn
            // 
            resources.ApplyResources(this.talkOffBtn, "talkOffBtn");
            this.talkOffBtn.Name = "talkOffBtn";
            this.talkOffBtn.UseVisualStyleBackColor = true;
            // 
            // autoRecPanel
            // 
            this.autoRecPanel.Controls.Add(this.autoOnBtn);
            this.autoRecPanel.Controls.Add(this.autoOffBtn);
            resources.ApplyResources(this.autoRecPanel, "autoRecPanel");
            this.autoRecPanel.Name = "autoRecPanel";
            // 
            // autoOnBtn
            // 
            resources.ApplyResources(this.autoOnBtn, "autoOnBtn");
            this.autoOnBtn.Name = "autoOnBtn";
            this.autoOnBtn.TabStop = true;
            this.autoOnBtn.UseVisualStyleBackColor = true;
            // 
            // autoOffBtn
            // 
            resources.ApplyResources(this.autoOffBtn, "autoOffBtn");
            this.autoOffBtn.Name = "autoOffBtn";
            this.autoOffBtn.TabStop = true;
            this.autoOffBtn.UseVisualStyleBackColor = true;
            // 
            // imgPanel
            // 
            this.imgPanel.Controls.Add(this.restraintBtn);
            this.imgPanel.Controls.Add(this.movieBtn);
            resources.ApplyResources(this.imgPanel, "imgPanel");
            this.imgPanel.Name = "imgPanel";
            // 
            // restraintBtn
            // 
            resources.ApplyResources(this.restraintBtn, "restraintBtn");
            this.restraintBtn.Name = "restraintBtn";
            this.restraintBtn.TabStop = true;
            this.restraintBtn.UseVisualStyleBackColor = true;
            // 
            // movieBtn
            // 
            resources.ApplyResources(this.movieBtn, "movieBtn");
            this.movieBtn.Name = "movieBtn";
            this.movieBtn.TabStop = true;
            this.movieBtn.UseVisualStyleBackColor = true;
            // 
            // picSaveLabel
            // 
            resources.ApplyResources(this.picSaveLabel, "picSaveLabel");
            this.picSaveLabel.Name = "picSaveLabel";
            // 
            // chimeChkBox
            // 
            resources.ApplyResources(this.chimeChkBox, "chimeChkBox");
            this.chimeChkBox.Name = "chimeChkBox";
            this.chimeChkBox.UseVisualStyleBackColor = true;
            // 
            // infoSoundChkBox
            // 
            resources.ApplyResources(this.infoSoundChkBox, "infoSoundChkBox");
            this.infoSoundChkBox.Name = "infoSoundChkBox";
            this.infoSoundChkBox.UseVisualStyleBackColor = true;
            // 
            // balloonChkBox
            // 
            resources.ApplyResources(this.balloonChkBox, "balloonChkBox");
            this.balloonChkBox.Name = "balloonChkBox";
            this.balloonChkBox.UseVisualStyleBackColor = true;
            // 
            // maxChkBox
            // 
            resources.ApplyResources(this.maxChkBox, "maxChkBox");
            this.maxChkBox.Name = "maxChkBox";
            this.maxChkBox.UseVisualStyleBackColor = true;
            // 
            // eventLabel
            // 
            resources.ApplyResources(this.eventLabel, "eventLabel");
            this.eventLabel.Name = "eventLabel";
            // 
            // langLabel
            // 
            resources.ApplyResources(this.langLabel, "langLabel");
            this.langLabel.Name = "langLabel";
            // 
            // langComboBox
            // 
            this.langComboBox.DisplayMember = "sdf";
            this.langComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.langComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.langComboBox, "langComboBox");
            this.langComboBox.Name = "langComboBox";
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // saveBtn
            // 
            resources.ApplyResources(this.saveBtn, "saveBtn");
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.UseVisualStyleBackColor = true;
            this.saveBtn.Click += new System.EventHandler(this.saveBtn_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.SystemColors.Control;
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.SystemColors.Control;
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // trackBar1
            // 
            resources.ApplyResources(this.trackBar1, "trackBar1");
            this.trackBar1.Maximum = 12;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Value = 6;
            // 
            // trackBar2
            // 
            resources.ApplyResources(this.trackBar2, "trackBar2");
            this.trackBar2.Maximum = 12;
            this.trackBar2.Name = "trackBar2";
            this.trackBar2.Value = 6;
            // 
            // trackBar3
            // 
            resources.ApplyResources(this.trackBar3, "trackBar3");
            this.trackBar3.Maximum = 12;
            this.trackBar3.Name = "trackBar3";
            this.trackBar3.Value = 6;
            // 
            // langJA
            // 
            resources.ApplyResources(this.langJA, "langJA");
            this.langJA.Name = "langJA";
            // 
            // langEN
            // 
            resources.ApplyResources(this.langEN, "langEN");
            this.langEN.Name = "langEN";
            // 
            // langFR
            // 
            resources.ApplyResources(this.langFR, "langFR");
            this.langFR.Name = "langFR";
            // 
            // langES
            // 
            resources.ApplyResources(this.langES, "langES");
            this.langES.Name = "langES";
            // 
            // langIT
            // 
            resources.ApplyResources(this.langIT, "langIT");
            this.langIT.Name = "langIT";
            // 
            // langDE
            // 
            resources.ApplyResources(this.langDE, "langDE");
            this.langDE.Name = "langDE";
            // 
            // langNL
            // 
            resources.ApplyResources(this.langNL, "langNL");
            this.langNL.Name = "langNL";
            // 
            // helpBtn
            // 
            resources.ApplyResources(this.helpBtn, "helpBtn");
            this.helpBtn.Name = "helpBtn";
            this.helpBtn.UseVisualStyleBackColor = true;
            this.helpBtn.Click += new System.EventHandler(this.helpBtn_Click);
            // 
            // SettingForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.helpBtn);
            this.Controls.Add(this.langNL);
            this.Controls.Add(this.langDE);
            this.Controls.Add(this.langIT);
            this.Controls.Add(this.langES);
            this.Controls.Add(this.langFR);
            this.Controls.Add(this.langEN);
            this.Controls.Add(this.langJA);
            this.Controls.Add(this.saveBtn);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.setting);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SettingForm";
            this.Load += new System.EventHandler(this.SettingForm_Load);
            this.setting.ResumeLayout(false);
            this.sound.ResumeLayout(false);
            this.sound.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chimeTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speakerTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maikeTrackBar)).EndInit();
            this.preference.ResumeLayout(false);
            this.preference.PerformLayout();
            this.talkRecPanel.ResumeLayout(false);
            this.talkRecPanel.PerformLayout();
            this.autoRecPanel.ResumeLayout(false);
            this.autoRecPanel.PerformLayout();
            this.imgPanel.ResumeLayout(false);
            this.imgPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TabControl setting;
        private System.Windows.Forms.TabPage sound;
        private System.Windows.Forms.TrackBar chimeTrackBar;
        private System.Windows.Forms.TrackBar speakerTrackBar;
        private System.Windows.Forms.TrackBar maikeTrackBar;
        private System.Windows.Forms.TabPage preference;
        private System.Windows.Forms.Label chimeLabel;
        private System.Windows.Forms.Label speakerLabel;
        private System.Windows.Forms.Label maikeLabel;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Button saveBtn;
        private System.Windows.Forms.ComboBox langComboBox;
        private System.Windows.Forms.Label langLabel;
        private System.Windows.Forms.Label eventLabel;
        private System.Windows.Forms.CheckBox chimeChkBox;
        private System.Windows.Forms.CheckBox infoSoundChkBox;
        private System.Windows.Forms.CheckBox balloonChkBox;
        private System.Windows.Forms.CheckBox maxChkBox;
        private System.Windows.Forms.Label picSaveLabel;
        private System.Windows.Forms.Panel autoRecPanel;
        private System.Windows.Forms.RadioButton autoOnBtn;
        private System.Windows.Forms.RadioButton autoOffBtn;
        private System.Windows.Forms.Panel imgPanel;
        private System.Windows.Forms.RadioButton restraintBtn;
        private System.Windows.Forms.RadioButton movieBtn;
        private System.Windows.Forms.MaskedTextBox capaTextBox;
        private System.Windows.Forms.Panel talkRecPanel;
        private System.Windows.Forms.RadioButton talkOnBtn;
        private System.Windows.Forms.RadioButton talkOffBtn;
        private System.Windows.Forms.Label gblabel;
        private System.Windows.Forms.Label talkRecLabel;
        private System.Windows.Forms.Label autoRecLabel;
        private System.Windows.Forms.Label capaLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.TrackBar trackBar2;
        private System.Windows.Forms.TrackBar trackBar3;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label langJA;
        private System.Windows.Forms.Label langEN;
        private System.Windows.Forms.Label langFR;
        private System.Windows.Forms.Label langES;
        private System.Windows.Forms.Label langIT;
        private System.Windows.Forms.Label langDE;
        private System.Windows.Forms.Label langNL;
        private System.Windows.Forms.Button helpBtn;
        private System.Windows.Forms.ComboBox chimeComboBox;
    }
}
