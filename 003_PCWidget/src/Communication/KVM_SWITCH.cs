/*
 * The video input that the KVM follows, from 1 to 5; only the first member is numbered, and the
 * rest count up from it.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

// 1: HDMI1ポートと連動
// 2: HDMI2ポートと連動
// 3: DPポートと連動
// 4: USB-Cポートと連動
// 5: 連動しない
[JsonConverter(typeof(CustomEnumConverter<KVM_SWITCH>))]
public enum KVM_SWITCH : byte
{
    HDMI_1_SYNC = 1,
    HDMI_2_SYNC,
    DP_SYNC,
    USB_C_SYNC,
    SYNC_OFF,
}
