using NAudio.Wave;
using System;

namespace PCWidget.Communication
{
    /// <summary>
    /// Passes the source audio on, with its first <c>head</c> milliseconds silenced, so the pop
    /// that a capture device gives when it starts is not played back.
    /// </summary>
    public class CustomWaveProvider : IWaveProvider
    {
        private readonly IWaveProvider source;
        private int headBytes;

        public CustomWaveProvider(IWaveProvider source, int head)
        {
            this.source = source;
            WaveFormat = source.WaveFormat;
            // Whole sample frames only, so the silenced part ends on a frame boundary.
            headBytes = (int)((long)WaveFormat.AverageBytesPerSecond * head / 1000);
            headBytes -= headBytes % Math.Max(1, WaveFormat.BlockAlign);
        }

        public WaveFormat WaveFormat { get; }

        public int Read(byte[] buffer, int offset, int count)
        {
            int read = source.Read(buffer, offset, count);
            if (headBytes > 0)
            {
                int silent = Math.Min(headBytes, read);
                Array.Clear(buffer, offset, silent);
                headBytes -= silent;
            }
            return read;
        }
    }
}
