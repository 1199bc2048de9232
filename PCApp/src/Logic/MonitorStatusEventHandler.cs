namespace PCApp.Logic
{
    /// <summary>
    /// モニタ状態の更新
    /// </summary>
    /// <param name="connectionId">インターフォンの接続ID</param>
    /// <param name="number">カメラの番号。モニタ中でない場合は -1</param>
    /// <param name="recvVideo">映像を受信して表示可能なら true。映像の受信が止まって表示できなくなっていたら、false。モニタ中でない場合はfalse。</param>
    public delegate void MonitorStatusEventHandler(int connectionId, int number, bool recvVideo);
}
