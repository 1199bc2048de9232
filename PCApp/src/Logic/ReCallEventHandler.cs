namespace PCApp.Logic
{
    /// <summary>
    /// 再呼出要求の更新
    /// 通信呼出の場合に発生するイベントです
    /// </summary>
    /// <param name="connectionId">インターフォンの接続ID</param>
    public delegate void ReCallEventHandler(int connectionId);
}
