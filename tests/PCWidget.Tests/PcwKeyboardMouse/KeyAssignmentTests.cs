using System;
using System.Text.Json;
using PCWidget.Communication;
using PCWidget.Utility;
using PCWidget.View;
using PCWidget.ViewModel;
using Xunit;

namespace PCWidget.Tests.PcwKeyboardMouse;

// Theory rows hold member names: xunit does not discover rows that hold enums of the PCWidget
// assembly.
public class KeyAssignmentTests
{
    // A key assignment goes to the keyboard with the assign type's number read as the device key
    // type (KeyboardKeybindSettings.UpdateKeySettingItem, Assign.Value).
    [Theory]
    [InlineData(nameof(KeyboardAssign.ASSIGN_TYPE.KEY), nameof(USER_KEY_TYPE.STANDARD_KEY))]
    [InlineData(nameof(KeyboardAssign.ASSIGN_TYPE.MOUSE), nameof(USER_KEY_TYPE.MOUSE_BUTTON))]
    [InlineData(nameof(KeyboardAssign.ASSIGN_TYPE.MEDIA), nameof(USER_KEY_TYPE.CONSUMER_KEY))]
    [InlineData(nameof(KeyboardAssign.ASSIGN_TYPE.SHORTCUT), nameof(USER_KEY_TYPE.COMBINE_KEY))]
    [InlineData(nameof(KeyboardAssign.ASSIGN_TYPE.MACRO), nameof(USER_KEY_TYPE.MACRO_KEY))]
    [InlineData(nameof(KeyboardAssign.ASSIGN_TYPE.DISABLE), nameof(USER_KEY_TYPE.NO_FUNCTION))]
    [InlineData(nameof(KeyboardAssign.ASSIGN_TYPE.DEFAULT), nameof(USER_KEY_TYPE.DEFAULT_FUNCTION))]
    public void AssignTypeIsSentAsTheDeviceKeyType(string assignType, string keyType)
    {
        var value = (byte)Enum.Parse<KeyboardAssign.ASSIGN_TYPE>(assignType);

        Assert.True(Enum.TryParse<USER_KEY_TYPE>(Convert.ToString(value), out var sent));
        Assert.Equal(Enum.Parse<USER_KEY_TYPE>(keyType), sent);
    }

    // Media and mouse choices go to the keyboard as their own value in KeyCode1, and the device's
    // defaults come back as those codes (KeyboardKeybindSettings.CreateDefaultSettings).
    [Theory]
    [InlineData(nameof(KeyboardAssign.MEDIA_SELECT_TYPE.PLAY_PAUSE), (byte)CONSUMER_KEY.PLAY_PAUSE)]
    [InlineData(nameof(KeyboardAssign.MEDIA_SELECT_TYPE.STOP), (byte)CONSUMER_KEY.STOP)]
    [InlineData(nameof(KeyboardAssign.MEDIA_SELECT_TYPE.PRE_TRACK), (byte)CONSUMER_KEY.PRE_TRACK)]
    [InlineData(nameof(KeyboardAssign.MEDIA_SELECT_TYPE.NEXT_TRACK), (byte)CONSUMER_KEY.NEXT_TRACK)]
    [InlineData(nameof(KeyboardAssign.MEDIA_SELECT_TYPE.MUTE), (byte)CONSUMER_KEY.MUTE)]
    [InlineData(nameof(KeyboardAssign.MEDIA_SELECT_TYPE.VOL_DEC), (byte)CONSUMER_KEY.VOL_DEC)]
    [InlineData(nameof(KeyboardAssign.MEDIA_SELECT_TYPE.VOL_INC), (byte)CONSUMER_KEY.VOL_INC)]
    [InlineData(nameof(KeyboardAssign.MOUSE_SELECT_TYPE.LEFT), (byte)MOUSE_BUTTON.MOUSE_LEFT_BUTTON_CLICK)]
    [InlineData(nameof(KeyboardAssign.MOUSE_SELECT_TYPE.RIGHT), (byte)MOUSE_BUTTON.MOUSE_RIGHT_BUTTON_CLICK)]
    [InlineData(nameof(KeyboardAssign.MOUSE_SELECT_TYPE.MIDDLE), (byte)MOUSE_BUTTON.MOUSE_MIDDLE_BUTTON_CLICK)]
    [InlineData(nameof(KeyboardAssign.MOUSE_SELECT_TYPE.SIDE1), (byte)MOUSE_BUTTON.MOUSE_4TH_BUTTON_CLICK)]
    [InlineData(nameof(KeyboardAssign.MOUSE_SELECT_TYPE.SIDE2), (byte)MOUSE_BUTTON.MOUSE_5TH_BUTTON_CLICK)]
    public void MediaAndMouseChoicesAreTheDeviceCodes(string choice, byte code)
    {
        Enum value = Enum.TryParse<KeyboardAssign.MEDIA_SELECT_TYPE>(choice, out var media) ? media : Enum.Parse<KeyboardAssign.MOUSE_SELECT_TYPE>(choice);

        Assert.Equal(code, Convert.ToByte(value));
    }

    // Profiles are saved and exported with key locations written by name: every location must
    // keep its one name, which a second name for the same value would take over.
    [Fact]
    public void EveryKeyLocationIsSavedUnderItsOwnName()
    {
        foreach (var name in Enum.GetNames<USB_KEY_LOCATION_TABLE>())
        {
            var json = JsonSerializer.Serialize(Enum.Parse<USB_KEY_LOCATION_TABLE>(name));

            Assert.Equal($"\"{name}\"", json);
            Assert.Equal(Enum.Parse<USB_KEY_LOCATION_TABLE>(name), JsonSerializer.Deserialize<USB_KEY_LOCATION_TABLE>(json));
        }
    }

    // A key's visual status uses the same bits as KeyVisualChangeConverter: selected 2, editing 4.
    [Fact]
    public void SelectedAndEditingKeysGetTheirOwnVisualStatus()
    {
        Assert.Equal(KeyVisualStatus.DefaultSelectedRest, new KeyItem { IsSelected = true }.ConvertKeyVisualStatus());
        Assert.Equal(KeyVisualStatus.DefaultEditingRest, new KeyItem { IsEditing = true }.ConvertKeyVisualStatus());
    }
}
