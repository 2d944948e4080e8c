using NAudio.Wave;
using PCWidget.Properties;
using PCWidget.View;

namespace PCWidget.Communication
{
    public class CustomWaveProvider : IWaveProvider
    {
        /// <summary>
        /// Get-only with no initializer, so WaveFormat is null.
        /// </summary>
        public WaveFormat WaveFormat { get; }

        /// <summary>
        /// Returns 0 for every call; NAudio treats a 0-byte read as end of stream, so playback
        /// stops at once.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            return 0;
        }
    }
}
