/*
 * Plays back a recorded frame sequence from a text index whose lines hold an image file name and
 * an interval. Init loads the index into a list of frames with cumulative start times. Start
 * launches a background thread running Play, which loads each frame image from the index's folder,
 * hands it to the display callback and sleeps for the frame's interval scaled by the speed rate.
 * Frames are skipped when playback has fallen behind the system timer. Stop clears the playing
 * flag, joins the thread and sends a null image; the frame position, speed and frame list are
 * shared between the caller and the playback thread without a lock.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;

namespace PCApp.Util.Player
{
    /// <summary>
    /// Mjpgプレイヤ
    /// </summary>
    public class MjpgPlayer
    {
        #region 列挙型
        /// <summary>
        /// 結果
        /// </summary>
        public enum Result
        {
            Success,            // 成功
            Failure,            // 失敗
            Failure_FileNotFound,   // ファイルが存在しない
        }

        /// <summary>
        /// 再生速度種別
        /// </summary>
        public enum SpeedType
        {
            /// <summary>
            /// Each speed maps to a multiplier on frame intervals: Slow waits four times as long,
            /// Normal waits the recorded interval, and Fast waits a quarter of it.
            /// </summary>
            Slow,           // 低速
            Normal,         // 通常
            Fast,           // 高速
        }
        #endregion

        #region 構造体

        /// <summary>
        /// フレーム
        /// </summary>
        private struct Frame
        {
            /// <summary>
            /// fileName is relative to the index file's folder; playTime is the sum of all earlier
            /// intervals, so the first frame starts at 0.
            /// </summary>
            public String fileName;                     // ファイル名
            public int interval;                        // 時間間隔
            public int playTime;                        // 再生時間
        }

        #endregion

        #region メンバ変数

        /// <summary>
        /// 倍率低速
        /// </summary>
        private const double SPEEDRATE_SLOW = 4.0;
        /// <summary>
        /// 倍率通常
        /// </summary>
        private const double SPEEDRATE_NRML = 1.0;
        /// <summary>
        /// 倍率高速
        /// </summary>
        private const double SPEEDRATE_FAST = 0.25;
        /// <summary>
        /// 時間スリープ
        /// </summary>
        private const int SLEEP_TIME_UNIT = 200;

        /// <summary>
        /// 再生終了イベントハンドラ
        /// </summary>
        public delegate void PlayEndEventHandler();
        /// <summary>
        /// 映像表示イベントハンドラ
        /// </summary>
        public delegate void ImageShowEventHandler(Image image);

        /// <summary>
        /// フレームリスト
        /// </summary>
        List<Frame> m_frameList = new List<Frame>();

        /// <summary>
        /// 再生終了イベントハンドラ
        /// </summary>
        private PlayEndEventHandler m_playEndEventHandler = null;
        /// <summary>
        /// 映像表示イベントハンドラ
        /// </summary>
        private ImageShowEventHandler m_imageShowEventHandler = null;

        /// <summary>
        /// フォルダ名
        /// </summary>
        private String m_directoryName;
        /// <summary>
        /// フレーム位置
        /// </summary>
        private int m_framePosition;
        /// <summary>
        /// スレッド
        /// </summary>
        private Thread m_thread = null;
        /// <summary>
        /// 再生中か
        /// </summary>
        private bool m_playing = false;
        /// <summary>
        /// 再生速度
        /// </summary>
        private double m_speedRate = SPEEDRATE_NRML;

        /// <summary>
        /// マルチメディアタイマ
        /// </summary>
        [DllImport("winmm.dll", CharSet = CharSet.Auto)]
        static extern uint timeGetTime();

        #endregion

        /// <summary>
        /// 再生終了イベントプロパティ
        /// </summary>
        public event PlayEndEventHandler PlayEnd
        {
            add
            {
                m_playEndEventHandler += value;
            }
            remove
            {
                m_playEndEventHandler -= value;
            }
        }        
        
        /// <summary>
        /// 再生時間
        /// </summary>
        public int TimeLength
        {
            get
            {
                // Returns the start time of the last frame, which leaves out that frame's own
                // interval. With intervals 100, 200 and 50 the start times are 0, 100 and 300, so
                // this returns 300. Throws when no frames are loaded.
                return m_frameList[m_frameList.Count - 1].playTime;
            }
        }

        /// <summary>
        /// フレーム位置プロパティ
        /// </summary>
        public int FramePosition
        {
            set
            {
                // No range check is made; Play, TimePosition and RecordPlayer index the list with
                // this value, so an out-of-range position throws there.
                m_framePosition = value;
            }
            get
            {
                return m_framePosition;
            }
        }

        /// <summary>
        /// 時間位置プロパティ
        /// </summary>
        public int TimePosition
        {
            set
            {
                // Picks the first frame whose start time is at least the value. With start times
                // 0, 100 and 300, a value of 100 gives frame 1, 150 gives frame 2, and anything
                // above 300 falls through to the last frame.
                for (int i = 0; i < m_frameList.Count; i++)
                {
                    if (value <= m_frameList[i].playTime)
                    {
                        m_framePosition = i;
                        return;
                    }
                }
                m_framePosition = m_frameList.Count - 1;
            }
            get
            {
                // The start time of the current frame; RecordPlayer uses it to position audio.
                return m_frameList[m_framePosition].playTime;
            }
        }

        /// <summary>
        /// フレーム数プロパティ
        /// </summary>
        public int FrameCount
        {
            get
            {
                return m_frameList.Count;
            }
        }

        /// <summary>
        /// 最後フレームプロパティ
        /// </summary>
        public bool EndOfFramePosition
        {
            get
            {
                /// 最後フレーム
                if (m_frameList.Count - 1 <= m_framePosition)
                {
                    // Also true on an empty list, where Count - 1 is -1.
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 再生速度プロパティ
        /// </summary>
        public SpeedType Speed
        {
            // Exact double comparison works because the setter only ever assigns one of the three
            // constants.
            get
            {
                /// 4倍の場合
                if (SPEEDRATE_SLOW == m_speedRate)
                {
                    /// 低速
                    return MjpgPlayer.SpeedType.Slow;
                }
                /// 0.25倍の場合
                else if (SPEEDRATE_FAST == m_speedRate)
                {
                    /// 高速
                    return MjpgPlayer.SpeedType.Fast;
                }
                /// 1倍なら
                return MjpgPlayer.SpeedType.Normal;
            }
            set
            {
                // An enum value outside the three members leaves the rate unchanged. The playback
                // thread reads the rate once per frame, so a change takes effect from the next
                // frame.
                switch (value)
                {
                    /// 低速の場合
                    case MjpgPlayer.SpeedType.Slow:
                        m_speedRate = SPEEDRATE_SLOW;
                        break;
                    /// 標準の場合
                    case MjpgPlayer.SpeedType.Normal:
                        m_speedRate = SPEEDRATE_NRML;
                        break;
                    /// 高速の場合
                    case MjpgPlayer.SpeedType.Fast:
                        m_speedRate = SPEEDRATE_FAST;
                        break;
                }
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="imageShowEventHandler">映像表示イベントハンドラ</param>
        /// <returns>結果</returns>
        public Result Init(String fileName, ImageShowEventHandler imageShowEventHandler)
        {
            /// ファイル名が存在しない場合
            if (File.Exists(fileName) == false)
            {
                /// ファイルが存在しない失敗
                return MjpgPlayer.Result.Failure_FileNotFound;
            }

            /// ディレクトリ
            m_directoryName = System.IO.Path.GetDirectoryName(fileName) + "\\";

            /// 映像表示イベントハンドラ
            m_imageShowEventHandler = imageShowEventHandler;

            // The folder and display callback are stored before parsing, and frames are appended
            // to any list already loaded, since Init never clears it.
            StreamReader fileReader = null;
            try
            {
                // Running total of intervals, which gives each frame its start time.
                int playTime = 0;
                /// ファイルを読みこみ専用ファイルとして開く
                fileReader = new StreamReader(fileName);

                while (fileReader.EndOfStream == false)
                {
                    /// 再生ファイル情報を読み込む
                    String readLine = fileReader.ReadLine();
                    // Each line needs a name, a comma and an integer interval; extra fields are
                    // ignored. A line with no comma or a non-integer interval throws, Init returns
                    // Failure, and the frames read before that line stay in the list.
                    String[] data = readLine.Split(',');
                    String name = data[0];
                    int interval = Int32.Parse(data[1]);

                    /// フレーム
                    Frame frame = new Frame();
                    /// 再生ファイル名
                    frame.fileName = name;
                    /// 再生時間隔
                    frame.interval = interval;
                    /// 再生時間
                    frame.playTime = playTime;
                    /// フレームリストに追加
                    m_frameList.Add(frame);
                    /// 全体再生時間を増やす
                    playTime = playTime + interval;
                }
            }
            catch (System.Exception)
            {
                /// 失敗
                return MjpgPlayer.Result.Failure;
            }
            finally
            {
                /// ファイルが存在する場合
                if (fileReader != null)
                {
                    /// ファイルを閉じる
                    fileReader.Close();
                    /// ファイルを解放する
                    fileReader.Dispose();
                    /// ファイルを初期化する
                    fileReader = null;
                }
            }

            /// 成功
            return MjpgPlayer.Result.Success;
        }

        /// <summary>
        /// 開始
        /// </summary>
        /// <returns>結果</returns>
        public Result Start()
        {
            /// スレッドが存在する場合
            if (m_thread != null)
            {
                /// 失敗
                return MjpgPlayer.Result.Failure;
            }

            /// 再生中にする
            m_playing = true;

            /// 再生スレッドを作成する
            m_thread = new Thread(new ThreadStart(Play));
            /// 再生スレッドを起動する
            m_thread.Start();

            /// 成功
            return MjpgPlayer.Result.Success;
        }

        /// <summary>
        /// 停止
        /// </summary>
        /// <returns>結果</returns>
        public Result Stop()
        {
            /// 停止中にする
            m_playing = false;
            /// スレッド停止待ち
            Thread thread = m_thread;
            // Join waits until Play sees the cleared flag, usually within one sleep slice of at
            // most 200 ms plus any image load or display call in progress. The null image sent
            // afterwards blanks the display.
            if (thread != null)
            {
                thread.Join();
                // Play also clears m_thread when it ends, so after playback finishes on its own,
                // Start can be called again without Stop.
                m_thread = null;
            }
            /// 映像表示イベントが存在する場合
            if (m_imageShowEventHandler != null)
            {
                /// EventHandlerを呼び出して黒色にする
                m_imageShowEventHandler.Invoke(null);
            }

            /// 成功
            return MjpgPlayer.Result.Success;
        }

        /// <summary>
        /// 再生
        /// </summary>
        private void Play()
        {
            /// 再生開始時間
            uint startTime = timeGetTime();
            /// 再生時間
            uint playTime = 0;

            /// 再生中のあいだ
            while (m_playing == true)
            {
                /// 再生時間
                playTime += (uint)((double)(m_frameList[m_framePosition].interval) * m_speedRate);

                /// 再生時間が実時間より少ない場合
                if (timeGetTime() - startTime < playTime)
                {
                    /// フレームファイルが存在する場合
                    if (File.Exists(m_directoryName + m_frameList[m_framePosition].fileName) == true)
                    {
                        /// 映像表示イベントが存在する場合
                        if (m_imageShowEventHandler != null)
                        {
                            /// イメージファイル
                            Image image = Image.FromFile(Path.GetFullPath(m_directoryName + m_frameList[m_framePosition].fileName));
                            /// EventHandlerを呼び出してピクチャボックスに表示する
                            m_imageShowEventHandler.Invoke(image);
                        }

                        /// 再生時間
                        int waitTime = (int)((double)(m_frameList[m_framePosition].interval) * m_speedRate);
                        // Reached only while the elapsed timer time is below playTime, the
                        // scheduled end of this frame at the rates used so far; timeGetTime counts
                        // milliseconds in a uint, so intervals act as milliseconds and the
                        // unsigned subtraction survives wraparound. A frame that is already late,
                        // or whose file is missing, gets no display and no wait. The wait is the
                        // full scaled interval.
                        int sleepTime = 0;
                        // The wait is cut into slices of at most SLEEP_TIME_UNIT so Stop is
                        // noticed between them. For example, a scaled interval of 450 sleeps 200,
                        // 200 and then 50.
                        while (0 < waitTime && true == m_playing)
                        {
                            if (SLEEP_TIME_UNIT < waitTime)
                            {
                                sleepTime = SLEEP_TIME_UNIT;
                            }
                            else
                            {
                                sleepTime = waitTime;
                            }
                            // The full unit is subtracted rather than sleepTime, so the last slice
                            // drives waitTime to zero or below and ends the loop; in the 450
                            // example it goes 250, 50, then -150.
                            waitTime -= SLEEP_TIME_UNIT;

                            /// 実時間を合わせるため少し待機
                            Thread.Sleep(sleepTime);
                        }
                    }
                }

                /// 最後フレーム
                if (EndOfFramePosition == true)
                {
                    /// 再生終了
                    break;
                }

                /// 位置移動
                m_framePosition++;
            }

            /// 再生終了イベントが存在する場合
            if (m_playEndEventHandler != null)
            {
                /// 再生終了イベントを呼び出す
                m_playEndEventHandler.Invoke();
            }

            /// スレッド解放
            m_thread = null;
        }

        /// <summary>
        /// フレームを表示する
        /// </summary>
        /// <param name="framePosition">フレーム位置</param>
        /// <returns>結果</returns>
        public Result ShowFrame(int framePosition)
        {
            /// フレーム位置が正常範囲外の場合
            if (framePosition < 0 || m_frameList.Count - 1 < framePosition)
            {
                /// 失敗
                return MjpgPlayer.Result.Failure;
            }
            /// フレームファイル名
            String frameFileName = m_directoryName + m_frameList[framePosition].fileName;

            /// フレームファイルが存在しない場合
            if (File.Exists(frameFileName) == false)
            {
                /// 失敗
                return MjpgPlayer.Result.Failure;
            }

            /// 映像表示イベントが存在しない場合
            if (m_imageShowEventHandler == null)
            {
                /// 失敗
                return MjpgPlayer.Result.Failure;
            }            
            /// イメージ
            Image image = Image.FromFile(Path.GetFullPath(frameFileName));
            /// EventHandlerを呼び出してピクチャボックスに表示する
            m_imageShowEventHandler.Invoke(image);

            /// 成功
            return MjpgPlayer.Result.Success;
        }

    }
}
