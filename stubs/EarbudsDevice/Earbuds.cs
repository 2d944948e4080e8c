// Stand-in for the GTW earbuds (left = Main, right = Sub) and their dongle: the dongle's RACE
// interface relays the FOTA commands to the earbuds, its HCI interface reports the 2.4 GHz
// connection, the model and the firmware versions.
using EarbudsFwUpdate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace EarbudsDevice
{
    public class Earbuds : IHidDeviceStandIn
    {
        private const int RACE_REPORT_PAYLOAD = 59;
        private const int HCI_REPORT_PAYLOAD = 62;
        private const int BLOCK_SIZE = 4096;
        private const int REVISION_SIZE = 32;
        private const int REBOOT_MS = 300;

        private const byte RACE_DONGLE = 0x05, RACE_BUDS = 0x15;
        private const byte RACE_COMMAND = 0x5A, RACE_RESPONSE = 0x5B, RACE_NOTIFY = 0x5D;
        private const ushort ID_BUDS_DATA = 0x0000, ID_BUDS_NOTIFY = 0x0001, ID_BUDS_COMMAND = 0x0002, ID_DONGLE_COMMAND = 0x2C82;
        private const byte MODE_FOTA = 0x02;
        private const byte OK = 0x00, FAILURE = 0x01;

        private const byte HCI_COMMAND = 0x01, HCI_EVENT = 0x04;
        private const byte HCI_GET = 0x01, HCI_RET = 0x10, HCI_NTFY = 0x20;
        private const byte ADDR_PC = 0x01, ADDR_TX = 0x02;
        private const byte EID_CONNECT_STATUS = 0x01, EID_MODEL_INFO = 0x02, EID_FW_VERSION = 0x03;
        private const byte MODEL_GTW = 0x04;

        /// <summary>
        /// Earbud state as the status check reports it.
        /// </summary>
        private enum Status : byte
        {
            Upgraded = 0,
            Writing = 1,
            Written = 2,
        }

        private class Bud
        {
            public Version Firmware;
            public Status Status = Status.Upgraded;
            public string Revision = string.Empty;
            public uint Size;
            public List<byte> Image = new List<byte>();
            public ushort NextBlock = 1;
            public ushort Block;
            public ushort BlockCrc;
            public List<byte> BlockData = new List<byte>();
            public bool UpdateStarted;
        }

        private readonly object sync = new object();
        private readonly string vidPid;
        private readonly Bud[] buds;
        private readonly Version dongleFirmware;
        private byte mode;
        private readonly List<byte> raceInput = new List<byte>();
        private readonly List<byte> hciInput = new List<byte>();
        private StandInHidDevice hci;

        /// <summary>
        /// Earbuds and dongle with the given firmware, reached at VID/PID.
        /// </summary>
        public Earbuds(ushort vid, ushort pid, Version firmware)
        {
            vidPid = $"VID_{vid:X4}&PID_{pid:X4}";
            buds = new[] { new Bud { Firmware = firmware }, new Bud { Firmware = firmware } };
            dongleFirmware = firmware;
            RacePortName = $@"HID\{vidPid}&MI_03\7&2F5D8A1&0&0000";
            HciPortName = $@"HID\{vidPid}&MI_04\7&1C3E9B2&0&0000";
        }

        public string RacePortName { get; }

        public string HciPortName { get; }

        /// <summary>
        /// True while both earbuds are linked to the dongle (2.4 GHz).
        /// </summary>
        public bool Connected { get; set; } = true;

        public Version LeftFirmware => buds[0].Firmware;

        public Version RightFirmware => buds[1].Firmware;

        /// <summary>
        /// True while the dongle is in FOTA mode.
        /// </summary>
        public bool InFota => mode == MODE_FOTA;

        public string[] GetPortNames(string vidPid)
        {
            return RacePortName.Contains(vidPid, StringComparison.OrdinalIgnoreCase) ? new[] { RacePortName } : new string[0];
        }

        public HidDeviceBase CreateDevice(HidDeviceBase device)
        {
            if (device is RaceHidDevice)
            {
                return new StandInHidDevice(RacePortName, RACE_REPORT_PAYLOAD, RaceReceived);
            }
            var hciDevice = new StandInHidDevice(HciPortName, HCI_REPORT_PAYLOAD, HciReceived);
            hci = hciDevice;
            return hciDevice;
        }

        #region RACE
        private void RaceReceived(StandInHidDevice device, byte[] data)
        {
            lock (sync)
            {
                // The first byte names the target device (local dongle) and is not part of the frame.
                raceInput.AddRange(data.Skip(1));
                while (raceInput.Count >= 4 && raceInput.Count >= 4 + BitConverter.ToUInt16(raceInput.ToArray(), 2))
                {
                    int length = 4 + BitConverter.ToUInt16(raceInput.ToArray(), 2);
                    var frame = raceInput.Take(length).ToArray();
                    raceInput.RemoveRange(0, length);
                    RaceFrame(device, frame);
                }
            }
        }

        private void RaceFrame(StandInHidDevice device, byte[] frame)
        {
            if (frame.Length < 6 || frame[1] != RACE_COMMAND)
            {
                return;
            }
            ushort id = BitConverter.ToUInt16(frame, 4);
            if (frame[0] == RACE_DONGLE && id == ID_DONGLE_COMMAND && frame.Length >= 9)
            {
                mode = frame[8];
                device.Reply(RaceFrame(RACE_DONGLE, RACE_RESPONSE, ID_DONGLE_COMMAND, new byte[] { OK, frame[6], frame[7] }));
                return;
            }
            if (frame[0] != RACE_BUDS || frame.Length < 7 || frame[6] > 1)
            {
                return;
            }
            byte target = frame[6];
            var bud = buds[target];
            var body = frame.Skip(7).ToArray();
            if (id == ID_BUDS_DATA)
            {
                device.Reply(RaceFrame(RACE_BUDS, RACE_RESPONSE, ID_BUDS_DATA, new byte[] { target, InFota ? OK : FAILURE }));
                if (InFota)
                {
                    BudData(device, target, bud, body);
                }
            }
            else if (id == ID_BUDS_COMMAND && body.Length >= 4)
            {
                byte command = body[0];
                var payload = body.Skip(2).Take(body[1]).ToArray();
                ushort crc = (ushort)((body[2 + body[1]] << 8) | body[3 + body[1]]);
                bool accepted = InFota && crc == Crc16(body.Take(2 + body[1]).ToArray());
                device.Reply(RaceFrame(RACE_BUDS, RACE_RESPONSE, ID_BUDS_COMMAND, new byte[] { target, accepted ? OK : FAILURE }));
                if (accepted)
                {
                    BudCommand(device, target, bud, command, payload);
                }
            }
        }

        private void BudCommand(StandInHidDevice device, byte target, Bud bud, byte command, byte[] payload)
        {
            switch (command)
            {
                // Update status check
                case 0x05:
                    {
                        var status = new List<byte> { OK, (byte)bud.Status };
                        var revision = new byte[REVISION_SIZE];
                        Encoding.ASCII.GetBytes(bud.Revision).CopyTo(revision, 0);
                        status.AddRange(revision);
                        status.AddRange(BitConverter.GetBytes(bud.NextBlock));
                        Notify(device, target, 0x15, status.ToArray());
                        break;
                    }
                // Package send start: revision, then size
                case 0x02:
                    bud.Revision = Encoding.ASCII.GetString(payload, 0, REVISION_SIZE).TrimEnd('\0');
                    bud.Size = BitConverter.ToUInt32(payload, REVISION_SIZE);
                    bud.Image.Clear();
                    bud.NextBlock = 1;
                    bud.Status = Status.Writing;
                    Notify(device, target, 0x12, new byte[] { OK });
                    break;
                // Block info: number, then CRC (big-endian)
                case 0x03:
                    bud.Block = BitConverter.ToUInt16(payload, 0);
                    bud.BlockCrc = (ushort)((payload[2] << 8) | payload[3]);
                    bud.BlockData.Clear();
                    Notify(device, target, 0x13, new byte[] { bud.Status == Status.Writing && bud.Block == bud.NextBlock ? OK : FAILURE });
                    break;
                // Update start: both earbuds reboot into the new image once both were asked
                case 0x04:
                    bud.UpdateStarted = bud.Status == Status.Written;
                    Notify(device, target, 0x14, new byte[] { bud.UpdateStarted ? OK : FAILURE });
                    if (buds.All(b => b.UpdateStarted))
                    {
                        Task.Run(Reboot);
                    }
                    break;
                // Cancel: a block in progress is dropped, written blocks stay
                case 0x06:
                    bud.BlockData.Clear();
                    bud.UpdateStarted = false;
                    Notify(device, target, 0x16, new byte[] { OK });
                    break;
            }
        }

        private void BudData(StandInHidDevice device, byte target, Bud bud, byte[] data)
        {
            if (bud.Status != Status.Writing || bud.Block != bud.NextBlock)
            {
                return;
            }
            bud.BlockData.AddRange(data);
            int blockLength = (int)Math.Min(BLOCK_SIZE, bud.Size - (uint)(bud.Block - 1) * BLOCK_SIZE);
            if (bud.BlockData.Count < blockLength)
            {
                return;
            }
            bool valid = bud.BlockData.Count == blockLength && Crc16(bud.BlockData.ToArray()) == bud.BlockCrc;
            if (valid)
            {
                bud.Image.AddRange(bud.BlockData);
                bud.NextBlock++;
                if (bud.Image.Count == bud.Size)
                {
                    bud.Status = Status.Written;
                }
            }
            bud.BlockData.Clear();
            Notify(device, target, 0x20, new byte[] { valid ? OK : FAILURE }.Concat(BitConverter.GetBytes(bud.NextBlock)).ToArray());
        }

        private void Reboot()
        {
            lock (sync)
            {
                Connected = false;
                HciNotifyConnectStatus();
            }
            Thread.Sleep(REBOOT_MS);
            lock (sync)
            {
                foreach (var bud in buds)
                {
                    bud.Firmware = Version.Parse(bud.Revision);
                    bud.Status = Status.Upgraded;
                    bud.Image.Clear();
                    bud.NextBlock = 1;
                    bud.UpdateStarted = false;
                }
                Connected = true;
                HciNotifyConnectStatus();
            }
        }

        private static void Notify(StandInHidDevice device, byte target, byte command, byte[] payload)
        {
            var data = new List<byte> { command, (byte)payload.Length };
            data.AddRange(payload);
            ushort crc = Crc16(data.ToArray());
            data.Add((byte)(crc >> 8));
            data.Add((byte)crc);
            device.Reply(RaceFrame(RACE_BUDS, RACE_NOTIFY, ID_BUDS_NOTIFY, new[] { target }.Concat(data).ToArray()));
        }

        private static byte[] RaceFrame(byte indicator, byte type, ushort id, byte[] body)
        {
            ushort length = (ushort)(2 + body.Length);
            return new byte[] { indicator, type, (byte)length, (byte)(length >> 8), (byte)id, (byte)(id >> 8) }.Concat(body).ToArray();
        }

        /// <summary>
        /// CRC-16/CCITT (polynomial 0x1021, initial 0xFFFF).
        /// </summary>
        private static ushort Crc16(byte[] data)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
        #endregion

        #region HCI
        private void HciReceived(StandInHidDevice device, byte[] data)
        {
            lock (sync)
            {
                hciInput.AddRange(data);
                while (hciInput.Count >= 4 && hciInput.Count >= 4 + hciInput[3])
                {
                    if (hciInput[0] != HCI_COMMAND)
                    {
                        hciInput.RemoveAt(0);
                        continue;
                    }
                    int length = 4 + hciInput[3];
                    var packet = hciInput.Take(length).ToArray();
                    hciInput.RemoveRange(0, length);
                    HciCommand(device, packet);
                }
            }
        }

        /// <summary>
        /// 01 00 FC L | key(2) | dst&lt;&lt;4|src | event ID | event type | transaction(2) | param | checksum
        /// </summary>
        private void HciCommand(StandInHidDevice device, byte[] packet)
        {
            if (packet.Length < 12 || packet[1] != 0x00 || packet[2] != 0xFC)
            {
                return;
            }
            if ((byte)packet.Skip(4).Take(packet.Length - 5).Sum(b => b) != packet[^1])
            {
                return;
            }
            byte source = (byte)(packet[6] & 0x0F);
            byte destination = (byte)(packet[6] >> 4);
            if (packet[8] != HCI_GET)
            {
                return;
            }
            byte[] param = HciParam(packet[7]);
            if (param != null)
            {
                device.Reply(HciEvent(packet[4], packet[5], (byte)((source << 4) | destination), packet[7], HCI_RET, packet[9], packet[10], param));
            }
        }

        private byte[] HciParam(byte eventId)
        {
            switch (eventId)
            {
                case EID_CONNECT_STATUS:
                    return new byte[] { (byte)(Connected ? 1 : 0), (byte)(Connected ? 1 : 0) };
                case EID_MODEL_INFO:
                    {
                        // Model, destination, serial number, colour, status, then the serial
                        // numbers of dongle, left and right and the colour IDs of left and right.
                        var info = new List<byte> { MODEL_GTW, 0x01, 0x17, 0x2A, 0x00, 0x00 };
                        info.AddRange(Encoding.ASCII.GetBytes("D1230457L1230458R1230459"));
                        info.AddRange(new byte[] { 0x01, 0x01 });
                        return info.ToArray();
                    }
                case EID_FW_VERSION:
                    return PackedVersion(buds[0].Firmware).Concat(PackedVersion(dongleFirmware)).Concat(PackedVersion(buds[1].Firmware)).ToArray();
                default:
                    return null;
            }
        }

        /// <summary>
        /// major bits 0-7, minor bits 8-19, build bits 20-31, little-endian.
        /// </summary>
        private static byte[] PackedVersion(Version version)
        {
            return BitConverter.GetBytes((uint)((version.Build & 0xFFF) << 20 | (version.Minor & 0xFFF) << 8 | (version.Major & 0xFF)));
        }

        private void HciNotifyConnectStatus()
        {
            if (hci != null && hci.IsOpen)
            {
                hci.Reply(HciEvent(0x96, 0xC3, (ADDR_PC << 4) | ADDR_TX, EID_CONNECT_STATUS, HCI_NTFY, 0, 0, HciParam(EID_CONNECT_STATUS)));
            }
        }

        /// <summary>
        /// 04 FF L 00 | key(2) | dst&lt;&lt;4|src | event ID | event type | transaction(2) | param | checksum
        /// </summary>
        private static byte[] HciEvent(byte keyLow, byte keyHigh, byte address, byte eventId, byte eventType, byte transactionLow, byte transactionHigh, byte[] param)
        {
            var packet = new List<byte> { HCI_EVENT, 0xFF, (byte)(9 + param.Length), 0x00, keyLow, keyHigh, address, eventId, eventType, transactionLow, transactionHigh };
            packet.AddRange(param);
            packet.Add((byte)packet.Skip(3).Sum(b => b));
            return packet.ToArray();
        }
        #endregion
    }
}
