/*
 * Lets the user edit intercom settings, loaded through ConfigRegist in the constructor and written
 * back when Save is clicked. The constructor fills the controls from the stored SettingConfig and
 * snapshots the language, recording options, capacity and chime device. The Load handler then
 * overwrites the microphone and speaker sliders with the live system volumes. On save, the
 * capacity text is normalised and range-checked, every control is copied into a new SettingConfig,
 * and the system volumes are applied. The dialog then closes with Retry when any snapshotted
 * option changed, otherwise OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Microsoft.DirectX.DirectSound;
using System.Threading;
using System.Timers;

namespace PCApp.Forms
{
    public partial class SettingForm : Form
    {
        /// <summary>
        /// Inclusive bounds for the recording capacity that Save accepts; a value such as 0.005 or
        /// 10.5 is rejected with an out-of-range message.
        /// </summary>
        private const double recCapacity_min = 0.01;
        private const double recCapacity_max = 10.0;
        ConfigRegist config;
        /// <summary>
        /// These snapshots are taken at the end of the constructor; Save compares the current
        /// controls against them to choose Retry instead of OK.
        /// </summary>
        string languagedata;
        bool autoRecFormer;
        bool recmodeFormer;
        bool talkRecFormer;
        string chimeDev;
        double recCapacity_backup;

        /// <summary>
        /// Maps the record-mode radio pair to one bool, where true means restraintBtn is checked;
        /// the setter writes both buttons so exactly one of them shows the value.
        /// </summary>
        public bool Recmode
        {
            get
            {
                return this.restraintBtn.Checked;
            }
            set
            {
                this.restraintBtn.Checked = value;
                this.movieBtn.Checked = !value;
            }
        }
        /// <summary>
        /// Same two-button mapping as Recmode, for the automatic recording pair.
        /// </summary>
        public bool AutoRec
        {
            get
            {
                return this.autoOnBtn.Checked;
            }
            set
            {
                this.autoOnBtn.Checked = value;
                this.autoOffBtn.Checked = !value;
            }
        }

        /// <summary>
        /// Same two-button mapping as Recmode, for the talk recording pair.
        /// </summary>
        public bool TalkRec
        {
            get
            {
                return this.talkOnBtn.Checked;
            }
            set
            {
                this.talkOnBtn.Checked = value;
                this.talkOffBtn.Checked = !value;
            }
        }


        /// <summary>
        /// These native volume calls are used only below Windows major version 6. Each returns true
        /// on success, and the getters write the level into the IntPtr, which callers read with
        /// ToInt32.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("mixer.dll", EntryPoint = "SetWaveVolume")]
        static extern bool SetWaveVolume(int volume);
        [System.Runtime.InteropServices.DllImport("mixer.dll", EntryPoint = "GetWaveVolume")]
        static extern bool GetWaveVolume(ref IntPtr volume);
        [System.Runtime.InteropServices.DllImport("mixer.dll", EntryPoint = "GetSpeakersVolume")]
        static extern bool GetSpeakersVolume(ref IntPtr volume);
        [System.Runtime.InteropServices.DllImport("mixer.dll", EntryPoint = "SetSpeakersVolume")]
        static extern bool SetSpeakersVolume(int volume);
        [System.Runtime.InteropServices.DllImport("mixer.dll", EntryPoint = "GetMicVolume")]
        static extern bool GetMicVolume(ref IntPtr volume);
        [System.Runtime.InteropServices.DllImport("mixer.dll", EntryPoint = "SetMicVolume")]
        static extern bool SetMicVolume(int volume);

        public SettingForm(ConfigRegist data)
        {
            config = data;

            InitializeComponent();

            // 言語コンボボックスの初期化
            // Each display name is the resource-set text of a lang label, so the names follow the
            // localized layout.
            CustomCultureInfo[] languages = new CustomCultureInfo[]{
                new CustomCultureInfo("en", this.langEN.Text),
                new CustomCultureInfo("ja", this.langJA.Text),
                new CustomCultureInfo("fr", this.langFR.Text),
                new CustomCultureInfo("es", this.langES.Text),
                new CustomCultureInfo("de", this.langDE.Text),
                new CustomCultureInfo("nl", this.langNL.Text),
                new CustomCultureInfo("it", this.langIT.Text),
            };
            this.langComboBox.DataSource = languages;
            this.langComboBox.DisplayMember = "DisplayLanguageName";

            // 設定情報を元にコンポーネントを初期化する
            SettingConfig data2 = config.SettingConfigLoad();
            this.SetDevComboBox(this.chimeComboBox, SoundManager.GetSpkDevList(), data2.chimeDev);
            // The saved microphone and speaker levels are shown here, but SettingForm_Load
            // replaces them with the current system volumes before the form appears.
            this.maikeTrackBar.Value = data2.maikeVol;
            this.speakerTrackBar.Value = data2.speakerVol;
            this.chimeTrackBar.Value = data2.chimeVol;
            // Selection works by CultureInfo equality, so a plain CultureInfo with the same name
            // matches the list entry; a name not in the list leaves the selection unchanged.
            this.langComboBox.SelectedItem = new System.Globalization.CultureInfo(data2.coltuerLangName);
            // 初回起動時、シリアライズ前なので、OSの言語設定を取得して
            // 言語コンボボックスに反映させる
            if ((data2.coltuerLangName != null) && (data2.coltuerLangName.Length == 0))
            {
                String lang = String.Format("{0,-2}", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                this.langComboBox.SelectedItem = new System.Globalization.CultureInfo(lang);
            }
            this.maxChkBox.Checked = data2.eventMax;
            this.balloonChkBox.Checked = data2.eventBalloon;
            this.infoSoundChkBox.Checked = data2.eventChkSound;
            this.chimeChkBox.Checked = data2.eventChime;
            this.Recmode = data2.recMode;
            this.TalkRec = data2.talkRec;
            this.AutoRec = data2.autoRec;
            this.recCapacity_backup=data2.recCapacity;
            // Shows two integer digits and two decimals with the current culture's separator; for
            // example, 2.5 becomes 02.50 or 02,50.
            this.capaTextBox.Text = data2.recCapacity.ToString("00.00");
            // Taken after the first-run fallback, so on a first run the OS language counts as the
            // former value.
            languagedata = ((System.Globalization.CultureInfo)this.langComboBox.SelectedItem).Name;
            autoRecFormer = this.AutoRec;
            talkRecFormer = this.TalkRec;
            recmodeFormer = this.Recmode;
            chimeDev = this.chimeComboBox.Text;
            if (languagedata == "ja")
            {
                helpBtn.Visible = false;
            }
        }

        /// <summary>
        /// "保存"ボタン　クリック時の処理
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント情報</param>
        private void saveBtn_Click(object sender, EventArgs e)
        {
            SettingConfig data;

            // Starts as OK and becomes Retry when a restart-relevant option differs from its
            // snapshot; volume and notification changes alone keep OK.
            DialogResult r = DialogResult.OK;

            data = new SettingConfig();
            data.autoRec = this.AutoRec;
            // 録画容量入力値の範囲チェック
            string text = this.capaTextBox.Text;
            text = text.Replace(" ", ""); // 空白文字は除去
            // One or two digits followed by a trailing separator get a zero appended, so 5.
            // becomes 5.0. Both separators are checked because Double.Parse follows the current
            // culture.
            if (Regex.IsMatch(text, @"[0-9]\.$") ||
                Regex.IsMatch(text, @"[0-9][0-9]\.$") ||
                Regex.IsMatch(text, @"[0-9],$") ||
                Regex.IsMatch(text, @"[0-9][0-9],$"))
            {
                // 末尾が"."または","で終わっている場合は
                // 最小桁数である小数点以下二桁目に"0" を追加する
                text += "0";
            }
            double recCapacity = 0.0;
            try
            {
                // The bounds themselves pass the check. On rejection the dialog stays open and
                // nothing is saved.
                recCapacity = Double.Parse(text);
                if (recCapacity < recCapacity_min || recCapacity_max < recCapacity)
                {
                    ErrMsg.ShowErrMessage(this.Owner, ErrorCode.SettingForm_MaxRecordingSpace_OutOfRange, this.capaLabel.Text);
                    return;
                }
            }
            catch (System.FormatException)
            {
                // Unparsable text, such as an empty box, shows an error naming the capacity field
                // and also leaves the dialog open.
                ErrMsg.ShowErrMessage(this.Owner, ErrorCode.adaptorRegistErr, this.capaLabel.Text);
                return;
            }
            data.chimeVol = chimeTrackBar.Value;

            CultureInfo info = (CultureInfo)
                this.langComboBox.SelectedItem;
            if (languagedata != info.Name)
            {
                r = DialogResult.Retry;
            }
            if (autoRecFormer != this.AutoRec)
            {
                r = DialogResult.Retry;
            }

            if (talkRecFormer != this.TalkRec)
            {
                r = DialogResult.Retry;
            }
            if (recmodeFormer != this.Recmode)
            {
                r = DialogResult.Retry;
            }
            // Exact double comparison against the unformatted stored value, so retyping the same
            // number does not cause Retry.
            if (this.recCapacity_backup != recCapacity)
            {
                r = DialogResult.Retry;
            }
            if (!chimeDev.Equals(this.chimeComboBox.Text))
            {
                r = DialogResult.Retry;
            }

            data.coltuerLangName = info.Name;

            data.eventBalloon = this.balloonChkBox.Checked;
            data.eventChime = this.chimeChkBox.Checked;
            data.eventChkSound = this.infoSoundChkBox.Checked;
            data.eventMax = this.maxChkBox.Checked;
            data.chimeDev = chimeComboBox.Text;
            data.maikeVol = maikeTrackBar.Value;
            data.recCapacity = recCapacity;
            data.recMode = this.Recmode;
            data.speakerVol = speakerTrackBar.Value;
            data.talkRec = this.TalkRec;

            config.SettingConfigSave(data);

            //>>リブート処理_
            Debug.WriteLine("リブート処理 開始");
            //App再起動

            System.Timers.Timer timer = new System.Timers.Timer();
            // This five-second timer runs only while the volume calls below execute. It is stopped
            // right after them, so its handler runs only if those calls take longer than that.
            timer.Interval = 5000;
            // Runs on a thread pool thread. It disposes its own timer, shows the restart notice
            // without an owner, restarts the application and then kills the current process.
            timer.Elapsed += delegate(object sender2, System.Timers.ElapsedEventArgs e2)
            {
                //---5秒待ちで,AppをKill
                System.Timers.Timer t = (System.Timers.Timer)sender2;
                t.Stop();
                t.Close();
                t.Dispose();

                ErrMsg.ShowErrMessageResult(null, ErrorCode.AppRestartInfo);
                System.Windows.Forms.Application.Restart();
                //Processを取得して Kill

                System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess();
                p.Kill();
            };

            timer.Start();
            //Mike音量の設定
            if (IsVista())
            {
                try
                {
                    EndpointVolume ep = new EndpointVolume();
                    // The 0 to 100 slider is scaled to 0.0 to 1.0, so 75 becomes 0.75; any
                    // exception here is ignored.
                    float volume = (float)maikeTrackBar.Value / 100;
                    ep.MasterVolume = volume;
                }
                catch { }
            }
            else
            {
                SetMicVolume(maikeTrackBar.Value);
            }
            //スピーカー音量の設定
            SetSpeakersVolume(speakerTrackBar.Value);

            timer.Stop();
            timer.Close();
            timer.Dispose();

            // On a form shown with ShowDialog, setting DialogResult closes it and hands OK or
            // Retry to the caller.
            this.DialogResult = r;
        }

        /// <summary>
        /// "設定ウインドウ ロード"　発生時の処理
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント情報</param>
        private void SettingForm_Load(object sender, EventArgs e)
        {
            // One IntPtr receives the microphone and then the speaker level. Any failure sets
            // b_error and leaves that slider at its saved value, and a single message covers both.
            IntPtr vol = new IntPtr();
            bool b_error = false;
            //Mike音量の取得
            if (IsVista())
            {
                try
                {
                    EndpointVolume ep = new EndpointVolume();
                    // Scales the master volume back to slider units, so 0.42 becomes 42; the cast
                    // truncates, so 0.429 also gives 42.
                    maikeTrackBar.Value = (int)(100f*ep.MasterVolume);
                }
                catch { b_error = true; }
            }
            else
            {
                if (!GetMicVolume(ref vol))
                {
                    b_error = true;
                }
                else
                {
                    maikeTrackBar.Value = vol.ToInt32();
                }
            }
            //Speaker音量の取得
            if (!GetSpeakersVolume(ref vol))
            {
                b_error = true;
            }
            else
            {
                speakerTrackBar.Value = vol.ToInt32();
            }
            if (b_error)
            {
                ErrMsg.ShowErrMessage(this.Owner, ErrorCode.SoundInitError);//音量取得に失敗したので、デフォルト値表示
            }

        }
        //Vista判定
        private bool IsVista()
        {
            System.OperatingSystem os = System.Environment.OSVersion;
            // Major version 6 or higher selects the EndpointVolume path; lower versions use the
            // mixer.dll calls.
            if (os.Version.Major >= 6)
            {
                return true;
            }
            return false;
        }

        private void helpBtn_Click(object sender, EventArgs e)
        {
            string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\help\help.html";
            Process.Start("IExplore.exe", "\"" + path + "\"");
        }

        /// <summary>
        /// Lists every device description, then selects the one equal to initDev. A null or empty
        /// initDev selects the first device, and when nothing matches, the selection is left as it
        /// was.
        /// </summary>
        private void SetDevComboBox(ComboBox comboBox, List<DeviceInformation> devList, string initDev)
        {
            foreach (DeviceInformation info in devList)
            {
                comboBox.Items.Add(info.Description);
            }

            if (initDev != null && !initDev.Equals(""))
            {
                foreach (DeviceInformation info in devList)
                {
                    if (info.Description.Equals(initDev))
                    {
                        comboBox.Text = info.Description;
                        break;
                    }
                }
            }
            else
            {
                if (comboBox.Items.Count > 0)
                {
                    comboBox.SelectedIndex = 0;
                }
            }
        }
    }

    /// <summary>
    /// A CultureInfo that also carries a display name for the language list; Save still reads its
    /// Name as the language code.
    /// </summary>
    public class CustomCultureInfo : CultureInfo
    {
        public string DisplayLanguageName
        {
            get
            {
                return this.displayLanguageName;
            }
        }
        string displayLanguageName;
        public CustomCultureInfo(string code, string name)
            : base(code)
        {
            this.displayLanguageName = name;
        }
    }
}
