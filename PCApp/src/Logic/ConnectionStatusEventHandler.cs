namespace PCApp.Logic
{
    /// <summary>
    /// 接続状態の更新
    /// 子機用
    /// </summary>
    /// <param name="connectionId">インターフォンの接続ID</param>
    /// <param name="connectionStatus">接続状態</param>
    /// <param name="peerType">相手側の機器の種別</param>
    /// <param name="sessionDirection">セッションの方向</param>
    /// <param name="talkStatusReceived">他の機器が通話操作の開始（子機が通話ボタンを押下）または終了（子機が切断ボタンを押下）を行ったことを示します。</param>
    /// <param name="wParam">実体はSIPからのresponse code</param>
    /// <param name="lParam">実体はSIPからのresponse code</param>
    public delegate void ConnectionStatusEventHandler(int connectionId, ConnectionStatus connectionStatus, PeerType peerType, SessionDirection sessionDirection, bool talkStatusReceived, uint wParam, int lParam);
}
