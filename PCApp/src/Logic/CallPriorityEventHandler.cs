namespace PCApp.Logic
{
    /// <summary>
    /// 優先コールが変わったことを通知します
    /// </summary>
    /// <param name="connectionId">優先順位が最も高いコールの、インターフォンの接続ID。なければ -1</param>
    public delegate void CallPriorityEventHandler(int connectionId);
}
