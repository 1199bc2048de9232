/*
 * Keeps a table of error dialogs in ErrMsg.xml and shows them by ErrorCode. The file name is
 * relative, so it resolves against the current working directory. MakeErrTable builds the built-in
 * list and writes it through SaveToXmlFile. LoadFromXmlFile reads the file back into the shared
 * static errMsgList, which every lookup scans. LoadFromXmlFile must therefore run before any
 * ShowErrMessage or ShowErrMessageResult call, because a foreach over a null list throws. A code
 * that has no entry produces no dialog.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Globalization;

namespace PCApp.Forms
{
    /// <summary>
    /// エラーメッセージの操作処理を行います
    /// </summary>
    internal static class ErrMsg
    {
        /// <summary>
        /// カルチャー設定
        /// </summary>
        public static CultureInfo colture;

        /// <summary>
        /// エラーメッセージのリストです
        /// </summary>
        public static List<ErrMessageData> errMsgList;


        /// <summary>
        /// エラーメッセージリストファイルの作成処理
        /// </summary>
        public static void MakeErrTable()
        {
            // Each entry pairs a code with an icon, the message text and the dialog title. Texts
            // holding {0} take a field label: adaptorRegistNoEntry with point "IP" gives
            // "【IP】必須入力です。入力して下さい。". An empty title gives a dialog with no caption.
            List<ErrMessageData> errList = new List<ErrMessageData>(new ErrMessageData[]{

            // Form 0
            new ErrMessageData(ErrorCode.adaptorRegistErr,MessageBoxIcon.Warning,"【{0}】無効な入力です。",""),
            new ErrMessageData(ErrorCode.adaptorRegistNoEntry,MessageBoxIcon.Warning,"【{0}】必須入力です。入力して下さい。",""),
            new ErrMessageData(ErrorCode.adaptorRegistInvalidValueIpAddress,MessageBoxIcon.Warning,"【{0}】0～255の範囲で入力してください。",""),
            new ErrMessageData(ErrorCode.adaptorRegistInvalidValuePort,MessageBoxIcon.Warning,"【{0}】1～65535の範囲で入力してください。",""),
            new ErrMessageData(ErrorCode.adaptorRegistInvalidValueWebPort,MessageBoxIcon.Warning,"【{0}】1～65535の範囲で入力してください。",""),
            new ErrMessageData(ErrorCode.adaptorRegistInvalidChar,MessageBoxIcon.Warning,"【{0}】半角英数字を入力してください。",""),
            new ErrMessageData(ErrorCode.adaptorRegistInvalidNumber,MessageBoxIcon.Warning,"【{0}】数値を入力してください。",""),
            new ErrMessageData(ErrorCode.adaptorRegistPortRepetitonErr,MessageBoxIcon.Warning,"音声・映像・通信のポートが重複しています。","設定不正エラー"),
            new ErrMessageData(ErrorCode.adaptorRegistPortRuleErr,MessageBoxIcon.Warning,"設定の音声・映像用ポートは偶数を入力してください。","設定不正エラー"),
            new ErrMessageData(ErrorCode.nicValidErr,MessageBoxIcon.Warning,"選択したネットワークアダプタが有効ではありません。","設定不正エラー"),

            // Form 2
            new ErrMessageData(ErrorCode.KeyRegistErr,MessageBoxIcon.Warning,"暗号化鍵ファイルを設定してください。。","鍵ファイル設定エラー"),

            // Form 3 Messages
            new ErrMessageData(ErrorCode.OperatioKkeyFileRegistNonErr,MessageBoxIcon.Warning,"暗号化鍵ファイルが設定されていません。鍵ファイルの設定が必要な操作です","鍵ファイルが必要な操作"),
            new ErrMessageData(ErrorCode.adaptorConnectErr,MessageBoxIcon.Warning,"アダプターが既に接続中の為、接続できません。","アダプタ接続エラー"),
            new ErrMessageData(ErrorCode.adaptorDesconnectErr,MessageBoxIcon.Warning,"アダプターが使用中の為、切断できません。","アダプタ切断エラー"),
            new ErrMessageData(ErrorCode.adaptorDeleteErr,MessageBoxIcon.Warning,"アダプターが使用中の為、削除できません。","アダプタ削除エラー"),

            // Form 4 Messages
            new ErrMessageData(ErrorCode.PlayingDisableError,MessageBoxIcon.Warning,"呼出中・通話中に記録の再生は行えません。","再生無効エラー"),
            new ErrMessageData(ErrorCode.RecordDataNotFoundError,MessageBoxIcon.Warning,"再生ファイルが存在しません。","再生ファイル不在エラー"),

            // Fromなし Messages
            new ErrMessageData(ErrorCode.SoundFileError,MessageBoxIcon.Error,"チャイム等の再生ファイルの読み込みに失敗しました。ファイルを確認し再起動してください","ファイルの読み込み失敗"),

            // Setting
            new ErrMessageData(ErrorCode.SettingForm_MaxRecordingSpace_OutOfRange,MessageBoxIcon.Warning,"【{0}】00.01～10.00の範囲で入力してください。",""),
            new ErrMessageData(ErrorCode.AppRestartInfo,MessageBoxIcon.Information,"設定を反映するためにアプリケーションの再起動が必要です","")
                    
                    });

            // FileMode.Create replaces the whole file, so hand edits to it are lost. errMsgList is
            // not touched here, so LoadFromXmlFile is still needed before the new table is used.
            SaveToXmlFile(errList);
        }


        /// <summary>
        /// メッセージダイアログを表示します
        /// </summary>
        /// <param name="form">表示する画面</param>
        /// <param name="ecode">エラーコード</param>
        public static void ShowErrMessage(IWin32Window form, ErrorCode ecode)
        {
            ErrMessageData errMessageData = GetErrMessage(ecode);

            // A null result means the code is not in the list, and the method returns without
            // showing a dialog.
            if (errMessageData == null)
            {
                return;
            }

            // The stored text is shown as is, so a {0} placeholder shows up literally because this
            // overload does no formatting.
            MessageBox.Show(form, errMessageData.Message, errMessageData.Title,
                        MessageBoxButtons.OK, errMessageData.Icon);
        }

        /// <summary>
        /// This overload is for entries whose text holds {0}. The point argument is the label
        /// placed inside the 【】 brackets.
        /// </summary>
        public static void ShowErrMessage(IWin32Window form, ErrorCode ecode, string point)
        {
            ErrMessageData errMessageData = GetErrMessage(ecode);

            if (errMessageData == null)
            {
                return;
            }

            string message;
            // Only one argument is supplied, so stored text with {1} or unbalanced braces makes
            // string.Format throw FormatException. Text with no placeholder comes back unchanged,
            // and point is then dropped.
            message = string.Format(errMessageData.Message, point);

            MessageBox.Show(form, message, errMessageData.Title,
                        MessageBoxButtons.OK, errMessageData.Icon);
        }


        /// <summary>
        /// エラーコードの確認
        /// </summary>
        /// <param name="ecode">エラーコード</param>
        private static ErrMessageData GetErrMessage(ErrorCode ecode)
        {
            // The scan never stops early, so if the XML holds the same code twice, the last entry
            // wins.
            ErrMessageData rtnErrMessageData = null;

            // リスト検索
            foreach (ErrMessageData data in errMsgList)
            {
                // ID比較
                if (data.ErrCode == ecode)
                {
                    //見つけました
                    rtnErrMessageData = data;
                }
            }
            return rtnErrMessageData;
        }



        /// <summary>
        /// Works like the first ShowErrMessage but returns the dialog result. DialogResult.None
        /// tells the caller that the code had no entry and no dialog appeared.
        /// </summary>
        public static DialogResult ShowErrMessageResult(IWin32Window form, ErrorCode ecode)
        {
            ErrMessageData errMessageData = null;
            // Repeats the GetErrMessage scan inline, with the same rule that the last match wins.
            foreach (ErrMessageData data in errMsgList)
            {
                // ID比較
                if (data.ErrCode == ecode)
                {
                    //見つけました
                    errMessageData = data;
                }
            }

            if (errMessageData == null)
            {
                return DialogResult.None;
            }

            return MessageBox.Show(form, errMessageData.Message, errMessageData.Title,
                        MessageBoxButtons.OK, errMessageData.Icon);
        }



        /// <summary>
        /// Does not use errMsgList: the text, title and icon are fixed here, and no owner window is
        /// passed.
        /// </summary>
        public static void ERR03()
        {
            // 鍵ファイルが必要な操作
            MessageBox.Show("暗号化鍵ファイルが設定されていません。鍵ファイルの設定が必要な操作です。", "鍵ファイルが必要な操作", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }


        /// <summary>
        /// エラーメッセージリストファイルをロードします。
        /// </summary>
        public static void LoadFromXmlFile()
        {
            //ファイル名を決定
            string filePath = "ErrMsg.xml";

            //XMLファイルから読み込み、逆シリアル化する
            FileStream fs = new System.IO.FileStream(
                filePath, System.IO.FileMode.Open,
                System.IO.FileAccess.Read);

            // The serializer type must match the List<ErrMessageData> used in SaveToXmlFile, or
            // the root element written there will not be recognised.
            XmlSerializer xs = new XmlSerializer(typeof(List<ErrMessageData>));

            //逆シリアル化して読み込む
            object obj;
            try
            {
                obj = xs.Deserialize(fs);
            }
            finally
            {
                fs.Close();
            }

            // The list is assigned only after a complete read. A missing file (which throws in the
            // FileStream constructor) or malformed XML (which throws in Deserialize) leaves the
            // earlier list, or null, in place.
            errMsgList = (List<ErrMessageData>)obj;
        }


        /// <summary>
        /// エラーメッセージリストファイルをセーブします。
        /// </summary>
        /// <param name="datas">エラーメッセージテーブル</param>
        public static void SaveToXmlFile(List<ErrMessageData> datas)
        {
            //ファイル名を決定
            string filePath = "ErrMsg.xml";

            //XMLファイルに保存する
            FileStream fs = new System.IO.FileStream(
                filePath, System.IO.FileMode.Create,
                System.IO.FileAccess.Write);
            XmlSerializer xs = new XmlSerializer(typeof(List<ErrMessageData>));

            //シリアル化し、XMLファイルに保存する
            xs.Serialize(fs, datas);
            fs.Close();
       }

    }
}
