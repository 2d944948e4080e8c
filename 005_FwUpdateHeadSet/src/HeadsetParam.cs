/*
 * Holds headset state as a set of small parameter objects. Each object turns its public byte
 * fields into a fixed-order byte array with GetParam and fills them back from such an array with
 * SetParam, using the same index for each field in both directions. HeadsetParam creates one
 * instance of every nested type in its constructor and implements the same two methods over a
 * 26-byte layout read from and written to the individual setting objects. The
 * AllFunctionSettingsPart1 to Part3 types carry the same fields and initial values as those
 * objects but are separate instances, so writing one does not change the other. No SetParam checks
 * the array length.
 */
namespace FwUpdate_HeadSet
{
    /// <summary>
    /// Implements the same GetParam/SetParam pair as its nested types, but over the individual
    /// setting objects only, so the connect status, firmware version, host select switch, the three
    /// AllFunctionSettings parts and the model's destination, serial number and color never pass
    /// through the outer methods.
    /// </summary>
    public class HeadsetParam : IHeadsetParam
    {
        /// <summary>
        /// One-byte layout; SetParam reads only param[0], so an empty array throws
        /// IndexOutOfRangeException and any further bytes are ignored.
        /// </summary>
        public class __2GHzConnectStatus : IHeadsetParam
        {
            public byte connectionStatus = 1;

            public byte[] GetParam()
            {
                return [connectionStatus];
            }

            public void SetParam(byte[] param)
            {
                connectionStatus = param[0];
            }
        }

        /// <summary>
        /// Five-byte layout: model ID, destination, the serial number as two bytes with the low
        /// byte first, then the color.
        /// </summary>
        public class ModelInfo : IHeadsetParam
        {
            public byte modelID;
            public byte destination = 3;
            public ushort serialNumber = 0x1234;
            public byte modelColor;

            public string ModelName
            {
                get
                {
                    // Maps model IDs 0, 1 and 2 to three fixed names; any other ID, 3 to 255,
                    // falls to the default branch and yields "ignore".
                    switch (modelID)
                    {
                        default:
                            return "ignore";
                        case 0:
                            return "HDX-2959";
                        case 1:
                            return "HDX-2960";
                        case 2:
                            return "HDX-2961";
                    }
                }
            }
            public byte[] GetParam()
            {
                return
                [
                    modelID,
                    destination,
                    (byte)(serialNumber & 0x00FF),          // 下位バイト
                    (byte)((serialNumber & 0xFF00) >> 8),   // 上位バイト
                    modelColor
                ];
            }

            public void SetParam(byte[] param)
            {
                modelID = param[0];
                destination = param[1];
                // Rebuilds the serial number in the same order GetParam wrote it, with param[3] as
                // the high byte, so [.., .., 0x34, 0x12, ..] gives 0x1234 again; the array needs
                // at least five bytes or SetParam throws after earlier fields were already set.
                serialNumber = (ushort)((param[3] << 8) | param[2]);
                modelColor = param[4];
            }
        }

        /// <summary>
        /// Packs each side's version into one 32-bit word, with major in bits 0 to 7, minor in bits
        /// 8 to 19 and build in bits 20 to 31. The rx word fills bytes 0 to 3 and the tx word bytes
        /// 4 to 7, each low byte first.
        /// </summary>
        public class FwVersion : IHeadsetParam
        {
            public byte rxMajorVersion = 0x0012;
            /// <summary>
            /// Minor and build are ushort but only their low 12 bits survive GetParam, so a value
            /// above 0xFFF such as 0x1234 comes back from a round trip as 0x234.
            /// </summary>
            public ushort rxMinorVersion = 0x0234;
            public ushort rxBuildVersion = 0x0561;
            public byte txMajorVersion = 0x0034;
            public ushort txMinorVersion = 0x0456;
            public ushort txBuildVersion = 0x0783;

