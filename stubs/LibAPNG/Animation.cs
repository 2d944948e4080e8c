// Stand-in for LibAPNG.WPF: turns the frames of an APNG into a WPF storyboard on an Image.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace LibAPNG.WPF
{
    /// <summary>The composed frames of an APNG with the time each one starts.</summary>
    public class Animation
    {
        internal Animation(List<KeyValuePair<TimeSpan, BitmapSource>> frames, TimeSpan duration, uint numPlays)
        {
            Frames = frames;
            Duration = duration;
            NumPlays = numPlays;
        }

        public List<KeyValuePair<TimeSpan, BitmapSource>> Frames { get; }

        public TimeSpan Duration { get; }

        public uint NumPlays { get; }

        /// <summary>
        /// A storyboard that shows the frames in the Image's Source. It plays NumPlays times
        /// (once when the file says "without end", so that Completed is raised) and keeps the last frame.
        /// </summary>
        public Storyboard CreateStoryboardFor(Image image)
        {
            var animation = new ObjectAnimationUsingKeyFrames { Duration = new Duration(Duration) };
            foreach (var frame in Frames)
            {
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frame.Value, KeyTime.FromTimeSpan(frame.Key)));
            }
            Storyboard.SetTarget(animation, image);
            Storyboard.SetTargetProperty(animation, new PropertyPath(Image.SourceProperty));

            var storyboard = new Storyboard
            {
                RepeatBehavior = new RepeatBehavior(Math.Max(1u, NumPlays)),
                FillBehavior = FillBehavior.HoldEnd,
            };
            storyboard.Children.Add(animation);
            return storyboard;
        }
    }

    public static class APNGExtensions
    {
        /// <summary>Composes every frame onto the full canvas, following the dispose and blend operations.</summary>
        public static Animation ToAnimation(this APNG apng)
        {
            int width = apng.Width;
            int height = apng.Height;
            var canvas = new uint[width * height];
            var frames = new List<KeyValuePair<TimeSpan, BitmapSource>>();
            TimeSpan time = TimeSpan.Zero;

            foreach (Frame frame in apng.Frames)
            {
                FrameControl control = frame.FrameControl;
                int fx = (int)control.XOffset;
                int fy = (int)control.YOffset;
                int fw = (int)control.Width;
                int fh = (int)control.Height;

                var decoder = BitmapDecoder.Create(frame.GetStream(), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                var source = new FormatConvertedBitmap(decoder.Frames[0], PixelFormats.Pbgra32, null, 0);
                var pixels = new uint[fw * fh];
                source.CopyPixels(pixels, fw * 4, 0);

                uint[] previous = control.DisposeOp == DisposeOps.APNGDisposeOpPrevious ? (uint[])canvas.Clone() : null;

                for (int y = 0; y < fh && fy + y < height; y++)
                {
                    for (int x = 0; x < fw && fx + x < width; x++)
                    {
                        uint src = pixels[y * fw + x];
                        int index = (fy + y) * width + fx + x;
                        canvas[index] = control.BlendOp == BlendOps.APNGBlendOpSource ? src : Over(src, canvas[index]);
                    }
                }

                var bitmap = BitmapSource.Create(width, height, 96, 96, PixelFormats.Pbgra32, null, canvas, width * 4);
                bitmap.Freeze();
                frames.Add(new KeyValuePair<TimeSpan, BitmapSource>(time, bitmap));
                time += TimeSpan.FromSeconds(control.Delay);

                if (control.DisposeOp == DisposeOps.APNGDisposeOpBackground)
                {
                    for (int y = 0; y < fh && fy + y < height; y++)
                    {
                        Array.Clear(canvas, (fy + y) * width + fx, Math.Min(fw, width - fx));
                    }
                }
                else if (previous != null)
                {
                    canvas = previous;
                }
            }

            return new Animation(frames, time, apng.NumPlays);
        }

        // Premultiplied "over": dst * (1 - src alpha) + src, per channel.
        private static uint Over(uint src, uint dst)
        {
            uint inverse = 255 - (src >> 24);
            uint result = 0;
            for (int shift = 0; shift < 32; shift += 8)
            {
                uint channel = ((src >> shift) & 0xFF) + (((dst >> shift) & 0xFF) * inverse + 127) / 255;
                result |= Math.Min(channel, 255u) << shift;
            }
            return result;
        }
    }
}
