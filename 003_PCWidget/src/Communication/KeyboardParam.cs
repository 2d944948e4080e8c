/*
 * Keeps the host-side copy of a keyboard's settings and turns each setting into, and back out of,
 * the byte payload of a keyboard command. KeyboardParam owns one instance of every setting
 * container, plus a twin instance prefixed with default, and exposes the active profile, product
 * id and color code from the device information. Each element type chooses its byte layout from
 * the command index. GetParam appends bytes to a list or returns an array, and SetParam reads them
 * back from a ByteReader or array. Per-profile containers add GetMaxPacketOfLength and GetLength,
 * so a caller can split long tables into 60-byte packets and size each packet. Lighting and
 * professional-mode notifications carry no trusted profile byte, so they are stored under whatever
 * profile CurrentProfileNo holds when they arrive.
 */
using PCWidget.Model;
using PCWidget.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using static PCWidget.Communication.KeyboardParam;

namespace PCWidget.Communication
{
    /// <summary>
    /// Each setting has two instances of the same type: the plain one and one whose name starts
    /// with default. A current table and a default table can then be kept and compared
    /// independently, without sharing element objects.
    /// </summary>
    public class KeyboardParam : IKeyboardMouseParamators
    {
        public DeviceInformation deviceInformation { get; }
        public ProfileName profileName { get; }
        public AllLightingEffectInformation allLightingEffectInformation { get; }
        public AllLightingEffectInformation defaultAllLightingEffectInformation { get; }
        public PaletteCustomColorSetting paletteCustomColorSetting { get; }
        public GameModeFunctionEnableDisable gameModeFunctionEnableDisable { get; }
        public KeySettingInfo keySettingInfo { get; }
        public KeyTriggerPoint keyTriggerPoint { get; }
        /// <summary>
        /// Make and break points share one container type and one byte layout. Only the instance,
        /// and the command that fills it, tells them apart.
        /// </summary>
        public KeyRapidTriggerMakeBreakPoint keyRapidTriggerMakePoint { get; }
        public KeyRapidTriggerMakeBreakPoint keyRapidTriggerBreakPoint { get; }
        public KeySettingInfo keyWithFnKeySettingInfo { get; }
        public MacroKeyInfo macroKeyInfo { get; }
        public PaletteCustomColorSetting defaultPaletteCustomColorSetting { get; }
        public GameModeFunctionEnableDisable defaultGameModeFunctionEnableDisable { get; }
        public KeySettingInfo defaultKeySettingInfo { get; }
        public KeyTriggerPoint defaultKeyTriggerPoint { get; }
        public KeyRapidTriggerMakeBreakPoint defaultKeyRapidTriggerMakePoint { get; }
        public KeyRapidTriggerMakeBreakPoint defaultKeyRapidTriggerBreakPoint { get; }
        public KeySettingInfo defaultKeyWithFnKeySettingInfo { get; }
        public ProfileInfo profileInfo { get; }
        /// <summary>
        /// This is a second ProfileInfo, separate from profileInfo. Its per-profile flags can be
        /// set or cleared without touching the change flags held in profileInfo.
        /// </summary>
        public ProfileInfo functionsOfProfileToDefault { get; }
        /// <summary>
        /// The two calibration tables are independent dictionaries of per-key booleans. Each keeps
        /// its own Calibration state byte.
        /// </summary>
        public KeyCalibrationStartStop keyCalibration0mmStartStop { get; }
        public KeyCalibrationStartStop keyCalibration3_4mmStartStop { get; }
        public VolumeKnobDirection volumeKnobDirection { get; }

        /// <summary>
        /// This changes whenever DeviceInformation handles SET_CURRENT_PROFILE,
        /// NOTIFY_CURRENT_PROFILE_NUMBER or GET_DEVICE_INFORMATION. AllLightingEffectInformation
        /// and GameModeFunctionEnableDisable read it through their paramators reference to place
        /// notifications under the active profile.
        /// </summary>
        public PROFILE Profile
        {
            get
            {
                return deviceInformation.CurrentProfileNo;
            }
        }

        /// <summary>
        /// This stays at the enum default until a GET_DEVICE_INFORMATION payload has been applied,
        /// because only that command sets ProductId.
        /// </summary>
        public PID Pid
        {
            get
            {
                return deviceInformation.ProductId;
            }
        }

        /// <summary>
        /// COLOR_CODE is narrowed to a byte. It reads 0 until a device-information payload of at
        /// least 15 bytes sets ColorCode, since a shorter payload leaves byte 14 defaulted to 0.
        /// </summary>
        public byte Color
        {
            get
            {
                return (byte)deviceInformation.ColorCode;
            }
        }

        /// <summary>
        /// Allocates every container up front, so no property of KeyboardParam is ever null after
        /// construction and callers can index profiles directly.
        /// </summary>
        public KeyboardParam()
        {
            deviceInformation = new DeviceInformation();
            profileName = new ProfileName();
            // Both lighting tables and both game-mode objects receive this instance. They read
            // Profile from it when a notification arrives, so they must not outlive or be moved to
            // another KeyboardParam.
            allLightingEffectInformation = new AllLightingEffectInformation(this);
            defaultAllLightingEffectInformation = new AllLightingEffectInformation(this);
            // Seeds every PROFILE value in both lighting tables, so lookups by profile find an
            // entry without creating one on demand.
            foreach (var profile in Enum.GetValues<PROFILE>())
            {
                // Each profile gets its own new element and entry in each table. Editing the
                // current lighting of one profile therefore never alters another profile or the
                // default table. Sharing a single instance here would couple them.
                var element = new AllLightingEffectInformationElement() { { LIGHT_EFFECT.NO_LIGHT_EFFECT, new LightingEffectInformationElementBase() } };
                var defaultElement = new AllLightingEffectInformationElement() { { LIGHT_EFFECT.NO_LIGHT_EFFECT, new LightingEffectInformationElementBase() } };
                allLightingEffectInformation.Add(profile, element);
                defaultAllLightingEffectInformation.Add(profile, defaultElement);
            }
            paletteCustomColorSetting = new PaletteCustomColorSetting();
            gameModeFunctionEnableDisable = new GameModeFunctionEnableDisable(this);
            keySettingInfo = new KeySettingInfo();
            keyTriggerPoint = new KeyTriggerPoint();
            keyRapidTriggerMakePoint = new KeyRapidTriggerMakeBreakPoint();
            keyRapidTriggerBreakPoint = new KeyRapidTriggerMakeBreakPoint();
            keyWithFnKeySettingInfo = new KeySettingInfo();
            macroKeyInfo = new MacroKeyInfo();
            defaultPaletteCustomColorSetting = new PaletteCustomColorSetting();
            defaultGameModeFunctionEnableDisable = new GameModeFunctionEnableDisable(this);
            defaultKeySettingInfo = new KeySettingInfo();
            defaultKeyTriggerPoint = new KeyTriggerPoint();
            defaultKeyRapidTriggerMakePoint = new KeyRapidTriggerMakeBreakPoint();
            defaultKeyRapidTriggerBreakPoint = new KeyRapidTriggerMakeBreakPoint();
            defaultKeyWithFnKeySettingInfo = new KeySettingInfo();
            profileInfo = new ProfileInfo();
            functionsOfProfileToDefault = new ProfileInfo();
            keyCalibration0mmStartStop = new KeyCalibrationStartStop();
            keyCalibration3_4mmStartStop = new KeyCalibrationStartStop();
            volumeKnobDirection = new VolumeKnobDirection();
        }

        /// <summary>
        /// MAX_LOCATION_SKIP_VOLUME_COUNT
        /// </summary>
        protected readonly static int MAX_LOCATION_SKIP_VOLUME_COUNT = 87;

        #region FW_DATA_32
        #region Device information 0x00F0(240)
        /// <summary>
        /// Holds identity and state data from a single device-information response, and the active
        /// profile number that several commands update. It raises change notifications only for
        /// CurrentProfileNo.
        /// </summary>
        public class DeviceInformation : ObservableObject, IKeyboardMouseParam
        {
            public PID ProductId { get; set; }
            public ushort VendorId { get; set; }
            /// <summary>
            /// The parameterless Version has Build and Revision equal to -1. Until a response is
            /// applied, GetParam narrows them to byte 255, so an unset version goes out as 0, 255,
            /// 0, 255.
            /// </summary>
            public System.Version MCU1FwVer = new System.Version();
            public System.Version MCU2FwVer = new System.Version();
            private PROFILE currentProfileNo;

            /// <summary>
            /// SetProperty raises a change notification only when the value differs. Repeated
            /// profile notifications with the same number stay silent.
            /// </summary>
            public PROFILE CurrentProfileNo
            {
                get
                {
                    return currentProfileNo;
                }
                set
                {
                    SetProperty(ref currentProfileNo, value);
                }
            }
            /// <summary>
            /// This has a private setter and is filled only by GET_DEVICE_INFORMATION, from
            /// optional byte 13. It stays 0 when the payload is shorter.
            /// </summary>
            public MULTI_LANGUAGE MultiLanguage { get; private set; }

            public COLOR_CODE ColorCode { get; private set; }

            /// <summary>
            /// Returns 0 for every command. The largest payload here is the 15-byte
            /// device-information block, which fits one packet.
            /// </summary>
            public byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null)
            {
                return 0;
            }

            /// <summary>
            /// Serializes by command. Both profile commands send the one-byte profile number;
            /// device information sends the fixed 15-byte block read back by SetParam. Any other
            /// command throws NotImplementedException.
            /// </summary>
            public byte[] GetParam(ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.SET_CURRENT_PROFILE:
                    case KEYBOARD_COMMAND.NOTIFY_CURRENT_PROFILE_NUMBER:
                        return new byte[] { (byte)CurrentProfileNo };
                    case KEYBOARD_COMMAND.GET_DEVICE_INFORMATION:
                        List<byte> parameters = new List<byte>();
                        // Bytes 0-1 hold the product id and bytes 2-3 the vendor id, each in
                        // BitConverter's machine byte order, matching the ToUInt16 reads in
                        // SetParam.
                        parameters.AddRange(BitConverter.GetBytes((ushort)ProductId));
                        parameters.AddRange(BitConverter.GetBytes(VendorId));

                        // Version parts go out in the order major, build, minor, revision, not the
                        // order of the Version constructor. SetParam swaps them back, so a round
                        // trip keeps every part.
                        parameters.Add((byte)MCU1FwVer.Major);
                        parameters.Add((byte)MCU1FwVer.Build);
                        parameters.Add((byte)MCU1FwVer.Minor);
                        parameters.Add((byte)MCU1FwVer.Revision);
                        parameters.Add((byte)MCU2FwVer.Major);
                        parameters.Add((byte)MCU2FwVer.Build);
                        parameters.Add((byte)MCU2FwVer.Minor);
                        parameters.Add((byte)MCU2FwVer.Revision);

                        // Bytes 12, 13 and 14 carry profile, language and color code, in the
                        // positions SetParam reads.
                        parameters.Add((byte)CurrentProfileNo);
                        parameters.Add((byte)MultiLanguage);
                        parameters.Add((byte)ColorCode);
                        return parameters.ToArray();
                    default:
                        throw new NotImplementedException();
                }
            }

            /// <summary>
            /// Applies a payload for the same commands GetParam handles. Unknown commands are
            /// ignored silently here, unlike GetParam, which throws for them.
            /// </summary>
            public void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.SET_CURRENT_PROFILE:
                    case KEYBOARD_COMMAND.NOTIFY_CURRENT_PROFILE_NUMBER:
                        // Only the first byte is read. An empty array throws
                        // IndexOutOfRangeException before any state changes.
                        CurrentProfileNo = (PROFILE)param[0];
                        break;
                    case KEYBOARD_COMMAND.GET_DEVICE_INFORMATION:
                        // Bytes 0 to 12 are read by index, so a device-information payload shorter
                        // than 13 bytes throws part way through. Fields assigned before the
                        // failing read keep their new values.
                        ProductId = (PID)BitConverter.ToUInt16(param, 0);
                        VendorId = BitConverter.ToUInt16(param, 2);

                        MCU1FwVer = new System.Version(param[4], param[6], param[5], param[7]);
                        MCU2FwVer = new System.Version(param[8], param[10], param[9], param[11]);

                        CurrentProfileNo = (PROFILE)param[12];
                        // ElementAtOrDefault yields 0 past the end, so a 13- or 14-byte payload
                        // leaves language and color as their 0 values instead of throwing.
                        MultiLanguage = (MULTI_LANGUAGE)param.ElementAtOrDefault(13);
                        ColorCode = (COLOR_CODE)param.ElementAtOrDefault(14);

