/*
 * Picks a DataTemplate by color SKU, looking up the resource key held in FNCOrangeTemplate for
 * Orange and in BlankTemplate for any other SKU.
 */
using System.Windows;
using System.Windows.Controls;
using PCWidget.Communication;

namespace PCWidget.Utility
{
    public class MouseModelContentsSelector : DataTemplateSelector
    {
        public string BlankTemplate { get; set; }
        public string FNCOrangeTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var elemnt = container as FrameworkElement;
            if (elemnt != null && item is COLOR_SKU)
            {
                var sKU = (COLOR_SKU)item;
                if (sKU == COLOR_SKU.Orange)
                {
                    // TryFindResource gives null for a missing key, so a wrong key leaves no
                    // template instead of throwing.
                    return elemnt.TryFindResource(FNCOrangeTemplate) as DataTemplate;
                }
                return elemnt.TryFindResource(BlankTemplate) as DataTemplate;
            }

            // Other items or containers use the default selection.
            return base.SelectTemplate(item, container);
        }
    }
}
