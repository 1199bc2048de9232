/*
 * Names the recorder's files and config keys. FileType holds the file extensions. Prefix holds
 * two-letter stems that serve both as file names, such as RC.dat and RS.dat, and as keys in the
 * config file.
 */
namespace PCApp.Util.Recorder
{
    /// <summary>
    /// RecordCommons
    /// </summary>
    public class RecordCommons
    {
        /// <summary>
        /// Timestamp for frame file names, down to ten-thousandths of a second, which gives 18
        /// digits.
        /// </summary>
        public const string FILE_NAME_FORMAT = "yyyyMMddHHmmssffff";

        /// <summary>
        /// FileType
        /// </summary>
        public class FileType
        {
            public const string CONFIG = ".dat";
            public const string VIDEO = ".mjpg";
            public const string IMAGE = ".jpg";
            public const string AUDIO = ".wav";
        }

        /// <summary>
        /// Prefix
        /// </summary>
        public class Prefix
        {
            public const string RECORD_CONFIG = "RC";
            public const string RECORD_DATASIZE = "RS";
            public const string ADAPTER_NAME = "AN";
            public const string RECORD_DATETIME = "DT";
            public const string VIDEO_OUTPUT = "VO";
            public const string IMAGE_OUTPUT = "IO";
            public const string AUDIO_OUTPUT = "AO";
            public const string AUDIO_INPUT = "AI";
        }
    }
}
