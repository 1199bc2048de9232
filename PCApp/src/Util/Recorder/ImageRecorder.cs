/*
 * Records camera frames into a per-recording folder and, on stop, writes the total byte size of
 * that recording. Start creates destPath + recordName plus a backslash, writes the adapter name,
 * start time and video file name to a config file, and opens an MjpgWriter. While recording,
 * RecordOutputVideoData passes each frame to that writer. Stop closes both writers, sums the sizes
 * of the video file, every image it lists and the config file, adds a fixed 22, and writes the sum
 * to RS.dat. Dispose only calls Stop.
 */
using System;
using System.Drawing;
using System.IO;
using PCApp.Commons;

namespace PCApp.Util.Recorder
{
    /// <summary>
    /// ImageRecorder
    /// </summary>
    public class ImageRecorder : RecorderBase, IDisposable
    {
        /// <summary>
        /// 録画開始(登録時録画)
        /// </summary>
        /// <param name="adapterName">アダプター名</param>
        /// <param name="destPath">保存先パス</param>
        /// <param name="recordName">録画名</param>
        public void Start(string adapterName, string destPath, string recordName)
        {
            // A second Start while recording is ignored, so the current folder and writers are
            // kept. destPath is joined by plain concatenation, so it must already end with a path
            // separator.
            if (this.m_recording) return;

            // ディレクトリ
            this.m_recordDirectoryInfo = Directory.CreateDirectory(destPath + recordName + Constant.BACKSLASH);

            // 録画コンフィグファイル
            this.m_recordConfigFileName = RecordCommons.Prefix.RECORD_CONFIG + RecordCommons.FileType.CONFIG;
            // For recordName cam1, this joins VO, Constant.HYPHEN, cam1 and .mjpg.
            this.m_outputVideoFileName = RecordCommons.Prefix.VIDEO_OUTPUT + Constant.HYPHEN + recordName + RecordCommons.FileType.VIDEO;

            // This writer stays open until Stop. Its three lines use the form KEY, Constant.EQUAL,
            // value, with the RecordCommons prefixes as keys.
            this.m_recordConfigFileWriter = new StreamWriter(this.m_recordDirectoryInfo.FullName + this.m_recordConfigFileName);
            this.m_recordConfigFileWriter.WriteLine(RecordCommons.Prefix.ADAPTER_NAME + Constant.EQUAL + adapterName);
            this.m_recordConfigFileWriter.WriteLine(RecordCommons.Prefix.RECORD_DATETIME + Constant.EQUAL + DateTime.Now.ToString());
            this.m_recordConfigFileWriter.WriteLine(RecordCommons.Prefix.VIDEO_OUTPUT + Constant.EQUAL + this.m_outputVideoFileName);

            this.m_outputVideoFileInfo = new FileInfo(this.m_recordDirectoryInfo.FullName + this.m_outputVideoFileName);
            this.m_outputVideoWriter = new MjpgWriter(this.m_recordDirectoryInfo.FullName + this.m_outputVideoFileName);

            this.m_recording = true;
        }

        /// <summary>
        /// 録画停止
        /// </summary>
        public void Stop()
        {
            if (!this.m_recording) return;
            // Cleared before the writers close, so RecordOutputVideoData stops passing frames on.
            this.m_recording = false;

            // 録画ライター
            if (this.m_outputVideoWriter != null)
            {
                // Both writers are closed before any length is read, so the sizes measured below
                // include everything they wrote.
                this.m_outputVideoWriter.Close();
                this.m_outputVideoWriter.Dispose();
                this.m_outputVideoWriter = null;
            }
            if (this.m_recordConfigFileWriter != null)
            {
                this.m_recordConfigFileWriter.Close();
                this.m_recordConfigFileWriter.Dispose();
                this.m_recordConfigFileWriter = null;
            }

            // The total is the video file length, plus each listed image, plus the config file,
            // plus 22. For example, 1000, 5000 and 50 bytes give 6072.
            long fileSize = 0;

            // 映像ファイル分
            if (this.m_recordDirectoryInfo.FullName + this.m_outputVideoFileName != null &&
                File.Exists(this.m_recordDirectoryInfo.FullName + this.m_outputVideoFileName))
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(this.m_recordDirectoryInfo.FullName + this.m_outputVideoFileName);
                    fileSize = fileSize + fileInfo.Length;

                    // Mjpg分
                    StreamReader sr = null;
                    try
                    {
                        sr = new StreamReader(this.m_recordDirectoryInfo.FullName + this.m_outputVideoFileName);

                        long sizeRecMjpg = 0;

                        // Each line of the video file is split on commas, and its first field is
                        // treated as an image file name in the recording folder. A name with no
                        // file on disk adds nothing.
                        while (sr.EndOfStream == false)
                        {
                            String line = sr.ReadLine();
                            String[] lineArr = line.Split(Constant.COMMA);
                            String imageName = lineArr[0];

                            if (File.Exists(this.m_recordDirectoryInfo.FullName + imageName))
                            {
                                FileInfo fileInfoJpg = new FileInfo(this.m_recordDirectoryInfo.FullName + imageName);
                                sizeRecMjpg = sizeRecMjpg + fileInfoJpg.Length;
                            }
                        }

                        // Added only after the whole file has been read. A read error anywhere
                        // drops all image sizes, but the video file length already counted stays.
                        fileSize = fileSize + sizeRecMjpg;
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (sr != null)
                        {
                            sr.Close();
                            sr.Dispose();
                            sr = null;
                        }
                    }

                }
                catch (Exception)
                {
                }
            }

            // 録画コンフィグファイル
            if (this.m_recordDirectoryInfo.FullName + this.m_recordConfigFileName != null &&
                File.Exists(this.m_recordDirectoryInfo.FullName + this.m_recordConfigFileName))
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(this.m_recordDirectoryInfo.FullName + this.m_recordConfigFileName);
                    fileSize = fileSize + fileInfo.Length;
                }
                catch (Exception)
                {
                }
            }

            // RS
            long sizeRecS = 22;
            // A fixed 22 bytes is added on top of the measured files.
            fileSize = fileSize + sizeRecS;

            StreamWriter sw = null;

            try
            {
                string fileNamePath = this.m_recordDirectoryInfo.FullName + RecordCommons.Prefix.RECORD_DATASIZE + RecordCommons.FileType.CONFIG;
                sw = new StreamWriter(fileNamePath);
                // D20 zero-pads to twenty digits, so 6072 is written as 00000000000000006072. If
                // creating or writing the file fails, the error is swallowed.
                sw.WriteLine(fileSize.ToString("D20"));

            }
            catch (Exception)
            {
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                    sw = null;
                }
            }
        }

        /// <summary>
        /// 録画(カメラ映像データ)
        /// </summary>
        /// <param name="data">カメラ映像</param>
        public void RecordOutputVideoData(Image data)
        {
            if (this.m_recording == true && this.m_outputVideoWriter != null)
            {
                // Each frame gets its own name: IO, Constant.HYPHEN, the current time as
                // yyyyMMddHHmmssffff, then .jpg. Frames are dropped when not recording or after
                // Stop has cleared the writer.
                this.m_outputVideoWriter.Record(data, RecordCommons.Prefix.IMAGE_OUTPUT + Constant.HYPHEN + DateTime.Now.ToString(RecordCommons.FILE_NAME_FORMAT) + RecordCommons.FileType.IMAGE, 2000);
            }
        }

        public void Dispose()
        {
            // Stop returns at once when not recording, so disposing an idle or already stopped
            // recorder does nothing.
            this.Stop();
        }
    }
}
