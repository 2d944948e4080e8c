// Stand-in for the blhost boot-loader tool that flashes the headset dongle over USB HID while the dongle
// waits in its 1st boot loader. It serves the dongle's flash from HeadsetDongle/flash.bin beside this
// program (the state of the HeadsetDongle stand-in) and answers "-u <vid>,<pid> -- <command> ..." for
// get-property, read-memory, write-memory {{hex}}, flash-erase-region, flash-erase-all and reset (which
// starts the dongle's normal firmware again). Output lines end with CRLF as the tool's do.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace blhost
{
    internal static class Program
    {
        private const int SECTOR_SIZE = 0x400;

        private static readonly StringBuilder output = new StringBuilder();

        private static int Main(string[] args)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "HeadsetDongle");
            string modeFile = Path.Combine(dir, "mode");
            string flashFile = Path.Combine(dir, "flash.bin");
            int cmdIndex = Array.IndexOf(args, "--") + 1;
            // In this stub the vid and pid after -u are never read: the device answers only when
            // the mode file reads 1stboot, and the error always names 054c/0e61, whereas blhost
            // opens the device that -u names.
            if (!File.Exists(modeFile) || File.ReadAllText(modeFile).Trim() != "1stboot")
            {
                Line("Error: UsbHidPeripheral() cannot open USB HID device (vid=0x054c, pid=0x0e61).");
                return Exit(1);
            }
            byte[] flash = File.ReadAllBytes(flashFile);
            string command = args[cmdIndex];
            switch (command)
            {
                // In this stub any property tag after get-property is ignored and this fixed reply
                // comes back, whereas blhost reports the property that was asked for.
                case "get-property":
                    Line("Response status = 0 (0x0) Success.");
                    Line("Response word 1 = 1258487808 (0x4b030000)");
                    Line("Current Version = K3.0.0");
                    break;
                case "read-memory":
                    {
                        uint addr = Number(args[cmdIndex + 1]);
                        uint size = Number(args[cmdIndex + 2]);
                        if (addr + size > flash.Length)
                        {
                            return Status(10200, "Memory range is invalid.");
                        }
                        Line("Reading memory");
                        Line("Successful response to command 'read-memory'");
                        for (uint i = 0; i < size; i += 16)
                        {
                            Line(string.Join(" ", flash.Skip((int)(addr + i)).Take((int)Math.Min(16, size - i)).Select(b => b.ToString("x2"))));
                        }
                        Line("(1/1)100% Completed!");
                        Line("Successful generic response to command 'read-memory'");
                        Line("Response status = 0 (0x0) Success.");
                        Line($"Response word 1 = {size} (0x{size:x})");
                        break;
                    }
                case "write-memory":
                    {
                        uint addr = Number(args[cmdIndex + 1]);
                        string hex = args[cmdIndex + 2].Trim('{', '}');
                        byte[] data = Convert.FromHexString(hex);
                        if (addr + data.Length > flash.Length)
                        {
                            return Status(10200, "Memory range is invalid.");
                        }
                        // Programming only clears bits, so a region must be erased before it is written.
                        for (int i = 0; i < data.Length; i++)
                        {
                            flash[addr + i] &= data[i];
                        }
                        File.WriteAllBytes(flashFile, flash);
                        Line("Preparing to send " + data.Length + " (0x" + data.Length.ToString("x") + ") bytes to the target.");
                        Line("(1/1)100% Completed!");
                        Line("Successful generic response to command 'write-memory'");
                        Line("Response status = 0 (0x0) Success.");
                        Line("Wrote " + data.Length + " of " + data.Length + " bytes.");
                        break;
                    }
                case "flash-erase-region":
                    {
                        uint addr = Number(args[cmdIndex + 1]);
                        uint size = Number(args[cmdIndex + 2]);
                        if (addr % SECTOR_SIZE != 0 || size % SECTOR_SIZE != 0)
                        {
                            return Status(101, "Flash Alignment Error.");
                        }
                        if (addr + size > flash.Length)
                        {
                            return Status(10200, "Memory range is invalid.");
                        }
                        Array.Fill(flash, (byte)0xFF, (int)addr, (int)size);
                        File.WriteAllBytes(flashFile, flash);
                        Line("Successful generic response to command 'flash-erase-region'");
                        Line("Response status = 0 (0x0) Success.");
                        break;
                    }
                case "flash-erase-all":
                    Array.Fill(flash, (byte)0xFF);
                    File.WriteAllBytes(flashFile, flash);
                    Line("Successful generic response to command 'flash-erase-all'");
                    Line("Response status = 0 (0x0) Success.");
                    break;
                case "reset":
                    File.WriteAllText(modeFile, "normal");
                    Line("Successful generic response to command 'reset'");
                    Line("Response status = 0 (0x0) Success.");
                    break;
                default:
                    Line("Error: invalid command or arguments");
                    return Exit(1);
            }
            return Exit(0);
        }

        private static uint Number(string text)
        {
            return text.StartsWith("0x") ? uint.Parse(text[2..], NumberStyles.HexNumber) : uint.Parse(text);
        }

        private static int Status(int code, string text)
        {
            Line($"Response status = {code} (0x{code:x}) {text}");
            return Exit(1);
        }

        private static void Line(string text)
        {
            output.Append(text).Append("\r\n");
        }

        private static int Exit(int code)
        {
            Console.Out.Write(output.ToString());
            return code;
        }
    }
}
