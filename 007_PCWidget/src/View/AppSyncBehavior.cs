/*
 * Behavior for a StackPanel whose attach and detach steps only defer to the base Behavior, so
 * attaching it wires up nothing of its own.
 */
using Microsoft.Xaml.Behaviors;
using PCWidget.Common;
using PCWidget.Models.Communication;
using PCWidget.Models.Communication.Google;
using PCWidget.Resource;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    public class AppSyncBehavior : Behavior<StackPanel>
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
