/*
 * Wraps a 16-bit monitor parameter value and decides whether a given low-byte setting is grayed
 * out. Bit 128 of HighByte flags that grayout information is present. A HighByte of exactly 128
 * grays out the whole control, while other bits mark individual options by their position in the
 * supported option list. Preset modes use their own checker.
 */
using PCWidget.Model;
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PCWidget.Communication
{
    public class MonitorValueUnion : ValueUnionBase
    {
        private static readonly Dictionary<string, IGrayoutChecker> customGrayoutCheckers =
            new Dictionary<string, IGrayoutChecker>
            {
                // プリセットモードは個数が可変なので独自実装
                {"PRESET_MODES", new PresetModeGrayoutChecker() },
            };

        private const uint MiddlePaneGrayoutValue = 128;
        protected override int SeparateBit => 8; // Lowと区切るビット数
        /// <summary>
        /// Tests bit 7 only; for example, HighByte 0x82 has the flag and 0x02 does not.
        /// </summary>
        private bool GrayoutFlag => (HighByte & MiddlePaneGrayoutValue) == MiddlePaneGrayoutValue;

        public MonitorValueUnion(ushort field) : base(field)
        {
        }

        public MonitorValueUnion(Enum enumValue)
            : this(Convert.ToUInt16(enumValue, System.Globalization.CultureInfo.InvariantCulture))
        {
        }

        public bool IsGrayout(MccsCommand command, byte setLowByte)
        {
            if (!GrayoutFlag) return false;            
            // The flag alone, with no option bits, means every option is grayed out.
            if (HighByte == MiddlePaneGrayoutValue) return true;

            var v = customGrayoutCheckers.FirstOrDefault(c => c.Key == command.VcpCodeEnumString);
            if (v.Value != null)
            {
                return v.Value.IsGrayout(command, setLowByte);
            }

            List<Enum> enums = MonitorDeviceConfig.GetSupportedVcpParameter(
                command.VcpCodeEnumString, (CAPABILITY_STRING_MODEL?)command.TargetDevice.Model);

            // For example, with options [0x01, 0x03, 0x05] and setLowByte 0x03, the index is 1 and
            // the mask is 2. HighByte 0x82 then reports grayout and 0x81 does not.
            var selectingItem = enums.FirstOrDefault(g => Convert.ToByte(g) == setLowByte);
            if (selectingItem != null)
            {
                int mask = 1 << Array.IndexOf(enums.ToArray(), selectingItem);
                return (HighByte & mask) == mask;
            }
            return false;
        }

        /// <summary>
        /// Hexadecimal without padding; for example, 0x01A2 gives "1A2".
        /// </summary>
        public override string ToString() => Field.ToString("X");
    }

    public class MccsParam
    {
        public MccsParam()
        {

        }
    }
}
