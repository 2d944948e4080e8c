/*
 * Holds a mouse's settings as parameter objects that turn values into command payload bytes and
 * back. Each nested class builds an outgoing payload in GetParam and applies a received one in
 * SetParam, usually choosing the byte layout by casting the command index to MOUSE_COMMAND and
 * sometimes by the packet's low and high bytes. Per-profile settings (profile functions and button
 * key assignments) live in containers keyed by PROFILE. SaveToProfile is handed the same two
 * container instances that MouseParam exposes, so it serializes whatever other commands last wrote
 * into them. DeviceInformation supplies the current profile, PID and color that MouseParam exposes
 * at the top level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using System.Windows.Media;
using PCWidget.Model;
using PCWidget.Utility;


namespace PCWidget.Communication
{
    //マウスの設定値コンテナ
    public class MouseParam : IKeyboardMouseParamators
    {
        /// <summary>
        /// Source of the Profile, Pid and Color shortcuts below; they read it on every access, so
        /// they follow the values it receives.
        /// </summary>
        public DeviceInformation deviceInformation { get; }
        public ProfileEnable profileEnable { get; }
        public Profilename profileName { get; }
        public WirelessMouseStatus wirelessMouseStatus { get; }
        public BatteryInfo batteryInfo { get; }
        public ButtonsKeyInfo buttonsKeyInfo { get; }
        /// <summary>
        /// A separate ButtonsKeyInfo instance from buttonsKeyInfo, so anything stored here stays
        /// apart from the assignments that saveToProfile serializes.
        /// </summary>
        public ButtonsKeyInfo defaultButtonInfo { get; }
        public ProfileFunction profileFunction { get; }
        /// <summary>
        /// Built from profileFunction and buttonsKeyInfo, so it reads the same per-profile data
        /// those properties hold rather than its own copy.
        /// </summary>
        public SaveToProfile saveToProfile { get; }
        public ChargeStatus chargeStatus { get; }
        public ResetToDefault resetToDefault { get; }


        public MouseParam()
        {
            profileEnable = new ProfileEnable();
            profileName = new Profilename();
            wirelessMouseStatus = new WirelessMouseStatus();
            batteryInfo = new BatteryInfo();
            buttonsKeyInfo = new ButtonsKeyInfo();
            defaultButtonInfo = new ButtonsKeyInfo();
            deviceInformation = new DeviceInformation();
            profileFunction = new ProfileFunction();
            // Must run after profileFunction and buttonsKeyInfo are assigned. If it were moved
            // above them, SaveToProfile would receive null references and fail on its first
            // GetParam.
            saveToProfile = new SaveToProfile(profileFunction, buttonsKeyInfo);
            chargeStatus = new ChargeStatus();
            resetToDefault = new ResetToDefault();
        }
        /// <summary>
        /// Reads through on each access, so a profile number received later by
        /// DeviceInformation.SetParam shows up here without any extra copying.
        /// </summary>
        public PROFILE Profile => deviceInformation.CurrentProfileNo;
        public PID Pid => deviceInformation.PID;
        /// <summary>
        /// The COLOR_SKU value narrowed to a byte; 0 if the device-information reply had no color
        /// byte.
        /// </summary>
        public byte Color => (byte)deviceInformation.MouseColorSku;
        //デバイス情報
        public class DeviceInformation : ObservableObject, IKeyboardMouseParam
        {
            /// <summary>
            /// Written from bytes 0 and 1 of a GET_DEVICE_INFOMATION reply.
            /// </summary>
            public PID PID { get; set; }
            /// <summary>
            /// Only SetParam assigns this, from bytes 2 and 3 of a GET_DEVICE_INFOMATION reply.
            /// </summary>
            public ushort VID { get; private set; }
            public Version MouseFirmwareVersion { get; set; } = new Version();
            public Version USBDongleFirmwareVersion { get; set; } = new Version();
            public Version RFDongleFirmwareVersion { get; set; } = new Version();

            private PROFILE currentProfileNo;
            /// <summary>
            /// Goes through SetProperty so bound views get a change notification whenever a reply
            /// or notification reports a different profile.
            /// </summary>
            public PROFILE CurrentProfileNo
            {
                get => currentProfileNo;
                set => SetProperty(ref currentProfileNo, value);
            }
            public COLOR_SKU MouseColorSku { get; private set; }

            public byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[]? param = null)
            {
                return 0;
            }
            /// <summary>
            /// Profile-number commands produce a single byte. GET_DEVICE_INFOMATION produces 18
            /// bytes: PID (2), VID (2), then the mouse, USB dongle and RF dongle versions at 4
            /// bytes each, then the profile and the color. Any other command throws
            /// NotImplementedException.
            /// </summary>
            public byte[] GetParam(ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch ((MOUSE_COMMAND)commandIndex)
                {
                    case MOUSE_COMMAND.SET_PROFILE_NUMBER:
                    case MOUSE_COMMAND.NOTIFY_CURRENT_PROFILE_NUMBER:
                        return [(byte)CurrentProfileNo];
                    case MOUSE_COMMAND.GET_DEVICE_INFOMATION:
                        var ver = new List<byte>();
                        // BitConverter writes in the machine's byte order, which is little-endian
                        // on typical Windows hardware, so a PID of 0x1234 becomes the bytes 34 12.
                        // SetParam reads these bytes back the same way.
                        ver.AddRange(BitConverter.GetBytes((ushort)PID));
                        ver.AddRange(BitConverter.GetBytes(VID));
                        // Each version is written lowest part first: Revision, Build, Minor,
                        // Major. A Version created with new Version() reports Build and Revision
                        // as -1, and in an unchecked context this cast turns that into 255.
                        ver.Add((byte)MouseFirmwareVersion.Revision);
                        ver.Add((byte)MouseFirmwareVersion.Build);
                        ver.Add((byte)MouseFirmwareVersion.Minor);
                        ver.Add((byte)MouseFirmwareVersion.Major);
                        ver.Add((byte)USBDongleFirmwareVersion.Revision);
                        ver.Add((byte)USBDongleFirmwareVersion.Build);
                        ver.Add((byte)USBDongleFirmwareVersion.Minor);
                        ver.Add((byte)USBDongleFirmwareVersion.Major);
                        ver.Add((byte)RFDongleFirmwareVersion.Revision);
                        ver.Add((byte)RFDongleFirmwareVersion.Build);
                        ver.Add((byte)RFDongleFirmwareVersion.Minor);
                        ver.Add((byte)RFDongleFirmwareVersion.Major);
                        ver.Add((byte)CurrentProfileNo);
                        ver.Add((byte)MouseColorSku);
                        return ver.ToArray();
                    default:
                        throw new System.NotImplementedException();
                }
            }
            /// <summary>
            /// Decodes the same 18-byte layout that GetParam writes. Bytes 0 to 16 must be present,
            /// and byte 17 may be missing. Any other command only reads the first byte as the
            /// profile number, so an empty payload throws IndexOutOfRangeException.
            /// </summary>
            public void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                if (commandIndex == (ushort)MOUSE_COMMAND.GET_DEVICE_INFOMATION)
                {
                    PID = (PID)BitConverter.ToUInt16(param, 0);
                    VID = BitConverter.ToUInt16(param, 2);
                    // Version takes major, minor, build, revision, so the bytes are read from
                    // highest index to lowest. This reverses the order GetParam writes. For
                    // example, bytes 4..7 of 3,2,1,0 give Version 0.1.2.3.
                    MouseFirmwareVersion = new Version(param[7], param[6], param[5], param[4]);
                    USBDongleFirmwareVersion = new Version(param[11], param[10], param[9], param[8]);
                    RFDongleFirmwareVersion = new Version(param[15], param[14], param[13], param[12]);
                    CurrentProfileNo = (PROFILE)param[16];
                    // ElementAtOrDefault yields 0 when the reply stops after the profile byte, so
                    // a 17-byte payload sets color SKU 0 instead of throwing.
                    MouseColorSku = (COLOR_SKU)param.ElementAtOrDefault(17);
                }
                else
                {
                    CurrentProfileNo = (PROFILE)param[0];
                }
            }
            /// <summary>
            /// The 18 returned for device information matches GetParam's layout: 2 + 2 + 4 × 3 + 1
            /// + 1. Every other command keeps the length the caller passed in.
            /// </summary>
            public byte GetLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut)
            {
                if ((commandIndex == (ushort)MOUSE_COMMAND.GET_DEVICE_INFOMATION))
                {
                    return 18;
                }
                else
                {
                    return length;
                }
            }
        }
        //プロファイルの有効無効情報
        public class ProfileEnable : IKeyboardMouseParam
        {
            /// <summary>
            /// Stored and sent as a single byte. GetParam and SetParam ignore the command index and
            /// always use the first byte only.
            /// </summary>
            public PROFILE_ENABLE Bitmap;
            public byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[]? param = null)
            {
                return 0;
            }
            public byte[] GetParam(ushort commandIndex, KeyboardMousePacketValue packet)
            {
                return [(byte)Bitmap];   //設定反映
            }
            public void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                // Throws IndexOutOfRangeException on an empty payload.
                Bitmap = (PROFILE_ENABLE)param[0];
            }
        }
        //プロファイル名
        public class Profilename : KeyboardParam.ProfileName
        {
        }
        // 無線マウスの接続情報 Wireless Mouse Status 
        public class WirelessMouseStatus : IKeyboardMouseParam
        {
            /// <summary>
            /// Follows both command paths in SetParam.
            /// </summary>
            public RF_STATUS RfStatus;
            /// <summary>
            /// Updated only by the non-409 branch of SetParam, so it keeps the last status reported
            /// outside that command, while RfStatus also follows command 409.
            /// </summary>
            public RF_STATUS GetRfStatus;
            public byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[]? param = null)
            {
                return 0;
            }
            public byte[] GetParam(ushort commandIndex, KeyboardMousePacketValue packet)
            {
                return [(byte)RfStatus];
            }
            public void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                // For command index 409 the first byte acts as a flag. 0 sets DISCONNECT and 1
                // sets CONNECT. Any other value leaves RfStatus as it was, and GetRfStatus is not
                // touched.
                if (commandIndex == 409)
                {
                    var modeEnable = param[0];
                    switch (modeEnable)
                    {
                        case 0:
                            RfStatus = RF_STATUS.DISCONNECT;
                            break;
                        case 1:
                            RfStatus = RF_STATUS.CONNECT;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Every other command casts the first byte straight to RF_STATUS and copies it
                    // into both fields.
                    RfStatus = (RF_STATUS)param[0];
                    GetRfStatus = (RF_STATUS)param[0];
                }
            }
            public byte GetLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut)
            {
                // A fixed length of 1 for this notification, matching the single byte GetParam
                // returns.
                if (commandIndex == (ushort)MOUSE_COMMAND.NOTIFY_RF_STATUS_CHANGED)
                {
                    return 1;
                }
                else
                {
                    return length;
                }
            }
        }
        // バッテリ情報 Battery Information 
        public class BatteryInfo : IKeyboardMouseParam
        {
            /// <summary>
            /// Round-trips as the first payload byte whatever the command; an empty payload throws
            /// in SetParam.
            /// </summary>
            public BATTERY Battery;
            public byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[]? param = null)
            {
                return 0;
            }
            public byte[] GetParam(ushort commandIndex, KeyboardMousePacketValue packet)
            {
                return [(byte)Battery];
            }
            public void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                Battery = (BATTERY)param[0];
            }
        }
        //プロファイル
        public class ProfileFunctionElement : KeyboardMouseParamElementBase<ProfileFunctionElement>, IKeyboardMouseParamElement, System.IEquatable<ProfileFunctionElement>
        {
            /// <summary>
            /// Every setting in this element goes through SetProperty, so each assignment from a
            /// payload or from another element raises a notification only for values that actually
            /// change.
            /// </summary>
            private REPORT_RATE reportRate;
            public REPORT_RATE ReportRate
            {
                get => reportRate;
                set => SetProperty(ref reportRate, value);
            }
            private SENSOR_SNAP_SWITCH sensorSnap;
            public SENSOR_SNAP_SWITCH SensorSnap
            {
                get => sensorSnap;
                set => SetProperty(ref sensorSnap, value);
            }
            private LOD lod;
            public LOD Lod
            {
                get => lod;
                set => SetProperty(ref lod, value);
            }
            private ushort dpi;
            public ushort Dpi
            {
                get => dpi;
                set => SetProperty(ref dpi, value);
            }
            private MOTION_SYNC_SWITCH motionSync;
            public MOTION_SYNC_SWITCH MotionSync
            {
                get => motionSync;
                set => SetProperty(ref motionSync, value);
            }
            private byte brightness;
            public byte Brightness
            {
                get => brightness;
                set => SetProperty(ref brightness, value);
            }
            private byte color1Red;
            public byte Color1Red
            {
                get => color1Red;
                set
                {
                    // SetProperty returns true only on a real change, so the composite Color1
                    // brush is re-announced only when this component moves.
                    if (SetProperty(ref color1Red, value))
                    {
                        RaisePropertyChanged(nameof(Color1));
                    }
                }
            }
            private byte color1Green;
            public byte Color1Green
            {
                get => color1Green;
                set
                {
                    if (SetProperty(ref color1Green, value))
                    {
                        RaisePropertyChanged(nameof(Color1));
                    }
                }
            }
            private byte color1Blue;
            public byte Color1Blue
            {
                get => color1Blue;
                set
                {
                    if (SetProperty(ref color1Blue, value))
                    {
                        RaisePropertyChanged(nameof(Color1));
                    }
                }
            }
            /// <summary>
            /// Built from the three stored components on every read. The brush form is excluded
            /// from JSON, so only the three byte components carry the color when serialized.
            /// </summary>
            [JsonIgnore]
            private Color color1
            {
                get => System.Windows.Media.Color.FromRgb(Color1Red, Color1Green, Color1Blue);
            }
            [JsonIgnore]
            public SolidColorBrush Color1
            {
                // Each read creates a new brush, so bindings receive a fresh object rather than a
                // shared mutable one.
                get => new SolidColorBrush(color1);
                // Only R, G and B are kept, so any alpha in the assigned brush is dropped. Each
                // component setter already announces Color1 on change, and the final call
                // announces it once more even when nothing changed.
                set
                {
                    Color1Red = value.Color.R;
                    Color1Green = value.Color.G;
                    Color1Blue = value.Color.B;
                    RaisePropertyChanged(nameof(Color1));
                }
            }
            /// <summary>
            /// Appends to the caller's list rather than returning bytes, so several elements can be
            /// written into one payload in sequence. The full profile layout is 10 bytes: rate,
            /// snap, LOD, DPI (2), motion sync, brightness, red, green, blue.
            /// </summary>
            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch ((MOUSE_COMMAND)commandIndex)
                {
                    case MOUSE_COMMAND.GET_PROFILE_FUNCTION:
                    case MOUSE_COMMAND.SAVE_TO_PROFILE:
                        param.Add((byte)ReportRate);
                        param.Add((byte)SensorSnap);
                        param.Add((byte)Lod);
                        // DPI is sent as the number of 50-step increments above 50. For example,
                        // 800 gives (800 - 50) / 50 = 15, sent as 0F 00. Integer division
                        // truncates, so 825 also sends 15 and reads back as 800. Values under 50
                        // go negative before the unchecked ushort cast.
                        param.AddRange(BitConverter.GetBytes((ushort)((Dpi - 50) / 50)));
                        param.Add((byte)MotionSync);
                        param.Add(Brightness);
                        param.Add(Color1Red);
                        param.Add(Color1Green);
                        param.Add(Color1Blue);
                        break;
                    case MOUSE_COMMAND.SET_LOD_LEVEL:
                        param.Add((byte)Lod);
                        break;
                    // Brightness followed by the color components, the same four bytes and order
                    // as the tail of the full profile layout.
                    case MOUSE_COMMAND.SET_LED_LIGHTING:
                        param.Add(Brightness);
                        param.Add(Color1Red);
                        param.Add(Color1Green);
                        param.Add(Color1Blue);
                        break;
                    case MOUSE_COMMAND.SET_SENSOR_SNAP:
                        param.Add((byte)SensorSnap);
                        break;
                    case MOUSE_COMMAND.SET_DPI_LEVEL_VALUE:
                        param.AddRange(BitConverter.GetBytes((ushort)((Dpi - 50) / 50)));
                        break;
                    case MOUSE_COMMAND.SET_MOTION_SYNC:
                        param.Add((byte)MotionSync);
                        break;
                    case MOUSE_COMMAND.SET_REPORT_RATE:
                        param.Add((byte)ReportRate);
                        break;
                    default:
                        throw new System.NotImplementedException();
                }
            }
            /// <summary>
            /// Reads fields from the ByteReader in exactly the order GetParam writes them for the
            /// same command. The reader advances as it goes, so one payload can feed several
            /// elements one after another. Unknown commands throw NotImplementedException.
            /// </summary>
            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch ((MOUSE_COMMAND)commandIndex)
                {
                    case MOUSE_COMMAND.GET_PROFILE_FUNCTION:
                    case MOUSE_COMMAND.SAVE_TO_PROFILE:
                        ReportRate = (REPORT_RATE)reader.ReadByte();
                        SensorSnap = (SENSOR_SNAP_SWITCH)reader.ReadByte();
                        Lod = (LOD)reader.ReadByte();
                        // Reverses the DPI encoding: a raw value of 15 gives 15 × 50 + 50 = 800. A
                        // raw value of 0 therefore means 50.
                        Dpi = (ushort)((BitConverter.ToUInt16(reader.ReadBytes(2))) * 50 + 50);
                        MotionSync = (MOTION_SYNC_SWITCH)reader.ReadByte();
                        Brightness = reader.ReadByte();
                        Color1Red = reader.ReadByte();
                        Color1Green = reader.ReadByte();
                        Color1Blue = reader.ReadByte();
                        break;
                    case MOUSE_COMMAND.SET_LOD_LEVEL:
                        Lod = (LOD)reader.ReadByte();
                        break;
                    case MOUSE_COMMAND.SET_LED_LIGHTING:
                        Brightness = reader.ReadByte();
                        Color1Red = reader.ReadByte();
                        Color1Green = reader.ReadByte();
                        Color1Blue = reader.ReadByte();
                        break;
                    case MOUSE_COMMAND.SET_SENSOR_SNAP:
                        SensorSnap = (SENSOR_SNAP_SWITCH)reader.ReadByte();
                        break;
                    case MOUSE_COMMAND.SET_DPI_LEVEL_VALUE:
                        Dpi = (ushort)((BitConverter.ToUInt16(reader.ReadBytes(2))) * 50 + 50);
                        break;
                    case MOUSE_COMMAND.SET_MOTION_SYNC:
                        MotionSync = (MOTION_SYNC_SWITCH)reader.ReadByte();
                        break;
                    case MOUSE_COMMAND.SET_REPORT_RATE:
                        ReportRate = (REPORT_RATE)reader.ReadByte();
                        break;
                    default:
                        throw new System.NotImplementedException();
                }
            }
            /// <summary>
            /// Copies every setting through the property setters, so views bound to this instance
            /// see notifications for each value that differs. The instance itself is kept.
            /// </summary>
            public override void SetParam(ProfileFunctionElement source)
            {
                ReportRate = source.ReportRate;
                SensorSnap = source.SensorSnap;
                Lod = source.Lod;
                Dpi = source.Dpi;
                MotionSync = source.MotionSync;
                Brightness = source.Brightness;
                Color1Red = source.Color1Red;
                Color1Green = source.Color1Green;
                Color1Blue = source.Color1Blue;
            }
            /// <summary>
            /// All nine stored settings are compared. The brush is covered through its three color
            /// components, and a null argument gives false.
            /// </summary>
            public bool Equals(ProfileFunctionElement? other)
            {
                return other != null &&
                       ReportRate == other.ReportRate &&
                       SensorSnap == other.SensorSnap &&
                       Lod == other.Lod &&
                       Dpi == other.Dpi &&
                       MotionSync == other.MotionSync &&
                       Brightness == other.Brightness &&
                       Color1Red == other.Color1Red &&
                       Color1Green == other.Color1Green &&
                       Color1Blue == other.Color1Blue;
            }
            public override bool Equals(object? obj)
            {
                return Equals(obj as ProfileFunctionElement);
            }
            public override int GetHashCode()
            {
                // HashCode.Combine accepts at most eight values, so the three color components are
                // folded into one value first.
                return System.HashCode.Combine(ReportRate, SensorSnap, Lod, Dpi, MotionSync, Brightness, System.HashCode.Combine(Color1Red, Color1Green, Color1Blue));
            }
        }
        /// <summary>
        /// Keeps one ProfileFunctionElement per PROFILE through its base container.
        /// </summary>
        public class ProfileFunction : KeyboardMouseProfileParam<ProfileFunctionElement, MouseProfile>
        {
            public override byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[]? param = null)
            {
                return 0;
            }
            /// <summary>
            /// Fetches the element for the profile, creating it if absent, and copies the
            /// MouseProfile settings into it. An existing element is updated in place rather than
            /// replaced.
            /// </summary>
            public void SetProfileParam(MouseProfile profile)
            {
                this.GetValueOrNewValue(profile.Profile).SetParam(profile.ProfileFunction);
            }
        }
        //キー入力設定
        public class KeyInfoElement : KeyboardMouseParamElementBase<KeyInfoElement>, IKeyboardMouseParamElement, System.IEquatable<KeyInfoElement>
        {
            /// <summary>
            /// Starts at DEFAULT, while the key type and both key codes start at their zero values.
            /// </summary>
            private TYPE_DEFINITION typeDifinition = TYPE_DEFINITION.DEFAULT;
            public TYPE_DEFINITION TypeDifinition
            {
                get => typeDifinition;
                set => SetProperty(ref typeDifinition, value);
            }
            private KEYCODE_TYPE keyType;
            public KEYCODE_TYPE KeyType
            {
                get => keyType;
                set => SetProperty(ref keyType, value);
            }
            private byte keyCode1;
            public byte KeyCode1
            {
                get => keyCode1;
                set => SetProperty(ref keyCode1, value);
            }
            private byte keyCode2;
            public byte KeyCode2
            {
                get => keyCode2;
                set => SetProperty(ref keyCode2, value);
            }
            /// <summary>
            /// The two GET_BUTTONS info commands send key type, code 1 and code 2.
            /// GET_BUTTONS_TYPE_INFO sends only the type definition. SET_BUTTONS sends six bytes,
            /// with two zero bytes between the type definition and the key bytes.
            /// </summary>
            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch ((MOUSE_COMMAND)commandIndex)
                {
                    case MOUSE_COMMAND.GET_BUTTONS_RE_DEFINED_KEY_INFO:
                    case MOUSE_COMMAND.GET_BUTTONS_DEFAULT_INFO:
                        param.Add((byte)KeyType);
                        param.Add(KeyCode1);
                        param.Add(KeyCode2);
                        break;
                    case MOUSE_COMMAND.GET_BUTTONS_TYPE_INFO:
                        param.Add((byte)TypeDifinition);
                        break;
                    // KeyInformations.GetParam puts the button's Location byte in front of this,
                    // making the full SET_BUTTONS payload 7 bytes.
                    case MOUSE_COMMAND.SET_BUTTONS:
                        param.Add((byte)TypeDifinition);
                        param.Add(0);
                        param.Add(0);
                        param.Add((byte)KeyType);
                        param.Add(KeyCode1);
                        param.Add(KeyCode2);
                        break;
                    default:
                        throw new System.NotImplementedException();
                }
            }
            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch ((MOUSE_COMMAND)commandIndex)
                {
                    case MOUSE_COMMAND.GET_BUTTONS_RE_DEFINED_KEY_INFO:
                    case MOUSE_COMMAND.GET_BUTTONS_DEFAULT_INFO:
                        KeyType = (KEYCODE_TYPE)reader.ReadByte();
                        KeyCode1 = reader.ReadByte();
                        KeyCode2 = reader.ReadByte();
                        break;
                    case MOUSE_COMMAND.GET_BUTTONS_TYPE_INFO:
                        TypeDifinition = (TYPE_DEFINITION)reader.ReadByte();
                        break;
                    // Reads and discards the two middle bytes so the key fields line up with the
                    // zeros GetParam writes.
                    case MOUSE_COMMAND.SET_BUTTONS:
                        TypeDifinition = (TYPE_DEFINITION)reader.ReadByte();
                        reader.ReadByte();
                        reader.ReadByte();
                        KeyType = (KEYCODE_TYPE)reader.ReadByte();
                        KeyCode1 = reader.ReadByte();
                        KeyCode2 = reader.ReadByte();
                        break;
                    default:
                        throw new System.NotImplementedException();
                }
            }
            public override void SetParam(KeyInfoElement source)
            {
                TypeDifinition = source.TypeDifinition;
                KeyType = source.KeyType;
                KeyCode1 = source.KeyCode1;
                KeyCode2 = source.KeyCode2;
            }
            /// <summary>
            /// Type definition and key type are always compared. Key codes count only when the
            /// other element is REDEFINED: both codes for KEYBOARD_EXTENDED, CONSUMER_PAGE and
            /// EMPTY, and only code 1 for SYSTEM. So two DEFAULT entries with different codes are
            /// equal. A null argument makes the lifted comparisons false, so the result is false.
            /// </summary>
            public bool Equals(KeyInfoElement? other)
            {
                var isSameType = TypeDifinition == other?.TypeDifinition && KeyType == other?.KeyType;
                switch (other?.TypeDifinition)
                {
                    case TYPE_DEFINITION.OFF:
                    case TYPE_DEFINITION.DEFAULT:
                        break;
                    case TYPE_DEFINITION.REDEFINED:
                        switch (other.KeyType)
                        {
                            case KEYCODE_TYPE.KEYBOARD_EXTENDED:
                            case KEYCODE_TYPE.CONSUMER_PAGE:
                            case KEYCODE_TYPE.EMPTY:
                                return isSameType && KeyCode1 == other.KeyCode1 && KeyCode2 == other.KeyCode2;
                            case KEYCODE_TYPE.SYSTEM:
                                return isSameType && KeyCode1 == other.KeyCode1;
                        }
                        break;
                }

                return isSameType;
            }
            public override bool Equals(object? obj)
            {
                return Equals(obj as KeyInfoElement);
            }
            public override int GetHashCode()
            {
                return System.HashCode.Combine(TypeDifinition, KeyType, KeyCode1, KeyCode2);
            }
            public KeyInfoElement()
            {
            }
        }
        /// <summary>
        /// Maps every button to its key assignment. Location picks the single button that GetParam
        /// serializes.
        /// </summary>
        public class KeyInformations : Dictionary<BUTTONS, KeyInfoElement>, IKeyboardMouseParamElement, System.IEquatable<KeyInformations>, IKeyboardMouseLocationTableElement
        {
            public byte Location { get; set; }
            /// <summary>
            /// Fills in one new element for every declared BUTTONS value, so lookups for any
            /// declared button find an entry from the start.
            /// </summary>
            public KeyInformations()
            {
                foreach (BUTTONS button in Enum.GetValues<BUTTONS>())
                {
                    Add(button, new KeyInfoElement());
                }
            }

            /// <summary>
            /// Copies the given pairs into a new dictionary. The KeyInfoElement objects are shared
            /// with the source, not cloned.
            /// </summary>
            public KeyInformations(ICollection<KeyValuePair<BUTTONS, KeyInfoElement>> buttons)
                : base(buttons)
            {

            }

            /// <summary>
            /// SequenceEqual compares entries pairwise in enumeration order, using KeyInfoElement's
            /// own equality for the values. Location is not part of the comparison.
            /// </summary>
            public bool Equals(KeyInformations? other)
            {
                return other != null && this.SequenceEqual(other);
            }

            public override bool Equals(object? obj)
            {
                return base.Equals(obj);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            /// <summary>
            /// Only the element whose BUTTONS value equals Location is written. For example,
            /// Location 2 with SET_BUTTONS produces 2, type, 0, 0, key type, code 1, code 2. The
            /// GET commands write the element's bytes without the location.
            /// </summary>
            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                if (commandIndex == (ushort)MOUSE_COMMAND.SET_BUTTONS)
                {
                    param.Add(Location);
                }
                this.GetValueOrNewValue((BUTTONS)Location).GetParam(param, commandIndex, packet);
            }
            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                // Reads one record per button from LEFT_BUTTON to the last button in enum order.
                // The stream must hold exactly that many records in this order.
                for (var button = BUTTONS.LEFT_BUTTON; button <= Enum.GetValues<BUTTONS>().Last(); button++)
                {
                    // Stepping with ++ visits every integer from LEFT_BUTTON to the last declared
                    // value. Any value with no entry gets a new element created before it is
                    // filled.
                    this.GetValueOrNewValue(button).SetParam(reader, commandIndex, packet);
                }
            }
            /// <summary>
            /// Copies each button's values from the source into this dictionary's existing
            /// elements, so element instances here are kept. A button missing from either side gets
            /// a new element.
            /// </summary>
            public void SetParam(KeyInformations source)
            {
                for (var button = BUTTONS.LEFT_BUTTON; button <= Enum.GetValues<BUTTONS>().Last(); button++)
                {
                    this.GetValueOrNewValue(button).SetParam(source.GetValueOrNewValue(button));
                }
            }
            /// <summary>
            /// The packet's low byte selects what is copied for every button. 1 copies only the
            /// type definition, and 2 copies the key type and both codes. Any other value copies
            /// nothing. These are the same low-byte values SaveToProfile uses to split button data.
            /// </summary>
            public void SetParam(KeyInformations source, KeyboardMousePacket packet)
            {
                for (var button = BUTTONS.LEFT_BUTTON; button <= Enum.GetValues<BUTTONS>().Last(); button++)
                {
                    switch (packet.Packet.LowByte)
                    {
                        case 1:
                            this.GetValueOrNewValue(button).TypeDifinition = source.GetValueOrNewValue(button).TypeDifinition;
                            break;
                        case 2:
                            this.GetValueOrNewValue(button).KeyType = source.GetValueOrNewValue(button).KeyType;
                            this.GetValueOrNewValue(button).KeyCode1 = source.GetValueOrNewValue(button).KeyCode1;
                            this.GetValueOrNewValue(button).KeyCode2 = source.GetValueOrNewValue(button).KeyCode2;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Keeps one KeyInformations per PROFILE. SaveToProfile reads from the same instance.
        /// </summary>
        public class ButtonsKeyInfo : KeyboardMouseProfileParam<KeyInformations, MouseProfile>
        {
            public override byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[]? param = null)
            {
                return 0;
            }
            /// <summary>
            /// For each declared button, the profile's KeyInformations is fetched or created, and
            /// the matching KeyAssignSettings entry is copied into that button's element in place.
            /// </summary>
            public void SetProfileParam(MouseProfile profile)
            {
                for (var button = Enum.GetValues<BUTTONS>().First(); button <= Enum.GetValues<BUTTONS>().Last(); button++)
                {
                    this.GetValueOrNewValue(profile.Profile).GetValueOrNewValue(button).SetParam(profile.KeyAssignSettings[button]);
                }
            }
        }
        //現在のプロファイルに保存
        public class SaveToProfile : IKeyboardMouseParam
        {
            /// <summary>
            /// Both properties refer to the instances MouseParam created, so this class holds no
            /// settings of its own.
            /// </summary>
            public ProfileFunction ProfileFunction { get; }
            public ButtonsKeyInfo ButtonsKeyInfo { get; }
            public SaveToProfile(ProfileFunction profile, ButtonsKeyInfo buttonsKeyInfo)
            {
                ProfileFunction = profile;
                ButtonsKeyInfo = buttonsKeyInfo;
            }
            public byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[]? param = null)
            {
                return 2;
            }
            /// <summary>
            /// The packet's low byte picks the part to serialize. 0 delegates to the
            /// profile-function container. 1 sends one type-definition byte per button. 2 sends
            /// three bytes per button (key type, code 1, code 2), so N buttons give 3 × N bytes.
            /// Any other value throws NotImplementedException.
            /// </summary>
            public byte[] GetParam(ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch (packet.LowByte)
                {
                    case 0: return ProfileFunction.GetParam(commandIndex, packet);
                    case 1:
                        // The profile comes from the packet's high byte, not from the current
                        // profile, and a missing profile is created empty-filled by
                        // GetValueOrNewValue. Bytes follow the dictionary's enumeration order.
                        return [.. this.ButtonsKeyInfo.GetValueOrNewValue((PROFILE)packet.HighByte).Select(b => b.Value.TypeDifinition).Cast<byte>()];
                    case 2:
                        var param = new List<byte>();
                        foreach (var element in this.ButtonsKeyInfo.GetValueOrNewValue((PROFILE)packet.HighByte))
                        {
                            param.Add((byte)element.Value.KeyType);
                            param.Add(element.Value.KeyCode1);
                            param.Add(element.Value.KeyCode2);
                        }
                        return [.. param];
                    default:
                        throw new System.NotImplementedException();
                }
            }
            public void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                throw new System.NotImplementedException();
            }
        }
        public class ChargeStatus : IKeyboardMouseParam
        {
            /// <summary>
            /// Set from the first payload byte and sent back as one byte whatever the command; an
            /// empty payload throws in SetParam.
            /// </summary>
            public CHARGE_STATUS Status { get; set; }
            public byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[]? param = null)
            {
                return 0;
            }
            public byte[] GetParam(ushort commandIndex, KeyboardMousePacketValue packet)
            {
                return [(byte)Status];
            }
            public void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                Status = (CHARGE_STATUS)param[0];
            }
        }
        //デフォルト設定値
        public class ResetToDefault : IKeyboardMouseParam
        {
            /// <summary>
            /// A fixed byte sequence that this class sends and never changes.
            /// </summary>
            private static readonly byte[] defaultValue = [54, 49, 24, 56, 39, 152, 16, 148];

            public byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[]? param = null)
            {
                return 0;
            }
            /// <summary>
            /// The same static array instance is returned on every call, so a caller that writes
            /// into the result changes what every later call returns.
            /// </summary>
            public byte[] GetParam(ushort commandIndex, KeyboardMousePacketValue packet)
            {
                return defaultValue;
            }
            /// <summary>
            /// Received payloads are ignored, so the defaults stay constant.
            /// </summary>
            public void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
            }
        }
    }
}
