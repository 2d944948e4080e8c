/*
 * Maps the selected lighting effect mode to its template: PRESET, CUSTOM and OFF each use the
 * resource key in the matching property. An item that is not a LIGHTHING_EFFECT_MODE, any other
 * mode value, or a container that is not a FrameworkElement falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using PCWidget.ViewModel;

namespace PCWidget.Utility;

// Illumination効果のSelectが選択されたときのTemplate
internal class KeyboardIlluminationLightEffectComboboxTemplateSelector: DataTemplateSelector
{
    public string? PresetTemplate   { get; set; }
    public string? CustomTemplate   { get; set; }
    public string? OffTemplate      { get; set; }

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if(item is LIGHTHING_EFFECT_MODE type)
        {
            if(container is FrameworkElement fe)
            {
                switch (type)
                {
                    case LIGHTHING_EFFECT_MODE.PRESET:
                        return fe.TryFindResource(this.PresetTemplate) as DataTemplate;

                    case LIGHTHING_EFFECT_MODE.CUSTOM:
                        return fe.TryFindResource(this.CustomTemplate) as DataTemplate;

                    case LIGHTHING_EFFECT_MODE.OFF:
                        return fe.TryFindResource(this.OffTemplate) as DataTemplate;
                }
            }
        }
        return base.SelectTemplate(item, container);
    }
}
