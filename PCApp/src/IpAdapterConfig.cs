/*
 * Holds one registered intercom adapter's settings. These cover the login and SIP password, the
 * key file path, the LAN address and ports, and the WAN and PC-side address and ports, alongside
 * the upnpConnectType choice. Every address and port is a string, so a port must be parsed and
 * range-checked before it is used as a number, for example in AccountInfo's int fields. Being a
 * struct, a config is copied on assignment: changing one taken from a collection leaves the stored
 * one unchanged until it is written back.
 */
using System;
using PCApp.Logic;

namespace PCApp
{
    /// <summary>
    /// ネットワークアダプタの設定情報
    /// デバイス毎の設定
    /// </summary>
    [Serializable]
    public struct IpAdapterConfig
    {
        /// <summary>
        /// ネットワークアダプタ名
        /// </summary>
        public string adapterName;
        /// <summary>
        /// ユーザID
        /// </summary>
        public string userId;
        /// <summary>
        /// ユーザパス
        /// </summary>
        public string userPass;
        /// <summary>
        /// 登録済フラグ
        /// True=登録済
        /// False＝未登録
        /// </summary>
        public bool regFlag;
        /// <summary>
        /// 登録済Ｎｏ
        /// </summary>
        public string no;
        /// <summary>
        /// 登録済名称
        /// </summary>
        public string name;
        /// <summary>
        /// Ｉｐアドレス
        /// </summary>
        public string ipAddress;
        /// <summary>
        /// webポート（http）
        /// </summary>
        public string webPortNum;
        /// <summary>
        /// ポート番号
        /// </summary>
        public string portNum;
        /// <summary>
        /// NIC
        /// </summary>
        public string nic;
        /// <summary>
        /// UPnPの手動設定で選択されたNatTravarsalTypeの値
        /// (UPnPによる自動設定か固定ポートかの選択肢)
        /// </summary>
        public NatTravarsalType upnpConnectType;
        /// <summary>
        /// WanIpアドレス
        /// </summary>
        public string wanIpAddress;
        /// <summary>
        /// WanSipポート
        /// </summary>
        public string sipWanPort;
        /// <summary>
        /// Wan音声ポート
        /// </summary>
        public string voiceWanPort;
        /// <summary>
        /// Wan映像ポート
        /// </summary>
        public string videoWanPort;
        /// <summary>
        /// PcIpAddress
        /// </summary>
        public string PcIpAddress;
        /// <summary>
        /// Pc側Sipポート
        /// </summary>
        public string sipPcPort;
        /// <summary>
        /// Pc側音声ポート
        /// </summary>
        public string voicePcPort;
        /// <summary>
        /// Pc側映像ポート
        /// </summary>
        public string videoPcPort;
        /// <summary>
        /// 暗号化鍵選択ファイルパス
        /// </summary>
        public string keyFilePath;
        /// <summary>
        /// SIPユーザパス
        /// </summary>
        public string sipPassword;


        /// <summary>
        /// Point is a value type, so a config whose Location was never set holds (0, 0).
        /// </summary>
        public System.Drawing.Point Location;
    }
}
