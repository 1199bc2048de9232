/*
 * Plays a single wave file through DirectSound. Init opens the default playback device, sets
 * priority level on the form and loads the file into one secondary buffer. Length and Position
 * convert between buffer bytes and milliseconds using the format's average bytes per second. Init
 * must succeed before any member other than Dispose is used, because on failure the buffer is left
 * null.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;

namespace PCApp.Util.Player
{
    /// <summary>
    /// 音声(wave)プレイヤ
    /// </summary>
    public class WavePlayer : IDisposable
    {
        /// <summary>
        /// 結果
        /// </summary>
        public enum Result
        {
            Success,                        // 成功
            Failure,                        // 失敗
        };

        private Device m_device = null;
        private SecondaryBuffer m_buffer = null;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="fileName">waveファイルパス名</param>
        /// <param name="form">フォーム</param>
        /// <returns>結果</returns>
        public Result Init(string fileName, Form form)
        {
            try
            {
                m_device = new Device();
                m_device.SetCooperativeLevel(form.Handle, CooperativeLevel.Priority);
                BufferDescription desc = new BufferDescription();
                desc.GlobalFocus = true;
                desc.ControlVolume = true;
                m_buffer = new SecondaryBuffer(fileName, desc, m_device);
            }
            catch (Exception)
            {
                // Releases whatever was created before the exception and leaves both fields null.
                Dispose();
                return Result.Failure;
            }
            return Result.Success;
        }

        /// <summary>
        /// 再生時間(ms)
        /// </summary>
        public int Length
        {
            // The long cast keeps BufferBytes * 1000 from overflowing int. E.g. 1,764,000 bytes at
            // 176,400 bytes/s gives 10000 ms.
            get { return (int)((long)m_buffer.Caps.BufferBytes * 1000 / m_buffer.Format.AverageBytesPerSecond); }
        }

        /// <summary>
        /// 再生位置(ms)
        /// </summary>
        public int Position
        {
            get { return (int)((long)m_buffer.PlayPosition * 1000 / m_buffer.Format.AverageBytesPerSecond); }
            set
            {
                // Converts milliseconds to bytes, rounds down to a whole block so playback starts
                // on a sample frame, and clamps to the buffer size. E.g. 7 ms at 88,200 bytes/s
                // gives 617 bytes, cut to 616 with BlockAlign 4.
                int bytes = (int)((long)value * m_buffer.Format.AverageBytesPerSecond / 1000);
                bytes -= bytes % m_buffer.Format.BlockAlign;
                m_buffer.SetCurrentPosition(Math.Min(bytes, m_buffer.Caps.BufferBytes));
            }
        }

        /// <summary>
        /// 再生開始(現在位置から)
        /// </summary>
        public void Start()
        {
            // Plays once without looping, starting wherever Position last left the buffer.
            m_buffer.Play(0, BufferPlayFlags.Default);
        }

        /// <summary>
        /// 再生停止
        /// </summary>
        public void Stop()
        {
            m_buffer.Stop();
        }

        public void Dispose()
        {
            if (m_buffer != null)
            {
                m_buffer.Dispose();
                m_buffer = null;
            }
            if (m_device != null)
            {
                m_device.Dispose();
                m_device = null;
            }
        }
    }
}
