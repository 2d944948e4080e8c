/*
 * Keeps the headset's state as a set of objects, one per event parameter, that each turn their
 * fields into bytes and back. Elements derived from ElementBase write into a shared list and read
 * from a shared ByteReader, so a part such as AllFunctionSettingsPart1 is serialized by calling
 * its elements in a fixed order, each taking exactly its own bytes. The MODEL_ID argument picks
 * the longer GTW layouts, while Part1 takes the model from the modelID byte it has just read and
 * Part3 sizes its optional tail by the bytes that remain. Key assignments use a capability type,
 * which lists what each key may take, and a parameter type, which holds the current choice, builds
 * its choice lists from its own copy of the capability and can snapshot and restore itself as
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using PCWidget.Communication;
using PCWidget.Properties;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Raw headset state in the byte layouts of the HCI events. Multi-byte fields are
    /// little-endian. Each element is both an event parameter on its own (IHeadsetParam) and a
    /// piece of the AllFunctionSettings parts (IHeadsetParamElement, read in sequence), so the
    /// part layouts are the element layouts one after the other.
    /// </summary>
    public class HeadsetParam
    {
        /// <summary>
        /// Kept for the whole session, because SetParam compares each new report with the status
        /// stored here to set the connection flags.
        /// </summary>
        public __2GHzConnectStatus _2GHzConnectStatus = new __2GHzConnectStatus();
        public FwVersion fwVersion = new FwVersion();
        /// <summary>
        /// Each part is filled by its own SetParam call. Part1 reads the model from its own bytes
        /// and does not use the model argument past ModelInfo.
        /// </summary>
        public AllFunctionSettingsPart1 part1 = new AllFunctionSettingsPart1();
        public AllFunctionSettingsPart2 part2 = new AllFunctionSettingsPart2();
        public AllFunctionSettingsPart3 part3 = new AllFunctionSettingsPart3();
        public BootStatus bootStatus = new BootStatus();
        public ConnectionDestinationMode connectionDestinationMode = new ConnectionDestinationMode();
        public WearingStatusDetectorCapability wearingStatusDetectorCapability = new WearingStatusDetectorCapability();
        public WearingStatusDetectorStatus wearingStatusDetectorStatus = new WearingStatusDetectorStatus();
        public WearingStatusDetectorParam wearingStatusDetectorParam = new WearingStatusDetectorParam();
        public WearingStatusDetectorExtendedParam wearingStatusDetectorExtendedParam = new WearingStatusDetectorExtendedParam();
        public ImpressInfo impressInfo = new ImpressInfo();
        public ImpressData impressData = new ImpressData();
        /// <summary>
        /// Holds what the device offers. It is not linked to the private capability inside
        /// assignableSettingsParam, which only gets the same data when SetParamRaw is given the
        /// capability bytes.
        /// </summary>
        public AssignableSettingsCapability assignableSettingsCapability = new AssignableSettingsCapability();
        public AssignableSettingsParam assignableSettingsParam = new AssignableSettingsParam();

        /// <summary>
        /// Base of the elements: the event form is the element form on its own.
        /// </summary>
        public abstract class ElementBase : IHeadsetParam, IHeadsetParamElement
        {
            /// <summary>
            /// Builds a fresh list, lets the subclass append its bytes and returns them as an
            /// array, so the standalone event form and the form nested in a part are the same
            /// bytes.
            /// </summary>
            public byte[] GetParam(MODEL_ID model)
            {
                var param = new List<byte>();
                GetParam(param, model);
                return param.ToArray();
            }

            /// <summary>
            /// Wraps the array in a ByteReader and hands it to the reader overload, so standalone
            /// parsing and parsing inside a part share one implementation.
            /// </summary>
            public void SetParam(byte[] param, MODEL_ID model)
            {
                SetParam(new ByteReader(param), model);
            }

            /// <summary>
            /// Each override must append exactly its own bytes, because a part appends its elements
            /// one after another with no separators or lengths between them.
            /// </summary>
            public abstract void GetParam(List<byte> param, MODEL_ID model);
            /// <summary>
            /// Each override must consume exactly its own bytes from the shared reader. Reading one
            /// byte too many or too few shifts every element read after it in the same part.
            /// </summary>
            public abstract void SetParam(ByteReader reader, MODEL_ID model);
        }

        /// <summary>
        /// 2.4GHz接続状況. GTW reports left and right, other models one byte.
        /// 0x00: not connected, 0x01: connected, 0x02: connecting.
        /// </summary>
        public class __2GHzConnectStatus : IHeadsetParam
        {
            /// <summary>
            /// Compared against PcWidgetCommunication.CONNECTION_STATUS_CONNECT to detect new
            /// connections; 0x00 is the only value treated as not connected when isPrevDisconnected
            /// is worked out.
            /// </summary>
            public byte connectionStatus;
            /// <summary>
            /// Stays 0 for one-byte reports, so a non-GTW headset never raises the right-side
            /// flags.
            /// </summary>
            public byte connectionStatusRight;

            /// <summary>
            /// Set by SetParam: the side has become connected.
            /// </summary>
            public bool isNewConnection;
            /// <summary>
            /// Right-side counterpart of isNewConnection, computed the same way from
            /// connectionStatusRight.
            /// </summary>
            public bool isNewConnectionRight;

            /// <summary>
            /// Set by SetParam: of a stereo pair, the side that has become connected was not
            /// connected while the other side was, i.e. it had been cut off and came back.
            /// </summary>
            public bool isPrevDisconnected;

            /// <summary>
            /// Two bytes for GTW, one for any other model, matching what SetParam accepts.
            /// </summary>
            public byte[] GetParam(MODEL_ID model)
            {
                if (model == MODEL_ID.GTW)
                {
                    return new byte[] { connectionStatus, connectionStatusRight };
                }
                return new byte[] { connectionStatus };
            }

            /// <summary>
            /// The previous statuses must be copied before the fields are overwritten, since all
            /// three flags are derived by comparing old and new values. param[0] is read
            /// unconditionally, so an empty array throws IndexOutOfRangeException.
            /// </summary>
            public void SetParam(byte[] param, MODEL_ID model)
            {
                byte prev = connectionStatus;
                byte prevRight = connectionStatusRight;

                connectionStatus = param[0];
                // One byte only: the right side is not reported and counts as not connected.
                connectionStatusRight = param.Length >= 2 ? param[1] : (byte)0;

                // Example: left was 0x00 and right connected; the report now says both connected.
                // isNewConnection is true, isNewConnectionRight is false because the right was
                // already connected, and isPrevDisconnected is true through the first clause.
                byte connect = PcWidgetCommunication.CONNECTION_STATUS_CONNECT;
                isNewConnection = prev != connect && connectionStatus == connect;
                isNewConnectionRight = prevRight != connect && connectionStatusRight == connect;
                // Requires the side to have been exactly 0x00 and the other side connected. A side
                // that moves from 0x02 (connecting) to connected sets its isNewConnection flag but
                // not isPrevDisconnected.
                isPrevDisconnected = (isNewConnection && prev == 0x00 && prevRight == connect)
                    || (isNewConnectionRight && prevRight == 0x00 && prev == connect);
            }

            /// <summary>
            /// Returns both bytes whatever the model. After a one-byte report the second byte is 0.
            /// </summary>
            public byte[] GetParamAll()
            {
                return new byte[] { connectionStatus, connectionStatusRight };
            }
        }

        /// <summary>
        /// 機種情報: modelID, destination, serial number (low byte first), modelColor,
        /// modelStatus; GTW adds the dongle, left and right serials (8 ASCII bytes each) and the
        /// left and right colour IDs.
        /// </summary>
        public class ModelInfo : ElementBase
        {
            public byte modelID;
            public byte destination;
            /// <summary>
            /// Sent as two bytes, low byte first; 0x1234 travels as 0x34, 0x12.
            /// </summary>
            public ushort serialNumber;
            public byte modelColor;
            public byte modelStatus;
            /// <summary>
            /// The three serial strings keep their previous values when a non-GTW report is parsed,
            /// since SetParam only reads them for GTW.
            /// </summary>
            public string serialNumberDongle = "00000000";
            public string serialNumberLeft = "00000000";
            public string serialNumberRight = "00000000";
            public byte modelColorIdLeft;
            public byte modelColorIdRight;

            /// <summary>
            /// Name of the model ID, e.g. HDX-2959. Null when modelID matches no member.
            /// </summary>
            public string ModelName => Enum.GetName(typeof(MODEL_ID), modelID)?.Replace('_', '-');

            /// <summary>
            /// Maps the stored model byte to a HeadsetModels name; bytes that match no listed model
            /// give HeadsetModels.Ignore.
            /// </summary>
            public string DeviceName1st => GetDeviceName1st((MODEL_ID)modelID);

            /// <summary>
            /// Model name used for the model's files and registry entries.
            /// </summary>
            public string DeviceName2nd => GetDeviceName1st((MODEL_ID)modelID);

            /// <summary>
            /// Each case maps one MODEL_ID to its HeadsetModels string. Any other value, including
            /// bytes that are not defined MODEL_ID members, falls to the default and gives
            /// HeadsetModels.Ignore.
            /// </summary>
            public static string GetDeviceName1st(MODEL_ID model)
            {
                switch (model)
                {
                    case MODEL_ID.HDX_2959:
                        return HeadsetModels.GH_H;
                    case MODEL_ID.HDX_2960:
                        return HeadsetModels.GH_M;
                    case MODEL_ID.HDX_2961:
                        return HeadsetModels.GH_L;
                    case MODEL_ID.GH_M2:
                        return HeadsetModels.GH_M2;
                    case MODEL_ID.GTW:
                        return HeadsetModels.GTW;
                    case MODEL_ID.GH_H2:
                        return HeadsetModels.GH_H2;
                    case MODEL_ID.GH_IE:
                        return HeadsetModels.GH_IE;
                    case MODEL_ID.GH_OB:
                        return HeadsetModels.GH_OB;
                    default:
                        return HeadsetModels.Ignore;
                }
            }

            /// <summary>
            /// Writes 6 bytes, or 32 for GTW (6 + three 8-byte serials + 2 colour IDs). The GTW
            /// tail is chosen from the model argument here, while SetParam chooses it from the
            /// modelID byte.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(modelID);
                param.Add(destination);
                // The two casts keep the low and then the high 8 bits: 0x1234 adds 0x34 and then
                // 0x12.
                param.Add((byte)serialNumber);
                param.Add((byte)(serialNumber >> 8));
                param.Add(modelColor);
                param.Add(modelStatus);
                if (model == MODEL_ID.GTW)
                {
                    param.AddRange(ToAscii8(serialNumberDongle));
                    param.AddRange(ToAscii8(serialNumberLeft));
                    param.AddRange(ToAscii8(serialNumberRight));
                    param.Add(modelColorIdLeft);
                    param.Add(modelColorIdRight);
                }
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                modelID = reader.ReadByte();
                destination = reader.ReadByte();
                // C# evaluates the left operand of | first, so the low byte is always read before
                // the high one: bytes 0x34, 0x12 give 0x34 | 0x1200 = 0x1234.
                serialNumber = (ushort)(reader.ReadByte() | (reader.ReadByte() << 8));
                modelColor = reader.ReadByte();
                modelStatus = reader.ReadByte();
                // The model is known from the first byte, which may be the first report of it.
                if ((MODEL_ID)modelID == MODEL_ID.GTW)
                {
                    // Each serial takes exactly 8 bytes with no terminator, so zero padding
                    // written by ToAscii8 comes back as '\0' characters in the string.
                    serialNumberDongle = Encoding.ASCII.GetString(reader.ReadBytes(8));
                    serialNumberLeft = Encoding.ASCII.GetString(reader.ReadBytes(8));
                    serialNumberRight = Encoding.ASCII.GetString(reader.ReadBytes(8));
                    modelColorIdLeft = reader.ReadByte();
                    modelColorIdRight = reader.ReadByte();
                }
            }

            /// <summary>
            /// Always returns 8 bytes. A null text counts as empty, longer text is cut to its first
            /// 8 bytes and shorter text is padded with zeros, so "123" gives '1','2','3' followed
            /// by five 0x00. Characters outside ASCII become '?' in .NET's ASCII encoding.
            /// </summary>
            private static byte[] ToAscii8(string text)
            {
                var bytes = new byte[8];
                Encoding.ASCII.GetBytes(text ?? string.Empty).Take(8).ToArray().CopyTo(bytes, 0);
                return bytes;
            }
        }

        /// <summary>
        /// ファームウェアバージョン: each version is 32 bits, major in bits 0-7, minor in 8-19 and
        /// build in 20-31, little-endian; receiver, transmitter, and for GTW the right receiver.
        /// </summary>
        public class FwVersion : IHeadsetParam
        {
            public byte rxMajorVersion;
            /// <summary>
            /// Only 12 bits are used: Pack masks minor and build with 0xFFF, so values up to 4095
            /// survive a round trip.
            /// </summary>
            public ushort rxMinorVersion;
            public ushort rxBuildVersion;
            public byte txMajorVersion;
            public ushort txMinorVersion;
            public ushort txBuildVersion;
            public byte rxMajorVersionRight;
            public ushort rxMinorVersionRight;
            public ushort rxBuildVersionRight;

            /// <summary>
            /// Formatted by Format, so major 1, minor 2, build 3 reads "01.002.003".
            /// </summary>
            public string RxVersion => Format(rxMajorVersion, rxMinorVersion, rxBuildVersion);
            public string RxVersionRight => Format(rxMajorVersionRight, rxMinorVersionRight, rxBuildVersionRight);
            public string TxVersion => Format(txMajorVersion, txMinorVersion, txBuildVersion);

            /// <summary>
            /// Writes 8 bytes, or 12 for GTW. BitConverter writes in the host's byte order, which
            /// is little-endian on the usual Windows hosts and so matches the order Unpack reads.
            /// </summary>
            public byte[] GetParam(MODEL_ID model)
            {
                var param = new List<byte>();
                param.AddRange(BitConverter.GetBytes(Pack(rxMajorVersion, rxMinorVersion, rxBuildVersion)));
                param.AddRange(BitConverter.GetBytes(Pack(txMajorVersion, txMinorVersion, txBuildVersion)));
                if (model == MODEL_ID.GTW)
                {
                    param.AddRange(BitConverter.GetBytes(Pack(rxMajorVersionRight, rxMinorVersionRight, rxBuildVersionRight)));
                }
                return param.ToArray();
            }

            /// <summary>
            /// Needs at least 8 bytes. The right receiver is parsed when 12 or more bytes arrive,
            /// whatever the model, and keeps its previous values when the report is shorter.
            /// </summary>
            public void SetParam(byte[] param, MODEL_ID model)
            {
                Unpack(param, 0, out rxMajorVersion, out rxMinorVersion, out rxBuildVersion);
                Unpack(param, 4, out txMajorVersion, out txMinorVersion, out txBuildVersion);
                if (param.Length >= 12)
                {
                    Unpack(param, 8, out rxMajorVersionRight, out rxMinorVersionRight, out rxBuildVersionRight);
                }
            }

            /// <summary>
            /// Forgets the versions of a disconnected headset.
            /// </summary>
            public void Clear()
            {
                // After this every version formats as "00.000.000".
                rxMajorVersion = txMajorVersion = rxMajorVersionRight = 0;
                rxMinorVersion = rxBuildVersion = txMinorVersion = txBuildVersion = rxMinorVersionRight = rxBuildVersionRight = 0;
            }

            /// <summary>
            /// Example: major 1, minor 2, build 3 gives (3 &lt;&lt; 20) | (2 &lt;&lt; 8) | 1 =
            /// 0x00300201. A minor or build above 0xFFF loses its high bits, so 4096 becomes 0.
            /// </summary>
            private static uint Pack(byte major, ushort minor, ushort build)
            {
                return (uint)(((build & 0xFFF) << 20) | ((minor & 0xFFF) << 8) | major);
            }

            private static void Unpack(byte[] param, int offset, out byte major, out ushort minor, out ushort build)
            {
                // Assembles the 4 bytes little-endian. Bytes 01 02 30 00 give 0x00300201, which
                // splits into major 0x01, minor 0x002 and build 0x003. A top byte of 0x80 or more
                // makes the int negative, but the cast to uint keeps the same bits.
                uint value = (uint)(param[offset] | (param[offset + 1] << 8) | (param[offset + 2] << 16) | (param[offset + 3] << 24));
                major = (byte)(value & 0xFF);
                minor = (ushort)((value >> 8) & 0xFFF);
                build = (ushort)((value >> 20) & 0xFFF);
            }

            private static string Format(byte major, ushort minor, ushort build)
            {
                // Invariant culture keeps the digits independent of the user's locale. D2 and D3
                // pad with zeros but never cut, so a minor of 4095 prints all four digits.
                return FormattableString.Invariant($"{major:D2}.{minor:D3}.{build:D3}");
            }
        }

        /// <summary>
        /// Status and remaining level; GTW adds the right earbud and the case.
        /// </summary>
        public class BatteryInfo : ElementBase
        {
            public byte batteryStatus;
            public byte remainingBattery;
            public byte batteryStatusRight;
            public byte remainingBatteryRight;
            public byte batteryStatusCase;
            /// <summary>
            /// Only a GTW report overwrites this; for other models it keeps 0xFF.
            /// </summary>
            public byte remainingBatteryCase = 0xFF;

            /// <summary>
            /// 2 bytes for any model, 6 for GTW, which adds the right earbud and the case.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(batteryStatus);
                param.Add(remainingBattery);
                if (model == MODEL_ID.GTW)
                {
                    param.Add(batteryStatusRight);
                    param.Add(remainingBatteryRight);
                    param.Add(batteryStatusCase);
                    param.Add(remainingBatteryCase);
                }
            }

            /// <summary>
            /// Inside Part1 the model passed here is the modelID just read, not the caller's
            /// argument, so the GTW tail follows the device's own report.
            /// </summary>
            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                batteryStatus = reader.ReadByte();
                remainingBattery = reader.ReadByte();
                if (model == MODEL_ID.GTW)
                {
                    batteryStatusRight = reader.ReadByte();
                    remainingBatteryRight = reader.ReadByte();
                    batteryStatusCase = reader.ReadByte();
                    remainingBatteryCase = reader.ReadByte();
                }
            }
        }

        /// <summary>
        /// Mute flag, raw volume value, then the same volume as a percent.
        /// </summary>
        public class HeadphoneVolumeSetting : ElementBase
        {
            public byte hpMute;
            public byte hpVolValue;
            public byte hpVolPercent;

            /// <summary>
            /// Three bytes in the order mute, value, percent; SetParam reads them in the same
            /// order.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(hpMute);
                param.Add(hpVolValue);
                param.Add(hpVolPercent);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                hpMute = reader.ReadByte();
                hpVolValue = reader.ReadByte();
                hpVolPercent = reader.ReadByte();
            }
        }

        /// <summary>
        /// A single byte with the mix balance; the model does not change its layout.
        /// </summary>
        public class GameChatMixBalance : ElementBase
        {
            public byte mixBalance;

            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(mixBalance);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                mixBalance = reader.ReadByte();
            }
        }

        /// <summary>
        /// Two bytes: raw sidetone value, then the same value as a percent.
        /// </summary>
        public class SidetoneVolume : ElementBase
        {
            public byte sidetoneVolValue;
            public byte sidetoneVolPercent;

            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(sidetoneVolValue);
                param.Add(sidetoneVolPercent);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                sidetoneVolValue = reader.ReadByte();
                sidetoneVolPercent = reader.ReadByte();
            }
        }

        /// <summary>
        /// Same three-byte shape as HeadphoneVolumeSetting: mute, raw value, percent.
        /// </summary>
        public class MicVolume : ElementBase
        {
            public byte micMute;
            public byte micVolValue;
            public byte micVolPercent;

            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(micMute);
                param.Add(micVolValue);
                param.Add(micVolPercent);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                micMute = reader.ReadByte();
                micVolValue = reader.ReadByte();
                micVolPercent = reader.ReadByte();
            }
        }

        /// <summary>
        /// ncSetting, ambient value, ambient percent, voiceFocus.
        /// </summary>
        public class AmbSetting : ElementBase
        {
            public byte ncSetting;
            public byte ambVolValue;
            public byte ambVolPercent;
            public byte voiceFocus;

            /// <summary>
            /// Four bytes; no model changes this layout.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(ncSetting);
                param.Add(ambVolValue);
                param.Add(ambVolPercent);
                param.Add(voiceFocus);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                ncSetting = reader.ReadByte();
                ambVolValue = reader.ReadByte();
                ambVolPercent = reader.ReadByte();
                voiceFocus = reader.ReadByte();
            }
        }

        /// <summary>
        /// Three flag bytes, one per mode, written and read in the order off, NC, ambient.
        /// </summary>
        public class NcToggleSetting : ElementBase
        {
            public byte offEnable;
            public byte ncEnable;
            public byte ambEnable;

            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(offEnable);
                param.Add(ncEnable);
                param.Add(ambEnable);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                offEnable = reader.ReadByte();
                ncEnable = reader.ReadByte();
                ambEnable = reader.ReadByte();
            }
        }

        /// <summary>
        /// Two bytes: the status and then the connection status.
        /// </summary>
        public class BtStatus : ElementBase
        {
            public byte btStatus;
            public byte btConnectionStatus;

            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(btStatus);
                param.Add(btConnectionStatus);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                btStatus = reader.ReadByte();
                btConnectionStatus = reader.ReadByte();
            }
        }

        /// <summary>
        /// Elements of one byte.
        /// </summary>
        public abstract class OneByteElement : ElementBase
        {
            /// <summary>
            /// Each subclass maps this to its own public field, so GetParam and SetParam are
            /// written once for all one-byte elements.
            /// </summary>
            protected abstract byte Value { get; set; }

            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(Value);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                Value = reader.ReadByte();
            }
        }

        public class NcStartupMode : OneByteElement
        {
            public byte ncStartupMode;
            protected override byte Value { get => ncStartupMode; set => ncStartupMode = value; }
        }

        public class BtSoundQuality : OneByteElement
        {
            public byte btSoundQuality;
            protected override byte Value { get => btSoundQuality; set => btSoundQuality = value; }
        }

        public class BtStartupMode : OneByteElement
        {
            public byte btStartupMode;
            protected override byte Value { get => btStartupMode; set => btStartupMode = value; }
        }

        /// <summary>
        /// The one-byte form carries only autoPowerOffTime, since Value does not touch
        /// lastSettingTime.
        /// </summary>
        public class AutoPowerOffSetting : OneByteElement
        {
            public byte autoPowerOffTime;

            /// <summary>
            /// Time chosen last on this PC; not part of the device data.
            /// </summary>
            public byte lastSettingTime;

            protected override byte Value { get => autoPowerOffTime; set => autoPowerOffTime = value; }
        }

        public class LedSetting : OneByteElement
        {
            public byte ledSetting;
            protected override byte Value { get => ledSetting; set => ledSetting = value; }
        }

        public class VpLanguageSetting : OneByteElement
        {
            public byte vpLanguageSetting;
            protected override byte Value { get => vpLanguageSetting; set => vpLanguageSetting = value; }
        }

        public class GuidanceSetting : OneByteElement
        {
            public byte guidanceSetting;
            protected override byte Value { get => guidanceSetting; set => guidanceSetting = value; }
        }

        public class IncomingPermissionSetting : OneByteElement
        {
            public byte incomingPermissionSetting;
            protected override byte Value { get => incomingPermissionSetting; set => incomingPermissionSetting = value; }
        }

        public class MicAttachedStatus : OneByteElement
        {
            public byte micAttachedStatus;
            protected override byte Value { get => micAttachedStatus; set => micAttachedStatus = value; }
        }

        /// <summary>
        /// Also used alone as the HeadsetParam.bootStatus field, outside any part.
        /// </summary>
        public class BootStatus : OneByteElement
        {
            public byte bootStatus;
            protected override byte Value { get => bootStatus; set => bootStatus = value; }
        }

        /// <summary>
        /// Used alone as the HeadsetParam.connectionDestinationMode field, outside any part.
        /// </summary>
        public class ConnectionDestinationMode : OneByteElement
        {
            public byte connectionDestinationMode;
            protected override byte Value { get => connectionDestinationMode; set => connectionDestinationMode = value; }
        }

        /// <summary>
        /// Model info, battery, headphone volume, mix balance, sidetone, in that order.
        /// </summary>
        public class AllFunctionSettingsPart1 : ElementBase
        {
            public ModelInfo modelInfo = new ModelInfo();
            public BatteryInfo batteryInfo = new BatteryInfo();
            public HeadphoneVolumeSetting headphoneVolumeSetting = new HeadphoneVolumeSetting();
            public GameChatMixBalance gameChatMixBalance = new GameChatMixBalance();
            public SidetoneVolume sidetoneVolume = new SidetoneVolume();

            /// <summary>
            /// Writes 14 bytes for a non-GTW model (6 + 2 + 3 + 1 + 2) and 44 for GTW (32 + 6 + 3 +
            /// 1 + 2). The caller's model decides the length, not modelInfo.modelID.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                modelInfo.GetParam(param, model);
                batteryInfo.GetParam(param, model);
                headphoneVolumeSetting.GetParam(param, model);
                gameChatMixBalance.GetParam(param, model);
                sidetoneVolume.GetParam(param, model);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                modelInfo.SetParam(reader, model);
                // The model info just read tells the layout of the rest.
                model = (MODEL_ID)modelInfo.modelID;
                // BatteryInfo is the only later element in this part whose layout depends on the
                // model; the volume, mix and sidetone elements read the same bytes for every
                // model.
                batteryInfo.SetParam(reader, model);
                headphoneVolumeSetting.SetParam(reader, model);
                gameChatMixBalance.SetParam(reader, model);
                sidetoneVolume.SetParam(reader, model);
            }
        }

        /// <summary>
        /// Mic volume, ambient, NC toggle, in that order.
        /// </summary>
        public class AllFunctionSettingsPart2 : ElementBase
        {
            public MicVolume micVolume = new MicVolume();
            public AmbSetting ambSetting = new AmbSetting();
            public NcToggleSetting ncToggleSetting = new NcToggleSetting();

            /// <summary>
            /// Ten bytes in all (3 + 4 + 3). None of the three elements uses the model.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                micVolume.GetParam(param, model);
                ambSetting.GetParam(param, model);
                ncToggleSetting.GetParam(param, model);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                micVolume.SetParam(reader, model);
                ambSetting.SetParam(reader, model);
                ncToggleSetting.SetParam(reader, model);
            }
        }

        /// <summary>
        /// NC startup, BT status, sound quality, BT startup, auto power off, LED, then the
        /// settings later models add (voice guidance language, guidance, incoming call
        /// permission, mic attached status), each present only when the device sends it.
        /// </summary>
        public class AllFunctionSettingsPart3 : ElementBase
        {
            public NcStartupMode ncStartupMode = new NcStartupMode();
            public BtStatus btStatus = new BtStatus();
            public BtSoundQuality btSoundQuality = new BtSoundQuality();
            public BtStartupMode btStartupMode = new BtStartupMode();
            public AutoPowerOffSetting autoPowerOffSetting = new AutoPowerOffSetting();
            public LedSetting ledSetting = new LedSetting();
            public VpLanguageSetting vpLanguageSetting = new VpLanguageSetting();
            public GuidanceSetting guidanceSetting = new GuidanceSetting();
            public IncomingPermissionSetting incomingPermissionSetting = new IncomingPermissionSetting();
            public MicAttachedStatus micAttachedStatus = new MicAttachedStatus();

            /// <summary>
            /// How many of the later settings the device sent last.
            /// </summary>
            private int extendedCount;

            /// <summary>
            /// A new array on every access. Its order fixes which elements extendedCount covers: a
            /// count of 2 means the language and guidance settings only.
            /// </summary>
            private IEnumerable<ElementBase> Extended => new ElementBase[] { vpLanguageSetting, guidanceSetting, incomingPermissionSetting, micAttachedStatus };

            /// <summary>
            /// Writes the 7 base bytes (1 + 2 + 1 + 1 + 1 + 1) and then as many later settings as
            /// the last report carried. Before any SetParam extendedCount is 0, so only the 7 base
            /// bytes are written.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                ncStartupMode.GetParam(param, model);
                btStatus.GetParam(param, model);
                btSoundQuality.GetParam(param, model);
                btStartupMode.GetParam(param, model);
                autoPowerOffSetting.GetParam(param, model);
                ledSetting.GetParam(param, model);
                foreach (var element in Extended.Take(extendedCount))
                {
                    element.GetParam(param, model);
                }
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                ncStartupMode.SetParam(reader, model);
                btStatus.SetParam(reader, model);
                btSoundQuality.SetParam(reader, model);
                btStartupMode.SetParam(reader, model);
                autoPowerOffSetting.SetParam(reader, model);
                ledSetting.SetParam(reader, model);
                // Reset before counting, so a shorter report after a longer one does not keep the
                // old count. Settings beyond the new count keep their old values but are no longer
                // written.
                extendedCount = 0;
                // Example: a 9-byte report fills the 7 base bytes, then the language and guidance
                // settings, and stops with extendedCount 2. Each later setting is a single byte,
                // so none can be cut off halfway.
                foreach (var element in Extended)
                {
                    if (reader.GetRemainByteCount() <= 0)
                    {
                        break;
                    }
                    element.SetParam(reader, model);
                    extendedCount++;
                }
            }
        }

        /// <summary>
        /// Detection time, then the earpiece series with their sizes:
        /// time, count, and per series: series, size count, sizes.
        /// </summary>
        public class WearingStatusDetectorCapability : ElementBase
        {
            /// <summary>
            /// One earpiece series and the sizes it comes in, each size a single byte.
            /// </summary>
            public class Earpiece
            {
                public byte earpieceSeries;
                public List<byte> sizes = new List<byte>();
            }

            public byte detectionTime;
            public List<Earpiece> earpieces = new List<Earpiece>();

            /// <summary>
            /// Writes 2 + sum of (2 + size count) over the series. Counts are cast to byte, which
            /// keeps only the low 8 bits, so more than 255 entries would not read back.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(detectionTime);
                param.Add((byte)earpieces.Count);
                foreach (var earpiece in earpieces)
                {
                    param.Add(earpiece.earpieceSeries);
                    param.Add((byte)earpiece.sizes.Count);
                    param.AddRange(earpiece.sizes);
                }
            }

            /// <summary>
            /// Example: bytes T, 01, S, 02, A, B give detectionTime T and one series S with sizes A
            /// and B.
            /// </summary>
            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                detectionTime = reader.ReadByte();
                int count = reader.ReadByte();
                // A new list rather than a cleared one, so Earpiece objects taken from an earlier
                // report stay as they were.
                earpieces = new List<Earpiece>();
                for (int i = 0; i < count; i++)
                {
                    var earpiece = new Earpiece { earpieceSeries = reader.ReadByte() };
                    // The length byte is read while the argument is evaluated, before ReadBytes
                    // runs, so the count always comes before the sizes it counts.
                    earpiece.sizes.AddRange(reader.ReadBytes(reader.ReadByte()));
                    earpieces.Add(earpiece);
                }
            }
        }

        /// <summary>
        /// Detection mode (in/out), number of selected earpieces, status, result code.
        /// </summary>
        public class WearingStatusDetectorStatus : ElementBase
        {
            public byte detectionModeStatus;
            public byte numOfSelectedEarpieces;
            public byte status;
            public byte resultCode;

            /// <summary>
            /// Four bytes in the order mode, number selected, status, result code.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(detectionModeStatus);
                param.Add(numOfSelectedEarpieces);
                param.Add(status);
                param.Add(resultCode);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                detectionModeStatus = reader.ReadByte();
                numOfSelectedEarpieces = reader.ReadByte();
                status = reader.ReadByte();
                resultCode = reader.ReadByte();
            }
        }

        /// <summary>
        /// Operation, index, series and size of the current detection, operation status and
        /// error code.
        /// </summary>
        public class WearingStatusDetectorParam : ElementBase
        {
            public byte operation;
            public byte indexOfCurrentDetection;
            public byte earpieceSeriesOfCurrentDetection;
            public byte earpieceSizeOfCurrentDetection;
            public byte operationStatus;
            public byte operationErrorCode;

            /// <summary>
            /// Six bytes, written and read in the same order.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(operation);
                param.Add(indexOfCurrentDetection);
                param.Add(earpieceSeriesOfCurrentDetection);
                param.Add(earpieceSizeOfCurrentDetection);
                param.Add(operationStatus);
                param.Add(operationErrorCode);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                operation = reader.ReadByte();
                indexOfCurrentDetection = reader.ReadByte();
                earpieceSeriesOfCurrentDetection = reader.ReadByte();
                earpieceSizeOfCurrentDetection = reader.ReadByte();
                operationStatus = reader.ReadByte();
                operationErrorCode = reader.ReadByte();
            }
        }

        /// <summary>
        /// Fitting result, best earpiece series and best earpiece size, each left then right.
        /// </summary>
        public class WearingStatusDetectorExtendedParam : ElementBase
        {
            public byte fittingResultLeft;
            public byte fittingResultRight;
            public byte bestEarpieceSeriesLeft;
            public byte bestEarpieceSeriesRight;
            public byte bestEarpieceSizeLeft;
            public byte bestEarpieceSizeRight;

            /// <summary>
            /// Each text is the lowercase name of the byte's enum member, or "ignore" when the byte
            /// matches no member.
            /// </summary>
            public string fittingResultLeftTextForECIA => GetText((FITTING_RESULT)fittingResultLeft);
            public string fittingResultRightTextForECIA => GetText((FITTING_RESULT)fittingResultRight);
            public string bestEarpieceSeriesLeftTextForECIA => GetText((EARPIECE_SERIES)bestEarpieceSeriesLeft);
            public string bestEarpieceSeriesRightTextForECIA => GetText((EARPIECE_SERIES)bestEarpieceSeriesRight);
            public string bestEarpieceSizeLeftTextForECIA => GetText((SIZE)bestEarpieceSizeLeft);
            public string bestEarpieceSizeRightTextForECIA => GetText((SIZE)bestEarpieceSizeRight);

            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(fittingResultLeft);
                param.Add(fittingResultRight);
                param.Add(bestEarpieceSeriesLeft);
                param.Add(bestEarpieceSeriesRight);
                param.Add(bestEarpieceSizeLeft);
                param.Add(bestEarpieceSizeRight);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                fittingResultLeft = reader.ReadByte();
                fittingResultRight = reader.ReadByte();
                bestEarpieceSeriesLeft = reader.ReadByte();
                bestEarpieceSeriesRight = reader.ReadByte();
                bestEarpieceSizeLeft = reader.ReadByte();
                bestEarpieceSizeRight = reader.ReadByte();
            }

            private static string GetText<T>(T value) where T : struct, Enum
            {
                // Enum.GetName returns null for a value that is not a defined member, which the ??
                // turns into "ignore".
                return Enum.GetName(value)?.ToLowerInvariant() ?? "ignore";
            }
        }

        /// <summary>
        /// The request carries the side asked for; the answer the side, then data availability
        /// and data length (low byte first).
        /// </summary>
        public class ImpressInfo : ElementBase
        {
            public byte side;
            public byte dataAvailability;
            public ushort dataLength;

            /// <summary>
            /// The request form is one byte, the side, while SetParam reads the four-byte answer,
            /// so this element does not round-trip.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(side);
            }

            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                side = reader.ReadByte();
                dataAvailability = reader.ReadByte();
                // Low byte first: bytes 0x00, 0x02 give 0x0200, a length of 512.
                dataLength = (ushort)(reader.ReadByte() | (reader.ReadByte() << 8));
            }
        }

        /// <summary>
        /// Side asked for, then a piece of the data; the pieces of one request are appended to
        /// data until the length given by ImpressInfo has arrived.
        /// </summary>
        public class ImpressData : ElementBase
        {
            public byte side;
            public List<byte> data = new List<byte>();

            /// <summary>
            /// Like ImpressInfo, the request carries only the side; the collected data is never
            /// written back.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add(side);
            }

            /// <summary>
            /// The side byte is overwritten by each piece, while data only grows; nothing in this
            /// class clears it, so each new request has to start from an empty list.
            /// </summary>
            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                side = reader.ReadByte();
                // Takes every byte left after the side as part of the data.
                data.AddRange(reader.ReadAllBytes());
            }
        }

        /// <summary>
        /// The key assignments a device offers: key count, and per key: key, preset count, and
        /// per preset: preset, action count, and per action: action, function count, functions.
        /// The first function of an action is the one the preset assigns.
        /// </summary>
        public class AssignableSettingsCapability : ElementBase
        {
            public class PresetCapability
            {
                public byte preset;
                /// <summary>
                /// Per action, the function codes this preset allows; an action whose list is empty
                /// has no default function.
                /// </summary>
                public Dictionary<ACTION, List<byte>> functions = new Dictionary<ACTION, List<byte>>();
            }

            public Dictionary<KEY, List<PresetCapability>> keys = new Dictionary<KEY, List<PresetCapability>>();

            /// <summary>
            /// Called once a capability has been received.
            /// </summary>
            public Action OnReceived;

            /// <summary>
            /// True until a capability with at least one key has been parsed.
            /// </summary>
            public bool IsEmpty()
            {
                return keys.Count == 0;
            }

            /// <summary>
            /// Mirrors the layout SetParam reads. Each count is cast to byte, so only the low 8
            /// bits of a count are written.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add((byte)keys.Count);
                foreach (var key in keys)
                {
                    param.Add((byte)key.Key);
                    param.Add((byte)key.Value.Count);
                    foreach (var preset in key.Value)
                    {
                        param.Add(preset.preset);
                        param.Add((byte)preset.functions.Count);
                        foreach (var action in preset.functions)
                        {
                            param.Add((byte)action.Key);
                            param.Add((byte)action.Value.Count);
                            param.AddRange(action.Value);
                        }
                    }
                }
            }

            /// <summary>
            /// Example: 01, K, 01, P, 01, A, 02, F1, F2 (9 bytes) gives key K with one preset P
            /// whose action A allows F1 and F2. keys is replaced only after the whole structure has
            /// been read, so an exception from the reader part way leaves the previous keys in
            /// place.
            /// </summary>
            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                var newKeys = new Dictionary<KEY, List<PresetCapability>>();
                int keyCount = reader.ReadByte();
                for (int k = 0; k < keyCount; k++)
                {
                    var key = (KEY)reader.ReadByte();
                    var presets = new List<PresetCapability>();
                    int presetCount = reader.ReadByte();
                    for (int p = 0; p < presetCount; p++)
                    {
                        var preset = new PresetCapability { preset = reader.ReadByte() };
                        int actionCount = reader.ReadByte();
                        for (int a = 0; a < actionCount; a++)
                        {
                            var action = (ACTION)reader.ReadByte();
                            // The length byte is read before ReadBytes runs. A repeated action in
                            // one preset overwrites the earlier entry, as does a repeated key.
                            preset.functions[action] = reader.ReadBytes(reader.ReadByte()).ToList();
                        }
                        presets.Add(preset);
                    }
                    newKeys[key] = presets;
                }
                keys = newKeys;
            }

            /// <summary>
            /// Name of the index-th preset the given keys offer, or an empty string.
            /// </summary>
            public string GetTextPreset(IEnumerable<KEY> targetKeys, int index)
            {
                // The index runs over presets merged from all the given keys with duplicates
                // removed. An index below zero or past the end gives null from ElementAtOrDefault,
                // and so an empty string.
                var preset = GetPresets(targetKeys).ElementAtOrDefault(index);
                return preset == null ? string.Empty : GetPresetText(preset.preset);
            }

            /// <summary>
            /// Name of the function the index-th preset assigns to the action, or an empty string.
            /// </summary>
            public string GetTextFunction(IEnumerable<KEY> targetKeys, int index, ACTION action)
            {
                // Picks the preset as GetTextPreset does, then names the first function of the
                // action; a missing preset, missing action or empty list gives an empty string.
                var preset = GetPresets(targetKeys).ElementAtOrDefault(index);
                if (preset == null || !preset.functions.TryGetValue(action, out var functions) || functions.Count == 0)
                {
                    return string.Empty;
                }
                return GetFunctionText(functions[0]);
            }

            internal List<PresetCapability> GetPresets(KEY key)
            {
                // Returns the stored list itself when the key is known; otherwise a new empty
                // list, so adding to it changes nothing here.
                return keys.TryGetValue(key, out var presets) ? presets : new List<PresetCapability>();
            }

            /// <summary>
            /// Yields presets lazily, key by key, keeping only the first occurrence of each preset
            /// byte, so the first key that offers a preset decides its position. ElementAtOrDefault
            /// stops reading once it reaches the index.
            /// </summary>
            private IEnumerable<PresetCapability> GetPresets(IEnumerable<KEY> targetKeys)
            {
                var seen = new HashSet<byte>();
                foreach (var key in targetKeys)
                {
                    foreach (var preset in GetPresets(key))
                    {
                        if (seen.Add(preset.preset))
                        {
                            yield return preset;
                        }
                    }
                }
            }

            internal static string GetPresetText(byte preset)
            {
                // CUSTOM1 and CUSTOM2 share one string. Other defined members show their enum
                // name, and a byte that matches no member gives an empty string.
                switch ((PRESET)preset)
                {
                    case PRESET.AMBIENT_SOUND_CONTROL:
                        return StringResources.STR_CONTROL_AMBIENT;
                    case PRESET.PLAYBACK_CONTROL:
                        return StringResources.STR_CONTROL_PLAYBACK;
                    case PRESET.CHAT_MIX:
                        return StringResources.STR_CONTROL_GAME_CHAT;
                    case PRESET.CUSTOM1:
                    case PRESET.CUSTOM2:
                        return StringResources.STR_CONTROL_CUSTOM;
                    case PRESET.NO_FUNCTION:
                        return StringResources.STR_FUNCTION_NONE;
                    default:
                        return Enum.GetName((PRESET)preset) ?? string.Empty;
                }
            }

            internal static string GetFunctionText(byte function)
            {
                // Known functions map to their resource strings; other defined members show the
                // enum name and undefined bytes give an empty string.
                switch ((FUNCTION)function)
                {
                    case FUNCTION.NO_FUNCTION:
                        return StringResources.STR_FUNCTION_NONE;
                    case FUNCTION.NOISE_CANCELING_AMBIENT_SOUND_OFF:
                        return StringResources.STR_FUNCTION_NC_SWITCHING;
                    case FUNCTION.QUICK_ATTENTION:
                        return StringResources.STR_FUNCTION_QUICK_ATTENTION;
                    case FUNCTION.PLAY_PAUSE:
                        return StringResources.STR_FUNCTION_PLAY_PAUSE;
                    case FUNCTION.NEXT_TRACK:
                        return StringResources.STR_FUNCTION_NEXT;
                    case FUNCTION.PREVIOUS_TRACK:
                        return StringResources.STR_FUNCTION_PREV;
                    case FUNCTION.VOLUME_UP:
                        return StringResources.STR_FUNCTION_VOL_UP;
                    case FUNCTION.VOLUME_DOWN:
                        return StringResources.STR_FUNCTION_VOL_DOWN;
                    case FUNCTION.MIC_MUTE:
                        return StringResources.STR_FUNCTION_MIC;
                    case FUNCTION.GAME_UP:
                        return StringResources.STR_FUNCTION_GAME;
                    case FUNCTION.CHAT_UP:
                        return StringResources.STR_FUNCTION_CHAT;
                    default:
                        return Enum.GetName((FUNCTION)function) ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// The current key assignments: key count, and per key: key, preset, action count, and
        /// per action: action, function. The lists offered come from the capability handed over
        /// by SetParamRaw.
        /// </summary>
        public class AssignableSettingsParam : ElementBase
        {
            public class KeyAssignment
            {
                /// <summary>
                /// Unlike the capability, each action here holds one chosen function, not a list.
                /// </summary>
                public byte preset;
                public Dictionary<ACTION, byte> functions = new Dictionary<ACTION, byte>();
            }

            public Dictionary<KEY, KeyAssignment> keys = new Dictionary<KEY, KeyAssignment>();

            /// <summary>
            /// Set while the parameter is taken for sending to the device.
            /// </summary>
            public bool sendMode;

            /// <summary>
            /// Filled only through SetParamRaw; until then every list built from it is empty and
            /// SetPresetItem changes only the preset byte.
            /// </summary>
            private readonly AssignableSettingsCapability capability = new AssignableSettingsCapability();
            /// <summary>
            /// The serialized form of the assignments at SaveParam time; null means no snapshot.
            /// </summary>
            private byte[] savedParam;

            /// <summary>
            /// Takes the capability (its event bytes) that the lists are built from.
            /// </summary>
            public void SetParamRaw(byte[] capabilityParam, MODEL_ID model)
            {
                // Goes through ElementBase.SetParam(byte[]), so the bytes must be in the
                // capability layout, not in this class's own layout.
                capability.SetParam(capabilityParam, model);
            }

            /// <summary>
            /// Writes 1 byte plus, per key, 3 bytes and 2 per action: one key with two actions
            /// gives 8 bytes. The model is not used.
            /// </summary>
            public override void GetParam(List<byte> param, MODEL_ID model)
            {
                param.Add((byte)keys.Count);
                foreach (var key in keys)
                {
                    param.Add((byte)key.Key);
                    param.Add(key.Value.preset);
                    param.Add((byte)key.Value.functions.Count);
                    foreach (var function in key.Value.functions)
                    {
                        param.Add((byte)function.Key);
                        param.Add(function.Value);
                    }
                }
            }

            /// <summary>
            /// keys is replaced as a whole, so KeyAssignment objects handed out earlier keep the
            /// old values.
            /// </summary>
            public override void SetParam(ByteReader reader, MODEL_ID model)
            {
                var newKeys = new Dictionary<KEY, KeyAssignment>();
                int keyCount = reader.ReadByte();
                for (int k = 0; k < keyCount; k++)
                {
                    var key = (KEY)reader.ReadByte();
                    var assignment = new KeyAssignment { preset = reader.ReadByte() };
                    int actionCount = reader.ReadByte();
                    for (int a = 0; a < actionCount; a++)
                    {
                        var action = (ACTION)reader.ReadByte();
                        assignment.functions[action] = reader.ReadByte();
                    }
                    newKeys[key] = assignment;
                }
                keys = newKeys;
            }

            /// <summary>
            /// Keeps the current assignments so that RestoreParam can bring them back.
            /// </summary>
            public void SaveParam()
            {
                // Stored as bytes, not as the dictionary, because SetPresetItem and
                // SetFunctionItem change KeyAssignment objects in place and would otherwise alter
                // the snapshot too. The layout ignores the model, so the default value is enough.
                savedParam = GetParam(default(MODEL_ID));
            }

            /// <summary>
            /// Parses the snapshot back into keys and drops it, so a second call without a new
            /// SaveParam does nothing.
            /// </summary>
            public void RestoreParam()
            {
                if (savedParam != null)
                {
                    SetParam(savedParam, default(MODEL_ID));
                    savedParam = null;
                }
            }

            /// <summary>
            /// Drops the snapshot without applying it; from then on GetAssignment with changing
            /// false reads the current keys.
            /// </summary>
            public void RemoveSavedParam()
            {
                savedParam = null;
            }

            /// <summary>
            /// Each item carries the preset name and its byte value. A key the capability lacks
            /// gives an empty list.
            /// </summary>
            public ObservableCollection<ComboBoxItem> GetPresetList(KEY key)
            {
                return new ObservableCollection<ComboBoxItem>(
                    capability.GetPresets(key).Select(p => new ComboBoxItem(AssignableSettingsCapability.GetPresetText(p.preset), p.preset)));
            }

            /// <summary>
            /// The current preset of the key, or null when the key has none.
            /// </summary>
            public ComboBoxItem GetPresetItem(KEY key)
            {
                // Returns a new item each time, so callers must compare by value rather than by
                // reference.
                if (!keys.TryGetValue(key, out var assignment))
                {
                    return null;
                }
                return new ComboBoxItem(AssignableSettingsCapability.GetPresetText(assignment.preset), assignment.preset);
            }

            /// <summary>
            /// Chooses a preset; its actions get the functions the preset assigns.
            /// </summary>
            public void SetPresetItem(KEY key, ComboBoxItem item)
            {
                // Does nothing when the item is null or the key has no assignment, so this method
                // never adds a key. If the capability does not list the preset, only the preset
                // byte changes and the old functions stay.
                if (item == null || !keys.TryGetValue(key, out var assignment))
                {
                    return;
                }
                assignment.preset = item.value;
                var preset = capability.GetPresets(key).FirstOrDefault(p => p.preset == item.value);
                if (preset != null)
                {
                    // Example: a preset allowing A1: [F3, F4] and A2: [] gives the functions {A1:
                    // F3}, since actions with no functions are dropped. A new dictionary is built,
                    // so later edits do not reach the capability lists.
                    assignment.functions = preset.functions
                        .Where(f => f.Value.Count > 0)
                        .ToDictionary(f => f.Key, f => f.Value[0]);
                }
            }

            /// <summary>
            /// Lists the functions the capability allows for this action under the key's current
            /// preset; the list is empty when the key, the preset or the action is missing.
            /// </summary>
            public ObservableCollection<ComboBoxItem> GetFunctionList(KEY key, ACTION action)
            {
                var list = new ObservableCollection<ComboBoxItem>();
                if (keys.TryGetValue(key, out var assignment))
                {
                    var preset = capability.GetPresets(key).FirstOrDefault(p => p.preset == assignment.preset);
                    if (preset != null && preset.functions.TryGetValue(action, out var functions))
                    {
                        foreach (var function in functions)
                        {
                            list.Add(new ComboBoxItem(AssignableSettingsCapability.GetFunctionText(function), function));
                        }
                    }
                }
                return list;
            }

            public ComboBoxItem GetFunctionItem(KEY key, ACTION action)
            {
                if (!keys.TryGetValue(key, out var assignment) || !assignment.functions.TryGetValue(action, out var function))
                {
                    return null;
                }
                return new ComboBoxItem(AssignableSettingsCapability.GetFunctionText(function), function);
            }

            /// <summary>
            /// Not checked against the capability list, and an action not yet present is added.
            /// </summary>
            public void SetFunctionItem(KEY key, ACTION action, ComboBoxItem item)
            {
                if (item != null && keys.TryGetValue(key, out var assignment))
                {
                    assignment.functions[action] = item.value;
                }
            }

            public string GetTextCurrentPreset(KEY key)
            {
                // Empty string when the key has no assignment.
                return GetPresetItem(key)?.name ?? string.Empty;
            }

            public string GetTextCurrentFunction(KEY key, ACTION action)
            {
                // Empty string when the key or the action has no assignment.
                return GetFunctionItem(key, action)?.name ?? string.Empty;
            }

            /// <summary>
            /// Preset name for the log; while the dialog edits (changing), the edited one,
            /// otherwise the one the device reported (saved before editing).
            /// </summary>
            public string GetTextCurrentPresetForECIA(KEY key, bool changing)
            {
                var assignment = GetAssignment(key, changing);
                // "ignore" when the key has no assignment or its preset byte is not a defined
                // PRESET member.
                return assignment == null ? "ignore" : Enum.GetName((PRESET)assignment.preset)?.ToLowerInvariant() ?? "ignore";
            }

            public string GetTextCurrentFunctionForECIA(KEY key, ACTION action, bool changing)
            {
                var assignment = GetAssignment(key, changing);
                if (assignment == null || !assignment.functions.TryGetValue(action, out var function))
                {
                    return "ignore";
                }
                // "ignore" also covers a function byte that is not a defined FUNCTION member.
                return Enum.GetName((FUNCTION)function)?.ToLowerInvariant() ?? "ignore";
            }

            private KeyAssignment GetAssignment(KEY key, bool changing)
            {
                // With changing false and a snapshot present, the snapshot is parsed into a new
                // instance on every call, so its values are the ones taken at SaveParam. Otherwise
                // the current keys, including unsent edits, are used.
                if (!changing && savedParam != null)
                {
                    var saved = new AssignableSettingsParam();
                    saved.SetParam(savedParam, default(MODEL_ID));
                    return saved.keys.TryGetValue(key, out var savedAssignment) ? savedAssignment : null;
                }
                return keys.TryGetValue(key, out var assignment) ? assignment : null;
            }
        }
    }
}