            /// <summary>
            /// With the initial rx values, build 0x561 shifted by 20 gives 0x56100000, minor 0x234
            /// shifted by 8 gives 0x23400, and OR-ing major 0x12 yields 0x56123412.
            /// </summary>
            public byte[] GetParam()
            {
                // rx
                uint rxValue = ((uint)(rxBuildVersion & 0xFFF) << 20) |
                            ((uint)(rxMinorVersion & 0xFFF) << 8) |
                            rxMajorVersion;
                // tx
                uint txValue = ((uint)(txBuildVersion & 0xFFF) << 20) |
                            ((uint)(txMinorVersion & 0xFFF) << 8) |
                            txMajorVersion;

                // Splits each word low byte first, so 0x56123412 becomes 0x12, 0x34, 0x12, 0x56 at
                // indices 0 to 3.
                byte rxByte0 = (byte)(rxValue & 0xFF);
                byte rxByte1 = (byte)((rxValue >> 8) & 0xFF);
                byte rxByte2 = (byte)((rxValue >> 16) & 0xFF);
                byte rxByte3 = (byte)((rxValue >> 24) & 0xFF);
                byte txByte0 = (byte)(txValue & 0xFF);
                byte txByte1 = (byte)((txValue >> 8) & 0xFF);
                byte txByte2 = (byte)((txValue >> 16) & 0xFF);
                byte txByte3 = (byte)((txValue >> 24) & 0xFF);
                return [rxByte0, rxByte1, rxByte2, rxByte3, txByte0, txByte1, txByte2, txByte3];
            }

            public void SetParam(byte[] param)
            {
                // バージョン値の代入
                //rxVersion
                ushort value1 = (ushort)((ushort)(param[2] & 0x0f) << (8));  //3byteめの下位4bit
                ushort value2 = (ushort)((ushort)(param[2] & 0xf0) >> (4));  //3byteめの上位4bit
                ushort value3 = (ushort)((ushort)(param[6] & 0x0f) << (8)); //7byteめの下位4bit
                ushort value4 = (ushort)((ushort)(param[6] & 0xf0) >> (4));  //7byteめの上位4bit
                rxMajorVersion = param[0];             //1byteめ
                // Minor takes the low byte from param[1] and bits 8 to 11 from the low nibble of
                // param[2]; for bytes 0x12, 0x34, 0x12, 0x56 that is 0x200 | 0x34 = 0x234.
                rxMinorVersion = (ushort)(value1 | param[1]); //2,3byte目
                // Build shifts param[3] up by one nibble and adds the high nibble of param[2], so
                // 0x560 | 0x1 = 0x561, matching the value GetParam packed.
                rxBuildVersion = (ushort)((param[3] << 4) | value2); //3,4byte目
                //txVersion
                txMajorVersion = param[4];             //5byteめ
                // Decodes the tx word exactly like the rx word, from bytes 4 to 7; an array
                // shorter than eight bytes throws with the rx fields already updated.
                txMinorVersion = (ushort)(value3 | param[5]);  //6,7byte目
                txBuildVersion = (ushort)((param[7] << 4) | value4); //7,8byte目
            }
        }

        /// <summary>
        /// Two-byte layout, status then remaining battery, with the same initial values as the
        /// battery fields of AllFunctionSettingsPart1.
        /// </summary>
        public class BatteryInfo : IHeadsetParam
        {
            public byte batteryStatus = 1;
            public byte remainingBattery = 80;

            public byte[] GetParam()
            {
                return [batteryStatus, remainingBattery];
            }

            public void SetParam(byte[] param)
            {
                batteryStatus = param[0];
                remainingBattery = param[1];
            }
        }

        /// <summary>
        /// One-byte layout; SetParam uses only param[0].
        /// </summary>
        public class HostSelectSwitch : IHeadsetParam
        {
            public byte hostSelectSwitch;

            public byte[] GetParam()
            {
                return [hostSelectSwitch];
            }

