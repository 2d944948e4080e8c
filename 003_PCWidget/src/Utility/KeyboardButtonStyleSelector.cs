/*
 * Selects a Style for a keyboard button view model or a key silk object. When ImageContents is
 * set, the key in ImageContentsTemplate is used; otherwise the key in LabelTemplate is used. The
 * found resource is cast to Style, so a key naming anything else yields null, and other items go
 * to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using PCWidget.ViewModel;

namespace PCWidget.Utility;

public class KeyboardButtonStyleSelector: StyleSelector
{
    public string? LabelTemplate          { get; set; }
    public string? ImageContentsTemplate  { get; set; }

    public override Style? SelectStyle(object item,DependencyObject container)
    {
        if (container is FrameworkElement fe)
        {
            if (item is KeyboardButtonViewModelBase obj)
            {
                if (obj.ImageContents != null)
                {
                    return fe.TryFindResource(this.ImageContentsTemplate) as Style;
                }
                return fe.TryFindResource(this.LabelTemplate) as Style;
            }

            if (item is KeyboardMouseSilkObject obj0)
            {
                if(obj0.ImageContents != null)
                {
                    return fe.TryFindResource(this.ImageContentsTemplate) as Style;
                }
                return fe.TryFindResource(this.LabelTemplate) as Style;
            }
        }

        return base.SelectStyle(item, container);
    }
}
