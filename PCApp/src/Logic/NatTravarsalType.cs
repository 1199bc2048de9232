namespace PCApp.Logic
{
    /// <summary>
    /// NAT トラバーサル方式
    /// </summary>
    public enum NatTravarsalType : int
    {
        /// <summary>
        /// NAT トラバーサル未使用
        /// </summary>
        None,
        /// <summary>
        /// UPnP を使って自動で設定
        /// </summary>
        UPnP,
        /// <summary>
        /// 任意のポートを固定で設定
        /// </summary>
        FixedPort
    }
}
