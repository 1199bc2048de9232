/*
 * Writes a WAV file as data arrives. The constructor writes a 44-byte RIFF header whose two size
 * fields describe empty audio. Each Record call appends samples and then rewrites both size fields
 * in place, so after every call the header matches the data written so far. Close ends writing,
 * and Dispose releases the file stream.
 */
using System;
using System.Text;
using System.IO;

namespace PCApp.Util.Recorder
{
    /// <summary>
    /// WaveWriter
    /// </summary>
    public class WaveWriter : IDisposable
    {
        private const ushort BITS_PER_BYTE = 8;

        /// <summary>
        /// Positions of the size fields in the header written below: the RIFF size follows "RIFF"
        /// at byte 4, and the data size follows "data" at byte 40.
        /// </summary>
        private const int OFFSET_RIFFCHUNKSIZE = 4;
        private const int OFFSET_DATACHUNKSIZE = 40;

        private FileStream m_fileStream = null;
        private BinaryWriter m_binaryWriter = null;

        private uint m_dataChunkSize = 0;
        /// <summary>
        /// The RIFF size counts everything after its own 8-byte prefix, so the 44-byte header minus
        /// 8 gives 36 when there is no audio.
        /// </summary>
        private uint m_riffChunkSize = 36;

        /// <summary>
        /// constructor for WaveWriter
        /// </summary>
        /// <param name="fileName">保存するwaveファイルパス名</param>
        /// <param name="formatTag">フォーマット形式(1:リニア PCM)</param>
        /// <param name="samplesPerSec">サンプリング周波数</param>
        /// <param name="bitsPerSample">サンプル当たりのビット数</param>
        /// <param name="channels">チャンネル数 (1:モノラル)</param>
        public WaveWriter(string fileName, ushort formatTag, uint samplesPerSec, ushort bitsPerSample, ushort channels)
        {
            m_fileStream = new FileStream(fileName, FileMode.Create);
            m_binaryWriter = new BinaryWriter(m_fileStream);

            // RIFF file descriptor header
            m_binaryWriter.Write(new byte[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F' });
            m_binaryWriter.Write(BitConverter.GetBytes(m_riffChunkSize));
            m_binaryWriter.Write(new byte[] { (byte)'W', (byte)'A', (byte)'V', (byte)'E' });

            // Wave Chunk
            m_binaryWriter.Write(new byte[] { (byte)'f', (byte)'m', (byte)'t', (byte)' ' });
            m_binaryWriter.Write(BitConverter.GetBytes((uint)16));    // fmt ChunkSize
            // fmt data
            m_binaryWriter.Write(BitConverter.GetBytes(formatTag));
            m_binaryWriter.Write(BitConverter.GetBytes(channels));
            m_binaryWriter.Write(BitConverter.GetBytes(samplesPerSec));
            // Bytes per second, for example 2 channels at 16 bits and 44100 Hz gives 2 * 2 * 44100
            // = 176400. The next field, block align, is 2 * 2 = 4 bytes per sample frame.
            m_binaryWriter.Write(BitConverter.GetBytes((uint)(channels * (bitsPerSample / BITS_PER_BYTE) * samplesPerSec)));
            m_binaryWriter.Write(BitConverter.GetBytes((ushort)(channels * (bitsPerSample / BITS_PER_BYTE))));
            m_binaryWriter.Write(BitConverter.GetBytes(bitsPerSample));

            // Data Chunk
            m_binaryWriter.Write(new byte[] { (byte)'d', (byte)'a', (byte)'t', (byte)'a' });
            m_binaryWriter.Write(BitConverter.GetBytes((uint)0));	// data ChunkSize

            m_binaryWriter.Flush();
        }

        /// <summary>
        /// 録音
        /// </summary>
        /// <param name="data">音声データ</param>
        public void Record(byte[] data)
        {
            // Appends at the end and grows both sizes by the same count. Writing 1000 bytes into
            // an empty file gives a data size of 1000 and a RIFF size of 1036.
            m_binaryWriter.Seek(0, SeekOrigin.End);
            m_binaryWriter.Write(data);

            this.m_dataChunkSize += (uint)data.Length;
            this.m_riffChunkSize += (uint)data.Length;

            m_binaryWriter.Seek(OFFSET_RIFFCHUNKSIZE, SeekOrigin.Begin);
            m_binaryWriter.Write(BitConverter.GetBytes(this.m_riffChunkSize));
            m_binaryWriter.Seek(OFFSET_DATACHUNKSIZE, SeekOrigin.Begin);
            m_binaryWriter.Write(BitConverter.GetBytes(this.m_dataChunkSize));
            // Returns to the end after patching the header, so the stream is positioned after the
            // audio again.
            m_binaryWriter.Seek(0, SeekOrigin.End);

            m_binaryWriter.Flush();
        }

        /// <summary>
        /// 録音停止
        /// </summary>
        public void Close()
        {
            // After Close, Record would write through a closed writer, so Close has to come after
            // the last Record.
            m_binaryWriter.Close();
            m_fileStream.Close();
        }

        /// <summary>
        /// リソース解放
        /// </summary>
        public void Dispose()
        {
            if (m_binaryWriter != null)
            {
                m_binaryWriter = null;
            }

            if (m_fileStream != null)
            {
                m_fileStream.Dispose();
                m_fileStream = null;
            }
        }
    }
}
