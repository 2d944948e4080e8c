/*
 * Behavior for a ScrollViewer whose attach and detach steps only call the base Behavior, so
 * attaching it changes no scrolling.
 */
using Microsoft.Xaml.Behaviors;
using PCWidget.Common;
using PCWidget.Models.Communication;
using PCWidget.Models.Communication.Google;
using PCWidget.Resource;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    public class ScrollViewerWheelScrollBehavior : Behavior<ScrollViewer>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
    }
}
