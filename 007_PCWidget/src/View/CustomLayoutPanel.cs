/*
 * Panel that measures every child against the full space it is given but reports a zero desired
 * size for itself. It then places every child at its top-left corner at the child's own desired
 * size, so the children overlap. ToString names the panel and counts its children for debugging.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    // カスタムのパネルを定義。
    public class CustomLayoutPanel : Panel
    {
        public string PanelName { get; set; }

        protected override Size MeasureOverride(Size availableSize)
        {
            Size desiredSize = new Size();
            // すべての子コントロールのMesureメソッドを呼ぶ。
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(availableSize);
            }

            return desiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var desiredSize = new Size();
            // すべての子コントロールのArrangeメソッドを呼ぶ。
            foreach (UIElement child in InternalChildren)
            {
                child.Arrange(new Rect(new Point(), child.DesiredSize));
            }

            return desiredSize;
        }

        /// <summary>
        /// デバック用
        /// パネルであるか、および、子コレクションの総数を表示する
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"[{PanelName}　内包要素数{Children.Count}]";
        }

    }
}
