/*
 * Abstract base holding a recorder's shared state: a recording flag, a record directory with its
 * config file name and writer, and an output video file with its MjpgWriter; nothing here assigns
 * them.
 */
using System.IO;

namespace PCApp.Util.Recorder {
    public abstract class RecorderBase {

        protected bool m_recording;

        protected DirectoryInfo m_recordDirectoryInfo;
        protected string m_recordConfigFileName;
        protected StreamWriter m_recordConfigFileWriter;

        protected FileInfo m_outputVideoFileInfo;
        protected string m_outputVideoFileName;
        protected MjpgWriter m_outputVideoWriter;

        /// <summary>
        /// These properties are read-only, so only derived classes can change the backing fields.
        /// </summary>
        public bool Recording {
            get { return m_recording; }
        }
        public DirectoryInfo RecordDirectoryInfo {
            get { return m_recordDirectoryInfo; }
        }
        public FileInfo OutputVideoFileInfo {
            get { return m_outputVideoFileInfo; }
        }
    }
}
