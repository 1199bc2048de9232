namespace PCApp.Logic
{
    /// <summary>
    /// 接続しようとしたコールでエラーが発生したことを通知します
    /// </summary>
    /// <param name="connectionId">インターフォンの接続ID</param>
    /// <param name="errorCode">SIP からのレスポンスコードです。</param>
    public delegate void ConnectionErrorEventHandler(int connectionId, int errorCode);
}
