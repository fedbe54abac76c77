// Tester stand-in behind the USB library replacement: the tester's memory, a folder of files,
// and its answer to each request. Missing files are made empty (a factory-new tester) when first
// needed. Numbers are little-endian; unit, reference, cell, slot and logger numbers in requests
// are 1-based.
//   TESTER.TXT    Key=Value lines: Serial, Cells, and the battery a reading reports (Volt,
//                 Current, Impedance, Temperature); read again at each request.
//   REF.DAT       128 + 200*2048 bytes: bytes 3..127 a 1000-bit occupancy bitmap (MSB first,
//                 entry s is bit 0x80 >> (s % 8) of byte 3 + s/8); entry s at 128 + 2048*s.
//   ULIST.DAT     4 + 250*516 bytes: record j at 4 + 516*j, in use when either of its first two
//                 bytes is not 0; bytes 512..513 of a record are its reference number.
//   PLACEnnn.DAT  slot file of unit nnn, N cells: bytes 0..1 unit, byte 4 N; state of cell c,
//                 slot s at 5 + 100*c + s (0 = empty, else state + 1); its record at
//                 5 + 100*N + 16*(100*c + s): time (s since 2000-01-01), impedance, volt and
//                 temperature raw values (uint32 each).
//   LOGnn.DAT     logger slot nn (1..20): year-2000, month, day, hour, minute, second, uint16
//                 interval (s), uint16 count; then count readings of impedance, volt, current and
//                 temperature raw values (uint32 each).
//   KEYS.LOG      one line per key received (its code in hex).
//   RESTORE\      files received between RESTORE.PRE and RESTORE.POS (RESTORE.POS marks it
//                 complete); applied at the next reset.
// Raw value (uint32, from bit 0): count 18 bits, decimal places 3, sign 1, unit factor index 4
// (4 = none, each step 1000), unit code 5 (volt 1, ampere 2, ohm 3, celsius 4).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace LibUsbDotNet
{
    internal class TesterMemory
    {
        public const int CmdPowerReset = 3;
        public const int CmdRecvFile = 90;
        private const int RefSize = 128 + 200 * 2048;
        private const int Units = 250;
        private const int UnitSize = 516;
        private const int UnitListSize = 4 + Units * UnitSize;
        private const int Slots = 100;
        private const int LoggerSlots = 20;

        private static readonly string[] Defaults =
        {
            "Serial=KR13000001", "Cells=4", "Volt=12.6", "Current=1.5", "Impedance=0.0045", "Temperature=25.0",
        };

        private static readonly byte[] Ack = Frame(0, null);
        public static readonly byte[] Nack = Frame(1, null);
        private readonly string dir;

        public TesterMemory(string dir)
        {
            this.dir = dir;
        }

        // The reply frame to a request, or null for a request that gets none.
        public byte[] Answer(int command, byte[] p)
        {
            int a = Arg(p, 0);
            bool unit = a >= 1 && a <= Units;
            bool logger = a >= 1 && a <= LoggerSlots;
            switch (command)
            {
                case 10: // version: float hardware 1.0, firmware 1.2.0, keypad kind 1, uint16 units, cells, slots
                    return Frame(command, new byte[] { 0, 0, 0x80, 0x3F, 1, 2, 0, 1, Units & 0xFF, Units >> 8, (byte)Cells(), Slots });
                case 13:
                    return Frame(command, Encoding.ASCII.GetBytes(Settings()["Serial"]));
                case 30:
                    return Frame(command, Measure());
                case 42:
                    return Frame(command, Load("REF.DAT", RefSize));
                case 52:
                    return Frame(command, Load("ULIST.DAT", UnitListSize));
                case 72:
                    return unit ? Frame(command, LoadPlace(a, true)) : Nack;
                case 50: // a unit's record, after its number
                    if (!unit)
                        return Nack;
                    byte[] record = new byte[2 + UnitSize];
                    Buffer.BlockCopy(p, 0, record, 0, 2);
                    Buffer.BlockCopy(Load("ULIST.DAT", UnitListSize), 4 + UnitSize * (a - 1), record, 2, UnitSize);
                    return Frame(command, record);
                case 51: // unit number, then its record
                    return unit ? ChangeUnit(a, p) : Nack;
                case 53:
                    return unit ? ChangeUnit(a, null) : Nack;
                case 43:
                    return a >= 1 && a <= 200 ? DeleteRef(a - 1) : Nack;
                case 54:
                    return unit ? ClearSlots(a, 0, 0) : Nack;
                case 73: // unit, cell, slot
                    return unit && Arg(p, 1) >= 1 && Arg(p, 2) >= 1 && Arg(p, 2) <= Slots ? ClearSlots(a, Arg(p, 1), Arg(p, 2)) : Nack;
                case 21:
                    if (a < 0)
                        return Nack;
                    File.AppendAllText(FilePath("KEYS.LOG"), string.Format("0x{0:X4}\n", a));
                    return Ack;
                case 80: // byte i is 1 when logger slot i + 1 is in use
                    byte[] list = new byte[LoggerSlots];
                    for (int i = 0; i < LoggerSlots; i++)
                        list[i] = (byte)(File.Exists(LogPath(i + 1)) ? 1 : 0);
                    return Frame(command, list);
                case 83:
                case 81:
                    return a < 0 ? Nack : Frame(command, Logger(a, logger, command == 83));
                case 82:
                    if (!logger)
                        return Nack;
                    File.Delete(LogPath(a));
                    return Ack;
                case 84:
                    for (int i = 1; i <= LoggerSlots; i++)
                        File.Delete(LogPath(i));
                    return Ack;
                case CmdRecvFile:
                    ReceiveFile(p);
                    return null;
                case CmdPowerReset:
                    Reset();
                    return null;
                default:
                    return Nack;
            }
        }

        // Applies a complete restore (RESTORE\RESTORE.POS there): the reference list, unit list
        // and slot files are replaced by the received NAME.LZ4 files, decompressed as NAME.DAT.
        // The RESTORE folder is then dropped, an incomplete one too.
        private void Reset()
        {
            string restore = FilePath("RESTORE");
            if (File.Exists(Path.Combine(restore, "RESTORE.POS")))
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    string name = Path.GetFileName(file).ToUpperInvariant();
                    if (name == "REF.DAT" || name == "ULIST.DAT" || (name.StartsWith("PLACE") && name.EndsWith(".DAT")))
                        File.Delete(file);
                }
                foreach (string file in Directory.GetFiles(restore))
                {
                    if (Path.GetExtension(file).ToUpperInvariant() == ".LZ4")
                        Decompress(file, FilePath(Path.GetFileNameWithoutExtension(file).ToUpperInvariant() + ".DAT"));
                }
            }
            if (Directory.Exists(restore))
                Directory.Delete(restore, true);
        }

        // A reply frame (direction 0; layout in TesterSession.cs).
        private static byte[] Frame(int command, byte[] payload)
        {
            int n = payload == null ? 0 : payload.Length;
            byte[] frame = new byte[8 + n];
            frame[0] = 0xA5;
            frame[1] = (byte)command;
            for (int i = 0; i < 4; i++)
                frame[3 + i] = (byte)(n >> (8 * i));
            if (n > 0)
                Buffer.BlockCopy(payload, 0, frame, 7, n);
            for (int i = 1; i < 7 + n; i++)
                frame[7 + n] ^= frame[i];
            return frame;
        }

        // The i-th uint16 of a request payload, or -1 when the payload is too short.
        private static int Arg(byte[] p, int i)
        {
            return p.Length >= 2 * i + 2 ? p[2 * i] | p[2 * i + 1] << 8 : -1;
        }

        private string FilePath(string name)
        {
            return Path.Combine(dir, name);
        }

        private string LogPath(int slot)
        {
            return FilePath(string.Format("LOG{0:00}.DAT", slot));
        }

        private string PlacePath(int unit)
        {
            return FilePath(string.Format("PLACE{0:000}.DAT", unit));
        }

        // A memory file, made (all zero) when missing, padded in memory when shorter than size.
        private byte[] Load(string name, int size)
        {
            string path = FilePath(name);
            if (!File.Exists(path))
                File.WriteAllBytes(path, new byte[size]);
            byte[] data = File.ReadAllBytes(path);
            if (data.Length < size)
                Array.Resize(ref data, size);
            return data;
        }

        // A unit's slot file; when missing, null or (if create) a new empty one for Cells cells.
        private byte[] LoadPlace(int unit, bool create)
        {
            string path = PlacePath(unit);
            if (File.Exists(path) || !create)
                return File.Exists(path) ? File.ReadAllBytes(path) : null;
            int cells = Cells();
            byte[] data = new byte[5 + 17 * Slots * cells];
            data[0] = (byte)unit;
            data[1] = (byte)(unit >> 8);
            data[4] = (byte)cells;
            File.WriteAllBytes(path, data);
            return data;
        }

        private Dictionary<string, string> Settings()
        {
            string path = FilePath("TESTER.TXT");
            if (!File.Exists(path))
                File.WriteAllLines(path, Defaults);
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in Defaults)
                Put(values, line);
            foreach (string line in File.ReadAllLines(path))
                Put(values, line);
            return values;
        }

        private static void Put(Dictionary<string, string> values, string line)
        {
            int eq = line.IndexOf('=');
            if (eq > 0)
                values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }

        // A number of TESTER.TXT; its default when the file's value is not a number.
        private static double Number(Dictionary<string, string> values, string key)
        {
            double value;
            if (double.TryParse(values[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return value;
            Put(values, Array.Find(Defaults, d => d.StartsWith(key + "=")));
            return double.Parse(values[key], CultureInfo.InvariantCulture);
        }

        private int Cells()
        {
            return (int)Math.Max(1, Math.Min(255, Math.Round(Number(Settings(), "Cells"))));
        }

        // A reading: 4 zero bytes, then impedance, volt, current and temperature raw values.
        private byte[] Measure()
        {
            Dictionary<string, string> values = Settings();
            byte[] reply = new byte[20];
            Buffer.BlockCopy(BitConverter.GetBytes(EncodeRaw(Number(values, "Impedance"), 3)), 0, reply, 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(EncodeRaw(Number(values, "Volt"), 1)), 0, reply, 8, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(EncodeRaw(Number(values, "Current"), 2)), 0, reply, 12, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(EncodeRaw(Number(values, "Temperature"), 4)), 0, reply, 16, 4);
            return reply;
        }

        // A value as a raw value: the unit factor that puts its magnitude in [1, 1000) (none for
        // 0), then the most decimal places (at most 7) that keep the count within 18 bits.
        internal static uint EncodeRaw(double value, int unit)
        {
            double m = double.IsNaN(value) || double.IsInfinity(value) ? 0 : Math.Abs(value);
            int factor = 4;
            for (; m >= 1000 && factor < 8; factor++)
                m /= 1000;
            for (; m > 0 && m < 1 && factor > 0; factor--)
                m *= 1000;
            int places = 7;
            while (places > 0 && Math.Round(m * Math.Pow(10, places)) > 0x3FFFF)
                places--;
            uint count = (uint)Math.Min(Math.Round(m * Math.Pow(10, places)), 0x3FFFF);
            uint sign = value < 0 ? 1u : 0u;
            return count | (uint)places << 18 | sign << 21 | (uint)factor << 22 | (uint)unit << 26;
        }

        // Writes a unit's record from a request (unit number, record), or with record null
        // zeroes it and deletes the unit's slot file.
        private byte[] ChangeUnit(int unit, byte[] p)
        {
            byte[] list = Load("ULIST.DAT", UnitListSize);
            int offset = 4 + UnitSize * (unit - 1);
            Array.Clear(list, offset, UnitSize);
            if (p != null)
                Buffer.BlockCopy(p, 2, list, offset, Math.Min(UnitSize, p.Length - 2));
            File.WriteAllBytes(FilePath("ULIST.DAT"), list);
            if (p == null)
                File.Delete(PlacePath(unit));
            return Ack;
        }

        private byte[] DeleteRef(int s)
        {
            byte[] refs = Load("REF.DAT", RefSize);
            refs[3 + s / 8] &= (byte)~(0x80 >> (s % 8));
            Array.Clear(refs, 128 + 2048 * s, 2048);
            File.WriteAllBytes(FilePath("REF.DAT"), refs);
            return Ack;
        }

        // Empties one slot (its state and record) of a unit's slot file, or all of them when
        // cell is 0. A missing slot file has nothing to empty.
        private byte[] ClearSlots(int unit, int cell, int slot)
        {
            byte[] place = LoadPlace(unit, false);
            if (place == null || place.Length < 5)
                return Ack;
            int cells = place[4];
            int index = Slots * (cell - 1) + slot - 1;
            if (cell == 0)
                Array.Clear(place, 5, place.Length - 5);
            else if (cell > cells || 5 + 17 * Slots * cells > place.Length)
                return Nack;
            else
            {
                place[5 + index] = 0;
                Array.Clear(place, 5 + Slots * cells + 16 * index, 16);
            }
            File.WriteAllBytes(PlacePath(unit), place);
            return Ack;
        }

        // The echoed slot number, then the slot's header or its readings; only the echo when
        // the slot is not in use.
        private byte[] Logger(int slot, bool valid, bool header)
        {
            byte[] data = valid && File.Exists(LogPath(slot)) ? File.ReadAllBytes(LogPath(slot)) : new byte[0];
            if (data.Length < 10)
                Array.Resize(ref data, data.Length == 0 ? 0 : 10);
            int length = data.Length == 0 ? 0 : header ? 10 : Math.Min(16 * (data[8] | data[9] << 8), (data.Length - 10) / 16 * 16);
            byte[] reply = new byte[2 + length];
            reply[0] = (byte)slot;
            reply[1] = (byte)(slot >> 8);
            if (length > 0)
                Buffer.BlockCopy(data, header ? 0 : 10, reply, 2, length);
            return reply;
        }

        // A received file: a 20-byte zero-padded name, then the content. RESTORE.PRE opens a
        // restore, RESTORE.POS closes it, other files are kept in RESTORE\ while one is open.
        private void ReceiveFile(byte[] p)
        {
            int end = 0;
            while (end < Math.Min(20, p.Length) && p[end] != 0)
                end++;
            string name = Path.GetFileName(Encoding.ASCII.GetString(p, 0, end).Trim()).ToUpperInvariant();
            string restore = FilePath("RESTORE");
            string marker = Path.Combine(restore, "RESTORE.POS");
            if (name == "RESTORE.PRE")
            {
                if (Directory.Exists(restore))
                    Directory.Delete(restore, true);
                Directory.CreateDirectory(restore);
            }
            else if (name.Length == 0 || !Directory.Exists(restore) || File.Exists(marker))
                Console.Error.WriteLine("tester: file '" + name + "' received outside a restore, dropped");
            else if (name == "RESTORE.POS")
                File.WriteAllBytes(marker, new byte[0]);
            else
            {
                byte[] content = new byte[Math.Max(0, p.Length - 20)];
                if (content.Length > 0)
                    Buffer.BlockCopy(p, 20, content, 0, content.Length);
                File.WriteAllBytes(Path.Combine(restore, name), content);
            }
        }

        private static void Decompress(string input, string output)
        {
            ProcessStartInfo start = new ProcessStartInfo("lz4", "-d -f -q \"" + input + "\" \"" + output + "\"");
            start.UseShellExecute = false;
            try
            {
                using (Process process = Process.Start(start))
                {
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                        Console.Error.WriteLine("tester: lz4 failed on " + input + " (exit " + process.ExitCode + ")");
                }
            }
            catch (Win32Exception ex)
            {
                Console.Error.WriteLine("tester: cannot run lz4: " + ex.Message);
            }
        }
    }
}
