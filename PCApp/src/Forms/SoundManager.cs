/*
 * Plays a fixed set of wave sounds (error, alarm, three call tones and talk) through DirectSound
 * on the speaker device named in the saved settings. The constructor opens the device and loads
 * each file into its own secondary buffer. If either step fails, an error message is shown and the
 * buffers not yet loaded stay null, so the start methods, which check for null, then do nothing.
 * The alarm loops until stopped. Call tones 1 and 3 play on a worker thread and are cut off by a
 * timer after six and two seconds. Static helpers list playback and capture devices and map a
 * device description to its driver GUID.
 */
using Microsoft.DirectX.DirectSound;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PCApp.Forms
{
    public class SoundManager : IDisposable
    {
        private Device m_device;
        private SecondaryBuffer m_ErrorBuffer;
        private SecondaryBuffer m_AlarmBuffer;
        private SecondaryBuffer m_CallTone1Buffer;
        private SecondaryBuffer m_CallTone2Buffer;
        private SecondaryBuffer m_CallTone3Buffer;
        private SecondaryBuffer m_TalkBuffer;
        private System.Threading.Thread callTone1Thred;
        private System.Threading.TimerCallback timerCallTone1Delegate;
        private System.Threading.Timer timerCallTone1;
        private System.Threading.Thread callTone3Thred;
        private System.Threading.TimerCallback timerCallTone3Delegate;
        private System.Threading.Timer timerCallTone3;
        private System.Threading.Thread talkThred;

        /// <summary>
        /// Connection id given to the latest StartCallTone1; StopCallTone1 with any other id except
        /// -1 leaves the tone playing.
        /// </summary>
        private int CallTone1Id;

        /// <summary>
        /// Picks the playback device whose description matches the saved chime device setting. An
        /// exception from reading the settings or creating the device shows the init error and
        /// returns false, leaving m_device null.
        /// </summary>
        private bool initDevice(IWin32Window form)
        {
            try
            {
                ConfigRegist cr = new ConfigRegist();
                SettingConfig cfg = cr.SettingConfigLoad();
                Guid speakerGUID = GetSpkGUID(cfg.chimeDev);
                m_device = new Device(speakerGUID);
            }
            catch (System.Exception)
            {
                // エラーメッセージ（デバイスを正常に初期化できませんでした）
                ErrMsg.ShowErrMessage(form, ErrorCode.SoundInitError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adaptor number given to the latest StartAlarm, -1 until one is started; StopAlarm
        /// compares against it.
        /// </summary>
        private int StartAlarmAdaptorNo = -1;

        public SoundManager(IWin32Window control, int volume)
        {
            try
            {
                if (!initDevice(control))
                {
                    return;
                }

                // Reached only after the device opened, since a failed init returns before any
                // buffer is created.
                m_device.SetCooperativeLevel(control.Handle, CooperativeLevel.Priority);

                // One description serves all six buffers: GlobalFocus keeps them audible while
                // another application has focus, and ControlVolume is required for the Volume
                // assignments in setVolume. An exception on any file leaves that buffer and the
                // ones after it null.
                BufferDescription desc = new BufferDescription();
                desc.GlobalFocus = true;
                desc.ControlVolume = true;
                m_ErrorBuffer = new SecondaryBuffer("Error1.wav", desc, m_device);
                m_AlarmBuffer = new SecondaryBuffer("Alarm1.wav", desc, m_device);
                m_CallTone1Buffer = new SecondaryBuffer("CallTone1.wav", desc, m_device);
                m_CallTone2Buffer = new SecondaryBuffer("CallTone2.wav", desc, m_device);
                m_CallTone3Buffer = new SecondaryBuffer("CallTone3.wav", desc, m_device);
                m_TalkBuffer = new SecondaryBuffer("Talk1.wav", desc, m_device);

                timerCallTone1Delegate = new System.Threading.TimerCallback(this.StopCallTone1);
                timerCallTone3Delegate = new System.Threading.TimerCallback(this.StopCallTone3);

                setVolume(volume);
            }
            catch (System.Exception)
            {
                // エラーメッセージ（ファイルから音声データを再生できませんでした）
                ErrMsg.ShowErrMessage(control, ErrorCode.SoundFileError);
            }
        }

        public void StartError()
        {
            if (m_ErrorBuffer != null)
            {
                m_ErrorBuffer.SetCurrentPosition(0);
                m_ErrorBuffer.Play(0, BufferPlayFlags.Default);
            }
        }

        /// <summary>
        /// Applies the percentage to call tone 1, call tone 3 and the alarm only; the error, call
        /// tone 2 and talk buffers keep the volume they were created with.
        /// </summary>
        public void setVolume(int n)
        {
            if (m_CallTone1Buffer != null)
            {
                m_CallTone1Buffer.Volume = PercentToDecibel(n);
            }
            if (m_CallTone3Buffer != null)
            {
                m_CallTone3Buffer.Volume = PercentToDecibel(n);
            }
            if (m_AlarmBuffer != null)
            {
                m_AlarmBuffer.Volume = PercentToDecibel(n);
            }
        }

        /// <summary>
        /// Maps a percentage to DirectSound volume in hundredths of a decibel as 2000 *
        /// log10(p/100): 100 gives 0 (full), 50 gives -602 and 1 gives -4000. Results below -10000,
        /// the DirectSound minimum, are raised to -10000.
        /// </summary>
        private int PercentToDecibel(double dPercentage)
        {
            double dDecibel = 2000 * Math.Log10(dPercentage / 100);
            int d = (int)dDecibel;
            if (d < -10000)
            {
                d = -10000;
            }

            return d;
        }

        /// <summary>
        /// Records the adaptor, stops any alarm already playing with the unconditional -1 form,
        /// then loops the alarm from the start.
        /// </summary>
        public void StartAlarm(int adaptorNo)
        {
            StartAlarmAdaptorNo = adaptorNo;
            StopAlarm(-1);

            if (m_AlarmBuffer != null)
            {
                m_AlarmBuffer.SetCurrentPosition(0);
                m_AlarmBuffer.Play(0, BufferPlayFlags.Looping);
            }
        }

        /// <summary>
        /// null or -1 always stops; another number stops only if it equals the adaptor of the
        /// latest StartAlarm. E.g. after StartAlarm(2), StopAlarm(3) is ignored and StopAlarm(2)
        /// stops it.
        /// </summary>
        public void StopAlarm(object o)
        {
            if (o != null && (int)o != -1 && (int)o != StartAlarmAdaptorNo)
            {
                return;
            }

            if (m_AlarmBuffer != null)
            {
                m_AlarmBuffer.Stop();
            }
        }

        /// <summary>
        /// -1, used by the timer and by StartCallTone1, or the owning id stops the tone; other ids
        /// do nothing. The buffer is stopped only while a timer exists, and the timer is disposed
        /// on this first run, so it acts once. A play thread still alive is then aborted.
        /// </summary>
        public void StopCallTone1(object o)
        {
            int id = (int)o;
            if (id == -1 || id == CallTone1Id)
            {
                if (timerCallTone1 != null)
                {
                    if (m_CallTone1Buffer != null)
                    {
                        m_CallTone1Buffer.Stop();
                    }

                    timerCallTone1.Dispose();
                    timerCallTone1 = null;
                }

                if (callTone1Thred != null && callTone1Thred.IsAlive == true)
                {
                    callTone1Thred.Abort();
                }
            }
        }

        /// <summary>
        /// Same as StopCallTone1 but with no id check: any argument stops call tone 3.
        /// </summary>
        public void StopCallTone3(object o)
        {
            if (timerCallTone3 != null)
            {
                if (m_CallTone3Buffer != null)
                {
                    m_CallTone3Buffer.Stop();
                }

                timerCallTone3.Dispose();
                timerCallTone3 = null;
            }

            if (callTone3Thred != null && callTone3Thred.IsAlive == true)
            {
                callTone3Thred.Abort();
            }
        }

        /// <summary>
        /// Runs on callTone1Thred: plays once from the position StartCallTone1 set and keeps the
        /// thread for six seconds, the same span as the timer.
        /// </summary>
        public void playCallTone1()
        {
            m_CallTone1Buffer.Play(0, BufferPlayFlags.Default);
            System.Threading.Thread.Sleep(6000);
            callTone1Thred.Abort();
        }

        /// <summary>
        /// The owner is recorded before the stop call, and StopCallTone1(-1) clears any earlier
        /// tone whatever its owner.
        /// </summary>
        public void StartCallTone1(int connectionId)
        {
            CallTone1Id = connectionId;

            StopCallTone1(-1);

            if (m_CallTone1Buffer != null)
            {
                m_CallTone1Buffer.SetCurrentPosition(0);

                if (timerCallTone1 != null)
                {
                    timerCallTone1.Dispose();
                    timerCallTone1 = null;
                }

                // Calls StopCallTone1(-1) after 6000 ms, so the tone lasts at most six seconds.
                timerCallTone1 = new System.Threading.Timer(timerCallTone1Delegate, -1, 6000, 6000);

                if (callTone1Thred != null && callTone1Thred.IsAlive == true)
                {
                    callTone1Thred.Abort();
                }

                callTone1Thred = new System.Threading.Thread(new System.Threading.ThreadStart(this.playCallTone1));
                callTone1Thred.Start();
            }
        }

        public void StartCallTone2()
        {
            if (m_CallTone2Buffer != null)
            {
                m_CallTone2Buffer.SetCurrentPosition(0);
                m_CallTone2Buffer.Play(0, BufferPlayFlags.Default);
            }
        }

        public void playCallTone3()
        {
            m_CallTone3Buffer.Play(0, BufferPlayFlags.Default);
            System.Threading.Thread.Sleep(2000);
            callTone3Thred.Abort();
        }

        /// <summary>
        /// Works like StartCallTone1 with a two-second limit and no owner id; the timer passes
        /// null, which StopCallTone3 ignores.
        /// </summary>
        public void StartCallTone3()
        {
            StopCallTone3(-1);
            if (m_CallTone3Buffer != null)
            {
                m_CallTone3Buffer.SetCurrentPosition(0);

                if (timerCallTone3 != null)
                {
                    timerCallTone3.Dispose();
                    timerCallTone3 = null;
                }
                
                timerCallTone3 = new System.Threading.Timer(timerCallTone3Delegate, null, 2000, 2000);

                if (callTone3Thred != null && callTone3Thred.IsAlive == true)
                {
                    callTone3Thred.Abort();
                }
                
                callTone3Thred = new System.Threading.Thread(new System.Threading.ThreadStart(this.playCallTone3));
                callTone3Thred.Start();
            }
        }

        public void playTalk()
        {
            m_TalkBuffer.Play(0, BufferPlayFlags.Default);
            System.Threading.Thread.Sleep(1000);
            if (talkThred != null)
            {
                talkThred.Abort();
            }
        }
        /// <summary>
        /// Plays the talk sound once from the start on a thread that lives for one second; no timer
        /// or stop method exists for it.
        /// </summary>
        public void StartTalk()
        {
            if (m_TalkBuffer != null)
            {
                m_TalkBuffer.SetCurrentPosition(0);
                talkThred = new System.Threading.Thread(new System.Threading.ThreadStart(this.playTalk));
                talkThred.Start();
            }
        }

        /// <summary>
        /// Aborts live call tone threads, then stops, disposes and clears each buffer so later
        /// start calls find null and do nothing, and disposes the device last.
        /// </summary>
        public void Dispose()
        {
            if (callTone1Thred != null && callTone1Thred.IsAlive == true)
            {
                callTone1Thred.Abort();
            }

            if (callTone3Thred != null && callTone3Thred.IsAlive == true)
            {
                callTone3Thred.Abort();
            }

            if (m_ErrorBuffer != null)
            {
                m_ErrorBuffer.Stop();
                m_ErrorBuffer.Dispose();
                m_ErrorBuffer = null;
            }

            if (m_CallTone1Buffer != null)
            {
                m_CallTone1Buffer.Stop();
                m_CallTone1Buffer.Dispose();
                m_CallTone1Buffer = null;
            }

            if (m_CallTone2Buffer != null)
            {
                m_CallTone2Buffer.Stop();
                m_CallTone2Buffer.Dispose();
                m_CallTone2Buffer = null;
            }

            if (m_CallTone3Buffer != null)
            {
                m_CallTone3Buffer.Stop();
                m_CallTone3Buffer.Dispose();
                m_CallTone3Buffer = null;
            }

            if (m_AlarmBuffer != null)
            {
                m_AlarmBuffer.Stop();
                m_AlarmBuffer.Dispose();
                m_AlarmBuffer = null;
            }

            if (m_TalkBuffer != null)
            {
                m_TalkBuffer.Stop();
                m_TalkBuffer.Dispose();
                m_TalkBuffer = null;
            }

            if (m_device != null)
            {
                m_device.Dispose();
            }
        }

        /// <summary>
        /// Returns the driver GUID of the first playback device whose description equals the
        /// argument exactly. Because the list leaves out empty GUIDs, Guid.Empty here means only
        /// that nothing matched.
        /// </summary>
        public static Guid GetSpkGUID(string device)
        {
            List<DeviceInformation> List = GetSpkDevList();

            foreach (DeviceInformation inf in List)
            {
                if (inf.Description == device)
                {
                    return inf.DriverGuid;
                }
            }
            return Guid.Empty;
        }
        public static Guid GetMicGUID(string device)
        {
            List<DeviceInformation> List = GetMicDevList();

            foreach (DeviceInformation inf in List)
            {
                if (inf.Description == device)
                {
                    return inf.DriverGuid;
                }
            }
            return Guid.Empty;
        }
        /// <summary>
        /// Lists capture devices; entries with an empty driver GUID are left out.
        /// </summary>
        public static List<DeviceInformation> GetMicDevList()
        {
            List<DeviceInformation> devList = new List<DeviceInformation>();

            CaptureDevicesCollection collection = new CaptureDevicesCollection();
            foreach (DeviceInformation Devices in collection)
            {
                if (Devices.DriverGuid != Guid.Empty)
                {
                    devList.Add(Devices);
                }
            }
            return devList;
        }
        public static List<DeviceInformation> GetSpkDevList()
        {
            List<DeviceInformation> devList = new List<DeviceInformation>();

            DevicesCollection collection = new DevicesCollection();
            foreach (DeviceInformation Devices in collection)
            {
                if (Devices.DriverGuid != Guid.Empty)
                {
                    devList.Add(Devices);
                }
            }
            return devList;
        }
    }
}