                        break;
                }
            }

        }

        #endregion

        #region Profile name 0x01A1-0x01E0(416~448) 0x02A1-0x02E0(672~704)
        /// <summary>
        /// 프로파일 네임 요소 클래스
        /// </summary>
        public class ProfileNameElement : KeyboardMouseParamElementBase<ProfileNameElement>, IKeyboardMouseParamElement, IEquatable<ProfileNameElement>
        {
            /// <summary>
            /// 최대 패킷 길이
            /// </summary>
            public const int MAX_PACKET_LENGTH = 60;
            /// <summary>
            /// 1글자 당 사용하는 기체 용량을 4Byte로 고정합니다.
            /// </summary>
            public const int CHARACTER_SIZE = 4;
            /// <summary>
            /// 패킷당 길이를 맞추기 위해 필요한 문자 개수
            /// </summary>
            public const int CHARACTER_COUNT_OF_PACKET = 15;
            /// <summary>
            /// UTF-8에서는 Single Byte NULL값은 0을 의미한다.
            /// </summary>
            private const byte DUMMY_DATA = 0;

            /// <summary>
            /// This is the character count sent in the header packet and used by ProfileName to
            /// size data packets. It is set by the ProfileName setter, by SetParam, or directly by
            /// ProfileName.GetMaxPacketOfLength.
            /// </summary>
            public byte CharacterCount;

            /// <summary>
            /// 프로파일 네임을 담는 문자열
            /// </summary>
            public string ProfileName
            {

                // Every zero byte is dropped before decoding, which removes the slot padding. The
                // same filter also drops any zero byte that was part of the name itself.
                get
                {
                    return Encoding.UTF8.GetString(profileNameBuilder.ToArray().Where(p => p != DUMMY_DATA).ToArray());
                }
                // Stores each UTF-8 character in its own 4-byte slot, padding with zero bytes.
                // Example: "a" followed by a three-byte Hangul syllable becomes 61 00 00 00 and
                // then the three syllable bytes plus one 00, 8 bytes in all.
                set
                {
                    // Truncating first keeps a longer previous name from leaving stale bytes after
                    // the new one. It also leaves Position at the end of the written data.
                    profileNameBuilder.SetLength(0); //문자열 초기화
                    var nameBytes = Encoding.UTF8.GetBytes(value);

                    for (int ci = 0; ci < nameBytes.Length; ci++)
                    {
                        // The extension reports, from the lead byte, how many bytes the character
                        // occupies within a slot of CHARACTER_SIZE. The counter is decremented
                        // once for the lead byte already written.
                        var byteSize = ((nameBytes[ci]).GetUTF8CharacterSize(CHARACTER_SIZE));
                        profileNameBuilder.WriteByte(nameBytes[ci]);
                        byteSize--;

                        // Fills the three remaining slot positions. A continuation byte is taken
                        // while the counter is positive and input remains; otherwise the position
                        // gets a zero. An ASCII character therefore gets three zeros of padding.
                        for (int i = 1; i < CHARACTER_SIZE; i++)
                        {
                            if (byteSize > 0 && ci + 1 < nameBytes.Length)
                            {
                                ci++;
                                profileNameBuilder.WriteByte(nameBytes[ci]);
                            }
                            else
                            {
                                profileNameBuilder.WriteByte(DUMMY_DATA);
                            }
                            byteSize--;

                        }

                    }
                    // The count comes from the GetUTF8Length extension with the same slot size,
                    // not from the number of bytes written. ProfileName's packet math divides this
                    // count by 15 characters per packet.
                    CharacterCount = (byte)(value.GetUTF8Length(CHARACTER_SIZE));
                    // This is raised by hand because the value lives in the stream rather than in
                    // a field that SetProperty could compare.
                    RaisePropertyChanged(nameof(ProfileName));
                }
            }

            /// <summary>
            /// The raw slot stream is excluded from JSON, so only the decoded ProfileName string
            /// and CharacterCount are serialized.
            /// </summary>
            [System.Text.Json.Serialization.JsonIgnore]
            private MemoryStream profileNameBuilder { get; } = new MemoryStream();

            /// <summary>
            /// Every write leaves Position at the end of the stream, and GetParam reads from
            /// Position. Call this before sending the first data packet, otherwise the data packets
            /// come out empty.
            /// </summary>
            public void ResetPosition()
            {
                profileNameBuilder.Position = 0;
            }

            /// <summary>
            /// 패킷을 추가가능한 바이트 배열로 반환합니다.
            /// LowByte가 0이면 대표키에 대한 값을, 1~6이면 키 프로파일 네임 값을 반환합니다.
            /// </summary>
            /// <param name="param">매개변수 배열</param>
            /// <param name="packet">커맨드에서 사용되는 패킷 정보</param>
            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                // Packet LowByte 0 is the header and carries only the character count. The slot
                // bytes follow in packets 1 onward.
                if (packet.LowByte == 0)
                {
                    param.Add(CharacterCount);
                    return;
                }
                // Copies slot bytes until the list holds 60 bytes, which is 15 four-byte slots, or
                // the stream is exhausted. The stream position persists between calls, so each
                // data packet continues where the previous one stopped.
                while (param.Count < MAX_PACKET_LENGTH && profileNameBuilder.Position < profileNameBuilder.Length)
                {
                    param.Add((byte)profileNameBuilder.ReadByte());
                }
            }

            /// <summary>
            /// 읽어들인 매개변수 배열을 처리하여 값을 삽입합니다.
            /// LowByte가 0이면 대표키에 대한 값을, 1~6이면 키 프로파일 네임 값을 삽입합니다.
            /// </summary>
            /// <param name="reader">읽어들일 바이트 배열</param>
            /// <param name="packet">커맨드에서 사용되는 패킷 정보</param>

            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                // Reads the count byte first and then takes every remaining byte as raw slots. The
                // reader must start at the count byte; a payload without it shifts the name by one
                // byte.
                CharacterCount = reader.ReadByte();

                // Replaces the stream contents rather than appending. The added zero byte is
                // harmless, because the getter discards zeros.
                profileNameBuilder.SetLength(0);
                profileNameBuilder.Write(reader.ReadAllBytes());
                profileNameBuilder.WriteByte(DUMMY_DATA);
            }

            /// <summary>
            /// Copies through the ProfileName setter, so the slots and CharacterCount are rebuilt
            /// from the decoded string rather than copied byte for byte.
            /// </summary>
            public override void SetParam(ProfileNameElement source)
            {
                ProfileName = source.ProfileName;
            }


            /// <summary>
            /// Compares the decoded names, so two elements with different padding but the same text
            /// are equal. CharacterCount is not compared.
            /// </summary>
            public bool Equals(ProfileNameElement other)
            {
                return other is not null &&
                       ProfileName == other.ProfileName;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ProfileNameElement);
            }


            public override int GetHashCode()
            {
                return HashCode.Combine(ProfileName);
            }
        }

        /// <summary>
        /// 키보드 프로파일 네임
        /// </summary>
        public class ProfileName : KeyboardMouseProfileParam<ProfileNameElement, KeyboardMouseProfile>
        {
            /// <summary>
            /// 누적 가능한 이름 길이의 최대 길이입니다.
            /// </summary>
            public const int MAX_NAME_LENGTH = 64;
            /// <summary>
            /// Returns the byte or character length for a profile-name packet. The header packet,
            /// LowByte 0, and the data packets, LowByte 1 and up, follow separate rules. Commands
            /// other than the four profile-name commands throw.
            /// </summary>
            public byte GetLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut)
            {
                if (packet.LowByte == 0)
                {
                    switch (commandIndex)
                    {
                        case (ushort)KEYBOARD_COMMAND.NOTIFY_PROFILE_NAME:
                        case (ushort)KEYBOARD_COMMAND.SET_PROFILE_NAME:
                            if (isOut)
                            {
                                // With isOut true, the SET and NOTIFY header is sized 0. In the
                                // other direction the caller's length is passed through unchanged.
                                return 0;
                            }
                            else
                            {
                                return length;
                            }

                        case (ushort)KEYBOARD_COMMAND.GET_PROFILE_NAME:
                        case (ushort)KEYBOARD_COMMAND.GET_DEFAULT_PROFILE_NAME:
                            if (isOut)
                            {
                                // With isOut true, the GET header is sized 1, matching the single
                                // CharacterCount byte that ProfileNameElement.GetParam adds for
                                // LowByte 0.
                                return 1;
                            }
                            else
                            {
                                return length;
                            }
                        default:
                            throw new NotImplementedException();
                    }
                }
                else
                {
                    switch (commandIndex)
                    {
                        case (ushort)KEYBOARD_COMMAND.NOTIFY_PROFILE_NAME:
                        case (ushort)KEYBOARD_COMMAND.SET_PROFILE_NAME:
                            // Here length is a character count, and each character takes a 4-byte
                            // slot. A full packet of 15 characters gives 60 bytes, the most
                            // ProfileNameElement.GetParam puts in one packet.
                            return (byte)(length * ProfileNameElement.CHARACTER_SIZE);
                        case (ushort)KEYBOARD_COMMAND.GET_PROFILE_NAME:
                        case (ushort)KEYBOARD_COMMAND.GET_DEFAULT_PROFILE_NAME:
                            if (isOut)
                            {
                                // Data packet k covers characters (k-1)*15 up to k*15, so k*15 is
                                // the end index tested against the stored count.
                                var count = this.GetValueOrNewValue((PROFILE)packet.HighByte).CharacterCount;
                                var currentIndex = packet.LowByte * ProfileNameElement.CHARACTER_COUNT_OF_PACKET;
                                if (count < currentIndex)
                                {
                                    // Example: with 20 characters, packet 1 ends at 15, which is
                                    // not past 20, so it gets 15; packet 2 ends at 30, which is
                                    // past 20, so it gets 20 % 15 = 5. An exact multiple such as
                                    // 30 gives 15 for both packets.
                                    return (byte)(count % ProfileNameElement.CHARACTER_COUNT_OF_PACKET);
                                }
                                else
                                {
                                    return ProfileNameElement.CHARACTER_COUNT_OF_PACKET;
                                }
                            }
                            else
                            {
                                return length;
                            }
                        default:
                            throw new NotImplementedException();
                    }
                }

            }
            /// <summary>
            /// Returns the number of data packets, ceil(count / 15), which with the header at index
            /// 0 is also the last packet index. Example: 20 characters give 2, so packets 0, 1 and
            /// 2 are used.
            /// </summary>
            public override byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null)
            {
                // The count is read before the header branch below may overwrite it. The header
                // call's result is computed from param[0] directly instead.
                var charCount = this.GetValueOrNewValue((PROFILE)packet.HighByte).CharacterCount;
                switch (commandIndex)
                {
                    case (ushort)KEYBOARD_COMMAND.NOTIFY_PROFILE_NAME:
                    case (ushort)KEYBOARD_COMMAND.SET_PROFILE_NAME:
                        if (isOut)
                        {
                            return 0;
                        }
                        else
                        {
                            if (packet.LowByte == 0)
                            {
                                if (param != null)
                                {
                                    // Side effect: the announced count from the first payload byte
                                    // is stored into the profile's element. Later data-packet
                                    // calls to this method and to GetLength then size the
                                    // remaining packets from it.
                                    this.GetValueOrNewValue((PROFILE)packet.HighByte).CharacterCount = param[0];
                                    return (byte)Math.Ceiling((param[0] / 15d));
                                }
                                else
                                {
                                    // Without the payload array the count cannot be known yet, so
                                    // 0 is returned and nothing is stored.
                                    return 0;
                                }
                            }
                            else
                            {
                                return (byte)Math.Ceiling(((charCount) / 15d));
                            }
                        }
                    case (ushort)KEYBOARD_COMMAND.GET_PROFILE_NAME:
                    case (ushort)KEYBOARD_COMMAND.GET_DEFAULT_PROFILE_NAME:
                        // For GET in either direction, the result uses the count already stored,
                        // so it reflects the last header or name assigned for that profile.
                        return (byte)Math.Ceiling(((charCount) / 15d));
                    default:
                        throw new NotImplementedException();
                }
            }
        }
        #endregion
        #region Lighting effect information 0x0190-0x0199(400~409)
        /// <summary>
        /// 개별 커스텀 RGB Key의 구성 요소 클래스
        /// </summary>
        public class LightingEffectInformationElementBase : KeyboardMouseParamElementBase<LightingEffectInformationElementBase>, IKeyboardMouseParamElement, IEquatable<LightingEffectInformationElementBase>
        {
            /// <summary>
            /// Each property below raises change notifications through SetProperty, so UI bound to
            /// a lighting entry updates on every field change.
            /// </summary>
            private LIGHT_EFFECT_SPEED lightEffectSpeed;

            /// <summary>
            /// 조명 효과 스피드
            /// </summary>
            public LIGHT_EFFECT_SPEED LightEffectSpeed
            {
                get
                {
                    return lightEffectSpeed;
                }
                set
                {
                    SetProperty(ref lightEffectSpeed, value);
                }
            }
            private LIGHT_EFFECT_COLOR_TYPE lightEffectColorType;

            /// <summary>
            /// 조명 효과 색상
            /// </summary>
            public LIGHT_EFFECT_COLOR_TYPE LightEffectColorType
            {
                get
                {
                    return lightEffectColorType;
                }
                set
                {
                    SetProperty(ref lightEffectColorType, value);
                }
            }
            private byte singleCustomRedValue;
            private byte singleCustomGreenValue;
            private byte singleCustomBlueValue;

            /// <summary>
            /// 단일 색상 커스텀 레드값
            /// </summary>
            public byte SingleCustomRedValue
            {
                get
                {
                    return singleCustomRedValue;
                }
                set
                {
                    SetProperty(ref singleCustomRedValue, value);
                }
            }

            /// <summary>
            /// 단일 색상 커스텀 그린값
            /// </summary>
            public byte SingleCustomGreenValue
            {
                get
                {
                    return singleCustomGreenValue;
                }
                set
                {
                    SetProperty(ref singleCustomGreenValue, value);
                }
            }

            /// <summary>
            /// 단일 색상 커스텀 블루값
            /// </summary>
            public byte SingleCustomBlueValue
            {
                get
                {
                    return singleCustomBlueValue;
                }
                set
                {
                    SetProperty(ref singleCustomBlueValue, value);
                }
            }
            private BRIGHTNESS_LEVEL brightnessLevel;

            /// <summary>
            /// 밝기 레벨
            /// </summary>
            public BRIGHTNESS_LEVEL BrightnessLevel
            {
                get
                {
                    return brightnessLevel;
                }
                set
                {
                    SetProperty(ref brightnessLevel, value);
                }
            }

            /// <summary>
            /// Writes six bytes in the order speed, color type, red, green, blue, brightness.
            /// AllLightingEffectInformationElement declares ElementSize 6 to match, and SetParam
            /// reads the same order.
            /// </summary>
            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                param.Add((byte)LightEffectSpeed);
                param.Add((byte)LightEffectColorType);
                param.Add(SingleCustomRedValue);
                param.Add(SingleCustomGreenValue);
                param.Add(SingleCustomBlueValue);
                param.Add((byte)BrightnessLevel);
            }

            /// <summary>
            /// Reads exactly six bytes with no check of the remaining count, unlike RGBElement and
            /// the key tables. A short payload fails inside the reader after earlier fields have
            /// been assigned.
            /// </summary>
            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                LightEffectSpeed = (LIGHT_EFFECT_SPEED)reader.ReadByte();
                LightEffectColorType = (LIGHT_EFFECT_COLOR_TYPE)reader.ReadByte();
                SingleCustomRedValue = reader.ReadByte();
                SingleCustomGreenValue = reader.ReadByte();
                SingleCustomBlueValue = reader.ReadByte();
                BrightnessLevel = (BRIGHTNESS_LEVEL)reader.ReadByte();
            }

            /// <summary>
            /// Copies all six fields. The two narrower variants below let a caller keep the RGB
            /// values or keep everything except brightness.
            /// </summary>
            public override void SetParam(LightingEffectInformationElementBase source)
            {
                LightEffectSpeed = source.LightEffectSpeed;
                LightEffectColorType = source.LightEffectColorType;
                SingleCustomRedValue = source.SingleCustomRedValue;
                SingleCustomGreenValue = source.SingleCustomGreenValue;
                SingleCustomBlueValue = source.SingleCustomBlueValue;
                BrightnessLevel = source.BrightnessLevel;
            }

            /// <summary>
            /// Copies speed, color type and brightness, and keeps this entry's single custom red,
            /// green and blue unchanged.
            /// </summary>
            public void SetParamNotRGB(LightingEffectInformationElementBase source)
            {
                LightEffectSpeed = source.LightEffectSpeed;
                LightEffectColorType = source.LightEffectColorType;
                BrightnessLevel = source.BrightnessLevel;
            }

            /// <summary>
            /// Copies brightness only; the other five fields of this entry stay as they were.
            /// </summary>
            public void SetParamOnNotifyCommand(LightingEffectInformationElementBase source)
            {
                BrightnessLevel = source.BrightnessLevel;
            }
            #region EqualityComparer
            /// <summary>
            /// Equality covers all six serialized fields, and GetHashCode combines the same six, so
            /// equal entries hash alike.
            /// </summary>
            public bool Equals(LightingEffectInformationElementBase other)
            {
                return other is not null &&
                       LightEffectSpeed == other.LightEffectSpeed &&
                       LightEffectColorType == other.LightEffectColorType &&
                       SingleCustomRedValue == other.SingleCustomRedValue &&
                       SingleCustomGreenValue == other.SingleCustomGreenValue &&
                       SingleCustomBlueValue == other.SingleCustomBlueValue &&
                       BrightnessLevel == other.BrightnessLevel;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as LightingEffectInformationElementBase);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(LightEffectSpeed, LightEffectColorType, SingleCustomRedValue, SingleCustomGreenValue, SingleCustomBlueValue, BrightnessLevel);
            }

            #endregion
        }

        /// <summary>
        /// Maps each LIGHT_EFFECT to its six-byte settings for one profile, and adds Location, the
        /// effect addressed by the last single-entry command, and Mode, the state set by
        /// notifications. The command decides between one addressed entry and the whole table
        /// indexed by loop count.
        /// </summary>
        public class AllLightingEffectInformationElement : KeyboardMouseTableElementBase<LIGHT_EFFECT, LightingEffectInformationElementBase>, IEquatable<AllLightingEffectInformationElement>, IKeyboardMouseLocationTableElement
        {
            /// <summary>
            /// Sixty data bytes per packet with six-byte entries means ten entries fit in one
            /// packet.
            /// </summary>
            protected override int MaxPacketDataLength => 60;
            /// <summary>
            /// The element count is every LIGHT_EFFECT value except NO_LIGHT_EFFECT, so the
            /// NO_LIGHT_EFFECT entry seeded by the constructor is not counted in the whole-table
            /// transfer.
            /// </summary>
            protected override int MaxElementCount => MAX_ELEMENT_COUNT;
            protected override int ElementSize => 6;
            /// <summary>
            /// This holds the effect number of the most recent single-entry GET or NOTIFY.
            /// SET_LIGHTING_EFFECT_INFORMATION sends this value and then the entry it selects, so
            /// set it before a single-entry set.
            /// </summary>
            public byte Location { get; set; }
            public ILLUMINATION_MODES Mode { get; set; }

            /// <summary>
            /// Returns false for the single-entry command and true for the whole-table command,
            /// where loopCount chooses the entry. Any other command throws NotImplementedException.
            /// </summary>
            protected override bool GetParamImpl(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet, int loopCount)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.SET_LIGHTING_EFFECT_INFORMATION:
                        // The payload is the location byte followed by six bytes of that entry,
                        // seven bytes in all.
                        param.Add(Location);
                        this.GetValueOrNewValue((LIGHT_EFFECT)Location).GetParam(param, commandIndex, packet);
                        return false;
                    case KEYBOARD_COMMAND.SET_ALL_LIGHTING_EFFECT_INFORMATION:
                        // loopCount 0 addresses LIGHT_EFFECT value 1, so the enum value 0 is never
                        // part of the whole-table payload.
                        this.GetValueOrNewValue((LIGHT_EFFECT)loopCount + 1).GetParam(param, commandIndex, packet);
                        return true;
                    default:
                        throw new NotImplementedException();
                }

            }

            /// <summary>
            /// Mirrors GetParamImpl for incoming data and also records Mode changes from
            /// notifications. Save and cancel notifications read no bytes at all.
            /// </summary>
            protected override bool SetParamImpl(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet, int loopCount)
            {

                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.NOTIFY_CURRENT_LIGHTING_EFFECT:
                    case KEYBOARD_COMMAND.GET_LIGHTING_EFFECT_INFORMATION:
                    case KEYBOARD_COMMAND.GET_DEFAULT_LIGHTING_EFFECT_INFORMATION:
                        // Only the current-effect notification marks Mode as SETTING. The two GET
                        // commands share the same byte handling without touching Mode.
                        if (commandIndex == (ushort)KEYBOARD_COMMAND.NOTIFY_CURRENT_LIGHTING_EFFECT)
                        {
                            Mode = ILLUMINATION_MODES.SETTING;
                        }
                        // The first byte becomes Location, and the entry it names is created if
                        // absent before its six bytes are read.
                        Location = reader.ReadByte();
                        this.GetValueOrNewValue((LIGHT_EFFECT)Location).SetParam(reader, commandIndex, packet);
                        return false;
                    case KEYBOARD_COMMAND.GET_DEFAULT_All_LIGHTING_EFFECT_INFORMATION:
                    case KEYBOARD_COMMAND.GET_ALL_LIGHTING_EFFECT_INFORMATION:
                        // The sum is narrowed to a byte before the enum cast, so entry numbers
                        // wrap after 255 instead of overflowing.
                        this.GetValueOrNewValue((LIGHT_EFFECT)(byte)(loopCount + 1)).SetParam(reader, commandIndex, packet);
                        return true;
                    // These two cases carry no payload and only change Mode.
                    // AllLightingEffectInformation.SetParam handles the same commands before
                    // calling the base class.
                    case KEYBOARD_COMMAND.NOTIFY_ILLUMINATION_MODE_SAVE:
                        Mode = ILLUMINATION_MODES.SAVED;
                        return false;
                    case KEYBOARD_COMMAND.NOTIFY_ILLUMINATION_MODE_CANCEL:
                        Mode = ILLUMINATION_MODES.CANCELLED;
                        return false;
                    default: throw new NotImplementedException();
                }

            }
            /// <summary>
            /// Merges by copying each source entry's values into this table's matching entry,
            /// creating it when absent. Entries the source lacks, and Location and Mode, are left
            /// as they are.
            /// </summary>
            public void SetParam(AllLightingEffectInformationElement element)
            {
                foreach (var item in element)
                {
                    this.GetValueOrNewValue(item.Key).SetParam(item.Value);
                }
            }
            #region EqualityComparer
            /// <summary>
            /// Compares entries pairwise in enumeration order, so two tables with the same content
            /// but different enumeration order are not equal.
            /// </summary>
            public bool Equals(AllLightingEffectInformationElement other)
            {
                return other is not null &&
                       this.SequenceEqual(other);
            }

            public override bool Equals(object obj)
            {
                return base.Equals(obj);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(this.Select(element => element.GetHashCode()));
            }
            #endregion

            /// <summary>
            /// MAX_ELEMENT_COUNT
            /// </summary>
            private readonly static int MAX_ELEMENT_COUNT = Enum.GetValues<LIGHT_EFFECT>().Count(l => !(l == LIGHT_EFFECT.NO_LIGHT_EFFECT));
        }
        /// <summary>
        /// Keeps one lighting table per profile. It redirects notifications to the active profile
        /// and tells the caller how many packets each lighting command spans.
        /// </summary>
        public class AllLightingEffectInformation : KeyboardMouseProfileParam<AllLightingEffectInformationElement, KeyboardProfile>
        {
            /// <summary>
            /// The owning KeyboardParam, passed in by its constructor, is the source of the active
            /// profile for notifications.
            /// </summary>
            private IKeyboardMouseParamators paramators { get; }

            public AllLightingEffectInformation(IKeyboardMouseParamators paramators)
            {
                this.paramators = paramators;
            }
            /// <summary>
            /// Rewrites the packet's profile byte for notifications and then either sets Mode
            /// directly or delegates to the base class, which eventually reaches
            /// AllLightingEffectInformationElement.SetParamImpl.
            /// </summary>
            public override void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {

                    case KEYBOARD_COMMAND.NOTIFY_CURRENT_LIGHTING_EFFECT:
                    case KEYBOARD_COMMAND.NOTIFY_ILLUMINATION_MODE_SAVE:
                    case KEYBOARD_COMMAND.NOTIFY_ILLUMINATION_MODE_CANCEL:
                        // Notifications are filed under paramators.Profile whatever their own high
                        // byte holds. A notification that arrives before the current profile is
                        // known lands under the default PROFILE value.
                        packet.HighByte = (byte)paramators.Profile;
                        break;
                }
                // Save and cancel set Mode on the profile's element without calling the base
                // class, and all other commands pass through, including the current-effect
                // notification with its rewritten profile byte.
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.NOTIFY_ILLUMINATION_MODE_SAVE:
                        this.GetValueOrNewValue((PROFILE)packet.HighByte).Mode = ILLUMINATION_MODES.SAVED;
                        break;
                    case KEYBOARD_COMMAND.NOTIFY_ILLUMINATION_MODE_CANCEL:
                        this.GetValueOrNewValue((PROFILE)packet.HighByte).Mode = ILLUMINATION_MODES.CANCELLED;
                        break;
                    default:

                        base.SetParam(param, commandIndex, packet);
                        break;
                }
            }

            /// <summary>
            /// Single-entry commands and notifications fit in packet 0, and the whole-table
            /// commands report 1. Any command not listed throws NotImplementedException.
            /// </summary>
            public override byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.NOTIFY_CURRENT_LIGHTING_EFFECT:
                    case KEYBOARD_COMMAND.SET_LIGHTING_EFFECT_INFORMATION:
                    case KEYBOARD_COMMAND.GET_LIGHTING_EFFECT_INFORMATION:
                    case KEYBOARD_COMMAND.NOTIFY_ILLUMINATION_MODE_SAVE:
                    case KEYBOARD_COMMAND.NOTIFY_ILLUMINATION_MODE_CANCEL:
                    case KEYBOARD_COMMAND.GET_DEFAULT_LIGHTING_EFFECT_INFORMATION:
                        return 0;
                    case KEYBOARD_COMMAND.GET_DEFAULT_All_LIGHTING_EFFECT_INFORMATION:
                    case KEYBOARD_COMMAND.SET_ALL_LIGHTING_EFFECT_INFORMATION:
                    case KEYBOARD_COMMAND.GET_ALL_LIGHTING_EFFECT_INFORMATION:
                        return 1;
                    default: throw new NotImplementedException();
                }
            }
        }
        #endregion
        #region custom color setting 0x01AA, 0x2AA(426, 682)
        /// <summary>
        /// A three-byte color used as the per-key entry of the palette tables. Properties raise
        /// change notifications; the three-argument constructor and DEFAULT_RGB do not.
        /// </summary>
        public class RGBElement : KeyboardMouseParamElementBase<RGBElement>, IKeyboardMouseParamElement, IEquatable<RGBElement>
        {
            private byte colorRed;
            /// <summary>
            /// DEFAULT_RGB is black, built from DEFAULT_COLOR. Being a shared static instance, it
            /// is changed everywhere if a caller assigns its properties.
            /// </summary>
            public readonly static RGBElement DEFAULT_RGB = new RGBElement(DEFAULT_COLOR, DEFAULT_COLOR, DEFAULT_COLOR);
            public const byte DEFAULT_COLOR = 0x00;
            public byte ColorRed
            {
                get
                {
                    return colorRed;
                }
                set
                {
                    SetProperty(ref colorRed, value);
                }
            }
            private byte colorGreen;

            public byte ColorGreen
            {
                get
                {
                    return colorGreen;
                }
                set
                {
                    SetProperty(ref colorGreen, value);
                }
            }
            private byte colorBlue;
            public byte ColorBlue
            {
                get
                {
                    return colorBlue;
                }
                set
                {
                    SetProperty(ref colorBlue, value);
                }
            }
            public RGBElement()
            {
            }
            /// <summary>
            /// Assigns the backing fields directly, so constructing a color never raises
            /// PropertyChanged.
            /// </summary>
            public RGBElement(byte colorRed, byte colorGreen, byte colorBlue)
            {
                this.colorRed = colorRed;
                this.colorGreen = colorGreen;
                this.colorBlue = colorBlue;
            }
            /// <summary>
            /// Appends red, green, blue in that order, three bytes to match ElementSize 3 in
            /// PaletteCustomColorSettingElementValue.
            /// </summary>
            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {

                param.Add(ColorRed);
                param.Add(ColorGreen);
                param.Add(ColorBlue);
            }

            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                // An exhausted reader resets the entry to black instead of throwing. A payload
                // that ends part way through a color still reads past its end.
                if (reader.GetRemainByteCount() > 0)
                {
                    ColorRed = reader.ReadByte();
                    ColorGreen = reader.ReadByte();
                    ColorBlue = reader.ReadByte();
                }
                else
                {
                    ColorRed = DEFAULT_COLOR;
                    ColorGreen = DEFAULT_COLOR;
                    ColorBlue = DEFAULT_COLOR;
                }
            }
            public override void SetParam(RGBElement source)
            {
                ColorRed = source.ColorRed;
                ColorGreen = source.ColorGreen;
                ColorBlue = source.ColorBlue;
            }
            /// <summary>
            /// Takes red, green and blue from a WPF color and ignores its alpha channel.
            /// </summary>
            public void SetParam(System.Windows.Media.Color source)
            {
                ColorRed = source.R;
                ColorGreen = source.G;
                ColorBlue = source.B;
            }
            /// <summary>
            /// Compares only the color channels, so colors differing only in alpha count as equal.
            /// </summary>
            public bool Equals(System.Windows.Media.Color other)
            {
                return ColorRed == other.R && ColorGreen == other.G && ColorBlue == other.B;
            }
            #region EqualityComparer
            /// <summary>
            /// Equality and GetHashCode both use the three channels, so equal colors hash alike.
            /// </summary>
            public bool Equals(RGBElement other)
            {
                return other is not null &&
                       ColorRed == other.ColorRed &&
                       ColorGreen == other.ColorGreen &&
                       ColorBlue == other.ColorBlue;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as RGBElement);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(ColorRed, ColorGreen, ColorBlue);
            }
            #endregion
        }
        /// <summary>
        /// A per-key RGB table. MaxElementCount is 87 + 1 = 88 keys of 3 bytes, 264 bytes, which
        /// spans packets 0 to 4 of 60 bytes.
        /// </summary>
        public class PaletteCustomColorSettingElementValue : KeyboardMouseKeyLocationTableContinuationElement<RGBElement>
        {
            protected override int MaxPacketDataLength => 60;
            protected override int ElementSize => 3;
            protected override int MaxElementCount => MAX_LOCATION_SKIP_VOLUME_COUNT + 1;
            protected override bool IsSkipVolumeKey => true;

            /// <summary>
            /// Copies each source color into the matching key, creating it when absent. Keys
            /// missing from the source keep their colors.
            /// </summary>
            public void SetParam(PaletteCustomColorSettingElementValue source)
            {
                foreach (var item in source)
                    this.GetValueOrNewValue(item.Key).SetParam(item.Value);
            }
        }
        /// <summary>
        /// Holds both palette tables of one profile, keyed by LIGHT_EFFECT. The command index
        /// decides which palette a payload belongs to.
        /// </summary>
        public class PaletteCustomColorSettingElement : Dictionary<LIGHT_EFFECT, PaletteCustomColorSettingElementValue>, IKeyboardMouseParamElement, IEquatable<PaletteCustomColorSettingElement>
        {
            public PaletteCustomColorSettingElement() : base()
            {

            }
            public PaletteCustomColorSettingElement(ICollection<KeyValuePair<LIGHT_EFFECT, PaletteCustomColorSettingElementValue>> collection) : base(collection)
            {
            }
            #region EqualityComparer
            /// <summary>
            /// Compares key and table pairs in enumeration order. Tables are compared with their
            /// own Equals through the default comparer.
            /// </summary>
            public bool Equals(PaletteCustomColorSettingElement other)
            {
                return other is not null &&
                       this.SequenceEqual(other);
            }

            public override bool Equals(object obj)
            {
                return base.Equals(obj);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(this.Select(element => element.GetHashCode()));
            }
            #endregion

            /// <summary>
            /// The command picks palette 1 or 2, whose table is created if absent, and that table
            /// serializes its RGB entries.
            /// </summary>
            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                var effect = GetLightEffectFromCommandIndex(commandIndex);
                this.GetValueOrNewValue(effect).GetParam(param, commandIndex, packet);
            }
            /// <summary>
            /// Only the palette chosen by the command is written. The other palette of the same
            /// profile is left untouched.
            /// </summary>
            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                var effect = GetLightEffectFromCommandIndex(commandIndex);
                this.GetValueOrNewValue(effect).SetParam(reader, commandIndex, packet);
            }
            /// <summary>
            /// Merges palette by palette, delegating each to
            /// PaletteCustomColorSettingElementValue.SetParam, so keys absent from the source
            /// survive.
            /// </summary>
            public void SetParam(PaletteCustomColorSettingElement source)
            {
                foreach (var item in source)
                {
                    this.GetValueOrNewValue(item.Key).SetParam(item.Value);
                }
            }
            /// <summary>
            /// Maps the three SET, GET and GET_DEFAULT commands of each palette to its effect. Any
            /// other command throws ArgumentException with the numeric command in the message.
            /// </summary>
            private static LIGHT_EFFECT GetLightEffectFromCommandIndex(ushort commandIndex)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.SET_PALETTE_CUSTOM_COLOR_SETTING1:
                    case KEYBOARD_COMMAND.GET_PALETTE_CUSTOM_COLOR_SETTING1:
                    case KEYBOARD_COMMAND.GET_DEFAULT_PALETTE_CUSTOM_COLOR_SETTING1:
                        return LIGHT_EFFECT.PALETTE_CUSTOM_COLOR1;
                    case KEYBOARD_COMMAND.SET_PALETTE_CUSTOM_COLOR_SETTING2:
                    case KEYBOARD_COMMAND.GET_PALETTE_CUSTOM_COLOR_SETTING2:
                    case KEYBOARD_COMMAND.GET_DEFAULT_PALETTE_CUSTOM_COLOR_SETTING2:
                        return LIGHT_EFFECT.PALETTE_CUSTOM_COLOR2;
                    default: throw new ArgumentException(commandIndex.ToString(), nameof(commandIndex));
                }
            }
            /// <summary>
            /// Reverse of GetLightEffectFromCommandIndex. SET ignores isDefault, GET picks the
            /// default variant when isDefault is true, and any other effect or command value throws
            /// ArgumentException.
            /// </summary>
            public static KEYBOARD_COMMAND GetCommandIndexFromLightEffect(LIGHT_EFFECT effect, COMMAND command = COMMAND.SET, bool isDefault = false)
            {
                switch (effect)
                {
                    case LIGHT_EFFECT.PALETTE_CUSTOM_COLOR1:
                        switch (command)
                        {
                            case COMMAND.SET:
                                return KEYBOARD_COMMAND.SET_PALETTE_CUSTOM_COLOR_SETTING1;
                            case COMMAND.GET:
                                if (!isDefault)
                                    return KEYBOARD_COMMAND.GET_PALETTE_CUSTOM_COLOR_SETTING1;
                                else
                                    return KEYBOARD_COMMAND.GET_DEFAULT_PALETTE_CUSTOM_COLOR_SETTING1;
                        }
                        // A COMMAND value other than SET or GET breaks out of the inner switch and
                        // reaches the final throw, like an unknown effect.
                        break;
                    case LIGHT_EFFECT.PALETTE_CUSTOM_COLOR2:
                        switch (command)
                        {
                            case COMMAND.SET:
                                return KEYBOARD_COMMAND.SET_PALETTE_CUSTOM_COLOR_SETTING2;
                            case COMMAND.GET:
                                if (!isDefault)
                                    return KEYBOARD_COMMAND.GET_PALETTE_CUSTOM_COLOR_SETTING2;
                                else
                                    return KEYBOARD_COMMAND.GET_DEFAULT_PALETTE_CUSTOM_COLOR_SETTING2;
                        }
                        break;
                }
                throw new ArgumentException(effect.ToString());
            }
        }
        /// <summary>
        /// Per-profile palette tables with their packet count per command.
        /// </summary>
        public class PaletteCustomColorSetting : KeyboardMouseProfileParam<PaletteCustomColorSettingElement, KeyboardProfile>
        {
            /// <summary>
            /// GET with isOut true returns 0. The other direction, and SET in both directions,
            /// return 4, the last index when the 264-byte table is cut into 60-byte packets: four
            /// full packets and 24 bytes.
            /// </summary>
            public override byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.GET_PALETTE_CUSTOM_COLOR_SETTING1:
                    case KEYBOARD_COMMAND.GET_PALETTE_CUSTOM_COLOR_SETTING2:
                    case KEYBOARD_COMMAND.GET_DEFAULT_PALETTE_CUSTOM_COLOR_SETTING1:
                    case KEYBOARD_COMMAND.GET_DEFAULT_PALETTE_CUSTOM_COLOR_SETTING2:
                        if (isOut)
                        {
                            return 0;
                        }
                        else
                        {
                            return 4;
                        }
                    case KEYBOARD_COMMAND.SET_PALETTE_CUSTOM_COLOR_SETTING1:
                    case KEYBOARD_COMMAND.SET_PALETTE_CUSTOM_COLOR_SETTING2:
                        return 4;
                    default: throw new NotImplementedException();
                }
            }
        }

        #endregion
        #region Game mode function enable_disable 0x05AF(1439)
        /// <summary>
        /// 게임 모드 함수 활성화 비활성화 데이터
        /// </summary>
        public class GameModeFunctionEnableDisable : IKeyboardMouseParam
        {
            /// <summary>
            /// 게임 모드 활성화 여부
            /// </summary>
            public bool gameMode;
            /// <summary>
            /// 윈도우 키 방지 활성화 여부
            /// </summary>
            public bool disableWinKey;
            /// <summary>
            /// Alt+F4 사용 방지 여부
            /// </summary>
            public bool disableAlt_F4Key;
            /// <summary>
            /// Alt+Tab 사용 방지 여부
            /// </summary>
            public bool disableAlt_TabKey;
            /// <summary>
            /// 프로페셔널 모드 여부
            /// </summary>
            public bool professionalMode;
            /// <summary>
            /// Caps Lock에 관한 LED 키 매핑 여부
            /// </summary>
            public bool capsLockKeyLED;
            /// <summary>
            /// FN Layer에 관한 LED 키 매핑 여부
            /// </summary>
            public bool fNKeyLED;
            /// <summary>
            /// The owning KeyboardParam, read only to find the active profile for the
            /// professional-mode notification.
            /// </summary>
            private IKeyboardMouseParamators paramators { get; }
            public GameModeFunctionEnableDisable(IKeyboardMouseParamators paramators)
            {
                this.paramators = paramators;
            }

            /// <summary>
            /// Returns 0 for every command: the whole setting is one byte.
            /// </summary>
            public byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null)
            {
                return 0;
            }

            /// <summary>
            /// Packs the seven flags into bits 0 to 6, in the order gameMode, disableWinKey,
            /// disableAlt_F4Key, disableAlt_TabKey, professionalMode, capsLockKeyLED, fNKeyLED. Bit
            /// 7 is always 0.
            /// </summary>
            public byte[] GetParam(ushort commandIndex, KeyboardMousePacketValue packet)
            {
                int data1 = Convert.ToByte(gameMode);
                int data2 = Convert.ToByte(disableWinKey) << 1;
                int data3 = Convert.ToByte(disableAlt_F4Key) << 2;
                int data4 = Convert.ToByte(disableAlt_TabKey) << 3;
                int data5 = Convert.ToByte(professionalMode) << 4;
                int data6 = Convert.ToByte(capsLockKeyLED) << 5;
                int data7 = Convert.ToByte(fNKeyLED) << 6;
                // Example: gameMode and disableWinKey set, all else clear, gives 0x01 | 0x02 =
                // 0x03; adding fNKeyLED gives 0x43.
                return new byte[] { (byte)(data7 | data6 | data5 | data4 | data3 | data2 | data1) };
            }

            /// <summary>
            /// Unpacks one byte for the set and get commands. The professional-mode notification
            /// changes only that flag, and any other command is ignored.
            /// </summary>
            public void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                if (commandIndex == (ushort)KEYBOARD_COMMAND.NOTIFY_PROFESSIONAL_MODE_CHANGED)
                {
                    // As in AllLightingEffectInformation, the notification's profile byte is
                    // replaced with the active profile before the value is applied.
                    packet.HighByte = (byte)paramators.Profile;
                }
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.NOTIFY_PROFESSIONAL_MODE_CHANGED:
                        // The notification counts as on only when the byte is exactly 0x10, the
                        // value of bit 4. Any other byte, including one with extra bits, turns
                        // professional mode off.
                        professionalMode = (param[0] == 0x10);
                        break;
                    case KEYBOARD_COMMAND.SET_GAME_MODE_FUNCTION_ENABLE_DISABLE:
                    case KEYBOARD_COMMAND.GET_GAME_FUNCTION_ENABLE_DISABLE:
                    case KEYBOARD_COMMAND.GET_DEFAULT_GAME_FUNCTION_ENABLE_DISABLE:
                        // Only param[0] is read; an empty array throws before any flag changes.
                        // Each mask tests the bit that GetParam writes, so a round trip returns
                        // the same flags.
                        byte data = param[0];
                        gameMode = Convert.ToBoolean(data & 0x01);
                        disableWinKey = Convert.ToBoolean(data & 0x02);
                        disableAlt_F4Key = Convert.ToBoolean(data & 0x04);
                        disableAlt_TabKey = Convert.ToBoolean(data & 0x08);
                        professionalMode = Convert.ToBoolean(data & 0x10);
                        capsLockKeyLED = Convert.ToBoolean(data & 0x20);
                        fNKeyLED = Convert.ToBoolean(data & 0x40);
                        break;

                }
            }
            #region EqualityComparer
            public bool Equals(GameModeFunctionEnableDisable other)
            {
                return other is not null &&
                       gameMode == other.gameMode &&
                       disableWinKey == other.disableWinKey &&
                       disableAlt_F4Key == other.disableAlt_F4Key &&
                       disableAlt_TabKey == other.disableAlt_TabKey &&
                       professionalMode == other.professionalMode &&
                       capsLockKeyLED == other.capsLockKeyLED &&
                       fNKeyLED == other.fNKeyLED;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as GameModeFunctionEnableDisable);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(gameMode, disableWinKey, disableAlt_F4Key, disableAlt_TabKey, professionalMode, capsLockKeyLED, fNKeyLED);
            }

            #endregion
        }
        #endregion
        #region key assign settings 0x0C80~0x0CDB(3200~3291), 0x1AB0~0x1B0B(6832~6923)
        /// <summary>
        /// One key's assignment: a type byte and up to three key codes, four bytes on the wire. How
        /// many codes matter for equality depends on the type.
        /// </summary>
        public class KeySettingInfoElementValue : KeyboardMouseParamElementBase<KeySettingInfoElementValue>, IKeyboardMouseParamElement, IEquatable<KeySettingInfoElementValue>
        {
            /// <summary>
            /// A shared static instance. Its key type is cast from a raw byte that need not match a
            /// named USER_KEY_TYPE member, and its codes are zero.
            /// </summary>
            public readonly static KeySettingInfoElementValue DEFAULT_SETTING_PARAM = new KeySettingInfoElementValue((USER_KEY_TYPE)Enum.ToObject(typeof(USER_KEY_TYPE), (byte)0xF0), 0x00, 0x00, 0x00);
            private USER_KEY_TYPE keyType;

            public USER_KEY_TYPE KeyType
            {
                get
                {
                    return keyType;
                }
                set
                {
                    SetProperty(ref keyType, value);
                }
            }
            private byte keyCode1;

            public byte KeyCode1
            {
                get
                {
                    return keyCode1;
                }
                set
                {
                    SetProperty(ref keyCode1, value);
                }
            }
            private byte keyCode2;

            public byte KeyCode2
            {
                get
                {
                    return keyCode2;
                }
                set
                {
                    SetProperty(ref keyCode2, value);
                }
            }
            private byte keyCode3;

            public byte KeyCode3
            {
                get
                {
                    return keyCode3;
                }
                set
                {
                    SetProperty(ref keyCode3, value);
                }
            }

            public KeySettingInfoElementValue()
            {

            }
            /// <summary>
            /// Sets the backing fields directly, so construction raises no change notifications.
            /// Unused codes default to zero.
            /// </summary>
            public KeySettingInfoElementValue(USER_KEY_TYPE keyType, byte keyCode1 = 0x00, byte keyCode2 = 0x00, byte keyCode3 = 0x00)
            {
                this.keyType = keyType;
                this.keyCode1 = keyCode1;
                this.keyCode2 = keyCode2;
                this.keyCode3 = keyCode3;
            }
            /// <summary>
            /// Four bytes in the order type, code 1, code 2, code 3, matching ElementSize 4 in
            /// KeySettingInfoElement.
            /// </summary>
            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                param.Add((byte)KeyType);
                param.Add(KeyCode1);
                param.Add(KeyCode2);
                param.Add(KeyCode3);
            }

            /// <summary>
            /// Reads four bytes while any remain. An exhausted reader resets the key instead of
            /// throwing, but a payload ending inside an entry still reads past its end.
            /// </summary>
            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                if (reader.GetRemainByteCount() > 0)
                {
                    KeyType = (USER_KEY_TYPE)reader.ReadByte();
                    KeyCode1 = reader.ReadByte();
                    KeyCode2 = reader.ReadByte();
                    KeyCode3 = reader.ReadByte();
                }
                else
                {
                    // The empty-input default is DEFAULT_FUNCTION with zero codes, which is not
                    // the same value as the raw type in DEFAULT_SETTING_PARAM.
                    KeyType = USER_KEY_TYPE.DEFAULT_FUNCTION;
                    KeyCode1 = 0x00;
                    KeyCode2 = 0x00;
                    KeyCode3 = 0x00;
                }
            }

            /// <summary>
            /// Copies all four fields, including codes that Equals ignores for the type.
            /// </summary>
            public override void SetParam(KeySettingInfoElementValue source)
            {
                KeyType = source.KeyType;
                KeyCode1 = source.KeyCode1;
                KeyCode2 = source.KeyCode2;
                KeyCode3 = source.KeyCode3;
            }

            /// <summary>
            /// For COMBINE_KEY, moves the nonzero codes to the front and keeps their order, so
            /// empty slots sit only at the end. Other types are left unchanged.
            /// </summary>
            public void AlignKeyCode()
            {
                if (KeyType == USER_KEY_TYPE.COMBINE_KEY)
                {
                    var result = new byte[] { KeyCode1, KeyCode2, KeyCode3 };
                    // Whenever a zero slot sits before a nonzero code, they are swapped, and i
                    // steps back so the moved code keeps sliding left. Example 0, 3, 7: at i = 1
                    // the 3 moves to slot 0, i drops to 0 and the loop raises it to 1 again; at i
                    // = 2 the 7 moves into slot 1, giving 3, 7, 0.
                    for (int i = 1; i < 3; i++)
                    {
                        //case: 001 -> 010
                        while (i > 0 && result[i - 1] == 0 && result[i] != 0)
                        {
                            result[i - 1] = result[i];
                            result[i] = 0x00;
                            i--;
                        }
                    }
                    KeyCode1 = result[0];
                    KeyCode2 = result[1];
                    KeyCode3 = result[2];
                }
            }
            #region EqualityComparer
            /// <summary>
            /// Compares the type first and then only the codes that type uses: one code for
            /// standard, mouse, consumer, macro and special keys, all three for combine keys, none
            /// for the function types. A null other makes the type test false, and the method
            /// returns false.
            /// </summary>
            public bool Equals(KeySettingInfoElementValue other)
            {
                var isEqual = KeyType == other?.KeyType;
                switch (other?.KeyType)
                {
                    case USER_KEY_TYPE.STANDARD_KEY:
                    case USER_KEY_TYPE.MOUSE_BUTTON:
                    case USER_KEY_TYPE.CONSUMER_KEY:
                    case USER_KEY_TYPE.MACRO_KEY:
                    case USER_KEY_TYPE.SPECIAL_KEY:
                        return isEqual && KeyCode1 == other.KeyCode1;
                    case USER_KEY_TYPE.COMBINE_KEY:
                        return isEqual && KeyCode1 == other.KeyCode1 && KeyCode2 == other.KeyCode2 && KeyCode3 == other.KeyCode3;
                    case USER_KEY_TYPE.NO_FUNCTION:
                    case USER_KEY_TYPE.DEFAULT_FUNCTION:
                    case USER_KEY_TYPE.CUSTOM_FUNCTION:
                    case USER_KEY_TYPE.SHIFT_FUNCTION:
                        return isEqual;
                }
                // Types not listed above compare by type alone, like the function types.
                return isEqual;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as KeySettingInfoElementValue);
            }

            /// <summary>
            /// The hash includes all three codes even where Equals ignores them.
            /// </summary>
            public override int GetHashCode()
            {
                return HashCode.Combine(KeyType, KeyCode1, KeyCode2, KeyCode3);
            }

            #endregion
        }
        /// <summary>
        /// A per-key table of four-byte assignments for one profile.
        /// </summary>
        public class KeySettingInfoElement : KeyboardMouseKeyLocationTableElement<KeySettingInfoElementValue>, IEquatable<KeySettingInfoElement>
        {
            /// <summary>
            /// MAX_PACKET_DATA_LENGTH 
            /// </summary>
            public const int MAX_PACKET_DATA_LENGTH = 60;
            protected override int MaxPacketDataLength => MAX_PACKET_DATA_LENGTH;


            /// <summary>
            /// 91 entries of 4 bytes give 364 bytes: six full 60-byte packets and 4 more bytes, so
            /// packets 0 to 6.
            /// </summary>
            protected override int ElementSize => 4;

            protected override int MaxElementCount => 91;

            /// <summary>
            /// This table is the only key-location table here with IsSkipVolumeKey false. The other
            /// key tables use 88 entries and true.
            /// </summary>
            protected override bool IsSkipVolumeKey => false;

            #region EqualityComparer
            /// <summary>
            /// All three equality members delegate to the base table type.
            /// </summary>
            public bool Equals(KeySettingInfoElement other)
            {
                return base.Equals(other);
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as KeySettingInfoElement);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            #endregion
        }
        /// <summary>
        /// Per-profile key assignment tables, used for both the plain and the Fn layer, with their
        /// packet counts.
        /// </summary>
        public class KeySettingInfo : KeyboardMouseProfileParam<KeySettingInfoElement, KeyboardProfile>
        {
            /// <summary>
            /// GET commands with isOut true and both SET commands return 0. In the other GET
            /// direction, the result depends on whether the packet just received was full.
            /// </summary>
            public override byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.GET_KEY_SETTING_INFO:
                    case KEYBOARD_COMMAND.GET_KEY_WITH_FN_KEY_SETTING_INFO:
                    case KEYBOARD_COMMAND.GET_KEY_DEFAULT_SETTING_INFO:
                    case KEYBOARD_COMMAND.GET_WITH_FN_KEY_DEFAULT_KEY_SETTING_INFO:
                        if (isOut)
                        {
                            return 0;
                        }
                        else
                        {
                            // A packet shorter than 60 bytes is the last one, so its own LowByte
                            // is the last index. Example: a 28-byte packet with LowByte 3 returns
                            // 3.
                            if (length < KeySettingInfoElement.MAX_PACKET_DATA_LENGTH)
                            {
                                return packet.LowByte;
                            }
                            else
                            {
                                // A full packet gives the fixed last index of the 364-byte table:
                                // 364 / 60 leaves 4 bytes for packet 6.
                                return 0x06;
                            }
                        }
                    case KEYBOARD_COMMAND.SET_KEY_SETTING_INFO:
                    case KEYBOARD_COMMAND.SET_KEY_WITH_FN_KEY_SETTING_INFO:
                        return 0;
                    default:
                        throw new NotImplementedException();
                }
            }
        }
        #endregion
        #region Key Trigger Point 0x0C51~0x0C60(3153~3168) 0x1A81~0x1A90(6785~6800)
        /// <summary>
        /// One key's trigger point, a single byte on the wire.
        /// </summary>
        public class KeyTriggerPointElementValue : KeyboardMouseParamElementBase<KeyTriggerPointElementValue>, IKeyboardMouseParamElement, IEquatable<KeyTriggerPointElementValue>
        {
            /// <summary>
            /// DEFAULT_TRIGGER_POINT 15~25
            /// </summary>
            public const byte DEFAULT_TRIGGER_POINT = 0x0F;
            /// <summary>
            /// New entries start at DEFAULT_TRIGGER_POINT, 0x0F, the same value SetParam applies
            /// for an exhausted reader.
            /// </summary>
            private byte triggerPoint = DEFAULT_TRIGGER_POINT;

            public byte TriggerPoint
            {
                get
                {
                    return triggerPoint;
                }
                set
                {
                    SetProperty(ref triggerPoint, value);
                }
            }

            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                param.Add(TriggerPoint);
            }

            /// <summary>
            /// Reads one byte while any remain. Otherwise the key falls back to
            /// DEFAULT_TRIGGER_POINT rather than keeping its old value.
            /// </summary>
            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                if (reader.GetRemainByteCount() > 0)
                {
                    TriggerPoint = reader.ReadByte();
                }
                else
                {
                    TriggerPoint = DEFAULT_TRIGGER_POINT;
                }
            }
            public override void SetParam(KeyTriggerPointElementValue source)
            {
                TriggerPoint = source.TriggerPoint;
            }

            /// <summary>
            /// Sets the raw byte without any range check, so values outside the documented default
            /// range are stored as given.
            /// </summary>
            public void SetParam(byte tp)
            {
                TriggerPoint = tp;
            }

            #region EqualityComparer
            /// <summary>
            /// Equality and the hash use only TriggerPoint.
            /// </summary>
            public bool Equals(KeyTriggerPointElementValue other)
            {
                return other is not null &&
                       TriggerPoint == other.TriggerPoint;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as KeyTriggerPointElementValue);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(TriggerPoint);
            }


            #endregion
        }
        /// <summary>
        /// A per-key table of one-byte trigger points. With 87 + 1 = 88 entries it spans 88 bytes:
        /// a full packet 0 and 28 bytes in packet 1.
        /// </summary>
        public class KeyTriggerPointElement : KeyboardMouseKeyLocationTableElement<KeyTriggerPointElementValue>, IEquatable<KeyTriggerPointElement>
        {
            protected override int MaxPacketDataLength => 60;
            protected override int ElementSize => 1;
            protected override int MaxElementCount => MAX_LOCATION_SKIP_VOLUME_COUNT + 1;
            protected override bool IsSkipVolumeKey => true;
            #region EqualityComparer
            public bool Equals(KeyTriggerPointElement other)
            {
                return base.Equals(other);
            }

            public override bool Equals(object obj)
            {
                return base.Equals(obj);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            #endregion
        }
        /// <summary>
        /// Per-profile trigger point tables with their packet counts.
        /// </summary>
        public class KeyTriggerPoint : KeyboardMouseProfileParam<KeyTriggerPointElement, KeyboardProfile>
        {
            /// <summary>
            /// GET with isOut true and SET return 0. The other GET direction returns 1, the last
            /// packet index of the 88-byte table.
            /// </summary>
            public override byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.GET_KEY_TRIGGER_POINT:
                    case KEYBOARD_COMMAND.GET_KEY_DEFAULT_TRIGGER_POINT:
                        if (isOut)
                        {
                            return 0;
                        }
                        else
                        {
                            return 1;
                        }
                    case KEYBOARD_COMMAND.SET_KEY_TRIGGER_POINT:
                        return 0;
                    default: throw new NotImplementedException();
                }
            }
        }

        #endregion
        #region key rapid trigger 0x0CD0~0x0DFF(3280~3583), 0x1B00~0x1C2F(6912~7215)
        /// <summary>
        /// KeyRapidTriggerElementValue
        /// </summary>
        public class KeyRapidTriggerMakeBreakPointElementValue : KeyboardMouseParamElementBase<KeyRapidTriggerMakeBreakPointElementValue>, IKeyboardMouseParamElement, IEquatable<KeyRapidTriggerMakeBreakPointElementValue>
        {
            /// <summary>
            /// Packed into bit 6 of the wire byte.
            /// </summary>
            private bool pointLinked;

            public bool PointLinked
            {
                get
                {
                    return pointLinked;
                }
                set
                {
                    SetProperty(ref pointLinked, value);
                }
            }
            /// <summary>
            /// Packed into bit 7 of the wire byte.
            /// </summary>
            private bool enabled;

            public bool Enabled
            {
                get
                {
                    return enabled;
                }
                set
                {
                    SetProperty(ref enabled, value);
                }
            }
            /// <summary>
            /// Only the low six bits reach the wire, so the usable range is 0 to 63.
            /// </summary>
            private byte distance;

            public byte Distance
            {
                get
                {
                    return distance;
                }
                set
                {
                    SetProperty(ref distance, value);
                }
            }

            /// <summary>
            /// Packs one byte: Enabled in bit 7, PointLinked in bit 6, Distance in bits 0 to 5.
            /// Example: enabled, linked, distance 5 gives 0x80 | 0x40 | 0x05 = 0xC5.
            /// </summary>
            public virtual void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                // Masking keeps Distance from spilling into the flag bits. A distance of 70 is
                // sent as 70 & 0x3F = 6.
                var data = Distance & 0x3F;
                var data1 = Convert.ToByte(Enabled) << 7;
                var data2 = Convert.ToByte(PointLinked) << 6;
                param.Add((byte)(data1 | data | data2));
            }

            /// <summary>
            /// Unpacks with the same masks GetParam uses, so any received byte round-trips exactly.
            /// </summary>
            public virtual void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                if (reader.GetRemainByteCount() > 0)
                {
                    var data = reader.ReadByte();
                    Enabled = Convert.ToBoolean(data & 0x80);
                    PointLinked = Convert.ToBoolean(data & 0x40);
                    Distance = (byte)(data & 0x3F);
                }
                else
                {
                    // An exhausted reader gives disabled, linked, distance 1, not all zeros; code
                    // comparing against a freshly constructed entry should expect this.
                    Enabled = false;
                    PointLinked = true;
                    Distance = 0x01;
                }
            }
            /// <summary>
            /// Copies all three fields.
            /// </summary>
            public override void SetParam(KeyRapidTriggerMakeBreakPointElementValue source)
            {
                Enabled = source.Enabled;
                Distance = source.Distance;
                PointLinked = source.PointLinked;
            }

            /// <summary>
            /// Sets the enable flag and distance and leaves PointLinked untouched; the
            /// three-argument overload also sets the link.
            /// </summary>
            public void SetParam(bool e, byte d)
            {
                Enabled = e;
                Distance = d;
            }
            public void SetParam(bool e, bool p, byte d)
            {
                SetParam(e, d);
                PointLinked = p;
            }
            #region EqualityComparer
            /// <summary>
            /// Equality and the hash cover exactly the three serialized fields.
            /// </summary>
            public bool Equals(KeyRapidTriggerMakeBreakPointElementValue other)
            {
                return other is not null &&
                       Enabled == other.Enabled &&
                       Distance == other.Distance &&
                       PointLinked == other.PointLinked;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as KeyRapidTriggerMakeBreakPointElementValue);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(Enabled, Distance, PointLinked);
            }

            #endregion
        }


        /// <summary>
        /// A per-key table of one-byte rapid-trigger entries, 88 bytes over packets 0 and 1, used
        /// for both make and break points.
        /// </summary>
        public class KeyRapidTriggerMakeBreakPointElement : KeyboardMouseKeyLocationTableElement<KeyRapidTriggerMakeBreakPointElementValue>, IEquatable<KeyRapidTriggerMakeBreakPointElement>
        {
            protected override int MaxPacketDataLength => 60;

            protected override int ElementSize => 1;

            protected override int MaxElementCount => MAX_LOCATION_SKIP_VOLUME_COUNT + 1;

            protected override bool IsSkipVolumeKey => true;

            #region EqualityComparer
            public override bool Equals(object obj)
            {
                return Equals(obj as KeyRapidTriggerMakeBreakPointElement);
            }

            /// <summary>
            /// Compares entries pairwise in enumeration order, delegating to each value's own
            /// equality.
            /// </summary>
            public bool Equals(KeyRapidTriggerMakeBreakPointElement other)
            {
                return other is not null &&
                       this.SequenceEqual(other);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            #endregion
        }

        /// <summary>
        /// Per-profile rapid-trigger tables; the same type serves the make and break commands.
        /// </summary>
        public class KeyRapidTriggerMakeBreakPoint : KeyboardMouseProfileParam<KeyRapidTriggerMakeBreakPointElement, KeyboardProfile>
        {
            /// <summary>
            /// GET with isOut true and SET return 0. The other GET direction returns 1, the last
            /// packet index of the 88-byte table.
            /// </summary>
            public override byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.GET_KEY_RAPID_TRIGGER_MAKE_POINT:
                    case KEYBOARD_COMMAND.GET_KEY_RAPID_TRIGGER_BREAK_POINT:
                    case KEYBOARD_COMMAND.GET_KEY_DEFAULT_RAPID_TRIGGER_MAKE_POINT:
                    case KEYBOARD_COMMAND.GET_KEY_DEFAULT_RAPID_TRIGGER_BREAK_POINT:
                        if (isOut)
                        {
                            return 0;
                        }
                        else
                        {
                            return 1;
                        }
                    case KEYBOARD_COMMAND.SET_KEY_RAPID_TRIGGER_MAKE_POINT:
                    case KEYBOARD_COMMAND.SET_KEY_RAPID_TRIGGER_BREAK_POINT:
                        return 0;
                    default: throw new NotImplementedException();
                }
            }
        }
        #endregion
        #region macro key 0x2300, 0x2301, 0x231B, 0x231C, 0x2335, 0x2336, 0x234F, 0x2350, 0x2369, 0x236A, 0x2383, 0x2384, 0x239D, 0x239E, 0x23B7, 0x23B8, 0x23D1, 0x23D2, 0x23EB, 0x23EC, 0x2405, 0x2406, 0x241F, 0x2420, 0x2439, 0x243A, 0x2453, 0x2454, 0x246D, 0x246E, 0x2487, 0x2488, 0x24A1, 0x24A2
        /// <summary>
        /// 매크로 키 액션
        /// </summary>
        public class MacroAction : KeyboardMouseParamElementBase<MacroAction>, IKeyboardMouseParamElement
        {
            /// <summary>
            /// ActionNumber is not part of the wire layout. GetParam and SetParam skip it, and only
            /// the copy overload carries it over.
            /// </summary>
            private int actionNumber;

            /// <summary>
            /// 액션 번호
            /// <para>순차적으로 증가합니다.</para>
            /// </summary>
            public int ActionNumber
            {
                get
                {
                    return actionNumber;
                }
                set
                {
                    SetProperty(ref actionNumber, value);
                }
            }
            private MACRO_KEY_TYPE macroKeyType;

            /// <summary>
            /// 매크로 키 동작 타입
            /// </summary>
            public MACRO_KEY_TYPE MacroKeyType
            {
                get
                {
                    return macroKeyType;
                }
                set
                {
                    SetProperty(ref macroKeyType, value);
                }
            }
            private MACRO_KEY_STATUS keyStatus;

            /// <summary>
            /// 매크로 키 상태
            /// </summary>
            public MACRO_KEY_STATUS KeyStatus
            {
                get
                {
                    return keyStatus;
                }
                set
                {
                    SetProperty(ref keyStatus, value);
                }
            }
            private byte keyCode;

            /// <summary>
            /// 키코드
            /// </summary>
            public byte KeyCode
            {
                get
                {
                    return keyCode;
                }
                set
                {
                    SetProperty(ref keyCode, value);
                }
            }
            private ushort timeInterval;

            /// <summary>
            /// 액션 간 시간 차
            /// </summary>
            public ushort TimeInterval
            {
                get
                {
                    return timeInterval;
                }
                set
                {
                    SetProperty(ref timeInterval, value);
                }
            }
            /// <summary>
            /// Writes five bytes per action: type, key status, key code, then the two-byte
            /// interval.
            /// </summary>
            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                param.Add((byte)MacroKeyType);
                param.Add((byte)KeyStatus);
                param.Add(KeyCode);
                // The interval goes out in BitConverter's machine byte order, and SetParam reads
                // it back with ToUInt16 in the same order.
                param.AddRange(BitConverter.GetBytes(TimeInterval));
            }

            /// <summary>
            /// Reads the same five fields without checking how many bytes remain, so a truncated
            /// action fails inside the reader.
            /// </summary>
            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                MacroKeyType = (MACRO_KEY_TYPE)reader.ReadByte();
                KeyStatus = (MACRO_KEY_STATUS)reader.ReadByte();
                KeyCode = reader.ReadByte();
                TimeInterval = BitConverter.ToUInt16(reader.ReadBytes(2));
            }

            /// <summary>
            /// Copies all five fields, including ActionNumber.
            /// </summary>
            public override void SetParam(MacroAction source)
            {
                ActionNumber = source.ActionNumber;
                MacroKeyType = source.MacroKeyType;
                KeyStatus = source.KeyStatus;
                KeyCode = source.KeyCode;
                TimeInterval = source.TimeInterval;
            }
            /// <summary>
            /// Returns an empty string, so ToString gives no way to tell actions apart in logs or
            /// displays.
            /// </summary>
            public override string ToString()
            {
                return string.Empty;
            }
            public MacroAction()
            {

            }
            /// <summary>
            /// A copy constructor through SetParam, so the new action starts with all of the
            /// source's values, ActionNumber included.
            /// </summary>
            public MacroAction(MacroAction source)
            {
                SetParam(source);
            }
        }
        /// <summary>
        /// Macro Key Action
        /// </summary>
        public class MacroKeyDataAction : MacroAction, IEquatable<MacroKeyDataAction>
        {
            public MacroKeyDataAction() : base()
            {

            }
            /// <summary>
            /// Copies any MacroAction, including the base type, into this type.
            /// </summary>
            public MacroKeyDataAction(MacroAction source) : base(source)
            {
            }

            #region EqualityComparer
            /// <summary>
            /// ActionNumber is excluded, so two actions with the same content at different
            /// positions compare equal; the hash leaves it out as well.
            /// </summary>
            public bool Equals(MacroKeyDataAction other)
            {
                return other is not null &&
                       MacroKeyType == other.MacroKeyType &&
                       KeyStatus == other.KeyStatus &&
                       KeyCode == other.KeyCode &&
                       TimeInterval == other.TimeInterval;
            }

            public override bool Equals(object obj)
            {
                return base.Equals(obj as MacroKeyDataAction);
            }


            public override int GetHashCode()
            {
                return HashCode.Combine(MacroKeyType, KeyStatus, KeyCode, TimeInterval);
            }

            #endregion
        }
        /// <summary>
        /// 매크로 키 설정값 요소 키
        /// </summary>
        public class MacroKeyInfoElementValue : KeyboardMouseParamElementBase<MacroKeyInfoElementValue>, IKeyboardMouseParamElement, IEquatable<MacroKeyInfoElementValue>
        {
            /// <summary>
            /// Each value owns its own action table from construction; the setter can replace it,
            /// and SetParam copies into it.
            /// </summary>
            private KeyboardMouseMacroTableElement macroKeyData = new KeyboardMouseMacroTableElement();
            /// <summary>
            /// Announced number of actions. Before serializing, it is copied into the table's
            /// ActionCount, and MacroKeyInfo's packet math multiplies it by MACRO_BYTE_SIZE.
            /// </summary>
            private byte macroKeyActionsNumber;

            public byte MacroKeyActionsNumber
            {
                get
                {
                    return macroKeyActionsNumber;
                }
                set
                {
                    SetProperty(ref macroKeyActionsNumber, value);
                }
            }
            private MACRO_KEY_PLAY_TYPE macroKeyPlayTime;

            public MACRO_KEY_PLAY_TYPE MacroKeyPlayTime
            {
                get
                {
                    return macroKeyPlayTime;
                }
                set
                {
                    SetProperty(ref macroKeyPlayTime, value);
                }
            }
            private byte loopTime;

            public byte LoopTime
            {
                get
                {
                    return loopTime;
                }
                set
                {
                    SetProperty(ref loopTime, value);
                }
            }

            public KeyboardMouseMacroTableElement MacroKeyData
            {
                get
                {
                    return macroKeyData;
                }
                set
                {
                    SetProperty(ref macroKeyData, value);
                }
            }

            /// <summary>
            /// The info commands send three bytes: action count, play type, loop count. The data
            /// commands delegate to the action table. Unlisted commands add nothing and do not
            /// throw.
            /// </summary>
            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_INFO:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_INFO:
                        param.Add(MacroKeyActionsNumber);
                        param.Add((byte)MacroKeyPlayTime);
                        param.Add(LoopTime);
                        break;
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_01:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_01:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_02:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_02:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_03:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_03:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_04:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_04:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_05:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_05:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_06:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_06:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_07:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_07:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_08:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_08:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_09:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_09:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_10:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_10:
                        // The table's ActionCount is overwritten from MacroKeyActionsNumber on
                        // every data serialization, so changing that count changes how many
                        // actions are sent.
                        MacroKeyData.ActionCount = MacroKeyActionsNumber;
                        MacroKeyData.GetParam(param, commandIndex, packet);
                        break;
                }
            }

            /// <summary>
            /// Mirrors GetParam. Info commands read the three header bytes, data commands fill the
            /// action table, and anything else is ignored.
            /// </summary>
            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_INFO:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_INFO:
                        MacroKeyActionsNumber = reader.ReadByte();
                        MacroKeyPlayTime = (MACRO_KEY_PLAY_TYPE)reader.ReadByte();
                        LoopTime = reader.ReadByte();
                        break;
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_01:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_01:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_02:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_02:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_03:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_03:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_04:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_04:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_05:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_05:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_06:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_06:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_07:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_07:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_08:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_08:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_09:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_09:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_10:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_10:
                        // Incoming data does not update MacroKeyActionsNumber; the count comes
                        // only from the info commands.
                        MacroKeyData.SetParam(reader, commandIndex, packet);
                        break;

                }
            }

            /// <summary>
            /// Copies the header fields and copies the source's actions into the existing table, so
            /// references to MacroKeyData stay valid.
            /// </summary>
            public override void SetParam(MacroKeyInfoElementValue source)
            {
                MacroKeyActionsNumber = source.MacroKeyActionsNumber;
                MacroKeyPlayTime = source.MacroKeyPlayTime;
                LoopTime = source.LoopTime;
                MacroKeyData.SetParam(source.MacroKeyData);
            }
            #region EqualityComparer
            /// <summary>
            /// Compares the three header fields and the action tables. The hash covers the same
            /// four values.
            /// </summary>
            public bool Equals(MacroKeyInfoElementValue other)
            {
                return other is not null &&
                       MacroKeyActionsNumber == other.MacroKeyActionsNumber &&
                       MacroKeyPlayTime == other.MacroKeyPlayTime &&
                       LoopTime == other.LoopTime &&
                       MacroKeyData.Equals(other.MacroKeyData);
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as MacroKeyInfoElementValue);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(MacroKeyActionsNumber, MacroKeyPlayTime, LoopTime, MacroKeyData);
            }

            #endregion
        }
        /// <summary>
        /// 매크로 키 인포 요소
        /// </summary>
        public class MacroKeyInfoElement : Dictionary<MACRO_KEY, MacroKeyInfoElementValue>, IKeyboardMouseParamElement, IEquatable<MacroKeyInfoElement>
        {
            /// <summary>
            /// Info commands take the macro key from the packet's low byte; data commands take it
            /// from the high byte of the command index. The selected value is created if missing,
            /// and unknown commands throw.
            /// </summary>
            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_INFO:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_INFO:
                        this.GetValueOrNewValue(GetMacroKeyFromPacket(packet)).GetParam(param, commandIndex, packet);
                        break;
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_01:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_01:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_02:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_02:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_03:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_03:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_04:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_04:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_05:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_05:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_06:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_06:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_07:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_07:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_08:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_08:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_09:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_09:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_10:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_10:
                        // The command itself names the macro key here, so one profile's ten data
                        // commands address ten separate entries.
                        this.GetValueOrNewValue(MacroKeyInfo.GetMacroKeyFromCommandIndex(commandIndex)).GetParam(param, commandIndex, packet);
                        break;
                    default: throw new NotImplementedException();
                }

            }
            /// <summary>
            /// Routes incoming bytes to the entry chosen the same way as in GetParam, creating it
            /// when missing.
            /// </summary>
            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_INFO:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_INFO:
                        this.GetValueOrNewValue(GetMacroKeyFromPacket(packet)).SetParam(reader, commandIndex, packet);
                        break;
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_01:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_01:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_02:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_02:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_03:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_03:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_04:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_04:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_05:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_05:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_06:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_06:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_07:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_07:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_08:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_08:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_09:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_09:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_10:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_10:
                        this.GetValueOrNewValue(MacroKeyInfo.GetMacroKeyFromCommandIndex(commandIndex)).SetParam(reader, commandIndex, packet);
                        break;
                    default: throw new NotImplementedException();
                }
            }

            /// <summary>
            /// The packet's low byte is cast directly to MACRO_KEY, with no offset, unlike the
            /// command-index mapping, which subtracts 17.
            /// </summary>
            private static MACRO_KEY GetMacroKeyFromPacket(KeyboardMousePacketValue packet)
            {
                return (MACRO_KEY)packet.LowByte;
            }
            #region EqualityComparer
            /// <summary>
            /// Compares key and value pairs in enumeration order. A null other throws from
            /// SequenceEqual rather than returning false.
            /// </summary>
            public bool Equals(MacroKeyInfoElement other)
            {
                return this.SequenceEqual(other);
            }

            public override bool Equals(object obj)
            {
                return base.Equals(obj);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            public MacroKeyInfoElement()
            {
            }
            public MacroKeyInfoElement(ICollection<KeyValuePair<MACRO_KEY, MacroKeyInfoElementValue>> collection) : base(collection)
            {
            }
            #endregion
        }
        /// <summary>
        /// Per-profile macro tables with packet sizing for the info and data commands, plus helpers
        /// that convert between macro keys and command indices.
        /// </summary>
        public class MacroKeyInfo : KeyboardMouseProfileParam<MacroKeyInfoElement, KeyboardProfile>
        {
            /// <summary>
            /// Info commands fit in packet 0. For data commands, returns the last zero-based
            /// 60-byte packet index of the macro's action bytes.
            /// </summary>
            public override byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_INFO:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_INFO:
                        return 0;
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_01:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_01:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_02:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_02:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_03:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_03:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_04:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_04:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_05:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_05:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_06:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_06:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_07:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_07:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_08:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_08:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_09:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_09:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_10:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_10:
                        {
                            // Caps the action count used for sizing at 100, so larger announced
                            // counts still give the packet count of 100 actions.
                            int maxCount = 100;

                            var m = GetMacroKeyFromCommandIndex(commandIndex);

                            // The profile comes from the packet's high byte and the macro from the
                            // command. Both levels are created if absent, giving a count of 0.
                            var macroKeyInfo = this.GetValueOrNewValue((PROFILE)packet.HighByte).GetValueOrNewValue(m);
                            var totalPacketSize = Math.Min((byte)maxCount, macroKeyInfo.MacroKeyActionsNumber) * KeyboardMouseMacroTableElement.MACRO_BYTE_SIZE;
                            // Integer division counts full 60-byte packets; a remainder means one
                            // more, partly filled packet at index packetCount.
                            var packetCount = totalPacketSize / 60;
                            if (totalPacketSize % 60 != 0)
                            {
                                // Example: 130 bytes give 2 full packets plus 10 bytes, so 2 is
                                // returned and packets 0, 1 and 2 are used. 120 bytes give 2 with
                                // no remainder, so 1 is returned; 0 bytes give max(-1, 0) = 0.
                                return (byte)packetCount;
                            }
                            else
                            {
                                return (byte)Math.Max(packetCount - 1, 0);
                            }
                        }
                    default: throw new NotImplementedException();
                }
            }

            /// <summary>
            /// Sizes one packet of a macro command, in bytes or actions depending on the case.
            /// Unlisted commands return 0 instead of throwing.
            /// </summary>
            public byte GetLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut)
            {
                switch ((KEYBOARD_COMMAND)commandIndex)
                {
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_INFO:
                        if (isOut)
                        {
                            return 0;
                        }
                        else
                        {
                            return length;
                        }
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_INFO:
                        return length;
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_01:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_02:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_03:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_04:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_05:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_06:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_07:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_08:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_09:
                    case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_10:
                        if (isOut)
                        {
                            // With isOut true, the size is the byte length of this object's own
                            // serialization of the command for the packet's profile.
                            return (byte)GetParam(commandIndex, packet).Length;
                        }
                        else
                        {
                            // Here length counts actions, so the byte size is the count times
                            // MACRO_BYTE_SIZE.
                            return (byte)(length * KeyboardMouseMacroTableElement.MACRO_BYTE_SIZE);
                        }
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_01:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_02:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_03:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_04:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_05:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_06:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_07:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_08:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_09:
                    case KEYBOARD_COMMAND.SET_MACRO_KEY_DATA_MACRO_KEY_10:
                        {
                            int macroByteCount = KeyboardMouseMacroTableElement.MACRO_BYTE_SIZE;
                            // This uses the uncapped MacroKeyActionsNumber, while
                            // GetMaxPacketOfLength caps the count at 100.
                            int macroEndCount = GetMacroInfoFromCommandIndex(commandIndex, packet).MacroKeyActionsNumber * macroByteCount;
                            int packetMaxCount = 60;
                            // The end offset of this packet: packet LowByte n covers bytes n*60 up
                            // to (n+1)*60.
                            int currentPosision = (packet.LowByte + 1) * packetMaxCount;

                            if (isOut)
                            {
                                if (currentPosision > macroEndCount)
                                {
                                    // Example: a macro ending at byte 130 and LowByte 2 ends at
                                    // 180, 50 past the end, so the packet holds 60 - 50 = 10
                                    // bytes, returned as 10 / MACRO_BYTE_SIZE actions. Packets 0
                                    // and 1 end at 60 and 120 and take the branch below.
                                    return (byte)((packetMaxCount - (currentPosision - macroEndCount)) / macroByteCount);
                                }
                                else
                                {
                                    // A packet that ends within the macro is full: 60 bytes
                                    // divided by MACRO_BYTE_SIZE, rounded down.
                                    return (byte)(packetMaxCount / macroByteCount);
                                }

                            }
                            else
                            {
                                return length;
                            }
                        }
                    default: return 0;
                }
            }
            /// <summary>
            /// Looks up the macro entry named by the command in the profile named by the packet's
            /// high byte, creating either level when absent.
            /// </summary>
            MacroKeyInfoElementValue GetMacroInfoFromCommandIndex(ushort commandIndex, KeyboardMousePacketValue packet)
            {
                return this.GetValueOrNewValue((PROFILE)packet.HighByte).GetValueOrNewValue(GetMacroKeyFromCommandIndex(commandIndex));
            }

            /// <summary>
            /// The index is offset by 17 (0x11) and narrowed to a byte, so an index below 17 wraps
            /// around instead of going negative. Example: 0x12 gives MACRO_KEY value 1.
            /// </summary>
            public static MACRO_KEY GetMacroKeyFromIndex(byte index) => (MACRO_KEY)(byte)(index - 17);
            /// <summary>
            /// The macro key is taken from the high byte of the command index, so a command 0x12nn
            /// maps to MACRO_KEY value 1 whatever its low byte.
            /// </summary>
            public static MACRO_KEY GetMacroKeyFromCommandIndex(ushort commandIndex) => GetMacroKeyFromIndex((byte)((commandIndex & 0xFF00) >> 8));
            /// <summary>
            /// Inverse of GetMacroKeyFromCommandIndex: the high byte is the macro value plus 0x11
            /// and the low byte is the COMMAND value. Macro value 1 with command byte c gives
            /// 0x1200 | c, which maps back to macro value 1.
            /// </summary>
            public static KEYBOARD_COMMAND ConvertMacroKeyDataCommandFromMacroKey(MACRO_KEY macro, COMMAND command)
            {
                return (KEYBOARD_COMMAND)((ushort)(
                        ((byte)macro + 0x11) << 8
                                | (byte)command));
            }
        }
        #endregion
        #region Profile Information 0x03AD(941)
        /// <summary>
        /// Per-profile change flags, carried as three bit-packed bytes. Each property is a plain
        /// auto-property with no change notification.
        /// </summary>
        public class ProfileInfoElement : IKeyboardMouseParamElement, IEquatable<ProfileInfoElement>
        {
            public bool ProfileName { get; set; }
            public bool LightingEffectSetting { get; set; }
            public bool PaletteCustomColorSetting1 { get; set; }
            public bool KeySettingInfo { get; set; }
            public bool KeyTriggerPoint { get; set; }
            public bool KeyRapidTriggerMake { get; set; }
            public bool KeyRapidTriggerBreak { get; set; }
            public bool GameModeFunction { get; set; }
            public bool MacroKey8 { get; set; }
            public bool MacroKey7 { get; set; }
            public bool MacroKey6 { get; set; }
            public bool MacroKey5 { get; set; }
            public bool MacroKey4 { get; set; }
            public bool MacroKey3 { get; set; }
            public bool MacroKey2 { get; set; }
            public bool MacroKey1 { get; set; }
            public bool PaletteCustomColorSetting2 { get; set; }
            public bool KeyWithFNKeySettingInfo { get; set; }
            public bool KeyCalibration3_4mm { get; set; }
            public bool KeyCalibration0mm { get; set; }
            public bool MacroKey10 { get; set; }
            public bool MacroKey9 { get; set; }
            #region EqualityComparer
            public bool Equals(ProfileInfoElement other)
            {
                return other is not null &&
                       ProfileName == other.ProfileName &&
                       LightingEffectSetting == other.LightingEffectSetting &&
                       PaletteCustomColorSetting1 == other.PaletteCustomColorSetting1 &&
                       KeySettingInfo == other.KeySettingInfo &&
                       KeyTriggerPoint == other.KeyTriggerPoint &&
                       KeyRapidTriggerMake == other.KeyRapidTriggerMake &&
                       KeyRapidTriggerBreak == other.KeyRapidTriggerBreak &&
                       GameModeFunction == other.GameModeFunction &&
                       MacroKey8 == other.MacroKey8 &&
                       MacroKey7 == other.MacroKey7 &&
                       MacroKey6 == other.MacroKey6 &&
                       MacroKey5 == other.MacroKey5 &&
                       MacroKey4 == other.MacroKey4 &&
                       MacroKey3 == other.MacroKey3 &&
                       MacroKey2 == other.MacroKey2 &&
                       MacroKey1 == other.MacroKey1 &&
                       PaletteCustomColorSetting2 == other.PaletteCustomColorSetting2 &&
                       KeyWithFNKeySettingInfo == other.KeyWithFNKeySettingInfo &&
                       KeyCalibration3_4mm == other.KeyCalibration3_4mm &&
                       KeyCalibration0mm == other.KeyCalibration0mm &&
                       MacroKey10 == other.MacroKey10 &&
                       MacroKey9 == other.MacroKey9;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ProfileInfoElement);
            }



            public override int GetHashCode()
            {
                return HashCode.Combine(new[]{
                                        ProfileName,    LightingEffectSetting,  PaletteCustomColorSetting1,
                                        KeySettingInfo, KeyTriggerPoint,        KeyRapidTriggerMake,
                                        KeyRapidTriggerBreak,                   GameModeFunction,

                                        MacroKey8,      MacroKey7,              MacroKey6,
                                        MacroKey5,      MacroKey4,              MacroKey3,
                                        MacroKey2,      MacroKey1,              PaletteCustomColorSetting2,
                                        KeyWithFNKeySettingInfo,

                                        KeyCalibration3_4mm,    KeyCalibration0mm,  MacroKey10,
                                        MacroKey9
            });
            }

            #endregion
            /// <summary>
            /// The first byte holds ProfileName in bit 7, then lighting, palette 1, key settings,
            /// trigger point, rapid make and rapid break down to bit 1; bit 0 stays clear.
            /// </summary>
            public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                //FMT0
                int data1 = Convert.ToByte(ProfileName) << 7;
                int data2 = Convert.ToByte(LightingEffectSetting) << 6;
                int data3 = Convert.ToByte(PaletteCustomColorSetting1) << 5;
                int data4_1 = Convert.ToByte(KeySettingInfo) << 4;
                int data4_2 = Convert.ToByte(KeyTriggerPoint) << 3;
                int data5 = Convert.ToByte(KeyRapidTriggerMake) << 2;
                int data6 = Convert.ToByte(KeyRapidTriggerBreak) << 1;
                // Example: ProfileName and KeySettingInfo set, all else clear, gives 0x80 | 0x10 =
                // 0x90 for the first byte.
                param.Add((byte)(data1 | data2 | data3 | data4_1 | data4_2 | data5 | data6));
                //FMT1
                int data7 = Convert.ToByte(MacroKey8) << 7;
                int data8 = Convert.ToByte(MacroKey7) << 6;
                int data9 = Convert.ToByte(MacroKey6) << 5;
                int data10 = Convert.ToByte(MacroKey5) << 4;
                int data11 = Convert.ToByte(MacroKey4) << 3;
                int data12 = Convert.ToByte(MacroKey3) << 2;
                int data13 = Convert.ToByte(MacroKey2) << 1;
                int data14 = Convert.ToByte(MacroKey1);
                // The second byte holds MacroKey8 in bit 7 down to MacroKey1 in bit 0, so macro
                // key n sits in bit n - 1.
                param.Add((byte)(data7 | data8 | data9 | data10 | data11 | data12 | data13 | data14));
                //FMT2
                int data15 = Convert.ToByte(PaletteCustomColorSetting2) << 5;
                int data16 = Convert.ToByte(KeyWithFNKeySettingInfo) << 4;
                var data17 = Convert.ToByte(MacroKey10) << 1;
                var data18 = Convert.ToByte(MacroKey9);
                // The third byte uses bit 5 for palette 2, bit 4 for the Fn-layer key settings,
                // bit 1 for MacroKey10 and bit 0 for MacroKey9; bits 7, 6, 3 and 2 stay clear.
                param.Add((byte)(data15 | data16 | data17 | data18));
            }

            /// <summary>
            /// Reads the three bytes with the same masks GetParam writes. A shorter payload fails
            /// inside the reader after some flags have already changed.
            /// </summary>
            public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                var data = reader.ReadByte();
                ProfileName = Convert.ToBoolean(data & 0x80);
                LightingEffectSetting = Convert.ToBoolean(data & 0x40);
                PaletteCustomColorSetting1 = Convert.ToBoolean(data & 0x20);
                KeySettingInfo = Convert.ToBoolean(data & 0x10);
                KeyTriggerPoint = Convert.ToBoolean(data & 0x08);
                KeyRapidTriggerMake = Convert.ToBoolean(data & 0x04);
                KeyRapidTriggerBreak = Convert.ToBoolean(data & 0x02);

                var data1 = reader.ReadByte();
                MacroKey8 = Convert.ToBoolean(data1 & 0x80);
                MacroKey7 = Convert.ToBoolean(data1 & 0x40);
                MacroKey6 = Convert.ToBoolean(data1 & 0x20);
                MacroKey5 = Convert.ToBoolean(data1 & 0x10);
                MacroKey4 = Convert.ToBoolean(data1 & 0x08);
                MacroKey3 = Convert.ToBoolean(data1 & 0x04);
                MacroKey2 = Convert.ToBoolean(data1 & 0x02);
                MacroKey1 = Convert.ToBoolean(data1 & 0x01);

                var data2 = reader.ReadByte();

                PaletteCustomColorSetting2 = Convert.ToBoolean(data2 & 0x20);
                KeyWithFNKeySettingInfo = Convert.ToBoolean(data2 & 0x10);
                MacroKey10 = Convert.ToBoolean(data2 & 0x02);
                MacroKey9 = Convert.ToBoolean(data2 & 0x01);
            }
        }
        /// <summary>
        /// Holds change flags per profile. SetProfileParam raises them by KeyboardProfile property
        /// name and ResetParam clears them.
        /// </summary>
        public class ProfileInfo : KeyboardMouseProfileParam<ProfileInfoElement, KeyboardProfile>
        {

            /// <summary>
            /// Returns 0 for every command, because the whole record is three bytes.
            /// </summary>
            public override byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null)
            {
                return 0;
            }

            /// <summary>
            /// Clears the listed flags for one profile, creating the entry if needed.
            /// GameModeFunction and the two calibration flags are not touched.
            /// </summary>
            public void ResetParam(PROFILE profile)
            {
                this.GetValueOrNewValue(profile).KeyTriggerPoint = false;
                this.GetValueOrNewValue(profile).PaletteCustomColorSetting1 = false;
                this.GetValueOrNewValue(profile).PaletteCustomColorSetting2 = false;
                this.GetValueOrNewValue(profile).LightingEffectSetting = false;
                this.GetValueOrNewValue(profile).KeySettingInfo = false;
                this.GetValueOrNewValue(profile).MacroKey1 = false;
                this.GetValueOrNewValue(profile).MacroKey2 = false;
                this.GetValueOrNewValue(profile).MacroKey3 = false;
                this.GetValueOrNewValue(profile).MacroKey4 = false;
                this.GetValueOrNewValue(profile).MacroKey5 = false;
                this.GetValueOrNewValue(profile).MacroKey6 = false;
                this.GetValueOrNewValue(profile).MacroKey7 = false;
                this.GetValueOrNewValue(profile).MacroKey8 = false;
                this.GetValueOrNewValue(profile).MacroKey9 = false;
                this.GetValueOrNewValue(profile).MacroKey10 = false;
                this.GetValueOrNewValue(profile).KeyRapidTriggerMake = false;
                this.GetValueOrNewValue(profile).KeyRapidTriggerBreak = false;
                this.GetValueOrNewValue(profile).KeyWithFNKeySettingInfo = false;
                this.GetValueOrNewValue(profile).ProfileName = false;
            }

            /// <summary>
            /// Raises the flag that matches a KeyboardProfile property name, read through the
            /// indexer. Names not listed here change nothing.
            /// </summary>
            public void SetProfileParam(PROFILE profile, string profilePropertyName, object propertyExInfo = null)
            {
                switch (profilePropertyName)
                {
                    case nameof(KeyboardProfile.ActuationPoints):
                        // Actuation point changes are tracked by the trigger-point flag.
                        this[profile].KeyTriggerPoint = true;
                        break;
                    case nameof(KeyboardProfile.CustomColorSettings):
                        // One property covers both palettes, so both flags are raised together.
                        this[profile].PaletteCustomColorSetting1 = true;
                        this[profile].PaletteCustomColorSetting2 = true;
                        break;
                    case nameof(KeyboardProfile.CurrentPreset):
                    case nameof(KeyboardProfile.PresetLightingEffectInfo):
                        this[profile].LightingEffectSetting = true;
                        break;
                    case nameof(KeyboardProfile.KeyAssignSettings):
                        this[profile].KeySettingInfo = true;
                        break;
                    case nameof(KeyboardProfile.Macro):
                        // The Macro case needs a MACRO_KEY in propertyExInfo; null or any other
                        // type leaves every macro flag unchanged.
                        if (propertyExInfo is MACRO_KEY key)
                        {
                            switch (key)
                            {
                                case MACRO_KEY.MACRO_KEY1:
                                    this[profile].MacroKey1 = true;
                                    break;
                                case MACRO_KEY.MACRO_KEY2:
                                    this[profile].MacroKey2 = true;
                                    break;
                                case MACRO_KEY.MACRO_KEY3:
                                    this[profile].MacroKey3 = true;
                                    break;
                                case MACRO_KEY.MACRO_KEY4:
                                    this[profile].MacroKey4 = true;
                                    break;
                                case MACRO_KEY.MACRO_KEY5:
                                    this[profile].MacroKey5 = true;
                                    break;
                                case MACRO_KEY.MACRO_KEY6:
                                    this[profile].MacroKey6 = true;
                                    break;
                                case MACRO_KEY.MACRO_KEY7:
                                    this[profile].MacroKey7 = true;
                                    break;
                                case MACRO_KEY.MACRO_KEY8:
                                    this[profile].MacroKey8 = true;
                                    break;
                                case MACRO_KEY.MACRO_KEY9:
                                    this[profile].MacroKey9 = true;
                                    break;
                                case MACRO_KEY.MACRO_KEY10:
                                    this[profile].MacroKey10 = true;
                                    break;
                            }
                        }
                        break;
                    case nameof(KeyboardProfile.RapidTriggerMakePoints):
                        this[profile].KeyRapidTriggerMake = true;
                        break;
                    case nameof(KeyboardProfile.RapidTriggerBreakPoints):
                        this[profile].KeyRapidTriggerBreak = true;
                        break;
                    case nameof(KeyboardProfile.WithFnKeyAssignSettings):
                        this[profile].KeyWithFNKeySettingInfo = true;
                        break;
                    case nameof(KeyboardProfile.ProfileName):
                        this[profile].ProfileName = true;
                        break;
                }
            }
        }
        #endregion
        #region Key Calibration Start Stop Command 0x2AA0(10912)
        /// <summary>
        /// 키보드 교정 정보
        /// </summary>
        public class KeyCalibrationStartStop : Dictionary<USB_KEY_LOCATION_TABLE, bool>, IKeyboardMouseParam
        {
            /// <summary>
            /// MAX_USB_KEY_LOCATION_COUNT
            /// </summary>
            public readonly static int MAX_USB_KEY_LOCATION_COUNT = MAX_LOCATION_SKIP_VOLUME_COUNT + 2;
            /// <summary>
            /// 교정 상태 값
            /// </summary>
            public CALIBRATION Calibration { get; set; }
            /// <summary>
            /// Returns 0 for every command.
            /// </summary>
            public byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null)
            {
                return 0;
            }

            /// <summary>
            /// Only the Calibration state byte is sent; the per-key dictionary is never serialized
            /// by this method.
            /// </summary>
            public byte[] GetParam(ushort commandIndex, KeyboardMousePacketValue packet)
            {
                return new[] { (byte)Calibration };
            }

            /// <summary>
            /// Unpacks the payload least significant bit first: bit bi of byte i is key index i*8 +
            /// bi. Example: a second byte of 0x05 marks indices 8 and 10 true and 9 and 11 to 15
            /// false.
            /// </summary>
            public void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                for (int i = 0; i < param.Length; i++)
                {
                    var element = param[i];
                    for (int bi = 0; bi < 8; bi++)
                    {
                        var currentIndex = i * 8 + bi;
                        var bitElement = element & (1 << bi);
                        // Indices 0 to 89 inclusive are stored, since MAX_USB_KEY_LOCATION_COUNT
                        // is 87 + 2 = 89. Bits past that are dropped, and a short payload leaves
                        // higher keys as they were.
                        if (currentIndex <= MAX_USB_KEY_LOCATION_COUNT)
                            this.AddOrUpdate(ConvertIndexToLocation(currentIndex), Convert.ToBoolean(bitElement));
                    }
                }
            }

            /// <summary>
            /// Indices 86 and 87 go to the named RESERVED_6 and RESERVED_7 members. Every other
            /// index is narrowed to a byte and cast directly.
            /// </summary>
            public static USB_KEY_LOCATION_TABLE ConvertIndexToLocation(int dataIndex)
            {
                switch (dataIndex)
                {
                    case 86:
                        return USB_KEY_LOCATION_TABLE.RESERVED_6;
                    case 87:
                        return USB_KEY_LOCATION_TABLE.RESERVED_7;
                    default:
                        return (USB_KEY_LOCATION_TABLE)(byte)dataIndex;
                }
            }
        }
        #endregion

        #region Volume knob direction 0x35AA(13738)
        /// <summary>
        /// 볼륨 노브 방향 설정
        /// </summary>
        public class VolumeKnobDirection : ObservableObject, IKeyboardMouseParam
        {
            /// <summary>
            /// Backing field for Direction. GetParam reads it directly, so Direction and the sent
            /// byte always agree.
            /// </summary>
            private VOLUME_KNOB_DIRECTION direction;

            /// <summary>
            /// 노브 방향 설정
            /// </summary>
            public VOLUME_KNOB_DIRECTION Direction
            {
                get
                {
                    return direction;
                }
                set
                {
                    SetProperty(ref direction, value);
                }
            }

            /// <summary>
            /// Returns 0 for every command; the setting is one byte.
            /// </summary>
            public byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null)
            {
                return 0;
            }

            /// <summary>
            /// Sends the direction as a single byte, the same byte SetParam reads back.
            /// </summary>
            public byte[] GetParam(ushort commandIndex, KeyboardMousePacketValue packet)
            {
                return new[] { (byte)direction };
            }

            /// <summary>
            /// Only the first byte is read; an empty array throws and leaves Direction unchanged.
            /// </summary>
            public void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
            {
                Direction = (VOLUME_KNOB_DIRECTION)param[0];
            }
        }
        #endregion
        #endregion
    }
}
