/*
 * Behavior for a CustomSlider that holds tooltip settings and handles the slider's
 * PreviewMouseWheel between attach and detach. Placement defaults to TopLeft and ToolTipTemplate
 * defaults to null.
 */
using Microsoft.Xaml.Behaviors;
using PCWidget.View;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PCWidget.View
{
    public partial class SliderThumbToolTipBehavior : Behavior<CustomSlider>
    {
        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.RegisterAttached(
                "Placement",
                typeof(AutoToolTipPlacement),
                typeof(SliderThumbToolTipBehavior),
                new PropertyMetadata(AutoToolTipPlacement.TopLeft));

        /// <summary>
        /// Both are registered as attached properties but are read and written through the
        /// behavior's instance wrappers below. The values are therefore stored on the behavior, not
        /// on the slider.
        /// </summary>
        public static readonly DependencyProperty ToolTipTemplateProperty =
            DependencyProperty.RegisterAttached(
                "ToolTipTemplate",
                typeof(DataTemplate),
                typeof(SliderThumbToolTipBehavior));

        protected override void OnAttached()
        {
            //ワイルドカードで全部引っかかってしまうため
            AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
        }

        /// <summary>
        /// Removing the handler on detach stops the slider from calling into a behavior that no
        /// longer belongs to it.
        /// </summary>
        protected override void OnDetaching()
        {
            //ワイルドカードで全部引っかかってしまうため
            AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
        }

        /// <summary>
        /// ツールチップの表示位置
        /// もし、MenuやListBoxで使うならNONEの使用を非推奨
        /// ジャマとなり、内容物が見えなくなる可能性が高いため
        /// </summary>
        public AutoToolTipPlacement Placement
        {
            get => (AutoToolTipPlacement)GetValue(PlacementProperty);
            set => SetValue(PlacementProperty, value);
        }

        /// <summary>
        /// ToolTipのテンプレート
        /// </summary>
        public DataTemplate ToolTipTemplate
        {
            get => (DataTemplate)GetValue(ToolTipTemplateProperty);
            set => SetValue(ToolTipTemplateProperty, value);
        }
    }
}
