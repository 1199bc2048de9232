namespace PCApp.Logic
{
    /// <summary>
    /// 接続状態を示します。SIP Client API の talk_state にほぼ対応します。SIP CS-7001 Developer's Guide を参考に
    /// Idle, Offline, Online, Trying, Ringing, Getcall, Connected, Disconnected の８段階があります。
    /// </summary>
    public enum ConnectionStatus
    {
        /// <summary>
        /// アイドル状態
        /// </summary>
        Idle = 0,
        /// <summary>
        /// オフライン状態
        /// </summary>
        Offline = 4,
        /// <summary>
        /// オンライン状態
        /// </summary>
        Online = 8,
        /// <summary>
        /// 接続開始中（発呼中）
        /// </summary>
        Trying = 100, 
        /// <summary>
        /// 接続開始中（呼出中）
        /// </summary>
        Ringing = 104,
        /// <summary>
        /// 接続開始中（着呼中）
        /// </summary>
        Getcall = 150,
        /// <summary>
        /// 接続状態
        /// </summary>
        Connected = 200,
        /// <summary>
        /// 切断中
        /// </summary>
        Disconnected = 204
    }
}