            public void SetParam(byte[] param)
            {
                hostSelectSwitch = param[0];
            }
        }

        /// <summary>
        /// Nine-byte layout whose order matches bytes 0 to 8 of the outer HeadsetParam layout, but
        /// whose fields are kept apart from the individual setting objects that the outer methods
        /// use.
        /// </summary>
        public class AllFunctionSettingsPart1 : IHeadsetParam
        {
            public byte modelID;
            public byte batteryStatus = 1;
            public byte remainingBattery = 80;
            public byte hpMute;
            public byte hpVolValue = 12;
            public byte hpVolPercent = 255;
            public byte mixBalance = 50;
            public byte sidetoneVolValue = 5;
            public byte sidetoneVolPercent = 255;

            public byte[] GetParam()
            {
                return
                [
                    modelID,
                    batteryStatus,
                    remainingBattery,
                    hpMute,
                    hpVolValue,
                    hpVolPercent,
                    mixBalance,
                    sidetoneVolValue,
                    sidetoneVolPercent
                ];
            }

            public void SetParam(byte[] param)
            {
                modelID = param[0];
                batteryStatus = param[1];
                remainingBattery = param[2];
                hpMute = param[3];
                hpVolValue = param[4];
                hpVolPercent = param[5];
                mixBalance = param[6];
                sidetoneVolValue = param[7];
                sidetoneVolPercent = param[8];
            }
        }

        /// <summary>
        /// Ten-byte layout whose order matches bytes 9 to 18 of the outer layout: mic volume, then
        /// ambient settings, then the three toggle flags.
        /// </summary>
        public class AllFunctionSettingsPart2 : IHeadsetParam
        {
            public byte micMute;
            public byte micVolValue = 255;
            public byte micVolPercent = 255;
            public byte ncSetting;
            public byte ambVolValue = 20;
            public byte ambVolPercent = 255;
            public byte voiceFocus;
            public byte offEnable = 1;
            public byte ncEnable;
            public byte ambEnable;

            public byte[] GetParam()
            {
                return
                [
                    micMute,
                    micVolValue,
                    micVolPercent,
                    ncSetting,
                    ambVolValue,
                    ambVolPercent,
                    voiceFocus,
                    offEnable,
                    ncEnable,
                    ambEnable
                ];
            }

            public void SetParam(byte[] param)
            {
                micMute = param[0];
                micVolValue = param[1];
                micVolPercent = param[2];
                ncSetting = param[3];
                ambVolValue = param[4];
                ambVolPercent = param[5];
                voiceFocus = param[6];
                offEnable = param[7];
                ncEnable = param[8];
                ambEnable = param[9];
            }
        }

        /// <summary>
        /// Seven-byte layout whose order matches bytes 19 to 25 of the outer layout, ending with
        /// the LED setting as the last byte.
        /// </summary>
        public class AllFunctionSettingsPart3 : IHeadsetParam
        {
            public byte ncStartupMode;
            public byte btStatus = 1;
            public byte btConnectionStatus = 2;
            public byte btSoundQuality = 1;
            public byte btStartupMode;
            public byte autoPowerOffTime = 5;
            public byte ledSetting = 1;

            public byte[] GetParam()
            {
                return
                [
                    ncStartupMode,
                    btStatus,
                    btConnectionStatus,
                    btSoundQuality,
                    btStartupMode,
                    autoPowerOffTime,
                    ledSetting
                ];
            }

            public void SetParam(byte[] param)
            {
                ncStartupMode = param[0];
                btStatus = param[1];
                btConnectionStatus = param[2];
                btSoundQuality = param[3];
                btStartupMode = param[4];
                autoPowerOffTime = param[5];
                ledSetting = param[6];
            }
        }

