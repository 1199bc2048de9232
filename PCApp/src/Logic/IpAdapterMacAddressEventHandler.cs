namespace PCApp.Logic
{
    /// <summary>
    /// アダプタのＭＡＣアドレスを通知します
    /// </summary>
    /// <param name="connectionId">インターフォンの接続ID</param>
    /// <param name="ipAdapterMacAddress">アダプタのＭＡＣアドレス</param>
    public delegate void IpAdapterMacAddressEventHandler(int connectionId, string ipAdapterMacAddress);
}
