/*
 * Error codes are grouped by screen in blocks of 10000. Each block's base value marks the screen,
 * from RegistrationForm at 10000 to SettingForm at 60000, and its codes follow as base plus 1, 2
 * and so on. ErrMsg matches codes by equality, so a new code needs an enum member and a table
 * entry.
 */
namespace PCApp.Forms
{
    /// <summary>
    /// エラーコード
    /// </summary>
    public enum ErrorCode : int
    {
        None = 0,

        // 登録画面
        RegistrationForm = 10000,
        adaptorRegistErr = 10001,
        adaptorRegistNoEntry = 10002,
        adaptorRegistInvalidValueIpAddress = 10003,
        adaptorRegistInvalidValuePort = 10004,
        adaptorRegistInvalidValueWebPort = 10005,
        adaptorRegistInvalidChar = 10006,
        adaptorRegistInvalidNumber = 10007,
        adaptorRegistPortRepetitonErr = 10008,
        adaptorRegistPortRuleErr = 10009,
        nicValidErr = 10010,

        // 鍵ファイル登録画面
        KeyRegistrationForm = 20000,
        KeyRegistErr = 20001,

        // 操作画面
        OperationForm = 30000,
        OperatioKkeyFileRegistNonErr = 30001,
        adaptorConnectErr = 30002,
        adaptorDesconnectErr = 30003,
        adaptorDeleteErr = 30004,

        // 再生画面
        PlayingForm = 40000,
        PlayingDisableError = 40001,
        RecordDataNotFoundError = 40002,

        // 画面なし
        NonFormError = 50000,
        /// <summary>
        /// MakeErrTable has no entry for this code, so ErrMsg shows nothing for it unless the XML
        /// gains one.
        /// </summary>
        SoundInitError = 50001,
        SoundFileError = 50002,

        // 設定画面
        SettingForm = 60000,
        SettingForm_MaxRecordingSpace_OutOfRange = 60001,
        AppRestartInfo = 60002
    }
}
