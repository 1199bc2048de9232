/*
 * Records a session into its own folder. The folder holds a settings file RC.dat listing the
 * adapter, the start time and the data file names, a video index written through MjpgWriter, and,
 * when audio is enabled, two WAV files written through WaveWriter. Start creates the folder and
 * opens every writer, the Record methods append data only while recording, and Stop closes the
 * writers and then totals the sizes of all written files into RS.dat. All of these take the same
 * lock on the instance, so no Record call runs while Start or Stop is swapping writers. The
 * recording flag, folder, settings writer and video writer come from RecorderBase.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Drawing;

using PCApp.Media;

namespace PCApp.Util.Recorder
{
    /// <summary>
    /// 動画レコーダ
    /// </summary>
    public class MovieRecorder : RecorderBase, System.IDisposable
    {
        #region フィールド群

        /// <summary>
        /// 出力音声ファイル名
        /// </summary>
        string m_outputAudioFileName;
        /// <summary>
        /// 入力音声ファイル名
        /// </summary>
        string m_inputAudioFileName;

        /// <summary>
        /// 入力音声ファイルライタ
        /// </summary>
        WaveWriter m_inputAudioWriter;
        /// <summary>
        /// 出力音声ファイルライタ
        /// </summary>
        WaveWriter m_outputAudioWriter;

        /// <summary>
        /// 音声記録可
        /// </summary>
        bool m_recorAudio;

        #endregion

        #region プロパティ

        /// <summary>
        /// 音声記録可プロパティ
        /// </summary>
        public bool RecorAudio
        {
            get { return m_recorAudio; }
        }

        #endregion

        #region メンバ関数

        /// <summary>
        /// 記録開始メンバ関数
        /// </summary>
        /// <param name="adapterName">アダプタ名</param>
        /// <param name="destPath">格納先パス</param>
        /// <param name="recordName">記録名</param>
        /// <param name="recordAudio">音声記録するか</param>
        public void Start(string adapterName, string destPath, string recordName, bool recordAudio)
        {
            // A Start while recording is ignored, including its new names and audio setting. The
            // folder is destPath + recordName + a backslash, so destPath must already end with a
            // separator: destPath C:\rec\ and recordName A give the folder C:\rec\A\ holding
            // RC.dat, VO-A.mjpg and, with audio, AO-A.wav and AI-A.wav. The settings lines go to a
            // StreamWriter that stays open until Stop.
            lock (this)
            {
                /// 記録中の場合
                if (m_recording == true)
                {
                    /// 記録済とみなす
                    return;
                }

                /// 音声記録可
                m_recorAudio = recordAudio;
                
                /// 記録フォルダインフォ
                m_recordDirectoryInfo = System.IO.Directory.CreateDirectory(destPath + recordName + "\\");

                /// 記録設定ファイル名
                m_recordConfigFileName = "RC.dat";

                /// 出力音声ファイル名
                m_outputAudioFileName = null;
                /// 入力音声ファイル名
                m_inputAudioFileName = null;
                /// 出力映像ファイル名
                m_outputVideoFileName = "VO-" + recordName + ".mjpg";

                /// 音声記録可の場合
                if (m_recorAudio == true)
                {
                    /// 出力音声ファイル名
                    m_outputAudioFileName = "AO-" + recordName + ".wav";
                    /// 入力音声ファイル名
                    m_inputAudioFileName = "AI-" + recordName + ".wav";
                }

                /// 記録設定ファイルライタ
                m_recordConfigFileWriter = new System.IO.StreamWriter(m_recordDirectoryInfo.FullName + m_recordConfigFileName);
                /// アダプタ名
                m_recordConfigFileWriter.WriteLine("AN=" + adapterName);
                /// 記録日時
                m_recordConfigFileWriter.WriteLine("DT=" + System.DateTime.Now.ToString());
                /// 映像データファイル
                m_recordConfigFileWriter.WriteLine("VO=" + m_outputVideoFileName);
                /// 音声データファイル(出力)
                if (m_recorAudio == true)
                {
                    /// 音声データファイル(出力)
                    m_recordConfigFileWriter.WriteLine("AO=" + m_outputAudioFileName);
                    /// 音声データファイル(入力)
                    m_recordConfigFileWriter.WriteLine("AI=" + m_inputAudioFileName);
                }

                /// 出力映像ファイルインフォ
                m_outputVideoFileInfo = new System.IO.FileInfo(m_recordDirectoryInfo.FullName + m_outputVideoFileName);

                /// 出力映像ファイルライタ
                m_outputVideoWriter = new MjpgWriter(m_recordDirectoryInfo.FullName + m_outputVideoFileName);
                /// 音声記録可の場合
                if (m_recorAudio == true)
                {
                    // 入力音声ファイルライタ
                    m_inputAudioWriter = new WaveWriter(m_recordDirectoryInfo.FullName + m_inputAudioFileName, 1, 8000, 16, 1);
                    // 出力音声ファイルライタ
                    m_outputAudioWriter = new WaveWriter(m_recordDirectoryInfo.FullName + m_outputAudioFileName, 1, 8000, 16, 1);
                }

                /// 記録中にする
                m_recording = true;
            }
        }

        /// <summary>
        /// 停止メンバ関数
        /// </summary>
        public void Stop()
        {
            // Stop before Start, or a second Stop, returns at once. Every writer is closed before
            // any size is measured, so the totals include the writers' final contents.
            lock (this)
            {
                /// 記録中でない場合
                if (m_recording == false)
                {
                    /// 記録未とみなす
                    return;
                }

                /// 記録停止
                m_recording = false;

                /// 入力音声ファイルライタが存在する場合
                if (m_inputAudioWriter != null)
                {
                    /// 入力音声ファイルライタを閉じる
                    m_inputAudioWriter.Close();
                    /// 入力音声ファイルライタを解放する
                    m_inputAudioWriter.Dispose();
                    /// 入力音声ファイルライタ初期化
                    m_inputAudioWriter = null;
                }

                /// 出力音声ファイルライタが存在する場合
                if (m_outputAudioWriter != null)
                {
                    /// 出力音声ファイルライタを閉じる
                    m_outputAudioWriter.Close();
                    /// 出力音声ファイルライタを解放する
                    m_outputAudioWriter.Dispose();
                    /// 出力音声ファイルライタを初期化する
                    m_outputAudioWriter = null;
                }

                /// 出力映像ファイルライタが存在する場合
                if (m_outputVideoWriter != null)
                {
                    /// 出力映像ファイルライタを閉じる
                    m_outputVideoWriter.Close();
                    /// 出力映像ファイルライタを解放する
                    m_outputVideoWriter.Dispose();
                    /// 出力映像ファイルライタを初期化する
                    m_outputVideoWriter = null;
                }
                
                /// 記録設定ファイルライタが存在する場合
                if (m_recordConfigFileWriter != null)
                {
                    /// 記録設定ファイルライタを閉じる
                    m_recordConfigFileWriter.Close();
                    /// 記録設定ファイルライタを解放する
                    m_recordConfigFileWriter.Dispose();
                    /// 記録設定ファイルライタを初期化する
                    m_recordConfigFileWriter = null;
                }

                /// 記録サイズ
                long recordLength = 0;
                /// 入音声記録ファイルが存在する場合
                if (m_recordDirectoryInfo.FullName + m_inputAudioFileName != null && System.IO.File.Exists(m_recordDirectoryInfo.FullName + m_inputAudioFileName) == true)
                {
                    /// 入力音声記録ファイルを取得する
                    try
                    {
                        // With audio off the file name is null, the concatenation is just the
                        // folder path, and File.Exists returns false for a folder, so this block
                        // is skipped. A size that cannot be read is left out of the total.
                        System.IO.FileInfo inputAudioFileInfo = new System.IO.FileInfo(m_recordDirectoryInfo.FullName + m_inputAudioFileName);
                        recordLength += inputAudioFileInfo.Length;
                    }
                    catch (System.Exception)
                    {
                    }
                }
                
                /// 出力音声記録ファイルが存在する場合
                if (m_recordDirectoryInfo.FullName + m_outputAudioFileName != null && System.IO.File.Exists(m_recordDirectoryInfo.FullName + m_outputAudioFileName) == true)
                {
                    /// 出力音声記録ファイルを取得する
                    try
                    {
                        // Follows the same rule as the input audio file.
                        System.IO.FileInfo outputAudioFileInfo = new System.IO.FileInfo(m_recordDirectoryInfo.FullName + m_outputAudioFileName);
                        recordLength += outputAudioFileInfo.Length;
                    }
                    catch (System.Exception)
                    {
                    }
                }
                
                /// 映像記録ファイルが存在する場合
                if (m_recordDirectoryInfo.FullName + m_outputVideoFileName != null && System.IO.File.Exists(m_recordDirectoryInfo.FullName + m_outputVideoFileName) == true)
                {
                    /// 映像記録ファイルを取得する
                    try
                    {
                        // Counts the index file itself and then every frame file it lists; a
                        // frame's name is the first comma-separated field of its line, looked up
                        // in the recording folder.
                        System.IO.FileInfo outputVideoFileInfo = new System.IO.FileInfo(m_recordDirectoryInfo.FullName + m_outputVideoFileName);
                        recordLength += outputVideoFileInfo.Length;
                        /// 映像データファイルを読みこみ専用ファイルとして開く
                        using (System.IO.StreamReader fileReader = new System.IO.StreamReader(m_recordDirectoryInfo.FullName + m_outputVideoFileName))
                        {
                            /// 映像フレームファイルのサイズを合計する
                            try
                            {
                                long videoDataRecordLength = 0;
                                while (fileReader.EndOfStream == false)
                                {
                                    String readLine = fileReader.ReadLine();
                                    String[] data = readLine.Split(',');
                                    String frameFileName = data[0];
                                    // A listed frame that is missing on disk is skipped rather
                                    // than failing the total.
                                    if (System.IO.File.Exists(m_recordDirectoryInfo.FullName + frameFileName) == true)
                                    {
                                        /// 映像記録ファイルを取得する
                                        System.IO.FileInfo videoDataFileInfo = new System.IO.FileInfo(m_recordDirectoryInfo.FullName + frameFileName);
                                        videoDataRecordLength += videoDataFileInfo.Length;
                                    }
                                }
                                // Added only after the whole index is read; an exception part way
                                // through drops all frame sizes but keeps the index size already
                                // added.
                                recordLength += videoDataRecordLength;
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }

                /// 記録設定ファイルが存在する場合
                if (m_recordDirectoryInfo.FullName + m_recordConfigFileName != null && System.IO.File.Exists(m_recordDirectoryInfo.FullName + m_recordConfigFileName) == true)
                {
                    /// 記録設定ファイルを取得する
                    try
                    {
                        System.IO.FileInfo recordConfigFileInfo = new System.IO.FileInfo(m_recordDirectoryInfo.FullName + m_recordConfigFileName);
                        recordLength += recordConfigFileInfo.Length;
                    }
                    catch (System.Exception)
                    {
                    }
                }

                // 22 is the size of RS.dat itself. D20 prints exactly 20 digits for this
                // non-negative long, which has at most 19 digits, and WriteLine adds a
                // two-character CR LF line end, so the total counts its own file.
                long recordSizeFileLength = 22;
                recordLength += recordSizeFileLength;

                /// 記録
                try
                {
                    // Overwrites any earlier RS.dat; a write failure is swallowed and Stop still
                    // completes.
                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(m_recordDirectoryInfo.FullName + "RS.dat"))
                    {
                        /// 記録サイズ
                        writer.WriteLine(recordLength.ToString("D20"));
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// 映像データ記録用メンバ関数
        /// </summary>
        /// <param name="data">画像</param>
        /// <param name="interval">時間間隔</param>
        public void RecordOutputVideoData(System.Drawing.Image data, int interval)
        {
            // Frames are dropped unless recording is active; each frame's file name is built from
            // the local time down to ten-thousandths of a second.
            lock (this)
            {
                /// 記録中の場合
                if (m_recording == true && m_outputVideoWriter != null)
                {
                    /// 映像データファイルに記録する
                    m_outputVideoWriter.Record(data, "IO-" + System.DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".jpg", interval);
                }
            }
        }

        /// <summary>
        /// 入力音声データ記録用メンバ関数
        /// </summary>
        /// <param name="data">音声データ</param>
        public void RecordInputAudioData(byte[] data)
        {
            // Input is ignored when the recording started without audio, because the writer is
            // null then.
            lock (this)
            {
                /// 記録中の場合
                if (m_recording == true && m_recorAudio == true && m_inputAudioWriter != null)
                {
                    /// 音声データファイルに記録する
                    m_inputAudioWriter.Record(data);
                }
            }
        }

        /// <summary>
        /// 出力音声データ記録用メンバ関数
        /// </summary>
        /// <param name="data">音声データ</param>
        public void RecordOutputAudioData(byte[] data)
        {
            lock (this)
            {
                /// 記録中の場合
                if (m_recording == true && m_recorAudio == true && m_outputAudioWriter != null)
                {
                    /// 音声データファイルに記録する
                    m_outputAudioWriter.Record(data);
                }
            }
        }

        /// <summary>
        /// Runs Stop, so disposing while recording closes the files and writes RS.dat.
        /// </summary>
        public void Dispose()
        {
            /// 停止
            Stop();
        }

        #endregion
    }
}
