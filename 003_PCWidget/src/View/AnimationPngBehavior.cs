/*
 * Attached properties drive a PNG animation on an Image element. Setting Callback to a handler
 * creates an AnimationPngDrawing, stores it in a private attached property on the element, and
 * starts it with the callback, the Image and the PngBinary bytes. Setting Callback back to null
 * stops any stored drawing and removes it. PngBinary has no change handler and is read only when
 * Callback changes, so it must be set first; changing it later does not restart the animation.
 */
using PCWidget.Utility;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View;

public static class AnimationPngBehavior
{
    /// <summary>
    /// The private property keeps the running drawing per element, which is how a later null
    /// Callback finds the right one to stop.
    /// </summary>
    private static readonly DependencyProperty AnimationPngDrawingProperty =
        DependencyProperty.RegisterAttached("AnimationPngDrawing", typeof(AnimationPngDrawing), typeof(AnimationPngBehavior));

    public static readonly DependencyProperty PngBinaryProperty =
      DependencyProperty.RegisterAttached("PngBinary", typeof(byte[]), typeof(AnimationPngBehavior));

    public static readonly DependencyProperty CallbackProperty =
      DependencyProperty.RegisterAttached("Callback", typeof(EventHandler), typeof(AnimationPngBehavior), new PropertyMetadata(null, OnCallbackChanged));

    private static AnimationPngDrawing GetAnimationPngDrawing(DependencyObject d)
    {
        return (AnimationPngDrawing)d.GetValue(AnimationPngDrawingProperty);
    }

    private static void SetAnimationPngDrawing(DependencyObject d, AnimationPngDrawing value)
    {
        d.SetValue(AnimationPngDrawingProperty, value);
    }

    public static byte[] GetPngBinary(DependencyObject d)
    {
        return (byte[])d.GetValue(PngBinaryProperty);
    }

    public static void SetPngBinary(DependencyObject d, byte[] value)
    {
        d.SetValue(PngBinaryProperty, value);
    }

    public static EventHandler GetCallback(DependencyObject d)
    {
        return (EventHandler)d.GetValue(CallbackProperty);
    }

    public static void SetCallback(DependencyObject d, EventHandler value)
    {
        d.SetValue(CallbackProperty, value);
    }

    private static void OnCallbackChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var callback = GetCallback(d);
        if (callback == null)
        {
            var anime = GetAnimationPngDrawing(d);
            if (anime != null)
            {
                anime.StopAnimation();
                SetAnimationPngDrawing(d, null);
            }
        }
        else
        {
            if (d is Image imageElement)
            {
                var anime = new AnimationPngDrawing();
                SetAnimationPngDrawing(d, anime);
                anime.StartAnimation(callback, imageElement, GetPngBinary(d));
                return;
            }
            // On any target that is not an Image no animation runs; the callback is invoked at
            // once with null sender and null args.
            callback.Invoke(null, null);
        }
    }
}
