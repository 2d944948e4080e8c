/*
 * OFF is 0 and each step adds one; following the minute notes, step n is n × 10 minutes, so
 * __30_00 is 3.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<TIMER>))]
    public enum TIMER : uint
    { 
        OFF      = 0x00,
        __10_00  = 0x01,   //-- 10分
        __20_00  = 0x02,   //-- 20分
        __30_00  = 0x03,   //-- 30分
        __40_00  = 0x04,   //-- 40分
        __50_00  = 0x05,   //-- 50分
        __60_00  = 0x06    //-- 60分
    }
}
