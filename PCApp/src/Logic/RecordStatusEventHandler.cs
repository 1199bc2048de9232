namespace PCApp.Logic
{
    /// <summary>
    /// 記録の更新
    /// </summary>
    /// <param name="recordFormat">記録フォーマット</param>
    /// <param name="recordMethod">記録処理方式</param>
    /// <param name="recordAction">記録処理動作</param>
    /// <param name="recordResult">記録結果</param>
    public delegate void RecordStatusEventHandler(RecordFormat recordFormat, RecordMethod recordMethod, RecordAction recordAction, RecordResult recordResult);
}
