// Stand-in for the Windows audio endpoint volume (the default capture endpoint's master volume,
// IAudioEndpointVolume). Compiled into PCApp. On Windows it and mixer.dll's microphone level are
// the one level of the same microphone, so MasterVolume (0.0 to 1.0) reads and writes the mixer
// stand-in's microphone level (0 to 100, stubs/native/mixer.c).
using System;
using System.Runtime.InteropServices;

namespace PCApp
{
    public class EndpointVolume : IDisposable
    {
        [DllImport("mixer.dll")]
        static extern bool GetMicVolume(ref IntPtr volume);
        [DllImport("mixer.dll")]
        static extern bool SetMicVolume(int volume);

        /// <summary>Master volume scalar, 0.0 (silent) to 1.0 (full): the microphone level / 100.</summary>
        public float MasterVolume
        {
            get
            {
                IntPtr v = IntPtr.Zero;
                GetMicVolume(ref v);
                return v.ToInt32() / 100f;
            }
            set
            {
                if (float.IsNaN(value) || value < 0f || value > 1f) throw new ArgumentOutOfRangeException("value");
                SetMicVolume((int)Math.Round(value * 100));
            }
        }

        public void Dispose() { }
    }
}
