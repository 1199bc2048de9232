/*
 * Connects a native IP video library to managed code. A single VideoManager, reached through
 * GetInstance, passes its callback delegate to the native open call. Control and Close do nothing
 * until Open has succeeded, and any native result other than success becomes a VideoException that
 * carries the numeric code and the enum name. Each native callback is copied into managed byte
 * arrays, the source address in the argument block is decoded into an InetAddr, and
 * OutputVideoDataReceived subscribers get the data, a result kind and that address. Open, Control,
 * Close and Opened share one lock on the instance around the opened flag.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PCApp.Media
{
    /// <summary>
    /// VideoException
    /// </summary>
    public class VideoException : ApplicationException
    {
        /// <summary>
        /// エラーコード
        /// </summary>
        private int m_errorCode;
        /// <summary>
        /// エラーコード プロパティ
        /// </summary>
        public int ErrorCode
        {
            get { return m_errorCode; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        public VideoException(int errorCode, string errorMessage)
            : base(errorMessage)
        {
            // The native result is stored as an int, so callers can test the code without seeing
            // the private enum; the enum name becomes the message.
            m_errorCode = errorCode;
        }
    }

    /// <summary>
    /// InetAddr クラス
    /// </summary>
    public class InetAddr : System.IDisposable
    {
        /// <summary>
        /// IPアドレス
        /// </summary>
        private String m_addr;
        /// <summary>
        /// ポート番号
        /// </summary>
        private UInt16 m_port;

        /// <summary>
        /// IPアドレス
        /// </summary>
        public String Addr
        {
            get { return m_addr; }
        }
        /// <summary>
        /// ポート番号
        /// </summary>
        public UInt16 Port
        {
            get { return m_port; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="addr"></param>
        /// <param name="port"></param>
        public InetAddr(String addr, UInt16 port)
        {
            // The text is stored exactly as given, with no format check.
            m_addr = addr;
            m_port = port;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="addr"></param>
        /// <param name="port"></param>
        public InetAddr(UInt32 addr, UInt16 port)
        {
            // GetBytes lays the value out in machine byte order, and the four bytes are printed in
            // that order as dotted decimal. On a little-endian machine 0x0100007F gives the bytes
            // 7F 00 00 01, so the text is 127.0.0.1.
            byte[] address = System.BitConverter.GetBytes(addr);
            m_addr = address[0] + "." + address[1] + "." + address[2] + "." + address[3];
            m_port = port;
        }

        /// <summary>
        /// リソース開放
        /// </summary>
        public void Dispose()
        {
        	// Only the fields are cleared, so afterwards Addr reads null and Port reads 0.
        	m_addr = null;
            m_port = 0;
        }
    }

    /// <summary>
    /// 映像マネージャ
    /// </summary>
    public class VideoManager : IDisposable
    {
        /// <summary>
        /// IP映像処理結果列挙型
        /// </summary>
        private enum IpVideoResult
        {
            /// <summary>
            /// Members are numbered from 0 in declaration order, and the native return value is
            /// read by that number, so reordering them changes how every result code is understood.
            /// </summary>
            IpVideoResult_Success,                      // 成功
            IpVideoResult_Failure,                      // 失敗
            IpVideoResult_Failure_ArgumentError,        // 引数エラー
            IpVideoResult_Failure_StatusTransitionError,// 状態遷移エラー
            IpVideoResult_Failure_WSAStartupError,      // WSA初期化エラー
            IpVideoResult_Failure_OpenSocketError,      // ソケットオープン失敗
            IpVideoResult_Failure_CreateThreadError,    // スレッド作成失敗
            IpVideoResult_Failure_SetThreadPriorityError,// スレッド優先順位設定失敗
        }

        /// <summary>
        /// IP映像データコールバック処理列挙型
        /// </summary>
        private enum IpVideoDataCallBackResult
        {
            /// <summary>
            /// These arrive as the numeric result argument of the native callback (0, 1, 2), and
            /// the switch in OutputIpVideoDataCallBackHandler chooses its branch by them.
            /// </summary>
            IpVideoDataCallBackResult_Success,                      // 成功
            IpVideoDataCallBackResult_Failure_NonReceiving,         // 受信せず失敗
            IpVideoDataCallBackResult_Failure_DataLoss,             // データロス失敗
        }

        /// <summary>
        /// IP映像データコールバック処理ハンドラ
        /// </summary>
        /// <param name="pData">データ</param>
        /// <param name="dataSize">データサイズ</param>
        /// <param name="result">コールバック処理結果</param>
        /// <param name="pArgs">任意引数</param>
        /// <param name="argsSize">任意引数サイズ</param>
        private delegate void IpVideoDataCallBackHandler(System.IntPtr pData, UInt32 dataSize, IpVideoDataCallBackResult result, System.IntPtr pArgs, UInt32 argsSize);

        /// <summary>
        /// IPオープン
        /// </summary>
        /// <param name="outputIpVideoDataCallBackHandler"></param>
        /// <returns></returns>
        [DllImport("libipvideo.dll")]
        private static extern IpVideoResult IpVideoOpen(IpVideoDataCallBackHandler outputIpVideoDataCallBackHandler);

        /// <summary>
        /// IP制御
        /// </summary>
        /// <param name="pIpAddress"></param>
        /// <param name="portNumber"></param>
        /// <returns></returns>
        [DllImport("libipvideo.dll", CharSet = CharSet.Unicode)]
        private static extern IpVideoResult IpVideoControl(System.Text.StringBuilder pIpAddress, UInt16 portNumber);

        /// <summary>
        /// IPクローズ
        /// </summary>
        /// <returns></returns>
        [DllImport("libipvideo.dll")]
        private static extern IpVideoResult IpVideoClose();

        /// <summary>
        /// 映像データイベントハンドラ
        /// </summary>
        public delegate void VideoDataEventHandler(byte[] data, VideoDataEventResult result, System.Object argument);
        /// <summary>
        /// 映像データイベント結果
        /// </summary>
        public enum VideoDataEventResult
        {
            /// <summary>
            /// Public counterpart of the callback result, so subscribers never handle the private
            /// native enum.
            /// </summary>
            Success,                                    // 成功
            Failure_NonReceiving,                       // 受信せず失敗
            Failure_DataLoss,                           // データ消失失敗
        }

        /// <summary>
        /// 映像データイベントアクセサ
        /// </summary>
        public event VideoDataEventHandler OutputVideoDataReceived
        {
            add
            {
                // Add and remove take no lock; the callback reads the field once into a local, so
                // a change made during a callback only affects the next one.
                m_outputVideoDataEventHandler += value;
            }
            remove
            {
                m_outputVideoDataEventHandler -= value;
            }
        }

        /// <summary>
        /// シングルトンオブジェクト
        /// </summary>
        static VideoManager s_videoManager = null;
        /// <summary>
        /// インスタンス取得
        /// </summary>
        /// <returns>インスタンス</returns>
        public static VideoManager GetInstance()
        {
            /// インスタンスが無ければ
            if (s_videoManager == null)
            {
                // Created on the first call; after Dispose clears the static field, the next call
                // builds a fresh instance with a new callback delegate.
                s_videoManager = new VideoManager();
            }
            return s_videoManager;
        }

        /// <summary>
        /// オープン済みフラグ
        /// </summary>
        private bool m_opened = false;
        /// <summary>
        /// 映像コールバック処理
        /// </summary>
        private IpVideoDataCallBackHandler m_outputIpVideoDataCallBackHandler;
        /// <summary>
        /// 映像データイベントハンドラ
        /// </summary>
        private VideoDataEventHandler m_outputVideoDataEventHandler = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private VideoManager()
        {
            /// 映像コールバック処理
            m_outputIpVideoDataCallBackHandler = new IpVideoDataCallBackHandler(OutputIpVideoDataCallBackHandler);
        }

        /// <summary>
        /// オープン
        /// </summary>
        public void Open()
        {
            // The flag check, the native call and the flag update run under one lock, so two
            // concurrent Open calls cannot both open the library. The delegate kept in the field
            // is passed, rather than a temporary one, so it stays reachable while native code
            // holds a pointer to it.
            lock (this)
            {
                /// オープン済みなら
                if (m_opened == true)
                {
                    /// 処理しない
                    return;
                }

                /// 映像機能オープン
                IpVideoResult ipVideoResult = IpVideoOpen(m_outputIpVideoDataCallBackHandler);
                // On failure the flag stays false, so Open can be tried again; the exception
                // carries the enum's number, for example 4 for
                // IpVideoResult_Failure_WSAStartupError, together with its name.
                if (IpVideoResult.IpVideoResult_Success != ipVideoResult)
                {
                    /// エラー処理
                    throw new VideoException((int)ipVideoResult, ipVideoResult.ToString());
                }
                // Set only after native success; Control and Close test this flag to decide
                // whether to call the library at all.
                m_opened = true;
            }
        }
        
        /// <summary>
        /// 制御設定
        /// </summary>
        /// <param name="srcIpAddr"></param>
        /// <param name="srcPortNo"></param>
        public void Control(System.Text.StringBuilder srcIpAddr, UInt16 srcPortNo)
        {
            // Before a successful Open this returns without error, so an early call has no effect.
            // The StringBuilder is marshalled as a UTF-16 string because the import declares
            // CharSet.Unicode.
            lock (this)
            {
                /// オープンしていない場合
                if (m_opened == false)
                {
                    /// 処理しない
                    return;
                }

                /// 映像機能制御
                IpVideoResult ipVideoResult = IpVideoControl(srcIpAddr, srcPortNo);
                // A failure here leaves the opened state unchanged.
                if (IpVideoResult.IpVideoResult_Success != ipVideoResult)
                {
                    /// エラー処理
                    /// 異常なら例外を投げる。
                    throw new VideoException((int)ipVideoResult, ipVideoResult.ToString());
                }
            }
        }

        /// <summary>
        /// クローズ
        /// </summary>
        public void Close()
        {
            // Close before Open, or a second Close, returns at once.
            lock (this)
            {
                /// オープンしていない場合
                if (m_opened == false)
                {
                    /// 処理しない
                    return;
                }

                /// 映像機能クローズ
                IpVideoResult ipVideoResult = IpVideoClose();
                // The exception is thrown before the flag is cleared, so after a failed close the
                // manager still reports itself open and Close can be tried again.
                if (IpVideoResult.IpVideoResult_Success != ipVideoResult)
                {
                    /// エラー処理
                    throw new VideoException((int)ipVideoResult, ipVideoResult.ToString());
                }
                // Cleared under the same lock that Open uses to set it, so a later Open reaches
                // the native open again.
                m_opened = false;
            }
        }

        /// <summary>
        /// オープン済みフラグ プロパティ
        /// </summary>
        public bool Opened
        {
            get
            {
                bool opened;
                // Read under the lock so the value reflects a finished Open or Close, not one that
                // is in progress.
                lock (this)
                {
                    opened = m_opened;
                }
                return opened;
            }
        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Dispose()
        {
            // Disposing any instance clears the shared static reference. Close runs first; if it
            // throws, the static field stays set.
            if (s_videoManager != null)
            {
                /// オープンされていたらクローズ
                Close();

                // The next GetInstance call creates a new manager.
                s_videoManager = null;
            }
        }

        /// <summary>
        /// 映像データコールバック処理ハンドラ
        /// </summary>
        /// <param name="pData">データ</param>
        /// <param name="dataSize">データサイズ</param>
        /// <param name="result">コールバック処理結果</param>
        /// <param name="pArgs">任意引数</param>
        /// <param name="argsSize">任意引数サイズ</param>
        private void OutputIpVideoDataCallBackHandler(System.IntPtr pData, UInt32 dataSize, IpVideoDataCallBackResult result, System.IntPtr pArgs, UInt32 argsSize)
        {
            // stData and stArgs stay null on any path that does not fill them; the NonReceiving
            // case passes both nulls on to subscribers.
            byte[] stData = null;
            byte[] stArgs = null;
            ushort stPort = 0;
            uint stAddr = 0;
            InetAddr srcAddr = null;
            /// 購読解除が別スレッドで起きても、確認した映像データイベントを呼び出す
            VideoDataEventHandler handler = m_outputVideoDataEventHandler;
            // result is the raw numeric code from native code; a value outside the three members
            // falls to default and raises no event.
            switch (result)
            {
                /// 成功
                case IpVideoDataCallBackResult.IpVideoDataCallBackResult_Success:
                    /// バッファを確保
                    stData = new byte[dataSize];
                    stData.Initialize();
                    /// データを転送
                    Marshal.Copy(pData, stData, 0, stData.Length);
                    /// バッファを確保
                    stArgs = new byte[argsSize];
                    stArgs.Initialize();
                    /// データを転送
                    Marshal.Copy(pArgs, stArgs, 0, stArgs.Length);
                    /// 受信データ発信元ポート番号
                    stPort = BitConverter.ToUInt16(stArgs, 2);
                    /// 受信データ発信元IPアドレス
                    stAddr = BitConverter.ToUInt32(stArgs, 4);
                    // The port is a 16-bit value read at byte offset 2 of the argument block and
                    // the address a 32-bit value at offset 4, both in machine byte order. An
                    // argsSize below 8 therefore makes BitConverter throw inside the native
                    // callback.
                    srcAddr = new InetAddr(stAddr, stPort);

                    /// 映像データイベントが存在する場合
                    if (handler != null)
                    {
                        /// 映像データイベントを呼び出す
                        handler(stData, VideoDataEventResult.Success, srcAddr);
                    }
                    // The InetAddr is handed to subscribers as the argument and is not disposed
                    // here.
                    break;
                /// 受信せず失敗
                case IpVideoDataCallBackResult.IpVideoDataCallBackResult_Failure_NonReceiving:
                    /// 映像データイベントが存在する場合
                    if (handler != null)
                    {
                        /// 映像データイベントを呼び出す
                        handler(stData, VideoDataEventResult.Failure_NonReceiving, stArgs);
                    }
                    // No buffers are copied for this result, so subscribers receive null data and
                    // a null argument.
                    break;
                /// データ消失失敗
                case IpVideoDataCallBackResult.IpVideoDataCallBackResult_Failure_DataLoss:
                    /// バッファを確保
                    stArgs = new byte[argsSize];
                    stArgs.Initialize();
                    /// データを転送
                    Marshal.Copy(pArgs, stArgs, 0, stArgs.Length);
                    /// 受信データ発信元ポート番号
                    stPort = BitConverter.ToUInt16(stArgs, 2);
                    /// 受信データ発信元IPアドレス
                    stAddr = BitConverter.ToUInt32(stArgs, 4);
                    // Decodes the source address the same way as the success case; data stays null
                    // because only the argument block is copied.
                    srcAddr = new InetAddr(stAddr, stPort);

                    /// 映像データイベントが存在する場合
                    if (handler != null)
                    {
                        /// 映像データイベントを呼び出す
                        handler(stData, VideoDataEventResult.Failure_DataLoss, srcAddr);
                    }
                    break;
                default:
                    break;
            }
        }

    }
}
