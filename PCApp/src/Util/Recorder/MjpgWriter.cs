/*
 * Saves each video frame as a JPEG file in the index file's directory and appends a
 * "name,interval" line to that index. The constructor opens the index, and Record then writes one
 * frame and one line per call until Close or Dispose releases the writer. After that, Record
 * returns without writing anything.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace PCApp.Util.Recorder
{
    /// <summary>
    /// MjpgWriter: 映像フレームを JPEG で保存し、"ファイル名,時間間隔" をインデックスファイルに追記する
    /// </summary>
    public class MjpgWriter : IDisposable
    {
        private StreamWriter m_indexWriter = null;
        private string m_directoryName;

        /// <summary>
        /// constructor for MjpgWriter
        /// </summary>
        /// <param name="fileName">インデックスファイルパス名</param>
        public MjpgWriter(string fileName)
        {
            // The full path is resolved against the current directory, so for "rec\index.txt" the
            // frames go into the rec folder under it.
            m_directoryName = Path.GetDirectoryName(Path.GetFullPath(fileName));
            // This StreamWriter constructor overwrites any existing index file at that path.
            m_indexWriter = new StreamWriter(fileName);
        }

        /// <summary>
        /// 録画
        /// </summary>
        /// <param name="image">フレーム画像</param>
        /// <param name="fileName">フレームファイル名</param>
        /// <param name="interval">時間間隔(ms)</param>
        public void Record(Image image, string fileName, int interval)
        {
            if (m_indexWriter == null) return;
            image.Save(Path.Combine(m_directoryName, fileName), ImageFormat.Jpeg);
            m_indexWriter.WriteLine(fileName + "," + interval);
            // Flushing after every line keeps the index on disk matched to the frames saved so
            // far.
            m_indexWriter.Flush();
        }

        public void Close()
        {
            if (m_indexWriter != null)
            {
                m_indexWriter.Close();
                // Setting the field to null lets Close run more than once, and it makes later
                // Record calls do nothing.
                m_indexWriter = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
