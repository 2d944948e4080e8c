/*
 * Chooses a template for a key silk object from which of its text and image fields are filled. A
 * non-empty SilkString with an image gets StringAndImageTemplate, which takes priority over any
 * secondary strings. With one of SilkString1 to SilkString3 set, it gets StringAndStringTemplate,
 * and otherwise StringTemplate. Without SilkString, an image alone selects ImageTemplate. An
 * object with neither a string nor an image falls back to the base selector, as does any other
 * item.
 */
using System.Windows;
using System.Windows.Controls;
using PCWidget.ViewModel;

namespace PCWidget.Utility;

public class KeyboardButtonSilkSelector: DataTemplateSelector
{
    public string? StringTemplate           { get; set; }
    public string? ImageTemplate            { get; set; }
    public string? BlankTemplate            { get; set; }
    public string? StringAndImageTemplate   { get; set; }
    public string? StringAndStringTemplate  { get; set; }
    public string? ImageContentsTemplate    { get; set; }

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if (container is FrameworkElement fe)
        {
            if (item is KeyboardMouseSilkObject obj)
            {
                return GetSilkObjectTemplate(fe, item, obj);
            }
        }

        return base.SelectTemplate(item, container);
    }

    private DataTemplate? GetSilkObjectTemplate(FrameworkElement elementContainer, object item, KeyboardMouseSilkObject obj)
    {
        if (!string.IsNullOrEmpty(obj.SilkString))
        {
            if (obj.SilkImage != null)
            {
                return elementContainer.TryFindResource(this.StringAndImageTemplate) as DataTemplate;
            }

            if (!string.IsNullOrEmpty(obj.SilkString1) || !string.IsNullOrEmpty(obj.SilkString2) || !string.IsNullOrEmpty(obj.SilkString3))
            {
                return elementContainer.TryFindResource(this.StringAndStringTemplate) as DataTemplate;
            }

            return elementContainer.TryFindResource(this.StringTemplate) as DataTemplate;
        }
        else
        {
            if (obj.SilkImage != null)
            {
                return elementContainer.TryFindResource(this.ImageTemplate) as DataTemplate;
            }
        }

        return base.SelectTemplate(item, elementContainer);
    }
}
