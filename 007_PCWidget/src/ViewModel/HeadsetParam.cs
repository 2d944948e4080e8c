/*
 * Headset settings are modelled as small classes that implement IHeadsetParam: GetParam packs the
 * fields into a new fixed-length byte array, and SetParam reads the same layout back, so both
 * methods of a class must list the fields in the same order. ushort fields travel low byte first.
 * The three AllFunctionSettings classes join their members' arrays in a fixed order through
 * Utilities.UnionBytes, and their SetParam slices an incoming buffer at hard-coded offsets that
 * assume those arrays sit end to end. Member order, lengths and offsets therefore have to change
 * together, and no SetParam checks the buffer length.
 */
using System;

using PCWidget.Model;
using PCWidget.Communication;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Every field is created eagerly, so each block exists and reads zero until SetParam fills it;
    /// ModelInfo and all the single-setting blocks are reached through part1 to part3.
    /// </summary>
    public class HeadsetParam
    {
        //--- 2GHz process START ---
        public __2GHzConnectStatus _2GHzConnectStatus = new __2GHzConnectStatus();
        //--- 2GHz process END ---
        public FwVersion fwVersion = new FwVersion();
        /// <summary>
        /// Serialized sizes are 14, 10 and 7 bytes for part1, part2 and part3.
        /// </summary>
        public AllFunctionSettingsPart1 part1 = new AllFunctionSettingsPart1();
        public AllFunctionSettingsPart2 part2 = new AllFunctionSettingsPart2();
        public AllFunctionSettingsPart3 part3 = new AllFunctionSettingsPart3();

        //--- 2GHz process START ---
        public class __2GHzConnectStatus : IHeadsetParam
        {
            public byte connectionStatus;

            /// <summary>
            /// Returns a new one-byte array on every call, so callers can change it without
            /// affecting connectionStatus.
            /// </summary>
            public byte[] GetParam()
            {
                byte[] param = new byte[1] { connectionStatus };

                return param;
            }

            /// <summary>
            /// Only param[0] is read, so extra bytes are ignored and an empty array throws
            /// IndexOutOfRangeException; the other single-byte SetParam methods behave the same
            /// way.
            /// </summary>
            public void SetParam(byte[] param)
            {
                connectionStatus = param[0];

                return;
            }
        }
        //--- 2GHz process END ---

        public class ModelInfo : IHeadsetParam
        {
            /// <summary>
            /// Wire order is modelID, destination, serialNumber (bytes 2 and 3), modelColor and
            /// modelStatus: six bytes in total.
            /// </summary>
            public byte modelID;
            public byte destination;
            public ushort serialNumber;
            public byte modelColor;
            public byte modelStatus;

            public string ModelName
            {
                get
                {
                    // Asks Enum.GetName for the PCWidget.Model.HeadsetModels member whose value
                    // equals modelID, giving null when none matches. That is the enum in Model,
                    // not the string-constant class in Communication.
                    return Enum.GetName(typeof(Model.HeadsetModels), modelID);
                }
            }

            public string DeviceName1st
            {
                get
                {
                    // Reads a static value from HeadphoneAccessor, so every ModelInfo returns the
                    // same name regardless of modelID.
                    return HeadphoneAccessor.Device1st;
                }
            }

            public string DeviceName2nd
            {
                get
                {
                    return HeadphoneAccessor.Device2nd;
                }
            }

            public byte[] GetParam()
            {
                // serialNumber is split low byte first: 0x1234 gives 0x34 at index 2 and 0x12 at
                // index 3.
                byte[] param = new byte[6] {    modelID,
                                                destination,
                                                (byte)(serialNumber),
                                                (byte)(serialNumber >> 8),
                                                modelColor,
                                                modelStatus
                                           };

                return param;
            }

            public void SetParam(byte[] param)
            {
                modelID = param[0];
                destination = param[1];
                // Reverses the split: 0x34 | (0x12 << 8) = 0x1234, and the int result is narrowed
                // back to ushort.
                serialNumber = (ushort)(param[2] | (param[3] << 8));
                modelColor = param[4];
                modelStatus = param[5];

                return;
            }
        }

        /// <summary>
        /// Ten bytes: for rx and then tx, a one-byte major number followed by two-byte minor and
        /// build numbers, each low byte first.
        /// </summary>
        public class FwVersion : IHeadsetParam
        {
            public byte rxMajorVersion;
            public ushort rxMinorVersion;
            public ushort rxBuildVersion;
            public byte txMajorVersion;
            public ushort txMinorVersion;
            public ushort txBuildVersion;

            public byte[] GetParam()
            {
                // For example, rxMinorVersion 0x0102 lands as 0x02 at index 1 and 0x01 at index 2.
                byte[] param = new byte[10] {   rxMajorVersion,
                                                (byte)(rxMinorVersion),
                                                (byte)(rxMinorVersion >> 8),
                                                (byte)(rxBuildVersion),
                                                (byte)(rxBuildVersion >> 8),
                                                txMajorVersion,
                                                (byte)(txMinorVersion),
                                                (byte)(txMinorVersion >> 8),
                                                (byte)(txBuildVersion),
                                                (byte)(txBuildVersion >> 8)
                                           };

                return param;
            }

            /// <summary>
            /// Fields are assigned in order, so a buffer shorter than 10 bytes throws
            /// IndexOutOfRangeException after the earlier fields are already overwritten. With 5
            /// bytes, the three rx fields update and then reading index 5 fails.
            /// </summary>
            public void SetParam(byte[] param)
            {
                rxMajorVersion = param[0];
                rxMinorVersion = (ushort)(param[1] | (param[2] << 8));
                rxBuildVersion = (ushort)(param[3] | (param[4] << 8));
                txMajorVersion = param[5];
                txMinorVersion = (ushort)(param[6] | (param[7] << 8));
                txBuildVersion = (ushort)(param[8] | (param[9] << 8));

                return;
            }
        }

        public class BatteryInfo : IHeadsetParam
        {
            /// <summary>
            /// Both bytes are kept exactly as received; nothing here maps batteryStatus onto
            /// BATTERY_STATUS or limits remainingBattery.
            /// </summary>
            public byte batteryStatus;
            public byte remainingBattery;

            public byte[] GetParam()
            {
                byte[] param = new byte[2] { batteryStatus,
                                             remainingBattery
                                           };

                return param;
            }

            public void SetParam(byte[] param)
            {
                batteryStatus = param[0];
                remainingBattery = param[1];

                return;
            }
        }

        public class HeadphoneVolumeSetting : IHeadsetParam
        {
            /// <summary>
            /// Three bytes in the order hpMute, hpVolValue, hpVolPercent; inside part1 they sit at
            /// offsets 8 to 10.
            /// </summary>
            public byte hpMute;
            public byte hpVolValue;
            public byte hpVolPercent;

            public byte[] GetParam()
            {
                byte[] param = new byte[3] { hpMute,
                                             hpVolValue,
                                             hpVolPercent
                                           };

                return param;
            }

            public void SetParam(byte[] param)
            {
                hpMute = param[0];
                hpVolValue = param[1];
                hpVolPercent = param[2];

                return;
            }
        }

        public class GameChatMixBalance : IHeadsetParam
        {
            /// <summary>
            /// A single byte stored as received; in part1 it sits at offset 11.
            /// </summary>
            public byte mixBalance;

            public byte[] GetParam()
            {
                byte[] param = new byte[1] { mixBalance };

                return param;
            }

            public void SetParam(byte[] param)
            {
                mixBalance = param[0];

                return;
            }
        }

        public class SidetoneVolume : IHeadsetParam
        {
            /// <summary>
            /// The value comes before the percent; they occupy part1 offsets 12 and 13, closing
            /// that 14-byte block.
            /// </summary>
            public byte sidetoneVolValue;
            public byte sidetoneVolPercent;
            public byte[] GetParam()
            {
                byte[] param = new byte[2] { sidetoneVolValue,
                                             sidetoneVolPercent
                                           };

                return param;
            }

            public void SetParam(byte[] param)
            {
                sidetoneVolValue = param[0];
                sidetoneVolPercent = param[1];

                return;
            }
        }

        public class MicVolume : IHeadsetParam
        {
            /// <summary>
            /// Three bytes with mute first; they open part2 at offsets 0 to 2.
            /// </summary>
            public byte micMute;
            public byte micVolValue;
            public byte micVolPercent;

            public byte[] GetParam()
            {
                byte[] param = new byte[3] { micMute,
                                             micVolValue,
                                             micVolPercent
                                           };

                return param;
            }

            public void SetParam(byte[] param)
            {
                micMute = param[0];
                micVolValue = param[1];
                micVolPercent = param[2];

                return;
            }
        }

        public class AmbSetting : IHeadsetParam
        {
            /// <summary>
            /// Four bytes at part2 offsets 3 to 6, with ncSetting first and voiceFocus last.
            /// </summary>
            public byte ncSetting;
            public byte ambVolValue;
            public byte ambVolPercent;
            public byte voiceFocus;

            public byte[] GetParam()
            {
                byte[] param = new byte[4] {    ncSetting,
                                                ambVolValue,
                                                ambVolPercent,
                                                voiceFocus
                                           };

                return param;
            }

            public void SetParam(byte[] param)
            {
                ncSetting = param[0];
                ambVolValue = param[1];
                ambVolPercent = param[2];
                voiceFocus = param[3];

                return;
            }
        }

        public class NcToggleSetting : IHeadsetParam
        {
            /// <summary>
            /// Three enable bytes at part2 offsets 7 to 9, closing that 10-byte block.
            /// </summary>
            public byte offEnable;
            public byte ncEnable;
            public byte ambEnable;

            public byte[] GetParam()
            {
                byte[] param = new byte[3] { offEnable,
                                             ncEnable,
                                             ambEnable
                                           };

                return param;
            }

            public void SetParam(byte[] param)
            {
                offEnable = param[0];
                ncEnable = param[1];
                ambEnable = param[2];

                return;
            }
        }

        public class NcStartupMode : IHeadsetParam
        {
            /// <summary>
            /// Opens part3 at offset 0.
            /// </summary>
            public byte ncStartupMode;

            public byte[] GetParam()
            {
                byte[] param = new byte[1] { ncStartupMode };

                return param;
            }

            public void SetParam(byte[] param)
            {
                ncStartupMode = param[0];

                return;
            }
        }

        public class BtStatus : IHeadsetParam
        {
            /// <summary>
            /// Two bytes at part3 offsets 1 and 2, with the status before the connection status.
            /// </summary>
            public byte btStatus;
            public byte btConnectionStatus;

            public byte[] GetParam()
            {
                byte[] param = new byte[2] { btStatus,
                                             btConnectionStatus
                                           };

                return param;
            }

            public void SetParam(byte[] param)
            {
                btStatus = param[0];
                btConnectionStatus = param[1];

                return;
            }
        }

        public class BtSoundQuality : IHeadsetParam
        {
            /// <summary>
            /// Sits at part3 offset 3.
            /// </summary>
            public byte btSoundQuality;

            public byte[] GetParam()
            {
                byte[] param = new byte[1] { btSoundQuality };

                return param;
            }

            public void SetParam(byte[] param)
            {
                btSoundQuality = param[0];

                return;
            }
        }

        public class BtStartupMode : IHeadsetParam
        {
            /// <summary>
            /// Sits at part3 offset 4.
            /// </summary>
            public byte btStartupMode;

            public byte[] GetParam()
            {
                byte[] param = new byte[1] { btStartupMode };

                return param;
            }

            public void SetParam(byte[] param)
            {
                btStartupMode = param[0];

                return;
            }
        }

        public class AutoPowerOffSetting : IHeadsetParam
        {
            /// <summary>
            /// Sits at part3 offset 5.
            /// </summary>
            public byte autoPowerOffTime;

            public byte[] GetParam()
            {
                byte[] param = new byte[1] { autoPowerOffTime };

                return param;
            }

            public void SetParam(byte[] param)
            {
                autoPowerOffTime = param[0];

                return;
            }
        }

        public class LedSetting : IHeadsetParam
        {
            /// <summary>
            /// The last byte of part3, at offset 6.
            /// </summary>
            public byte ledSetting;

            public byte[] GetParam()
            {
                byte[] param = new byte[1] { ledSetting };

                return param;
            }

            public void SetParam(byte[] param)
            {
                ledSetting = param[0];

                return;
            }
        }
        /// <summary>
        /// 14-byte layout: 0-5 modelInfo, 6-7 batteryInfo, 8-10 headphoneVolumeSetting, 11
        /// gameChatMixBalance, 12-13 sidetoneVolume.
        /// </summary>
        public class AllFunctionSettingsPart1 : IHeadsetParam
        {
            public ModelInfo modelInfo = new ModelInfo();
            public BatteryInfo batteryInfo = new BatteryInfo();
            public HeadphoneVolumeSetting headphoneVolumeSetting = new HeadphoneVolumeSetting();
            public GameChatMixBalance gameChatMixBalance = new GameChatMixBalance();
            public SidetoneVolume sidetoneVolume = new SidetoneVolume();

            public byte[] GetParam()
            {
                // SetParam's offsets assume the member order used in this call; moving a member
                // here without changing the offsets there shifts every later field.
                var param = Utilities.UnionBytes(
                                modelInfo.GetParam(),
                                batteryInfo.GetParam(),
                                headphoneVolumeSetting.GetParam(),
                                gameChatMixBalance.GetParam(),
                                sidetoneVolume.GetParam());

                return param;
            }

            /// <summary>
            /// param needs at least 14 bytes. If it is shorter, Buffer.BlockCopy throws
            /// ArgumentException on the first slice that runs past the end, after the earlier
            /// members are already updated. Bytes past index 13 are ignored.
            /// </summary>
            public void SetParam(byte[] param)
            {
                // Each slice is copied into a new array of exactly the member's length, because
                // every member's SetParam indexes from 0.
                var model = new byte[6];
                Buffer.BlockCopy(param, 0, model, 0, 6);
                modelInfo.SetParam(model);

                var battery = new byte[2];
                Buffer.BlockCopy(param, 6, battery, 0, 2);
                batteryInfo.SetParam(battery);

                var hp = new byte[3];
                Buffer.BlockCopy(param, 8, hp, 0, 3);
                headphoneVolumeSetting.SetParam(hp);

                var mixBalance = new byte[1];
                Buffer.BlockCopy(param, 11, mixBalance, 0, 1);
                gameChatMixBalance.SetParam(mixBalance);

                var side = new byte[2];
                Buffer.BlockCopy(param, 12, side, 0, 2);
                sidetoneVolume.SetParam(side);

                return;
            }
        }

        /// <summary>
        /// 10-byte layout: 0-2 micVolume, 3-6 ambSetting, 7-9 ncToggleSetting.
        /// </summary>
        public class AllFunctionSettingsPart2 : IHeadsetParam
        {
            public MicVolume micVolume = new MicVolume();
            public AmbSetting ambSetting = new AmbSetting();
            public NcToggleSetting ncToggleSetting = new NcToggleSetting();

            public byte[] GetParam()
            {
                // The join order must match the offsets in SetParam below.
                var param = Utilities.UnionBytes(
                                micVolume.GetParam(),
                                ambSetting.GetParam(),
                                ncToggleSetting.GetParam());

                return param;
            }

            /// <summary>
            /// Needs at least 10 bytes; as with part1, a short buffer fails partway, with earlier
            /// members already set.
            /// </summary>
            public void SetParam(byte[] param)
            {
                var micVol = new byte[3];
                Buffer.BlockCopy(param, 0, micVol, 0, 3);
                micVolume.SetParam(micVol);

                var amb = new byte[4];
                Buffer.BlockCopy(param, 3, amb, 0, 4);
                ambSetting.SetParam(amb);

                var ncToggle = new byte[3];
                Buffer.BlockCopy(param, 7, ncToggle, 0, 3);
                ncToggleSetting.SetParam(ncToggle);

                return;
            }
        }

        /// <summary>
        /// 7-byte layout: 0 ncStartupMode, 1-2 btStatus, 3 btSoundQuality, 4 btStartupMode, 5
        /// autoPowerOffSetting, 6 ledSetting.
        /// </summary>
        public class AllFunctionSettingsPart3 : IHeadsetParam
        {
            public NcStartupMode ncStartupMode = new NcStartupMode();
            public BtStatus btStatus = new BtStatus();
            public BtSoundQuality btSoundQuality = new BtSoundQuality();
            public BtStartupMode btStartupMode = new BtStartupMode();
            public AutoPowerOffSetting autoPowerOffSetting = new AutoPowerOffSetting();
            public LedSetting ledSetting = new LedSetting();

            public byte[] GetParam()
            {
                // The six members are joined in the same order SetParam reads them back.
                var param = Utilities.UnionBytes(
                                ncStartupMode.GetParam(),
                                btStatus.GetParam(),
                                btSoundQuality.GetParam(),
                                btStartupMode.GetParam(),
                                autoPowerOffSetting.GetParam(),
                                ledSetting.GetParam());

                return param;
            }

            /// <summary>
            /// Needs at least 7 bytes; even single-byte members are copied through their own
            /// one-byte arrays so that each SetParam reads index 0.
            /// </summary>
            public void SetParam(byte[] param)
            {
                var ncStartUP = new byte[1];
                Buffer.BlockCopy(param, 0, ncStartUP, 0, 1);
                ncStartupMode.SetParam(ncStartUP);

                var bt = new byte[2];
                Buffer.BlockCopy(param, 1, bt, 0, 2);
                btStatus.SetParam(bt);

                var btQuality = new byte[1];
                Buffer.BlockCopy(param, 3, btQuality, 0, 1);
                btSoundQuality.SetParam(btQuality);

                var btStartUp = new byte[1];
                Buffer.BlockCopy(param, 4, btStartUp, 0, 1);
                btStartupMode.SetParam(btStartUp);

                var autopowerOff = new byte[1];
                Buffer.BlockCopy(param, 5, autopowerOff, 0, 1);
                autoPowerOffSetting.SetParam(autopowerOff);

                var led = new byte[1];
                Buffer.BlockCopy(param, 6, led, 0, 1);
                ledSetting.SetParam(led);

                return;
            }
        }
    }
}
