/*
 * Plays a list of bitmaps as a looping frame animation on an Image through attached properties. A
 * change to the images, the start flag or the frame span first tears down the current storyboard
 * and shows the first bitmap. Then, if the flag is true, the list is non-null and the span is
 * non-zero, it builds a fresh storyboard of discrete key frames and begins it. The built
 * storyboard is kept in a fourth attached property, so the next change can stop and remove it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace PCWidget.View
{
	/**
   * Class:  ImageStoryboardBahavior
   * Description: write the image animation bahavior    */
	public static class ImageStoryboardBahavior
	{
		public static readonly DependencyProperty BitmapImagesProperty =
			DependencyProperty.RegisterAttached(
				"BitmapImages",
				typeof(IList<BitmapImage>),
				typeof(ImageStoryboardBahavior),
				new FrameworkPropertyMetadata(null, OnDependencyPropertyChanged));

		public static IList<BitmapImage> GetBitmapImages(DependencyObject target)
			=> (IList<BitmapImage>)target.GetValue(BitmapImagesProperty);

		public static void SetBitmapImages(DependencyObject target, IList<BitmapImage> value)
			=> target.SetValue(BitmapImagesProperty, value);

		public static readonly DependencyProperty StartStopProperty =
			DependencyProperty.RegisterAttached(
				"StartStop",
				typeof(bool),
				typeof(ImageStoryboardBahavior),
				new FrameworkPropertyMetadata(false, OnDependencyPropertyChanged));

		public static bool GetStartStop(DependencyObject target)
			=> (bool)target.GetValue(StartStopProperty);

		public static void SetStartStop(DependencyObject target, bool value)
			=> target.SetValue(StartStopProperty, value);

		public static readonly DependencyProperty FrameSpanProperty =
			DependencyProperty.RegisterAttached(
				"FrameSpan",
				typeof(TimeSpan),
				typeof(ImageStoryboardBahavior),
				new FrameworkPropertyMetadata(TimeSpan.Zero, OnDependencyPropertyChanged));

		public static TimeSpan GetFrameSpan(DependencyObject target)
			=> (TimeSpan)target.GetValue(FrameSpanProperty);

		public static void SetFrameSpan(DependencyObject target, TimeSpan value)
			=> target.SetValue(FrameSpanProperty, value);

		/// <summary>
		/// Has no change callback; it only stores the running storyboard for each Image so the next
		/// rebuild can tear it down.
		/// </summary>
		public static readonly DependencyProperty StoryboardProperty =
			DependencyProperty.RegisterAttached(
				"Storyboard",
				typeof(Storyboard),
				typeof(ImageStoryboardBahavior),
				new FrameworkPropertyMetadata(null));

		public static Storyboard GetStoryboard(DependencyObject target) => (Storyboard)target.GetValue(StoryboardProperty);

		public static void SetStoryboard(DependencyObject target, Storyboard value) => target.SetValue(StoryboardProperty, value);

		private static void OnDependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not Image image)
				return;

			var bitmapImages = GetBitmapImages(image);
			var storyboard = GetStoryboard(image);
			var startstop = GetStartStop(image);
			var framespan = GetFrameSpan(image);

			// An animated Source would override a local value, so the old storyboard is stopped
			// and removed before Source is reset.
			storyboard?.Stop(image);
			storyboard?.Children.Clear();
			storyboard?.Remove(image);
			image.Source = null;
			// Clearing the local reference means a new storyboard is always built below.
			storyboard = null;

			// An empty or null list leaves Source null.
			image.Source = bitmapImages?.FirstOrDefault();

			if (startstop && bitmapImages != null && framespan != TimeSpan.Zero)
			{
				if (storyboard == null)
				{
					var keyframes = new ObjectAnimationUsingKeyFrames
					{
						RepeatBehavior = RepeatBehavior.Forever
					};
					storyboard = new Storyboard { BeginTime = TimeSpan.Zero };

					// Example: three bitmaps and a span of 100 ms give key times of 0, 100 and 200
					// ms and a duration of 300 ms. Each frame therefore shows for 100 ms before
					// the cycle repeats.
					var keyTime = TimeSpan.Zero;
					foreach (var bitmapImage in bitmapImages)
					{
						var keyframe = new DiscreteObjectKeyFrame
						{
							KeyTime = keyTime,
							Value = bitmapImage
						};
						keyframes.KeyFrames.Add(keyframe);
						keyTime = keyTime.Add(framespan);
					}

					keyframes.Duration = keyTime;
					Storyboard.SetTarget(image, keyframes);
					Storyboard.SetTargetProperty(keyframes, new PropertyPath(Image.SourceProperty));

					storyboard.Children.Clear();
					storyboard.Children.Add(keyframes);
					SetStoryboard(image, storyboard);
				}

				// Begun with isControllable true, so the Stop and Remove calls at the top can act
				// on it during a later change.
				storyboard.Begin(image, true);
			}
		}
	}
}
