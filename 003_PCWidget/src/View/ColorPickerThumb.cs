/*
 * A Thumb whose automation peer reports an empty string as its localized control type, so UI
 * Automation clients get no control-type name for it while its thumb behavior stays unchanged.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PCWidget.View
{
    public class ColorPickerThumb : Thumb
    {
        public class ColorPickerThumbAutomationPeer : ThumbAutomationPeer
        {
            public ColorPickerThumbAutomationPeer(Thumb owner)
                : base(owner)
            {
            }

            protected override string GetLocalizedControlTypeCore()
            {
                return string.Empty;
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new ColorPickerThumbAutomationPeer(this);
        }
    }
}
