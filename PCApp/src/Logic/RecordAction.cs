namespace PCApp.Logic
{
    /// <summary>
    /// 記録動作
    /// </summary>
    public enum RecordAction : int
    {
        /// <summary>
        /// 記録動作開始
        /// </summary>
        Start,

        /// <summary>
        /// 記録動作停止
        /// </summary>
        Stop
    }
}
