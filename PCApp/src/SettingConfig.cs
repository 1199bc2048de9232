/*
 * Holds the settings shared by every adapter: the chime device and the three volumes, the display
 * language, how events are signalled (maximise, balloon, sound, chime), the recording switches and
 * a recording capacity. Being a struct, a held copy does not see later changes, so an edited
 * setting must be assigned back.
 */
using System;
using PCApp.Logic;

namespace PCApp
{
    /// <summary>
    /// [Serializable] lets runtime formatters save the struct. Every field is a public string, int,
    /// bool or double, so all of them are included.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 設定情報のクラスです。
    /// 全アダプタ共通の設定です。
    /// </summary>
    public struct SettingConfig
    {
        /// <summary>
        /// チャイムのデバイス
        /// </summary>
        public string chimeDev;
        /// <summary>
        /// 送話音量
        /// </summary>
        public int maikeVol;
        /// <summary>
        /// 受話音量
        /// </summary>
        public int speakerVol;
        /// <summary>
        /// チャイム音量
        /// </summary>
        public int chimeVol;
        /// <summary>
        /// 表示言語
        /// </summary>
        public string coltuerLangName;
        /// <summary>
        /// 電子感知最大化
        /// </summary>
        public bool eventMax;
        /// <summary>
        /// 電子感知吹き出し
        /// </summary>
        public bool eventBalloon;
        /// <summary>
        /// 電子感知音声
        /// </summary>
        public bool eventChkSound;
        /// <summary>
        /// 電子感知チャイム
        /// </summary>
        public bool eventChime;
        /// <summary>
        /// 録音モード
        /// </summary>
        public bool recMode;
        /// <summary>
        /// 自動録音
        /// </summary>
        public bool autoRec;
        /// <summary>
        /// 通話録音
        /// </summary>
        public bool talkRec;
        /// <summary>
        /// 録画容量
        /// </summary>
        public double recCapacity;
        
    }
}
