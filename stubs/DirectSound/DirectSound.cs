// Stand-in for Microsoft.DirectX.DirectSound (Managed DirectX): the sound output device and its
// secondary buffers. Nobody hears sound here: a buffer reads and checks its WAV file, keeps play
// state, position and volume in time, and writes each Play and Stop as a line to the console and
// to the file named by the environment variable PCAPP_SOUND_LOG (when set).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Microsoft.DirectX.DirectSound
{
    public enum CooperativeLevel { Normal = 1, Priority = 2, WritePrimary = 4 }

    [Flags]
    public enum BufferPlayFlags { Default = 0, Looping = 1 }

    public struct DeviceInformation
    {
        public string Description;
        public Guid DriverGuid;
        public string ModuleName;

        internal DeviceInformation(string description, Guid guid, string module)
        {
            Description = description;
            DriverGuid = guid;
            ModuleName = module;
        }
    }

    /// <summary>The sound output devices: the primary driver (Guid.Empty) and one device.</summary>
    public class DevicesCollection : IEnumerable<DeviceInformation>
    {
        internal static readonly Guid SpeakerGuid = new Guid("5a7e1f00-0000-4000-8000-00000000d501");

        internal static readonly DeviceInformation[] All =
        {
            new DeviceInformation("Primary Sound Driver", Guid.Empty, ""),
            new DeviceInformation("Speakers (Stand-in Audio)", SpeakerGuid, "standin-audio"),
        };

        public int Count { get { return All.Length; } }
        public IEnumerator<DeviceInformation> GetEnumerator() { return ((IEnumerable<DeviceInformation>)All).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The sound capture devices: the primary capture driver (Guid.Empty) and one device.</summary>
    public class CaptureDevicesCollection : IEnumerable<DeviceInformation>
    {
        static readonly DeviceInformation[] All =
        {
            new DeviceInformation("Primary Sound Capture Driver", Guid.Empty, ""),
            new DeviceInformation("Microphone (Stand-in Audio)", new Guid("5a7e1f00-0000-4000-8000-00000000c501"), "standin-audio"),
        };

        public int Count { get { return All.Length; } }
        public IEnumerator<DeviceInformation> GetEnumerator() { return ((IEnumerable<DeviceInformation>)All).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Device : IDisposable
    {
        public Guid DriverGuid { get; private set; }
        public CooperativeLevel Level { get; private set; }
        internal bool Disposed;

        /// <summary>The default output device.</summary>
        public Device() : this(Guid.Empty) { }

        /// <summary>Guid.Empty is the default device; any other GUID must name a listed device.</summary>
        public Device(Guid driverGuid)
        {
            if (driverGuid != Guid.Empty && Array.FindIndex(DevicesCollection.All, d => d.DriverGuid == driverGuid) < 0)
                throw new ArgumentException("No sound device " + driverGuid);
            DriverGuid = driverGuid;
        }

        public void SetCooperativeLevel(IntPtr owner, CooperativeLevel level)
        {
            if (Disposed) throw new ObjectDisposedException("Device");
            Level = level;
        }

        public void Dispose() { Disposed = true; }
    }

    public class BufferDescription
    {
        public bool GlobalFocus { get; set; }
        public bool StickyFocus { get; set; }
        public bool ControlVolume { get; set; }
        public bool CanGetCurrentPosition { get; set; }
    }

    public struct WaveFormat
    {
        public short FormatTag;
        public short Channels;
        public int SamplesPerSecond;
        public int AverageBytesPerSecond;
        public short BlockAlign;
        public short BitsPerSample;
    }

    public struct BufferCaps
    {
        /// <summary>Length of the sound data in bytes.</summary>
        public int BufferBytes;
    }

    public struct BufferStatus
    {
        public bool Playing;
    }

    public class SecondaryBuffer : IDisposable
    {
        static readonly object LogLock = new object();

        readonly string file;
        readonly bool controlVolume;
        readonly object sync = new object();
        readonly Stopwatch clock = new Stopwatch();
        int startPosition;   // position (bytes) when the clock was last started
        bool playing, looping, disposed;
        int volume;

        public WaveFormat Format { get; private set; }
        public BufferCaps Caps { get; private set; }

        /// <summary>Reads and checks the WAV file (RIFF/WAVE with fmt and data chunks).</summary>
        public SecondaryBuffer(string fileName, BufferDescription desc, Device device)
        {
            if (fileName == null || desc == null || device == null) throw new ArgumentNullException();
            if (device.Disposed) throw new ObjectDisposedException("Device");
            file = fileName;
            controlVolume = desc.ControlVolume;
            ReadWave(File.ReadAllBytes(fileName));
        }

        void ReadWave(byte[] b)
        {
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
                throw new InvalidDataException(file + ": not a RIFF/WAVE file");
            bool haveFmt = false;
            int dataLength = -1;
            int pos = 12;
            while (pos + 8 <= b.Length)
            {
                string id = Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                int body = pos + 8;
                if (size < 0 || body + size > b.Length)
                {
                    if (id == "data" && size < 0) throw new InvalidDataException(file + ": broken data chunk");
                    size = b.Length - body; // a cut-short last chunk: take what is there
                }
                if (id == "fmt ")
                {
                    if (size < 16) throw new InvalidDataException(file + ": fmt chunk too short");
                    Format = new WaveFormat
                    {
                        FormatTag = BitConverter.ToInt16(b, body),
                        Channels = BitConverter.ToInt16(b, body + 2),
                        SamplesPerSecond = BitConverter.ToInt32(b, body + 4),
                        AverageBytesPerSecond = BitConverter.ToInt32(b, body + 8),
                        BlockAlign = BitConverter.ToInt16(b, body + 12),
                        BitsPerSample = BitConverter.ToInt16(b, body + 14),
                    };
                    haveFmt = true;
                }
                else if (id == "data")
                {
                    dataLength = size;
                }
                pos = body + size + (size & 1);
            }
            if (!haveFmt) throw new InvalidDataException(file + ": no fmt chunk");
            if (dataLength < 0) throw new InvalidDataException(file + ": no data chunk");
            WaveFormat f = Format;
            if (f.Channels <= 0 || f.SamplesPerSecond <= 0 || f.AverageBytesPerSecond <= 0 || f.BlockAlign <= 0)
                throw new InvalidDataException(file + ": bad format");
            Caps = new BufferCaps { BufferBytes = dataLength - dataLength % f.BlockAlign };
        }

        /// <summary>Volume in hundredths of a decibel, -10000 (silent) to 0 (full).</summary>
        public int Volume
        {
            get { lock (sync) return volume; }
            set
            {
                if (!controlVolume) throw new InvalidOperationException("Volume control was not requested (ControlVolume)");
                if (value < -10000 || value > 0) throw new ArgumentOutOfRangeException("value");
                lock (sync) volume = value;
            }
        }

        /// <summary>Current play position in bytes from the start of the data.</summary>
        public int PlayPosition { get { lock (sync) { Advance(); return startPosition + Elapsed(); } } }

        public BufferStatus Status { get { lock (sync) { Advance(); return new BufferStatus { Playing = playing }; } } }

        public void SetCurrentPosition(int newPosition)
        {
            lock (sync)
            {
                CheckOpen();
                if (newPosition < 0 || newPosition > Caps.BufferBytes) throw new ArgumentOutOfRangeException("newPosition");
                startPosition = newPosition - newPosition % Format.BlockAlign;
                if (playing) clock.Restart();
            }
        }

        /// <summary>Plays from the current position; Looping repeats until Stop.</summary>
        public void Play(int priority, BufferPlayFlags flags)
        {
            lock (sync)
            {
                CheckOpen();
                Advance();
                if (playing) startPosition += Elapsed();
                looping = (flags & BufferPlayFlags.Looping) != 0;
                playing = true;
                clock.Restart();
                Log("DirectSound: play " + file + " volume=" + volume + " loop=" + (looping ? "true" : "false"));
            }
        }

        /// <summary>Stops playing; the position stays where it was.</summary>
        public void Stop()
        {
            lock (sync)
            {
                CheckOpen();
                Advance();
                if (playing) startPosition += Elapsed();
                playing = false;
                clock.Reset();
                Log("DirectSound: stop " + file);
            }
        }

        public void Dispose()
        {
            lock (sync)
            {
                playing = false;
                disposed = true;
                clock.Reset();
            }
        }

        void CheckOpen()
        {
            if (disposed) throw new ObjectDisposedException("SecondaryBuffer");
        }

        // Bytes played since the clock was started, whole blocks, wrapped when looping.
        int Elapsed()
        {
            if (!playing) return 0;
            long bytes = (long)(clock.Elapsed.TotalSeconds * Format.AverageBytesPerSecond);
            bytes -= bytes % Format.BlockAlign;
            int length = Caps.BufferBytes;
            if (looping && length > 0) return (int)((startPosition + bytes) % length) - startPosition;
            return (int)Math.Min(bytes, length - startPosition);
        }

        // A buffer played without Looping stops at the end of the data and, as DirectSound
        // does, is back at position 0 so that a later Play starts it again.
        void Advance()
        {
            if (playing && !looping && startPosition + Elapsed() >= Caps.BufferBytes)
            {
                playing = false;
                startPosition = 0;
                clock.Reset();
            }
        }

        static void Log(string line)
        {
            lock (LogLock)
            {
                Console.WriteLine(line);
                string path = Environment.GetEnvironmentVariable("PCAPP_SOUND_LOG");
                if (!string.IsNullOrEmpty(path))
                {
                    try { File.AppendAllText(path, line + Environment.NewLine); }
                    catch (IOException) { }
                }
            }
        }
    }
}
