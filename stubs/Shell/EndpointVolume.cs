// Stand-in for the Windows audio endpoint volume (the default capture endpoint's master volume,
// IAudioEndpointVolume). Compiled into PCApp. MasterVolume (0.0 to 1.0) is shared by all
// instances and kept in the file ~/.pcapp-endpoint, so a later start shows it again.
using System;
using System.Globalization;
using System.IO;

namespace PCApp
{
    public class EndpointVolume : IDisposable
    {
        static readonly object sync = new object();
        static float? level;

        static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pcapp-endpoint"); }
        }

        /// <summary>Master volume scalar, 0.0 (silent) to 1.0 (full); 1.0 until first set.</summary>
        public float MasterVolume
        {
            get
            {
                lock (sync)
                {
                    if (level == null)
                    {
                        float v;
                        level = File.Exists(FilePath)
                            && float.TryParse(File.ReadAllText(FilePath).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v)
                            && v >= 0f && v <= 1f ? v : 1f;
                    }
                    return level.Value;
                }
            }
            set
            {
                if (float.IsNaN(value) || value < 0f || value > 1f) throw new ArgumentOutOfRangeException("value");
                lock (sync)
                {
                    level = value;
                    File.WriteAllText(FilePath, value.ToString("R", CultureInfo.InvariantCulture) + "\n");
                }
            }
        }

        public void Dispose() { }
    }
}
