namespace PCApp.Logic
{
    /// <summary>
    /// 記録結果
    /// </summary>
    public enum RecordResult : int
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,

        /// <summary>
        /// 失敗（原因不明）
        /// </summary>
        Failure,
        /// <summary>
        /// 失敗（保存先ディレクトリ指定エラー）
        /// </summary>
        Failure_RecordSaveDirectoryNotExist,
        /// <summary>
        /// 失敗（記録フォーマットエラー）
        /// </summary>
        Failure_InvalidRecordFormat,
        /// <summary>
        /// 失敗（記録状態エラー）
        /// </summary>
        Failure_InvalidRecordStatus,
        /// <summary>
        /// 失敗（接続IDエラー）
        /// </summary>
        Failure_InvalidConnectionId,
        /// <summary>
        /// 失敗（接続状態エラー）
        /// </summary>
        Failure_InvalidConnectionStatus,
        /// <summary>
        /// Output.aviが存在しない
        /// </summary>
        Failure_OutputVideoNotExisted,
        /// <summary>
        /// 最大記録容量に到達
        /// </summary>
        Failure_MaxRecordSizeReached,
        /// <summary>
        /// タイムアウト
        /// </summary>
        Failure_TimeOut
    }
}
