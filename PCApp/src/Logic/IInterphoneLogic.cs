/*
 * Defines the contract between the forms and the intercom call logic. The caller picks an integer
 * connection ID for each intercom when calling Connect and passes that ID to every per-connection
 * command, such as call, monitor, talk, unlock and camera moves. State changes come back through
 * events whose handlers receive an ID. BeginCallAll, EndCallAll, SetMicMute, SetWaitImage and the
 * recording methods take no ID, and act on the logic as a whole or on the connection it reports in
 * CurrentActiveConnectionId, which is -1 when there is none. The Can* properties let the UI check
 * before recording.
 */
using System;
using System.Drawing;
using PCApp.Media;


namespace PCApp.Logic
{
    /// <summary>
    /// Because this extends IDisposable, whoever creates the logic must dispose it when done.
    /// </summary>
    public interface IInterphoneLogic : IDisposable
    {


        /// <summary>
        /// インターフォンへ接続します。
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// <param name="accountInfo">アカウント情報</param>
        ///
        /// <example>
        ///	logic.Connect(1, accountInfo);
        /// </example>
        void Connect(int connectionId, AccountInfo accountInfo);

        /// <summary>
        /// インターフォンから切断します。
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// 
        /// <example>
        ///	logic.Disconnect(1);
        /// </example>
        void Disconnect(int connectionId);

        /// <summary>
        /// 呼出を行います。
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// 
        /// <example>
        ///	logic.Call(1);
        /// </example>
        void Call(int connectionId);

        /// <summary>
        /// 親子機呼出(Next)を行います。
        /// </summary>
        void BeginCallAll();

        /// <summary>
        /// 親子機呼出(Next)をキャンセルして、正常に切断します。
        /// </summary>
        void EndCallAll();

        /// <summary>
        /// モニタリング操作を行います。
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// 
        /// <example>
        ///	logic.Monitor(1);
        /// </example>
        void Monitor(int connectionId);

        /// <summary>
        /// 通話操作を開始します。(子機が通話ボタンを押下した場合)
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// 
        /// <example>
        ///	logic.BeginTalk(1);
        /// </example>
        void BeginTalk(int connectionId);

        /// <summary>
        /// 通話操作を終了をします。（子機が切断ボタンを押下した場合）
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// 
        /// <example>
        ///	logic.EndTalk(1);
        /// </example>
        void EndTalk(int connectionId);

        /// <summary>
        /// 選択操作を行います。
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// 
        /// <example>
        ///	logic.Select(1);
        /// </example>
        void Select(int connectionId);

        /// <summary>
        /// 解錠操作を行います。
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// <param name="unlockStatus">解錠ボタンの操作内容</param>
        /// 
        /// <example>
        ///	logic.Unlock(1, unlockStatus);
        /// </example>
        void Unlock(int connectionId, bool unlockStatus);

        /// <summary>
        /// オプション操作を行います。
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// <param name="optionStatus">オプションボタン操作</param>
        /// 
        /// <example>
        ///	logic.Option(1, optionStatus);
        /// </example>
        void Option(int connectionId, bool optionStatus);

        /// <summary>
        /// カメラの広角操作を行います。
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// 
        /// <example>
        ///	logic.ZoomWide(1);
        /// </example>
        void ZoomWide(int connectionId);

        /// <summary>
        /// カメラの望遠操作を行います。
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// 
        /// <example>
        ///	logic.Adjust(1);
        /// </example>
        void Adjust(int connectionId);

        /// <summary>
        /// カメラの上下左右の操作を行います。
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// <param name="directionType">パンチルトの方向種別</param>
        /// 
        /// <example>
        ///	logic.PanTilt(1, directionType);
        /// </example>
        void PanTilt(int connectionId, PanTiltDirectionType directionType);

        /// <summary>
        /// マイクの押下・解除操作を行います。
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// <param name="pressStatus">マイクの押下・解除</param>
        /// 
        /// <example>
        ///	logic.PressTalk(1, pressStatus);
        /// </example>
        void PressTalk(int connectionId, bool pressStatus);

