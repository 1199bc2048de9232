namespace PCApp.Logic
{
    /// <summary>
    /// 記録方式
    /// </summary>
    public enum RecordMethod : int
    {
        /// <summary>
        /// 手動
        /// </summary>
        Manual,
        /// <summary>
        /// 自動
        /// </summary>
        Automatic
    }
}