        /// <summary>
        /// Three-byte layout of mute, value and percent; the same trio sits at bytes 3 to 5 of the
        /// outer layout.
        /// </summary>
        public class HeadphoneVolumeSetting : IHeadsetParam
        {
            public byte hpMute;
            public byte hpVolValue = 12;    // 初期値12
            public byte hpVolPercent = 255; // 初期値255

            public byte[] GetParam()
            {
                return [hpMute, hpVolValue, hpVolPercent];
            }

            public void SetParam(byte[] param)
            {
                hpMute = param[0];
                hpVolValue = param[1];
                hpVolPercent = param[2];
            }
        }

        /// <summary>
        /// One-byte layout; this byte is index 6 of the outer layout.
        /// </summary>
        public class GameChatMixBalance : IHeadsetParam
        {
            public byte mixBalance = 50; // 初期値50
            
            public byte[] GetParam()
            {
                return [mixBalance];
            }

            public void SetParam(byte[] param)
            {
                mixBalance = param[0];
            }
        }

        /// <summary>
        /// Two-byte layout of value then percent; these are bytes 7 and 8 of the outer layout.
        /// </summary>
        public class SidetoneVolume : IHeadsetParam
        {
            public byte sidetoneVolValue = 5;    // 初期値5
            public byte sidetoneVolPercent = 255;// 初期値255

            public byte[] GetParam()
            {
                return [sidetoneVolValue, sidetoneVolPercent];
            }

            public void SetParam(byte[] param)
            {
                sidetoneVolValue = param[0];
                sidetoneVolPercent = param[1];
            }
        }

        /// <summary>
        /// Three-byte layout of mute, value and percent; these are bytes 9 to 11 of the outer
        /// layout.
        /// </summary>
        public class MicVolume : IHeadsetParam
        {
            public byte micMute;
            public byte micVolValue = 255;      // 初期値255
            public byte micVolPercent = 255;    // 初期値255

            public byte[] GetParam()
            {
                return [micMute, micVolValue, micVolPercent];
            }

            public void SetParam(byte[] param)
            {
                micMute = param[0];
                micVolValue = param[1];
                micVolPercent = param[2];
            }
        }

        /// <summary>
        /// One-byte layout; the outer HeadsetParam layout does not include this byte.
        /// </summary>
        public class SurroundSetting : IHeadsetParam
        {
            public byte surroundSetting = 1; // 初期値1

            public byte[] GetParam()
            {
                return [surroundSetting];
            }

            public void SetParam(byte[] param)
            {
                surroundSetting = param[0];
            }
        }

        /// <summary>
        /// Four-byte layout; these are bytes 12 to 15 of the outer layout.
        /// </summary>
        public class AmbSetting : IHeadsetParam
        {
            public byte ncSetting;
            public byte ambVolValue = 20;       // 初期値20
            public byte ambVolPercent = 255;    // 初期値255
            public byte voiceFocus;

            public byte[] GetParam()
            {
                return [ncSetting, ambVolValue, ambVolPercent, voiceFocus];
            }

            public void SetParam(byte[] param)
            {
                ncSetting = param[0];
                ambVolValue = param[1];
                ambVolPercent = param[2];
                voiceFocus = param[3];
            }
        }

        /// <summary>
        /// Three-byte layout of three flags; these are bytes 16 to 18 of the outer layout. Only
        /// offEnable starts at 1.
        /// </summary>
        public class NcToggleSetting : IHeadsetParam
        {
            public byte offEnable = 1;
            public byte ncEnable;
            public byte ambEnable;

            public byte[] GetParam()
            {
                return [offEnable, ncEnable, ambEnable];
            }

            public void SetParam(byte[] param)
            {
                offEnable = param[0];
                ncEnable = param[1];
                ambEnable = param[2];
            }
        }

        /// <summary>
        /// One-byte layout; this byte is index 19 of the outer layout.
        /// </summary>
        public class NcStartupMode : IHeadsetParam
        {
            public byte ncStartupMode;