        /// <summary>
        /// アラームの停止操作を行います。
        /// 本メソッドは、動作要求のメッセージ表示を解除せず、音声の再生停止のみを目的とします。
        /// </summary>
        /// <param name="connectionId">接続ID</param>
        /// 
        /// <example>
        ///	logic.StopAlarm(1);
        /// </example>
        void StopAlarm(int connectionId);




        /// <summary>
        /// 接続したカメラから静止画を取得し、ファイルに保存します。
        /// 自機がモニタ中でない場合は、何もしません。
        /// </summary>
        void RecordImage();

        /// <summary>
        /// 録画を開始します。
        /// 自機がモニタ中でない場合は、何もしません。
        /// </summary>
        void RecordMovieStart();

        /// <summary>
        /// 録画を停止します。
        /// 録画中でない場合は、何もしません。
        /// </summary>
        void RecordMovieStop();

        /// <summary>
        /// 暗号化鍵選択ファイルを設定します
        /// </summary>
        /// <param name="connectionId">インターフォンの接続ID</param>
        /// <param name="cryptKeyFilePath">暗号鍵選択ファイルパス</param>
        /// 
        /// <example>
        ///	logic.SetCryptKeyFilePath(1, "c:\\temp\\cry.key")
        /// </example>
        void SetCryptKeyFilePath(int connectionId, String cryptKeyFilePath);

        /// <summary>
        /// Takes no connection ID, so the image applies to the logic as a whole rather than to one
        /// intercom.
        /// </summary>
        void SetWaitImage(Image image);

        /// <summary>
        /// Mutes the microphone globally, unlike PressTalk, which presses or releases the
        /// microphone on one connection.
        /// </summary>
        void SetMicMute(bool status);

        /// <summary>
        /// Takes only a connection ID and no new name, so any value it sets must come from state
        /// the logic already holds for that connection.
        /// </summary>
        void ResetNicName(int connectionId);

        /// <summary>
        /// Returns a value on request rather than raising an event, so the caller must call it
        /// again whenever it needs the current state.
        /// </summary>
        TaskBarBgColor GetTaskBarStateColor();


        /// <summary>
        /// IPアドレスの名前通知
        /// </summary>
        /// <example>
        /// logic.IpAdapterNameChanged += new PCApp.Logic.IpAdapterNameEventHandler(OnIpAdapterNameChanged);
        ///         
        ///private void OnIpAdapterNameChanged(int connectionId, string ipAdapterName)
        /// {
        ///     / * アダプタ名称を通知されるイベントです。 * /
        /// }
        /// </example>
        event IpAdapterNameEventHandler IpAdapterNameChanged;



        /// <summary>
        /// IPアドレスのイベント
        /// </summary>
        /// /// <example>
        /// logic.IpAdapterIpAddressChanged += new PCApp.Logic.IpAdapterIpAddressEventHandler(OnIpAdapterIpAddressChanged);
        /// 
        ///private void OnIpAdapterIpAddressChanged(int connectionId, string ipAdapterIpAddress)
        /// {
        ///     / * アダプタのIPアドレスを通知されるイベントです。 * /
        /// }
        /// </example>
        event IpAdapterIpAddressEventHandler IpAdapterIpAddressChanged;

        /// <summary>
        /// MACアドレスのイベント
        /// </summary>
        /// /// <example>
        /// logic.IpAdapterMacAddressChanged += new PCApp.Logic.IpAdapterMacAddressEventHandler(OnIpAdapterMacAddressChanged);
        /// 
        ///private void OnIpAdapterMacAddressChanged(int connectionId, string ipAdapterMacAddress)
        /// {
        ///     / * アダプタのＭＡＣを通知されるイベントです。 * /
        /// }
        /// </example>
        event IpAdapterMacAddressEventHandler IpAdapterMacAddressChanged;

