/*
 * Slider that keeps its template's Thumb in the public thumb field, taken from the Track that must
 * be its first visual child. Otherwise the field is left as it was.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace PCWidget.View
{
    public class CustomSlider : Slider
    {
        public Thumb thumb;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var track = VisualTreeHelper.GetChild(this, 0) as Track;
            if (track is null) return;

            // サム本体を取っとく
            thumb = track.Thumb;
        }
    }
}
