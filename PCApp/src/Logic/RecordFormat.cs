namespace PCApp.Logic
{
    /// <summary>
    /// 記録フォーマット
    /// </summary>
    public enum RecordFormat : int
    {
        /// <summary>
        /// 静止画像
        /// </summary>
        Image,
        /// <summary>
        /// 動画
        /// </summary>
        Movie
    }
}
