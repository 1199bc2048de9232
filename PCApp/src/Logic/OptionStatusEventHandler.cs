namespace PCApp.Logic
{
    /// <summary>
    /// オプションボタンの操作内容の更新
    /// </summary>
    /// <param name="connectionId">インターフォンの接続ID</param>
    /// <param name="optionStatus">IMPACTの「オプション」ボタンの押下操作があった場合にtrue、離した場合にfalse</param>
    public delegate void OptionStatusEventHandler(int connectionId, bool optionStatus);
}
