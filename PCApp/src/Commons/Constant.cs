/*
 * Holds shared separator constants: backslash, hyphen and equals sign as strings, and comma as a
 * char.
 */
namespace PCApp.Commons
{
    /// <summary>
    /// 共通定数
    /// </summary>
    public static class Constant
    {
        public const string BACKSLASH = "\\";
        public const string HYPHEN = "-";
        public const string EQUAL = "=";
        public const char COMMA = ',';
    }
}