            public byte[] GetParam()
            {
                return [ncStartupMode];
            }

            public void SetParam(byte[] param)
            {
                ncStartupMode = param[0];
            }
        }

        /// <summary>
        /// Two-byte layout of status then connection status; these are bytes 20 and 21 of the outer
        /// layout.
        /// </summary>
        public class BtStatus : IHeadsetParam
        {
            public byte btStatus = 1;
            public byte btConnectionStatus = 2;

            public byte[] GetParam()
            {
                return [btStatus, btConnectionStatus];
            }

            public void SetParam(byte[] param)
            {
                btStatus = param[0];
                btConnectionStatus = param[1];
            }
        }

        /// <summary>
        /// One-byte layout; this byte is index 22 of the outer layout.
        /// </summary>
        public class BtSoundQuality : IHeadsetParam
        {
            public byte btSoundQuality = 1;

            public byte[] GetParam()
            {
                return [btSoundQuality];
            }

            public void SetParam(byte[] param)
            {
                btSoundQuality = param[0];
            }
        }

        /// <summary>
        /// One-byte layout; this byte is index 23 of the outer layout.
        /// </summary>
        public class BtStartupMode : IHeadsetParam
        {
            public byte btStartupMode;

            public byte[] GetParam()
            {
                return [btStartupMode];
            }

            public void SetParam(byte[] param)
            {
                btStartupMode = param[0];
            }
        }

        /// <summary>
        /// One-byte layout; this byte is index 24 of the outer layout.
        /// </summary>
        public class AutoPowerOffSetting : IHeadsetParam
        {
            public byte autoPowerOffTime = 5; // 初期値5

            public byte[] GetParam()
            {
                return [autoPowerOffTime];
            }

            public void SetParam(byte[] param)
            {
                autoPowerOffTime = param[0];
            }
        }

        /// <summary>
        /// One-byte layout; this byte is the last one, index 25, of the outer layout.
        /// </summary>
        public class LedSetting : IHeadsetParam
        {
            public byte ledSetting = 1;

            public byte[] GetParam()
            {
                return [ledSetting];
            }

            public void SetParam(byte[] param)
            {
                ledSetting = param[0];
            }
        }
        /// <summary>
        /// Set once by the constructor and public, so a caller can read a single setting's bytes
        /// through its own GetParam or replace the object; the outer methods read whichever
        /// instance is assigned at the time.
        /// </summary>
        public __2GHzConnectStatus _2GHzConnectStatus;
        public ModelInfo modelInfo;
        public FwVersion fwVersion;
        public BatteryInfo batteryInfo;
        public HostSelectSwitch hostSelectSwitch;
        public AllFunctionSettingsPart1 allFunctionSettingsPart1;
        public AllFunctionSettingsPart2 allFunctionSettingsPart2;
        public AllFunctionSettingsPart3 allFunctionSettingsPart3;
        public HeadphoneVolumeSetting headphoneVolumeSetting;
        public GameChatMixBalance gameChatMixBalance;
        public SidetoneVolume sidetoneVolume;
        public MicVolume micVolume;
        public SurroundSetting surroundSetting;
        public AmbSetting ambSetting;
        public NcToggleSetting ncToggleSetting;
        public NcStartupMode ncStartupMode;
        public BtStatus btStatus;
        public BtSoundQuality btSoundQuality;
        public BtStartupMode btStartupMode;
        public AutoPowerOffSetting autoPowerOffSetting;
        public LedSetting ledSetting;

