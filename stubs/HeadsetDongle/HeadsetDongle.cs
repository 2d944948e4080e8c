// Stand-in for the 2.4 GHz headset dongle (TX) on its COM port and the headset (RX) behind it, off Windows.
// The dongle is a pseudo terminal; "COMn" in the working folder links to its device, so SerialPort("COMn")
// reaches it. It answers the OTA and HCI packets of the serial protocol: TX boot mode and reset, the switch
// to the 1st boot loader (then the blhost stand-in serves the dongle's flash), TX firmware version read from
// its flash, link status, and the RX update commands relayed to the headset, which keeps the images it is
// sent (chunks checked by CRC32) and takes its firmware version from them at wrap-up. The state that the
// WMI and blhost stand-ins share (mode, port, flash.bin) lives in the HeadsetDongle folder beside this
// assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace HeadsetDongle
{
    public sealed class HeadsetDongle : IDisposable
    {
        private const ushort TX_GET_BOOTMODE = 0xFD00;
        private const ushort TX_CHANGE_BOOTMODE = 0xFD01;
        private const ushort TX_SET_1ST_BOOT_MODE = 0xFD03;
        private const ushort TX_GET_FW_VER = 0xFC97;
        private const ushort TX_RESET = 0xFC98;
        private const ushort RX_SEND_USER_DATA = 0xFFF3;
        private const ushort HCI_VENDOR = 0xFC00;
        private const byte STATUS_NOT_CONNECTED = 0x07;
        private const int RX_REPLY_SIZE = 23;
        private const int O_RDWR = 2, O_NOCTTY = 0x100, O_NONBLOCK = 0x800;

        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int read(int fd, byte[] buf, int count);
        [DllImport("libc", SetLastError = true)] private static extern int write(int fd, byte[] buf, int count);
        [DllImport("libc", SetLastError = true)] private static extern int close(int fd);

        private readonly int master;
        private readonly string link;
        private readonly Thread thread;
        private volatile bool running = true;
        private readonly List<byte> input = new List<byte>();

        /// <summary>Folder of the state shared with the WMI and blhost stand-ins.</summary>
        public static string StateFolder { get; } = Path.Combine(AppContext.BaseDirectory, "HeadsetDongle");

        public string PortName { get; }
        /// <summary>Start of the TX application in flash (from the partition table the test writes).</summary>
        public uint TxAppAddress { get; set; }
        public byte TxBootMode { get; set; }
        public byte RxBootMode { get; set; }
        /// <summary>RX update state reported in OTA mode: 0 idle, 1 interrupted update, 2 wrapping up.</summary>
        public byte RxUpdateState { get; set; }
        public bool Connected { get; set; } = true;
        public uint RxVersion { get; private set; }
        /// <summary>Images the headset holds: name, revision, data.</summary>
        public Dictionary<string, (uint revision, byte[] data)> RxImages { get; } = new Dictionary<string, (uint, byte[])>();
        public List<string> Log { get; } = new List<string>();

        private byte txPendingMode, rxPendingMode;
        private string imageName;
        private uint imageRevision;
        private byte[] imageData = Array.Empty<byte>();
        private uint chunkOffset;
        private List<byte> chunk = new List<byte>();
        private int expectedPacket;
        private DateTime wrapUpEnd = DateTime.MinValue;

        public HeadsetDongle(string portName, string mode)
        {
            PortName = portName;
            Directory.CreateDirectory(StateFolder);
            master = open("/dev/ptmx", O_RDWR | O_NOCTTY | O_NONBLOCK);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
            {
                throw new IOException("pseudo terminal not available");
            }
            link = Path.Combine(Directory.GetCurrentDirectory(), portName);
            File.Delete(link);
            File.CreateSymbolicLink(link, Marshal.PtrToStringAnsi(ptsname(master)));
            File.WriteAllText(Path.Combine(StateFolder, "port"), portName);
            SetMode(mode);
            thread = new Thread(Run) { IsBackground = true, Name = "HeadsetDongle" };
            thread.Start();
        }

        /// <summary>"normal" (COM port), "1stboot" (boot loader, HID), or "" (unplugged).</summary>
        public static void SetMode(string mode)
        {
            File.WriteAllText(Path.Combine(StateFolder, "mode"), mode);
        }

        public static string GetMode()
        {
            return File.ReadAllText(Path.Combine(StateFolder, "mode")).Trim();
        }

        public void Dispose()
        {
            running = false;
            thread.Join(1000);
            close(master);
            File.Delete(link);
            SetMode(string.Empty);
        }

        private void Run()
        {
            var buf = new byte[4096];
            while (running)
            {
                int n = read(master, buf, buf.Length);
                if (n <= 0)
                {
                    Thread.Sleep(2);
                    continue;
                }
                input.AddRange(buf.Take(n));
                while (input.Count >= 4 && input.Count >= 4 + input[3])
                {
                    byte[] packet = input.Take(4 + input[3]).ToArray();
                    input.RemoveRange(0, packet.Length);
                    if (packet[0] != 0x01)
                    {
                        input.Clear();
                        break;
                    }
                    Handle(packet);
                }
            }
        }

        private void Handle(byte[] packet)
        {
            ushort op = (ushort)(packet[1] | (packet[2] << 8));
            byte[] param = packet[4..];
            lock (Log)
            {
                Log.Add(op == RX_SEND_USER_DATA ? "RX " + param[1].ToString("X2") : op.ToString("X4"));
            }
            switch (op)
            {
                case HCI_VENDOR:
                    HandleHci(packet);
                    break;
                case TX_GET_BOOTMODE:
                    SendOta(op, 0, new byte[] { 0, TxBootMode });
                    break;
                case TX_CHANGE_BOOTMODE:
                    txPendingMode = param[0];
                    SendOta(op, 0, new byte[] { 0 });
                    break;
                case TX_RESET:
                    SendOta(op, 0, Array.Empty<byte>());
                    TxBootMode = txPendingMode;
                    break;
                case TX_SET_1ST_BOOT_MODE:
                    SendOta(op, 0, new byte[] { 0 });
                    SetMode("1stboot");
                    break;
                case TX_GET_FW_VER:
                    byte[] flash = File.ReadAllBytes(Path.Combine(StateFolder, "flash.bin"));
                    SendOta(op, 0, new byte[] { 0 }.Concat(flash.Skip((int)TxAppAddress).Take(16)).ToArray());
                    break;
                case RX_SEND_USER_DATA:
                    if (!Connected)
                    {
                        SendOta(op, STATUS_NOT_CONNECTED, Array.Empty<byte>());
                        break;
                    }
                    byte[] reply = HandleRx(param[1], param[2..]);
                    SendOta(op, 0, reply);
                    break;
            }
        }

        private void HandleHci(byte[] packet)
        {
            byte eventId = packet[7];
            byte[] param = Array.Empty<byte>();
            if (eventId == 1)
            {
                param = new byte[] { (byte)(Connected ? 1 : 0) };
            }
            else if (eventId == 3)
            {
                uint tx = TxFlashVersion();
                param = PackVersion(RxVersion).Concat(PackVersion(tx)).ToArray();
            }
            var evt = new List<byte> { 0x04, 0xFF, (byte)(9 + param.Length), 0x00, packet[4], packet[5],
                                       (byte)((packet[6] << 4) | (packet[6] >> 4)), eventId, 0x10, packet[9], packet[10] };
            evt.AddRange(param);
            int sum = 0;
            for (int i = 3; i < evt.Count; i++)
            {
                sum += evt[i];
            }
            evt.Add((byte)sum);
            Write(evt.ToArray());
        }

        /// <summary>Headset side of RX_SEND_USER_DATA. Returns the reply parameter (empty if none).</summary>
        private byte[] HandleRx(byte request, byte[] data)
        {
            byte status = 0;
            var body = new List<byte>();
            bool ota = RxBootMode == 1;
            switch (request)
            {
                case 0x80: // get boot mode
                    body.Add(RxBootMode);
                    break;
                case 0x81: // change boot mode
                    rxPendingMode = data[0];
                    break;
                case 0xFF: // reboot
                    RxBootMode = rxPendingMode;
                    return Array.Empty<byte>();
                case 0x82: // update status
                    if (!ota)
                    {
                        return RxReply(request, 0xFF, new List<byte> { 0x80 });
                    }
                    if (RxUpdateState == 2 && DateTime.Now >= wrapUpEnd)
                    {
                        RxUpdateState = 0;
                        RxVersion = RxImages.Values.Select(i => ReadVersion(i.data)).DefaultIfEmpty(RxVersion).Max();
                    }
                    body.Add(RxUpdateState);
                    break;
                case 0x83: // prepare
                    status = (byte)(ota ? 0 : 1);
                    break;
                case 0x84: // image info: size, 3 reserved, revision
                    string name = Name(data);
                    if (!RxImages.TryGetValue(name, out var image))
                    {
                        status = 2;
                        break;
                    }
                    body.AddRange(BitConverter.GetBytes((uint)image.data.Length));
                    body.AddRange(new byte[3]);
                    body.AddRange(BitConverter.GetBytes(image.revision));
                    break;
                case 0x85: // begin image
                    imageName = Name(data);
                    imageRevision = BitConverter.ToUInt32(data, 12);
                    imageData = Array.Empty<byte>();
                    RxUpdateState = 1;
                    status = (byte)(ota ? 0 : 1);
                    break;
                case 0x86: // chunk offset
                    chunkOffset = BitConverter.ToUInt32(data, 0);
                    status = (byte)(chunkOffset == imageData.Length ? 0 : 1);
                    chunk = new List<byte>();
                    expectedPacket = 0;
                    break;
                case 0x87: // chunk packet: counter, length, data; no reply
                    if (data[0] == (byte)expectedPacket)
                    {
                        chunk.AddRange(data[2..(2 + data[1])]);
                        expectedPacket++;
                    }
                    return Array.Empty<byte>();
                case 0x88: // write chunk with its CRC32
                    if (System.IO.Hashing.Crc32.HashToUInt32(chunk.ToArray()) == BitConverter.ToUInt32(data, 0))
                    {
                        imageData = imageData.Concat(chunk).ToArray();
                    }
                    else
                    {
                        status = 1;
                    }
                    chunk = new List<byte>();
                    break;
                case 0x8A: // end image
                    if (imageName == null || imageData.Length != BitConverter.ToUInt32(data, 0))
                    {
                        status = 1;
                        break;
                    }
                    RxImages[imageName] = (imageRevision, imageData);
                    imageName = null;
                    break;
                case 0x8B: // wrap-up: the images take effect after a short while
                    RxUpdateState = 2;
                    wrapUpEnd = DateTime.Now.AddMilliseconds(300);
                    break;
                default:
                    status = 1;
                    break;
            }
            return RxReply(request, status, body);
        }

        private static byte[] RxReply(byte request, byte status, List<byte> body)
        {
            var reply = new byte[RX_REPLY_SIZE];
            reply[0] = (byte)(request + 0x40);
            reply[1] = status;
            body.Take(RX_REPLY_SIZE - 2).ToArray().CopyTo(reply, 2);
            return reply;
        }

        private uint TxFlashVersion()
        {
            byte[] flash = File.ReadAllBytes(Path.Combine(StateFolder, "flash.bin"));
            return ReadVersion(flash[(int)TxAppAddress..]);
        }

        /// <summary>Firmware images start with their version, big-endian major(8) minor(12) revision(12).</summary>
        private static uint ReadVersion(byte[] data)
        {
            return (uint)((data[0] << 24) | (data[1] << 16) | (data[2] << 8) | data[3]);
        }

        /// <summary>Version as the HCI FW_VERSION event packs it: major, minor low, minor high | revision low nibble, revision high.</summary>
        public static byte[] PackVersion(uint version)
        {
            uint major = version >> 24, minor = (version >> 12) & 0xFFF, rev = version & 0xFFF;
            return new byte[] { (byte)major, (byte)minor, (byte)(((minor >> 8) & 0xF) | ((rev & 0xF) << 4)), (byte)(rev >> 4) };
        }

        private static string Name(byte[] data)
        {
            return new string(data.Take(12).Select(b => (char)b).ToArray()).TrimEnd('\0');
        }

        private void SendOta(ushort op, byte status, byte[] param)
        {
            var evt = new List<byte> { 0x04, 0x0E, (byte)(4 + param.Length), 0x01, (byte)op, (byte)(op >> 8), status };
            evt.AddRange(param);
            Write(evt.ToArray());
        }

        private void Write(byte[] data)
        {
            write(master, data, data.Length);
        }
    }
}
