/*
 * Makes Tab move through a DockPanel's direct children from top to bottom on screen. On Loaded,
 * FindTabStopChildren collects the visual children that are visible tab-stop Controls.
 * OrderTabIndex then sorts them by their on-screen height and numbers their TabIndex from 1.
 */
using Microsoft.Xaml.Behaviors;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PCWidget.View
{
    /// <summary>
	/// DockPanelのビヘイビア
	/// </summary>
	public class UpToBottomTabOrderDockPanelBehavior : Behavior<DockPanel>
    {
        /// <summary>
        /// 動作がアタッチされた時
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        /// <summary>
        /// 動作がデタッチされた時
        /// </summary>
        protected override void OnDetaching()
        {
            this.AssociatedObject.Loaded -= AssociatedObject_Loaded;

            base.OnDetaching();
        }

        /// <summary>
        /// DockPanelのタブ移動がdockの順番になるようにする
        /// </summary>
        /// <param name="controls">Dockの順序リスト</param>
        private static void OrderTabIndex(List<Control> controls)
        {
            // Selection-style pass in which each round brings the highest remaining control to
            // slot i; the loop stops one short of the end, so the control left last keeps its
            // existing TabIndex.
            for (var i = 0; i < controls.Count - 1; i++)
            {
                var oneMin = i;
                for (var j = i + 1; j < controls.Count; j++)
                {
                    var org = new Point(0, 0);
                    // Mapping the screen origin into each control gives a smaller Y the lower the
                    // control sits, for example -300 for a control at screen Y 300 against -100 at
                    // Y 100, so the swap moves the higher control into slot oneMin.
                    var poTargetMin = controls[oneMin].PointFromScreen(org);
                    var poTarget = controls[j].PointFromScreen(org);

                    // Top and Bottom docks compare the same way; when the control in slot oneMin
                    // is docked Left or Right, nothing is swapped into that slot.
                    if (DockPanel.GetDock(controls[oneMin]) == Dock.Top)
                    {
                        if (poTargetMin.Y < poTarget.Y)
                        {
                            var tmp = controls[oneMin];
                            controls[oneMin] = controls[j];
                            controls[j] = tmp;
                        }
                    }
                    else if (DockPanel.GetDock(controls[oneMin]) == Dock.Bottom)
                    {
                        if (poTargetMin.Y < poTarget.Y)
                        {
                            var tmp = controls[oneMin];
                            controls[oneMin] = controls[j];
                            controls[j] = tmp;
                        }
                    }
                }
                // oneMin never changes from i, so this numbers slot i as i + 1.
                controls[oneMin].TabIndex = i + 1;
            }
        }

        /// <summary>
        /// タブ移動対象の子要素を抽出する
        /// </summary>
        /// <param name="parent">親要素</param>
        /// <returns>タブ移動対象の子要素</returns>
        private static List<Control> FindTabStopChildren(DependencyObject parent)
        {
            var result = new List<Control>();

            // Get the number of child elements in "parent".
            var children = VisualTreeHelper.GetChildrenCount(parent);

            // Search children.
            for (var i = 0; i < children; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // Only direct visual children are considered; elements that are not Controls, are
                // hidden or are not tab stops keep their TabIndex.
                if (child is Control target && target.IsTabStop && target.IsVisible)
                {
                    result.Add(target);
                }
            }
            return result;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on each Loaded only, so children that are shown, hidden or moved later are not
            // renumbered until the panel loads again.
            OrderTabIndex(FindTabStopChildren(this.AssociatedObject));
        }
    }
}
