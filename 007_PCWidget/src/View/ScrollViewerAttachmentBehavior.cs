/*
 * Attached ScrollViewerWheelMode that changes how the mouse wheel acts on the first ScrollViewer
 * below an element. None swallows wheel input, while VerticalOnly and HorizontalOnly turn each
 * notch into one line step in that direction. Each handler marks PreviewMouseWheel handled, so the
 * ScrollViewer's own wheel scrolling never runs.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PCWidget.View
{
    public static class ScrollViewerAttachmentBehavior
    {
        /// <summary>
        /// The callback fires only when the value changes, so setting None on an element still at
        /// its None default adds no handler. Each later change adds another handler without
        /// removing the earlier one.
        /// </summary>
        public static readonly DependencyProperty ScrollViewerWheelModeProperty =
           DependencyProperty.RegisterAttached(
               "ScrollViewerWheelMode",
               typeof(ScrollViewerWheelMode),
               typeof(DependencyObject),
               new PropertyMetadata(
                   ScrollViewerWheelMode.None,
                   async (d, e) =>
                   {
                       // null確認
                       var sv = d.GetChildOfType<ScrollViewer>();
                       // The search covers only descendants, so attaching this directly to a
                       // ScrollViewer finds an inner one or nothing. The visual tree must already
                       // exist when the value is set.
                       if (sv is null) return;

                       // Loadedの場合はすでに複数Getが完了してしまい処理が失敗する可能性があるため、
                       // Delayを通すことで保証する
                       await Task.Delay(100);
                       switch((ScrollViewerWheelMode)e.NewValue)
                       {
                           case ScrollViewerWheelMode.None:
                               sv.PreviewMouseWheel += (s, e) => e.Handled = true;
                               break;
                           case ScrollViewerWheelMode.VerticalOnly:
                               sv.PreviewMouseWheel += (s, e) =>
                               {
                                   // A positive Delta means the wheel moved away from the user. A
                                   // zero Delta scrolls nothing but is still marked handled.
                                   if (e.Delta > 0) sv.LineUp();
                                   else if (e.Delta < 0) sv.LineDown();
                                   e.Handled = true;
                               };
                               break;
                           case ScrollViewerWheelMode.HorizontalOnly:
                               sv.PreviewMouseWheel += (s, e) =>
                               {
                                   if (e.Delta > 0) sv.LineLeft();
                                   else if (e.Delta < 0) sv.LineRight();
                                   e.Handled = true;
                               };
                               break;
                           default:
                               break;
                       }
                   }));


        public static ScrollViewerWheelMode GetScrollViewerWheelMode(DependencyObject obj)
        {
            return (ScrollViewerWheelMode)obj.GetValue(ScrollViewerWheelModeProperty);
        }

        public static void SetScrollViewerWheelMode(DependencyObject obj, ScrollViewerWheelMode value)
        {
            obj.SetValue(ScrollViewerWheelModeProperty, value);
        }

        public static T GetChildOfType<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;

            // Searches depth-first in child order: child 0 and its whole subtree are checked
            // before child 1, and the first match wins. A null input or no match returns null.
            for(int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj);i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result is not null) return result;
            }

            return null;
        }
    }
}
