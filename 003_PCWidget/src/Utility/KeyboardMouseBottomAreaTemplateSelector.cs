/*
 * Selects the template for the bottom area from the runtime type of its content. Volume knob,
 * mouse keybind, keyboard keybind, performance and illumination content each map to the resource
 * key in their property. The tests run in this order and the first match wins, so an item matching
 * more than one test gets the earliest one, with the volume knob test ahead of the keyboard
 * keybind test. Other items, or a container that is not a FrameworkElement, fall back to the base
 * selector.
 */
using System.Windows;
using System.Windows.Controls;
using PCWidget.ViewModel;

namespace PCWidget.Utility;

public class KeyboardMouseBottomAreaTemplateSelector: DataTemplateSelector
{
    public string? MouseKeybindTemplate               { get; set; }
    public string? KeyboardKeybindTemplate            { get; set; }
    public string? KeyboardKeybindVolumeKnobTemplate  { get; set; }
    public string? KeyboardPerformanceTemplate        { get; set; }
    public string? KeyboardIlluminationTemplate       { get; set; }

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if (container is FrameworkElement fe)
        {
            if (item is KeybindVolumeKnobContent)
            {
                return fe.TryFindResource(this.KeyboardKeybindVolumeKnobTemplate) as DataTemplate;
            }
            
            if (item is MouseKeybindContent)
            {
                return fe.TryFindResource(this.MouseKeybindTemplate) as DataTemplate;
            }

            if (item is KeyboardKeybindContent)
            {
                return fe.TryFindResource(this.KeyboardKeybindTemplate) as DataTemplate;
            }

            if (item is KeyboardPerformanceContent)
            {
                return fe.TryFindResource(this.KeyboardPerformanceTemplate) as DataTemplate;
            }

            if (item is KeyboardIlluminationContent)
            {
                return fe.TryFindResource(this.KeyboardIlluminationTemplate) as DataTemplate;
            }
        }

        return base.SelectTemplate(item, container);
    }
}
