namespace PCApp.Logic
{
    /// <summary>
    /// アダプタ名称を通知します
    /// </summary>
    /// <param name="connectionId">インターフォンの接続ID</param>
    /// <param name="ipAdapterName">アダプタ名称</param>
    public delegate void IpAdapterNameEventHandler(int connectionId, string ipAdapterName);
}
