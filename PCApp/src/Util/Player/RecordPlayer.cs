/*
 * Replays one recording by driving an MjpgPlayer for the video and up to two WavePlayers for
 * received and sent audio, all set up from a RecordData. The video player acts as the clock: audio
 * positions come from its TimePosition, and audio only runs while the video speed is Normal. Audio
 * that fails to initialize is dropped, and playback continues with video only. Init must succeed
 * before any other member is used, since they all go through the video player.
 */
using System;
using System.Windows.Forms;

namespace PCApp.Util.Player
{
    /// <summary>
    /// 記録プレイヤ
    /// </summary>
    public class RecordPlayer : System.IDisposable
    {
        #region 列挙型
        /// <summary>
        /// 結果
        /// </summary>
        public enum Result
        {
            Success,                        // 成功
            Failure,                        // 失敗
            Failure_MjpgFileNotFound,       // Mjpgファイルなし失敗
        };
        #endregion

        #region フィールド群

        /// <summary>
        /// 映像プレイヤ
        /// </summary>
        MjpgPlayer m_recvVideoPlayer = null;
        /// <summary>
        /// 受音声プレイヤ
        /// </summary>
        WavePlayer m_recvAudioPlayer = null;
        /// <summary>
        /// 送音声プレイヤ
        /// </summary>
        WavePlayer m_sendAudioPlayer = null;

        #endregion

        #region イベント群

        /// <summary>
        /// 再生終了イベント
        /// </summary>
        public event MjpgPlayer.PlayEndEventHandler PlayEnd
        {
            add
            {
                // Forwards to the video player, so subscribing before a successful Init throws a
                // NullReferenceException. Handlers run on the video playback thread.
                m_recvVideoPlayer.PlayEnd += value;
            }
            remove
            {
                m_recvVideoPlayer.PlayEnd -= value;
            }
        }

        #endregion

        #region メンバ関数

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="imageShowEventHandler">映像表示イベントハンドラ</param>
        /// <param name="form">フォーム</param>
        /// <param name="recordData">記録データ</param>
        /// <returns>結果</returns>
        public RecordPlayer.Result Init(MjpgPlayer.ImageShowEventHandler imageShowEventHandler, Form form, RecordData recordData)
        {
            /// 映像プレイヤ作成
            m_recvVideoPlayer = new MjpgPlayer();
            /// 受映像プレイヤ初期化
            switch (m_recvVideoPlayer.Init(recordData.RecvVideoFilePath, imageShowEventHandler))
            {
                // An audio player is created only when RecordData holds its path; audio failures
                // do not change the Success result.
                case MjpgPlayer.Result.Success:
                    {
                        /// 受音声記録ファイル名が存在する場合
                        if (recordData.RecvAudioFilePath != null)
                        {

                            /// 音声プレイヤ作成
                            m_recvAudioPlayer = new WavePlayer();
                            /// 音声プレイヤ初期化
                            if (m_recvAudioPlayer.Init(recordData.RecvAudioFilePath, form) != WavePlayer.Result.Success)
                            {
                                /// 音声プレイヤ解放
                                m_recvAudioPlayer.Dispose();
                                // A failed audio player is disposed and forgotten; every later
                                // member checks for null before using it.
                                m_recvAudioPlayer = null;
                            }
                        }

                        /// 送音声記録ファイル名が存在する場合
                        if (recordData.SendAudioFilePath != null)
                        {

                            /// 音声プレイヤ作成
                            m_sendAudioPlayer = new WavePlayer();
                            /// 音声プレイヤ初期化
                            if (m_sendAudioPlayer.Init(recordData.SendAudioFilePath, form) != WavePlayer.Result.Success)
                            {
                                /// 音声プレイヤ解放
                                m_sendAudioPlayer.Dispose();
                                m_sendAudioPlayer = null;
                            }
                        }
                    }
                    return RecordPlayer.Result.Success;
                // A missing index file is reported separately from a malformed one.
                case MjpgPlayer.Result.Failure_FileNotFound:
                    // The video player is dropped, leaving this object unusable until a later Init
                    // succeeds.
                    m_recvVideoPlayer = null;
                    return RecordPlayer.Result.Failure_MjpgFileNotFound;
                default:
                    m_recvVideoPlayer = null;
                    return RecordPlayer.Result.Failure;
            }
        }

