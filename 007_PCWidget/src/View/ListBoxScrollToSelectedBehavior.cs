/*
 * Behavior for a ListBox that handles SelectionChanged from attach to detach. It subscribes in
 * OnAttached and unsubscribes in OnDetaching, so the list stops calling into a detached behavior.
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
    public partial class ListBoxScrollToSelectedBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            //選択イベント
            AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
        }

        protected override void OnDetaching()
        {
            //選択イベント
            AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
        }
    }
}