        /// <summary>
        /// アラーム通達時間　イベント
        /// </summary>
        event AlarmRingTimeEventHandler AlarmRingTimeChanged;

        /// <summary>
        /// 接続ステータスを報告するイベント
        /// 子機用
        /// </summary>
        event ConnectionStatusEventHandler ConnectionStatusChanged;

        /// <summary>
        /// センサ情報の更新（イベントハンドラにより、Logicに負荷がかかる可能性が高いので要注意）
        /// </summary>
        event SensorInfoEventHandler SensorInfoChanged;

        /// <summary>
        /// 解錠ボタンの操作内容を報告するイベントです。
        /// 子機用
        /// </summary>
        event UnlockStatusEventHandler UnlockStatusChanged;

        /// <summary>
        /// オプションボタンの操作内容を報告するイベントです。
        /// 子機用
        /// </summary>
        event OptionStatusEventHandler OptionStatusChanged;

        /// <summary>
        /// インターフォンからの本人通話要求を報告するイベントです。
        /// 子機用
        /// </summary>
        event SusCallEventHandler SusCallReceived;

        /// <summary>
        /// インターフォンからの再呼出要求を報告するイベントです。
        /// 通信呼出の場合に発生するイベントです
        /// 子機用
        /// </summary>
        event ReCallEventHandler RecallReceived;

        /// <summary>
        /// インターフォンへの再呼出要求を報告するイベントです。
        /// 呼出後にインターフォンへ通信呼出をかけた場合に発生するイベントです。
        /// 子機用
        /// </summary>
        event ReCallEventHandler RecallSend;

        /// <summary>
        /// 映像通知のイベント
        /// </summary>
        event VideoEventHandler VideoChanged;

        /// <summary>
        /// A handler receives camera number -1 and recvVideo false when monitoring stops, so one
        /// handler can both show and clear the video view.
        /// </summary>
        event MonitorStatusEventHandler MonitorStatusChanged;

        /// <summary>
        /// Unlike the other events, its delegate carries no connection ID. A recording outcome
        /// arrives as a format, a method, an action and a result, for example Movie, Manual, Stop,
        /// Failure_MaxRecordSizeReached.
        /// </summary>
        event RecordStatusEventHandler RecordStatusChanged;

        /// <summary>
        /// Both priority events use the same delegate and pass -1 when no call remains, so a
        /// handler must treat -1 as no call rather than as an ID.
        /// </summary>
        event CallPriorityEventHandler TopPriorityCallChanged_BeforeMediaProcess;

        /// <summary>
        /// The ID uses the same convention as CurrentActiveConnectionId, where -1 means none, so a
        /// handler can compare the two directly.
        /// </summary>
        event CallPriorityEventHandler TopPriorityCallChanged;
        
        /// <summary>
        /// The code is a SIP response code, and SIP failures fall between 400 and 699. That is
        /// below every ErrorCode block, which starts at 10000, so casting one to ErrorCode finds no
        /// ErrMsg entry and shows nothing.
        /// </summary>
        event ConnectionErrorEventHandler ConnectionErrorReceived;

        /// <summary>
        /// Audio failures arrive per connection with the exception object itself, so a handler can
        /// tell which intercom's sound failed and read the exception's details.
        /// </summary>
        event AudioErrorEventHandler AudioErrorOccurred;


        /// <summary>
        /// 画像の記録が可能なら true
        /// </summary>
        bool CanRecordImage { get; }

        /// <summary>
        /// 動画の記録開始処理が可能なら true
        /// </summary>
        bool CanRecordMovieStart { get; }

        /// <summary>
        /// 動画の記録停止処理が可能なら true
        /// </summary>
        bool CanRecordMovieStop { get; }

        /// <summary>
        /// 現在アクティブな接続のID（Logicが自動判定）
        /// 呼び出し中、発呼中、通話中または片方向接続中は、接続対象のインターフォンの接続ID
        /// どれでもない場合は、-1
        /// </summary>
        int CurrentActiveConnectionId { get; }
    }
}
