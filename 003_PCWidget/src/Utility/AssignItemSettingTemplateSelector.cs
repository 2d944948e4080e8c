/*
 * Picks the DataTemplate for a key-assignment settings row by looking up, from the container
 * element, a resource key held in one of its string properties. The choice depends first on
 * whether the row's default item is a mouse key or a keyboard key. It then depends on the
 * assignment type, a raw value cast to that device's ASSIGN_TYPE enum. Lookups use
 * TryFindResource, so a missing key gives null rather than an exception.
 */
using System.Windows;
using System.Windows.Controls;
using PCWidget.View;
using PCWidget.ViewModel;

namespace PCWidget.Utility;

public class AssignItemSettingTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// Each property holds a resource key, not a template; the key is resolved against the
    /// container's resource scope each time a template is selected.
    /// </summary>
    public string BlankTemplate { get; set; }
    public string DefaultItemTemplate { get; set; }
    public string KeyItemTemplate { get; set; }
    public string VolumeSettingTemplate { get; set; }
    public string ShortcutTemplate { get; set; }
    public string MacroTemplate { get; set; }
    public string MouseTemplate { get; set; }
    public string MediaKeyTemplate { get; set; }
    public string NoFunctionTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Without a FrameworkElement there is no resource scope to search, so no template is
        // chosen.
        if (container is not FrameworkElement ele)
        {
            return null;
        }

        if (item is not AssignedKeySettingItem item2)
        {
            return ele.TryFindResource(BlankTemplate) as DataTemplate;
        }
            
        if (item2.DefaultItem is MouseKeyItem)
        {
            // The stored value is cast straight to the mouse enum; a value outside the listed
            // cases falls through the switch and ends at the default return.
            var type = (MouseAssign.ASSIGN_TYPE)item2.AssignItem.TypeInfo.AssignType.Value;
            switch (type)
            {
                case MouseAssign.ASSIGN_TYPE.MOUSE:
                    return ele.TryFindResource(MouseTemplate) as DataTemplate;

                case MouseAssign.ASSIGN_TYPE.KEYBOARD:
                    return ele.TryFindResource(KeyItemTemplate) as DataTemplate;

                case MouseAssign.ASSIGN_TYPE.MEDIA:
                    return ele.TryFindResource(MediaKeyTemplate) as DataTemplate;

                case MouseAssign.ASSIGN_TYPE.DISABLE:
                case MouseAssign.ASSIGN_TYPE.DEFAULT:
                    return ele.TryFindResource(NoFunctionTemplate) as DataTemplate;
            }
        }
        else if (item2.DefaultItem is KeyboardKeyItem)
        {
            var type = (KeyboardAssign.ASSIGN_TYPE)item2.AssignItem.TypeInfo.AssignType.Value;
            switch (type)
            {
                case KeyboardAssign.ASSIGN_TYPE.KEY:
                case KeyboardAssign.ASSIGN_TYPE.DEFAULT:
                {
                    var keyLocationNo = (item2.DefaultItem.KeyLayoutInfo as KeyboardLayoutInfo)?.LocationNo;
                    // Location number 87 gets the volume template whether its type is KEY or
                    // DEFAULT.
                    if (keyLocationNo == 87)
                    {
                        return ele.TryFindResource(VolumeSettingTemplate) as DataTemplate;
                    }
                    return type == KeyboardAssign.ASSIGN_TYPE.KEY 
                        ? ele.TryFindResource(KeyItemTemplate) as DataTemplate
                        : ele.TryFindResource(DefaultItemTemplate) as DataTemplate;
                }

                case KeyboardAssign.ASSIGN_TYPE.MACRO:
                    return ele.TryFindResource(MacroTemplate) as DataTemplate;

                case KeyboardAssign.ASSIGN_TYPE.SHORTCUT:
                    return ele.TryFindResource(ShortcutTemplate) as DataTemplate;

                case KeyboardAssign.ASSIGN_TYPE.MOUSE:
                    return ele.TryFindResource(MouseTemplate) as DataTemplate;
                
                case KeyboardAssign.ASSIGN_TYPE.MEDIA:
                    return ele.TryFindResource(MediaKeyTemplate) as DataTemplate;

                case KeyboardAssign.ASSIGN_TYPE.DISABLE:
                    return ele.TryFindResource(NoFunctionTemplate) as DataTemplate;
            }
        }
        // Reached when the default item is neither a mouse nor a keyboard item, or when the type
        // matches no case; returns null.
        return default;
    }
}
