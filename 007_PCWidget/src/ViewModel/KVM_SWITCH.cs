/*
 * Five values from 1 to 5; SYNC_OFF is 5, not 0, so a zero-initialized field matches no member.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<KVM_SWITCH>))]
    public enum KVM_SWITCH : uint
    {
        HDMI_1_SYNC = 0x01,
        HDMI_2_SYNC = 0x02,
        DP_SYNC = 0x03,
        USB_C_SYNC = 0x04,
        SYNC_OFF = 0x05
    }
}
