/*
 * Picks the tile template from the key type of keyboard or mouse tile content, looking each
 * template up by the resource key held in the matching property. Single keys map to the small or
 * large single-slot template, and key combinations map to the multi-slot one. NO_FUNCTION maps to
 * the text template, and for keyboard tiles DEFAULT_FUNCTION does too. Consumer keys are shown
 * large only while their first slot holds the value currently being edited. Key types not listed
 * in a switch fall through to the next test and finally to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using PCWidget.Communication;
using PCWidget.ViewModel;

namespace PCWidget.Utility;

/// <summary>
/// キーバインドタイルの表示データに合わせ、DataTemplateを切り替える
/// </summary>
public class KeybindTileKeysTemplateSelector: DataTemplateSelector
{
    public string? SmallSingleSlotTemplate  { get; set; }
    public string? LargeSingleSlotTemplate  { get; set; }
    public string? MultiSlotTemplate        { get; set; }
    public string? TextTemplate             { get; set; }

    /// <summary>
    /// DataTemplateを選択します。
    /// </summary>
    /// <param name="item">ビューにバインドされたオブジェクト</param>
    /// <param name="container">アイテムを表示するビューコンテナ</param>
    public override DataTemplate? SelectTemplate(object? item, DependencyObject container)
    {
        if (container is FrameworkElement fe)
        {
            // For keyboard tiles, standard and special keys use the small slot template, while
            // mouse buttons and macros use the large one.
            if (item is KeyboardKeybindTileKeysContent keyboardContent)
            {
                switch (keyboardContent.KeyType)
                {
                    case USER_KEY_TYPE.STANDARD_KEY:
                    case USER_KEY_TYPE.SPECIAL_KEY:
                        return fe.TryFindResource(this.SmallSingleSlotTemplate) as DataTemplate;

                    case USER_KEY_TYPE.MOUSE_BUTTON:
                    case USER_KEY_TYPE.MACRO_KEY:
                        return fe.TryFindResource(this.LargeSingleSlotTemplate) as DataTemplate;

                    case USER_KEY_TYPE.CONSUMER_KEY:
                        // A null first slot compares unequal, so the tile gets TextTemplate. A
                        // consumer key whose first slot has silk type KEYBIND_CURRENT_EDIT_VALUE
                        // gets LargeSingleSlotTemplate.
                        if(keyboardContent.KeyCode1Content?.SilkType == SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE)
                        {
                            return fe.TryFindResource(this.LargeSingleSlotTemplate) as DataTemplate;
                        }
                        return fe.TryFindResource(this.TextTemplate) as DataTemplate;
                        

                    case USER_KEY_TYPE.NO_FUNCTION:
                        return fe.TryFindResource(this.TextTemplate) as DataTemplate;

                    case USER_KEY_TYPE.COMBINE_KEY:
                        return fe.TryFindResource(this.MultiSlotTemplate) as DataTemplate;


                    case USER_KEY_TYPE.DEFAULT_FUNCTION:
                        return fe.TryFindResource(this.TextTemplate) as DataTemplate;
                }
            }

            if (item is MouseKeybindTileKeysContent mouseContent)
            {
                switch (mouseContent.KeyType)
                {
                    // MODIFY_KEY selects no template here and leaves the decision to the base
                    // selector. DEFAULT_FUNCTION, and any other type not listed for mouse tiles,
                    // is left to the base selector as well.
                    case USER_KEY_TYPE.MODIFY_KEY:                      
                        break;

                    case USER_KEY_TYPE.MOUSE_BUTTON:
                        return fe.TryFindResource(this.LargeSingleSlotTemplate) as DataTemplate;

                    case USER_KEY_TYPE.CONSUMER_KEY:
                        if(mouseContent.KeyCode1Content?.SilkType == SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE)
                        {
                            return fe.TryFindResource(this.LargeSingleSlotTemplate) as DataTemplate;
                        }
                        return fe.TryFindResource(this.TextTemplate) as DataTemplate;

                    case USER_KEY_TYPE.NO_FUNCTION:
                        return fe.TryFindResource(this.TextTemplate) as DataTemplate;

                    case USER_KEY_TYPE.COMBINE_KEY:
                        return fe.TryFindResource(this.MultiSlotTemplate) as DataTemplate;
                }
            }
        }
        return base.SelectTemplate(item, container);
    }
}