        /// <summary>
        /// Creates every parameter object with its field initial values, so each field holds a
        /// usable object before GetParam or SetParam runs.
        /// </summary>
        public HeadsetParam()
        {
            _2GHzConnectStatus = new __2GHzConnectStatus();
            modelInfo = new ModelInfo();
            fwVersion = new FwVersion();
            batteryInfo = new BatteryInfo();
            hostSelectSwitch = new HostSelectSwitch();
            allFunctionSettingsPart1 = new AllFunctionSettingsPart1();
            allFunctionSettingsPart2 = new AllFunctionSettingsPart2();
            allFunctionSettingsPart3 = new AllFunctionSettingsPart3();
            headphoneVolumeSetting = new HeadphoneVolumeSetting();
            gameChatMixBalance = new GameChatMixBalance();
            sidetoneVolume = new SidetoneVolume();
            micVolume = new MicVolume();
            surroundSetting = new SurroundSetting();
            ambSetting = new AmbSetting();
            ncToggleSetting = new NcToggleSetting();
            ncStartupMode = new NcStartupMode();
            btStatus = new BtStatus();
            btSoundQuality = new BtSoundQuality();
            btStartupMode = new BtStartupMode();
            autoPowerOffSetting = new AutoPowerOffSetting();
            ledSetting = new LedSetting();
        }

        public byte[] GetParam()
        {
            // Builds 26 bytes from the individual setting objects in the order Part1, Part2 and
            // Part3 would give; with the initial values it starts 0, 1, 80, 0, 12, 255, 50, 5,
            // 255.
            return
            [
                modelInfo.modelID,
                batteryInfo.batteryStatus,
                batteryInfo.remainingBattery,
                headphoneVolumeSetting.hpMute,
                headphoneVolumeSetting.hpVolValue,
                headphoneVolumeSetting.hpVolPercent,
                gameChatMixBalance.mixBalance,
                sidetoneVolume.sidetoneVolValue,
                sidetoneVolume.sidetoneVolPercent,
                micVolume.micMute,
                micVolume.micVolValue,
                micVolume.micVolPercent,
                ambSetting.ncSetting,
                ambSetting.ambVolValue,
                ambSetting.ambVolPercent,
                ambSetting.voiceFocus,
                ncToggleSetting.offEnable,
                ncToggleSetting.ncEnable,
                ncToggleSetting.ambEnable,
                ncStartupMode.ncStartupMode,
                btStatus.btStatus,
                btStatus.btConnectionStatus,
                btSoundQuality.btSoundQuality,
                btStartupMode.btStartupMode,
                autoPowerOffSetting.autoPowerOffTime,
                ledSetting.ledSetting
            ];
        }

        public void SetParam(byte[] param)
        {
            // Assigns in index order from 0 to 25, so an array shorter than 26 bytes throws
            // IndexOutOfRangeException after the fields before the missing index were already
            // overwritten, and bytes past index 25 are ignored.
            modelInfo.modelID = param[0];
            batteryInfo.batteryStatus = param[1];
            batteryInfo.remainingBattery = param[2];
            headphoneVolumeSetting.hpMute = param[3];
            headphoneVolumeSetting.hpVolValue = param[4];
            headphoneVolumeSetting.hpVolPercent = param[5];
            gameChatMixBalance.mixBalance = param[6];
            sidetoneVolume.sidetoneVolValue = param[7];
            sidetoneVolume.sidetoneVolPercent = param[8];
            micVolume.micMute = param[9];
            micVolume.micVolValue = param[10];
            micVolume.micVolPercent = param[11];
            ambSetting.ncSetting = param[12];
            ambSetting.ambVolValue = param[13];
            ambSetting.ambVolPercent = param[14];
            ambSetting.voiceFocus = param[15];
            ncToggleSetting.offEnable = param[16];
            ncToggleSetting.ncEnable = param[17];
            ncToggleSetting.ambEnable = param[18];
            ncStartupMode.ncStartupMode = param[19];
            btStatus.btStatus = param[20];
            btStatus.btConnectionStatus = param[21];
            btSoundQuality.btSoundQuality = param[22];
            btStartupMode.btStartupMode = param[23];
            autoPowerOffSetting.autoPowerOffTime = param[24];
            ledSetting.ledSetting = param[25];
        }
    }
}