        /// <summary>
        /// フレーム位置プロパティ
        /// </summary>
        public int FramePosition
        {
            set
            {
                /// 映像プレイヤ
                m_recvVideoPlayer.FramePosition = value;

                /// 受音声プレイヤが存在する場合
                if (m_recvAudioPlayer != null)
                {
                    // Audio is moved to the start time of the chosen frame; only positions change
                    // here, and nothing is started or stopped.
                    m_recvAudioPlayer.Position = m_recvVideoPlayer.TimePosition;
                }
                /// 送音声プレイヤが存在する場合
                if (m_sendAudioPlayer != null)
                {
                    m_sendAudioPlayer.Position = m_recvVideoPlayer.TimePosition;
                }
            }
            get
            {
                return m_recvVideoPlayer.FramePosition;
            }
        }

        /// <summary>
        /// フレーム数プロパティ
        /// </summary>
        public int FrameCount
        {
            get
            {
                return m_recvVideoPlayer.FrameCount;
            }
        }

        /// <summary>
        /// フレーム位置最後プロパティ
        /// </summary>
        public bool EndOfFramePosition
        {
            get
            {
                return m_recvVideoPlayer.EndOfFramePosition;
            }
        }

        /// <summary>
        /// 再生速度プロパティ
        /// </summary>
        public MjpgPlayer.SpeedType Speed
        {
            set
            {
                // The cases compare against the video's current speed, which is only changed at
                // the end. Audio is therefore touched only on a change between Normal and Slow or
                // Fast; Slow to Fast, or setting the same speed again, leaves audio alone.
                switch (value)
                {
                    /// ―1倍速の場合
                    case MjpgPlayer.SpeedType.Normal:
                        /// 低速または高速の場合
                        if (MjpgPlayer.SpeedType.Slow == m_recvVideoPlayer.Speed || MjpgPlayer.SpeedType.Fast == m_recvVideoPlayer.Speed)
                        {
                            /// 送音声プレイヤが存在する場合
                            if (m_sendAudioPlayer != null && m_sendAudioPlayer.Length > m_recvVideoPlayer.TimePosition)
                            {
                                /// 送音声プレイヤを指定位置にして再生開始する
                                m_sendAudioPlayer.Position = m_recvVideoPlayer.TimePosition;
                                // Audio restarts only when the current video time lies inside the
                                // audio's Length, so a recording whose audio is shorter than its
                                // video stays silent past the audio's end.
                                m_sendAudioPlayer.Start();
                            }

                            /// 受音声プレイヤが存在する場合
                            if (m_recvAudioPlayer != null && m_recvAudioPlayer.Length > m_recvVideoPlayer.TimePosition)
                            {
                                /// 受音声プレイヤを指定位置にして再生開始する
                                m_recvAudioPlayer.Position = m_recvVideoPlayer.TimePosition;
                                m_recvAudioPlayer.Start();
                            }
                        }
                        break;
                    /// 低速、高速の場合
                    case MjpgPlayer.SpeedType.Slow:
                    // On leaving Normal the audio is stopped; it is positioned and started again
                    // on the way back to Normal.
                    case MjpgPlayer.SpeedType.Fast:
                        /// 通常速度の場合
                        if (MjpgPlayer.SpeedType.Normal == m_recvVideoPlayer.Speed)
                        {
                            /// 送音声プレイヤが存在する場合
                            if (m_sendAudioPlayer != null)
                            {
                                /// 送音声プレイヤの再生を停止する
                                m_sendAudioPlayer.Stop();
                            }

                            /// 受音声プレイヤが存在する場合
                            if (m_recvAudioPlayer != null)
                            {
                                /// 受音声プレイヤの再生を停止する
                                m_recvAudioPlayer.Stop();
                            }
                        }
                        break;
                }

                /// 記録データ再生速度
                m_recvVideoPlayer.Speed = value;
            }
            get
            {
                return m_recvVideoPlayer.Speed;
            }
        }

