/*
 * Decides whether a key list entry can be chosen for the slot being edited on a mouse keybind, by
 * looking at the other two slots of the current value. A modifier or function key enum is disabled
 * when the same enum value already sits in another slot. Any other enum is disabled when another
 * slot already holds a standard key. The result is true when the bound values are not of the
 * expected types.
 */
using System.Globalization;
using System.Windows.Data;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.ViewModel;

namespace PCWidget.Utility;

/// <summary>
/// キーリストの有効かを確認するコンバーター。
/// バインドしたclassparamのEnumの型と、
/// 未選択スロットの値が重複した場合に、エラーを返却する。
/// </summary>
public class KeybindKeyListEnableConverter: IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Expects at least two bound values; a shorter array throws before any type test runs.
        if(values[0] is MouseKeybindContent content && values[1] is Enum classparam)
        {
            // classparamがKEYCODE_MODIFY or FUNCTION_KEYの場合
            if (classparam is KEYCODE_MODIFY|| classparam is FUNCTION_KEY)
            {
                return !IsExistedSameEnumInUnselectedSlot(content, classparam);
            }
                return !IsExistedStandardKeyInUnselectedSlot(content);
        }

        return true;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)=>
        throw new NotImplementedException();

    /// <summary>
    /// 未選択のスロットに同じEnumが存在するかを確認する
    /// </summary>
    /// <param name="content">キーバインドコンテンツ</param>
    /// <param name="compareEnum">比較するEnum</param>
    /// <returns>重複がある場合のみtrue</returns>
    private static bool IsExistedSameEnumInUnselectedSlot(MouseKeybindContent content, Enum compareEnum)
    {
        // A null slot maps to a null enum, which the Any test skips. Enum.Equals also requires the
        // same enum type, so equal numbers from different enums do not match.
        var Slot = GetUnSelectedSlots(content.SelectedSlot,content.CurrentValueContent).Select(unselected =>
        {
            return unselected?.SilkEnum;
        });

        return Slot.Any(e =>
        {
            return e is not null && e.Equals(compareEnum);
        });
    }

    private static bool IsExistedStandardKeyInUnselectedSlot(MouseKeybindContent content) => 
        GetUnSelectedSlots(content.SelectedSlot, content.CurrentValueContent).Any(IsStandardKey);

    /// <summary>
    /// 未選択のスロットの値を列挙する
    /// </summary>
    /// <param name="selectedSlot"></param>
    /// <param name="slots"></param>
    /// <returns></returns>
    private static IEnumerable<KeyboardMouseSilkObject?> GetUnSelectedSlots(Slots selectedSlot, KeybindTileKeysContent slots)
    {
        // Yields the two slots other than the selected one, so selecting Slot2 yields slots 1 and
        // 3. An unrecognized Slots value yields nothing, which makes both checks false and the
        // converter return true.
        switch (selectedSlot)
        {
            case Slots.Slot1:
                {
                    yield return slots.KeyCode2Content;
                    yield return slots.KeyCode3Content;
                }
                break;
            case Slots.Slot2:
                {
                    yield return slots.KeyCode1Content;
                    yield return slots.KeyCode3Content;
                }
                break;
            case Slots.Slot3:
                {
                    yield return slots.KeyCode1Content;
                    yield return slots.KeyCode2Content;
                }
                break;
            default:
                break;
        }
    }

    private static bool IsStandardKey(KeyboardMouseSilkObject? slotContent)
    {
        // An empty slot has a null SilkEnum and does not count as a standard key.
        if (slotContent?.SilkEnum is null or KEYCODE_MODIFY or FUNCTION_KEY)
        {
            return false;
        }

        return true;
    }
}
