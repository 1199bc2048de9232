/*
 * Loads and saves two XML files kept next to the executable: one holds a single SettingConfig, the
 * other a list of IpAdapterConfig entries. The constructor sets both paths, loads the settings and
 * then the adapter list. An exception from either load leaves the constructor, so no instance is
 * created when a file exists but cannot be read. SettingData exposes the settings, and
 * IpAdapterConfigGetItem looks up adapter entries by name. The two flags start true and are
 * cleared when the matching file is missing or fails to load.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using PCApp.Forms;

namespace PCApp
{
    /// <summary>
    /// 初期設定登録クラス
    /// </summary>
    public class ConfigRegist
    {
        //初期設定ファイルパス
        private string AppSettingConfigPath;
        /// <summary>
        /// Both paths are filled in by the constructor and point into the executable's folder.
        /// </summary>
        private string AdapterSettingConfigPath;
       
        /// <summary>
        /// Stays null until a load reads Adapter.config or a save builds a new list; while null,
        /// IpAdapterConfigGetItem returns empty entries.
        /// </summary>
        private List<IpAdapterConfig> adapterList;
        /// <summary>
        /// Holds either the deserialized file contents, the defaults built by SettingConfigLoad, or
        /// the last object passed to SettingConfigSave.
        /// </summary>
        private SettingConfig settingData;

        /// <summary>
        /// 設定情報データインスタンスプロパティ
        /// </summary>
        public SettingConfig SettingData
        {
            get { return settingData; }
        }

        //IPアドレス設定初回起動フラグ
        private bool IpAdapterFirstBootFlag = true;
        /// <summary>
        /// IpAdapterFirstBootFlag is never set back to true in this class, while
        /// SettingFirstBootFlag becomes true again after a successful SettingConfigSave.
        /// </summary>
        private bool SettingFirstBootFlag = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigRegist()
        {
            // For an executable at C:\App\PCApp.exe this gives "C:\App\", so the files are
            // C:\App\Adapter.config and C:\App\PCApp.config.
            string ApplicationPath = 
                Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\";
            this.AdapterSettingConfigPath = ApplicationPath + "Adapter.config";
            this.AppSettingConfigPath = ApplicationPath + "PCApp.config";
            // Both paths must be set before these calls, because each load reads its path field.
            this.settingData = this.SettingConfigLoad();
            this.IpAdapterConfigLoadAll();
        }

        /// <summary>
        /// IPアドレス設定初回起動判定プロパティ
        /// </summary>
        public bool IpAdapterFirstBoot
        {
            get { return this.IpAdapterFirstBootFlag; }
        }

        /// <summary>
        /// 設定初回起動判定プロパティ
        /// </summary>
        public bool SettingFirstBoot
        {
            get { return this.SettingFirstBootFlag; }
        }

        /// <summary>
        /// IPアドレス設定書き込み
        /// </summary>
        public void IpAdapterConfigSaveAll(List<IpAdapterListItem> listData)
        {
            //作業用list生成
            this.adapterList = new List<IpAdapterConfig>();
            // Each item converts itself with createConfigData. adapterList is replaced before the
            // write, so it holds the new entries even if writing fails; an empty listData writes
            // an empty list.
            foreach (IpAdapterListItem item in listData)
            {
                //作業用listにデータを格納
                this.adapterList.Add(item.createConfigData());
            }

            //作業用listを書き込む
            try
            {
                //書き込む構造(作業用list)を作る
                XmlSerializer xs = new XmlSerializer(typeof(List<IpAdapterConfig>));
                //構造に沿って作業用listを書き込む
                using (FileStream fs = new FileStream(this.AdapterSettingConfigPath, FileMode.Create))
                {
                    // FileMode.Create truncates an existing file, so the file afterwards holds
                    // only this list.
                    xs.Serialize(fs, this.adapterList);
                    fs.Close();
                }
            }
            catch (Exception e)
            {
                //呼出し元で処理を行うため、例外を呼出し元に投げる
                throw e;
            }

        }


        /// <summary>
        /// IP情報を変数に読み込む(複数設定用)
        /// </summary>
        public void IpAdapterConfigLoadAll()
        {
            // A missing file is not treated as an error: the flag is cleared and adapterList keeps
            // its current value, which is null during construction.
            try
            {
                //ファイルが存在するかどうか
                if (!File.Exists(this.AdapterSettingConfigPath))
                {
                    //初回起動判定を無効
                    this.IpAdapterFirstBootFlag = false;
                    // This leaves IpAdapterFirstBoot false.
                    return;
                }

                //構造に沿ってIP設定ファイルを読み込む(複数)
                XmlSerializer xs = new XmlSerializer(typeof(List<IpAdapterConfig>));
                // A read or XML error goes to the catch, which clears the flag before rethrowing.
                // adapterList keeps its previous value because the assignment never completes.
                using (FileStream fs = new FileStream(this.AdapterSettingConfigPath, FileMode.Open, FileAccess.Read))
                {
                    //作業用IPアドレスListーconfigファイル
                    this.adapterList = (List<IpAdapterConfig>)xs.Deserialize(fs);
                    fs.Close();
                }

            }
            catch (Exception e)
            {
                //初回起動判定を無効
                this.IpAdapterFirstBootFlag = false;
                //呼出し元で処理を行うため、例外を呼出し元に投げる
                throw e;
            }

        }
        
        /// <summary>
        /// IP登録されているアダプター情報を返却する
        /// </summary>
        /// <param name="objName"></param>
        public IpAdapterConfig IpAdapterConfigGetItem(string objName)
        {
            //List情報が無い場合は空のアダプタ情報を返却する
            if (this.adapterList == null)
            {
                // A valid empty entry is returned instead of null, so callers need no null check.
                return new IpAdapterConfig();
            }

            //List情報から引数の情報を抽出する
            foreach (IpAdapterConfig item in this.adapterList)
            {
                //アダプタ名が合致する場合はそのデータを返却する
                if (item.name == objName)
                {
                    // Matching is an exact string comparison, and the first match wins when names
                    // repeat.
                    return item;
                }
            }
            //無い場合は空のアダプタ情報を返却する
            return new IpAdapterConfig();

        }

        /// <summary>
        /// PC本体設定を書き込む
        /// </summary>
        public void SettingConfigSave(SettingConfig saveData)
        {

            //返却用にデータを保持する
            this.settingData = saveData;

            //書き込む
            try
            {
                //書き込む構造を作る
                XmlSerializer xs = new XmlSerializer(typeof(SettingConfig));
                //構造に沿って書き込む
                using (FileStream fs = new FileStream(this.AppSettingConfigPath, FileMode.Create))
                {
                    // settingData is replaced before the write, so SettingData returns saveData
                    // even if the write throws.
                    xs.Serialize(fs, this.settingData);
                    fs.Close();
                }
                // This is reached only after Serialize succeeds. A failed write leaves the flag
                // unchanged.
                SettingFirstBootFlag = true;
            }
            catch (Exception e)
            {
                //呼出し元で処理を行うため、例外を呼出し元に投げる
                throw e;
            }
        }

        /// <summary>
        /// PC本体設定を読み込む
        /// </summary>
        public SettingConfig SettingConfigLoad()
        {
            //読み込む
            try
            {
                //ファイルが存在するかどうか
                if (!File.Exists(this.AppSettingConfigPath))
                {
                    //初回起動判定を無効
                    this.SettingFirstBootFlag = false;
                }
                else
                {
                    //構造に沿って読み込む
                    XmlSerializer xs = new XmlSerializer(typeof(SettingConfig));
                    // An exception goes to the catch, which clears the flag and rethrows; the
                    // default block below is then skipped.
                    using (FileStream fs = new FileStream(this.AppSettingConfigPath, FileMode.Open, FileAccess.Read))
                    {
                        this.settingData = (SettingConfig)xs.Deserialize(fs);
                        fs.Close();
                    }
                }

            }
            catch (Exception e)
            {
                //初回起動判定を無効
                this.SettingFirstBootFlag = false;
                //呼出し元で処理を行うため、例外を呼出し元に投げる
                throw e;
            }

            //初回起動時は無条件で初期化しておく
            if (!this.SettingFirstBoot)
            {
                // This runs only when the file was missing, since a successful read keeps the flag
                // true. Fixed defaults replace whatever settingData held before.
                this.settingData = new SettingConfig();
                this.settingData.coltuerLangName = "";
                this.settingData.recMode = true;
                this.settingData.recCapacity = 1.0;
                this.settingData.autoRec = false;
                this.settingData.eventMax = false;
                this.settingData.eventBalloon = true;
                this.settingData.eventChkSound = true;
                this.settingData.eventChime = true;
                this.settingData.chimeDev = "";
                this.settingData.chimeVol = 50;
                this.settingData.speakerVol = 50;
                this.settingData.maikeVol = 50;
                this.settingData.talkRec = false;
            }
            // From the constructor, this value is assigned again to settingData, which already
            // refers to the same object.
            return this.settingData;
        }





    }
}
