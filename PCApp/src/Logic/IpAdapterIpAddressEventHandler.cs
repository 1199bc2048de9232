namespace PCApp.Logic
{
    /// <summary>
    /// アダプタのIPアドレスを通知します
    /// </summary>
    /// <param name="connectionId">インターフォンの接続ID</param>
    /// <param name="ipAdapterIpAddress">アダプタのIPアドレス</param>
    public delegate void IpAdapterIpAddressEventHandler(int connectionId, string ipAdapterIpAddress);
}
