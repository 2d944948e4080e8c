/*
 * KeyboardKeyItem is a KeyItem that adds no state of its own. Its constructors pass layout info
 * and the changed and editing flags straight to the base, and DefaultInstance builds a placeholder
 * key.
 */
using System.Windows.Controls;
using PCWidget.Communication;
using PCWidget.Properties;
using PCWidget.View;
using PCWidget.ViewModel;
using static PCWidget.View.KeyboardAssign;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// KeyboardKeyItem
    /// </summary>
    public class KeyboardKeyItem : KeyItem
    {
        public KeyboardKeyItem():base()
        {
        }

        public KeyboardKeyItem(KeyboardLayoutInfo info,bool isChanged = false, bool isEditing = false)
            : base(info, isChanged, isEditing) 
        {
        }

        public static KeyboardKeyItem DefaultInstance(bool isSelected = false)
        {
            // Each call builds a fresh item: a RELEASE key labeled "?", on the standard layer with
            // an undefined USB location, usable for both keyboard and mouse.
            var item = new KeyboardKeyItem(
                new KeyboardLayoutInfo(
                    STANDARD_KEY.RELEASE,
                    new[]
                    {
                        new KeyLabelInfo("?", null, false, 0d)
                    },
                    KEYSIZE.KEY36,
                    KEYBOARD_LAYER.STANDARD,
                    USB_KEY_LOCATION_TABLE.UNDEFINED,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    Orientation.Horizontal
                    )
                {
                    // The object initializer runs after the KeyboardLayoutInfo constructor, so
                    // AssignKeySize is KEY_E28 even though KEY36 is passed as the size argument.
                    AssignKeySize = KEYSIZE.KEY_E28
                }
                );
            // Selection is set after construction because the base constructor takes only info and
            // the changed and editing flags.
            item.IsSelected = isSelected;
            return item;
        }
    }
}