        /// <summary>
        /// 開始
        /// </summary>
        /// <returns>結果</returns>
        public RecordPlayer.Result Start()
        {
            /// 記録映像プレイヤの再生を開始する
            if (m_recvVideoPlayer.Start() != MjpgPlayer.Result.Success)
            {
                /// 失敗
                return RecordPlayer.Result.Failure;
            }

            /// 受音声プレイヤが存在する場合
            if (m_recvAudioPlayer != null)
            {
                /// 再生位置を記録映像プレイヤの位置したうえで記録音声プレイヤを再生する
                m_recvAudioPlayer.Position = m_recvVideoPlayer.TimePosition;
                /// 記録音声プレイヤの再生を開始する
                if (MjpgPlayer.SpeedType.Normal == m_recvVideoPlayer.Speed)
                {
                    // At Slow or Fast the audio is positioned but left stopped; the Speed setter
                    // starts it if Normal is chosen later.
                    m_recvAudioPlayer.Start();
                }
            }

            /// 送音声プレイヤが存在する場合
            if (m_sendAudioPlayer != null)
            {
                /// 再生位置を記録映像プレイヤの位置したうえで記録音声プレイヤを再生する
                m_sendAudioPlayer.Position = m_recvVideoPlayer.TimePosition;
                /// 記録音声プレイヤの再生を開始する
                if (MjpgPlayer.SpeedType.Normal == m_recvVideoPlayer.Speed)
                {
                    m_sendAudioPlayer.Start();
                }
            }

            /// 成功
            return RecordPlayer.Result.Success;
        }

        /// <summary>
        /// 停止
        /// </summary>
        /// <returns>結果</returns>
        public RecordPlayer.Result Stop()
        {
            /// 記録映像プレイヤの再生を停止する
            m_recvVideoPlayer.Stop();
            /// 受音声プレイヤが存在する場合
            if (m_recvAudioPlayer != null)
            {
                /// 記録音声プレイヤの再生を停止する
                m_recvAudioPlayer.Stop();
            }
            /// 送音声プレイヤが存在する場合
            if (m_sendAudioPlayer != null)
            {
                /// 記録音声プレイヤの再生を停止する
                m_sendAudioPlayer.Stop();
            }

            /// 成功
            return RecordPlayer.Result.Success;
        }

        /// <summary>
        /// フレーム表示
        /// </summary>
        /// <returns>結果</returns>
        public RecordPlayer.Result ShowFrame(int framePosition)
        {
            /// フレームを表示する
            if (m_recvVideoPlayer.ShowFrame(framePosition) != MjpgPlayer.Result.Success)
            {
                /// 失敗
                return RecordPlayer.Result.Failure;
            }

            /// 成功
            return RecordPlayer.Result.Success;
        }

        /// <summary>
        /// 解放処理
        /// </summary>
        public void Dispose()
        {
            /// 映像プレイヤが存在する場合
            if (m_recvVideoPlayer != null)
            {
                /// 映像プレイヤ解放
                m_recvVideoPlayer = null;
            }

            /// 送音声プレイヤが存在する場合
            if (m_sendAudioPlayer != null)
            {
                /// 送音声プレイヤ解放
                m_sendAudioPlayer.Dispose();
                // MjpgPlayer has no Dispose, so only the audio players are disposed here.
                m_sendAudioPlayer = null;
            }

            /// 受音声プレイヤが存在する場合
            if (m_recvAudioPlayer != null)
            {
                /// 受音声プレイヤ解放
                m_recvAudioPlayer.Dispose();
                m_recvAudioPlayer = null;
            }
        }

        #endregion
    }
}
