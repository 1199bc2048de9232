/*
 * Reads the key=value settings file written when a recording starts and exposes what it lists: an
 * adapter name, the recording time, and paths to one video index and two audio files. Each file
 * path is made absolute by prefixing the settings file's folder. A key missing from the file
 * leaves its property null or, for the time, at DateTime's default value.
 */
using System;
using System.IO;

namespace PCApp.Util.Player
{
    /// <summary>
    /// 記録データ
    /// </summary>
    public class RecordData
    {
        #region 列挙型

        /// <summary>
        /// 結果
        /// </summary>
        public enum Result
        {
            Success,                // 成功
            Failure,                // 失敗
        }

        #endregion

        #region フィールド群

        /// <summary>
        /// アダプタ名
        /// </summary>
        string m_adapterName;
        /// <summary>
        /// 記録日時
        /// </summary>
        DateTime m_recordDateTime;

        /// <summary>
        /// 記録データファイル名
        /// </summary>
        string m_recordDataFileName;
        /// <summary>
        /// 受映像データファイル名
        /// </summary>
        string m_recvVideoFilePath;
        /// <summary>
        /// 受音声データファイル名
        /// </summary>
        string m_recvAudioFilePath;
        /// <summary>
        /// 送音声データファイル名
        /// </summary>
        string m_sendAudioFilePath;

        #endregion

        #region プロパティ

        /// <summary>
        /// アダプタ名プロパティ
        /// </summary>
        public string AdapterName
        {
            get
            {
                return m_adapterName;
            }
        }
        
        /// <summary>
        /// 記録日時プロパティ
        /// </summary>
        public DateTime RecordDateTime
        {
            get
            {
                return m_recordDateTime;
            }
        }

        /// <summary>
        /// 記録データファイルパスプロパティ
        /// </summary>
        public string RecordDataFilePath
        {
            get
            {
                return m_recordDataFileName;
            }
        }

        /// <summary>
        /// 記録受映像データファイルパスプロパティ
        /// </summary>
        public string RecvVideoFilePath
        {
            get
            {
                return m_recvVideoFilePath;
            }
        }

        /// <summary>
        /// 受音声データファイルパスプロパティ
        /// </summary>
        public string RecvAudioFilePath
        {
            get { return m_recvAudioFilePath; }
        }

        /// <summary>
        /// 送音声データファイルパスプロパティ
        /// </summary>
        public string SendAudioFilePath
        {
            get { return m_sendAudioFilePath; }
        }

        #endregion

        #region メンバ関数

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="recordDataFileName">記録データファイル名</param>
        /// <returns>結果</returns>
        public RecordData.Result Init(string recordDataFileName)
        {
            StreamReader fileReader = null;
            // On Failure, any fields already assigned keep their values; the settings file name is
            // stored before parsing begins.
            try
            {
                /// 記録データファイル名が存在しない場合
                if (System.IO.File.Exists(recordDataFileName) == false)
                {
                    // Returning inside the try still runs the finally block, where the reader is
                    // still null at this point.
                    return RecordData.Result.Failure;
                }
                /// 記録データファイル名ホルダ
                m_recordDataFileName = recordDataFileName;

                /// パス
                String path = System.IO.Path.GetDirectoryName(recordDataFileName) + "\\";

                /// 記録データファイルを読みこみ専用ファイルとして開く
                fileReader = new StreamReader(recordDataFileName);
                String readLine = null;
                String[] data;
                // If a key appears on more than one line, the later line overwrites the earlier
                // value.
                while (fileReader.EndOfStream == false)
                {
                    /// 記録データを読み込む
                    readLine = fileReader.ReadLine();
                    // The line is split on every '=', so only the text between the first and
                    // second '=' is used. A recognized key with no '=' makes data[1] throw, and
                    // Init returns Failure. Keys are matched case-sensitively, and unknown keys
                    // are skipped.
                    data = readLine.Split('=');
                    // The keys AN, DT, VO, AO and AI match the lines MovieRecorder.Start writes.
                    // DT is parsed with the current culture, matching the DateTime.Now.ToString()
                    // call that wrote it.
                    if (String.Compare("AN", data[0]) == 0)
                    {
                        /// アダプタ名
                        m_adapterName = data[1].Replace("\"", "");
                    }
                    else if (String.Compare("DT", data[0]) == 0)
                    {
                        /// 記録日時
                        m_recordDateTime = DateTime.Parse(data[1]);
                    }
                    else if (String.Compare("VO", data[0]) == 0)
                    {
                        /// 受映像データファイル名
                        m_recvVideoFilePath = path + data[1];
                    }
                    else if (String.Compare("AO", data[0]) == 0)
                    {
                        /// 受音声データファイル名
                        m_recvAudioFilePath = path + data[1];
                    }
                    else if (String.Compare("AI", data[0]) == 0)
                    {
                        /// 送音声データファイル名
                        m_sendAudioFilePath = path + data[1];
                    }
                }
            }
            catch (System.Exception)
            {
                /// 失敗
                return RecordData.Result.Failure;
            }
            finally
            {
                /// 記録データファイルが存在する場合
                if (fileReader != null)
                {
                /// 記録データファイルを閉じる
                fileReader.Close();
                    /// 記録データファイルを解放する
                fileReader.Dispose();
                    /// 記録データファイルを初期化する
                    fileReader = null;
                }
            }

            /// 成功
            return RecordData.Result.Success;
        }

        #endregion
    }
}
