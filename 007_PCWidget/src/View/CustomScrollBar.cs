/*
 * Scroll bar that wires its own Scroll event to one handler each time its template is applied.
 * Removing the handler first keeps a single subscription however often the template is reapplied.
 */
using PCWidget.Common;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PCWidget.View
{
    public partial class CustomScrollBar : ScrollBar
    {
        public override void OnApplyTemplate()
        {
            // イベント削除
            this.Scroll -= CustomScrollBar_Scroll;

            // イベント追加
            this.Scroll += CustomScrollBar_Scroll;

            base.OnApplyTemplate();
        }
    }
}
