/*
 * Byte codes for five buttons, 1 to 5, JSON-converted via CustomEnumConverter; each member's
 * Display Order equals its value, so sorting by either gives the same list.
 */
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<BUTTONS>))]
public enum BUTTONS : byte
{
    [Display(Order = 1)] LEFT_BUTTON = 0x01,
    [Display(Order = 2)] RIGHT_BUTTON = 0x02,
    [Display(Order = 3)] MIDDLE_BUTTON = 0x03,
    [Display(Order = 4)] SIDE_BUTTON1 = 0x04,
    [Display(Order = 5)] SIDE_BUTTON2 = 0x05,
}
