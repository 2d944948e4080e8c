/*
 * A uint on/off switch serialized via CustomEnumConverter; a zero-initialized field reads OFF.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<ADAPTIVE_SYNC_VRR>))]
    public enum ADAPTIVE_SYNC_VRR : uint { 
        OFF = 0x00,
        ON  = 0x01
    }
}
