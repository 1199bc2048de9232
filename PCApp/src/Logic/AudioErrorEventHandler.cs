using PCApp.Media;

namespace PCApp.Logic
{
    /// <summary>
    /// オーディオ関連のエラーを通知します
    /// </summary>
    /// <param name="connectionId">インターフォンの接続ID</param>
    public delegate void AudioErrorEventHandler(int connectionId, AudioException audioException);
}
