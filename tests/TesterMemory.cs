using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ionic.Zip;

namespace BatteryLink.Tests
{
    /// <summary>
    /// Test data in the tester stand-in's memory, in the file layouts of the program (REF.DAT,
    /// ULIST.DAT, PLACEnnn.DAT, LOGnn.DAT), and reading back the program's .sdb files.
    /// </summary>
    public static class TesterMemory
    {
        /// <summary>
        /// The cell count stored at byte 4 of every slot file, which also sets the size of that
        /// file.
        /// </summary>
        public const int Cells = 4;

        public static string FileOf(string name)
        {
            return Path.Combine(TestEnv.Tester, name);
        }

        public static byte[] Read(string name)
        {
            return File.ReadAllBytes(FileOf(name));
        }

        /// <summary>
        /// Leaves a factory-new tester: every memory file but TESTER.TXT removed.
        /// </summary>
        public static void Clear()
        {
            foreach (string file in Directory.GetFiles(TestEnv.Tester))
            {
                if (Path.GetFileName(file) != "TESTER.TXT")
                    File.Delete(file);
            }
        }

        /// <summary>
        /// References refs (entry r holds "REF r" and its tag), units each naming reference
        /// refs[i % refs.Length], each unit with a slot file of two records per cell.
        /// </summary>
        public static void Write(int[] units, int[] refs, Func<int, string> refTag)
        {
            Clear();
            // A 128-byte header followed by 200 entries of 2048 bytes. Reference r sets bit 0x80
            // >> ((r−1) % 8) of byte 3 + (r−1)/8, so reference 10 sets 0x40 in byte 4.
            byte[] reference = new byte[128 + 200 * 2048];
            foreach (int r in refs)
            {
                reference[3 + (r - 1) / 8] |= (byte)(0x80 >> ((r - 1) % 8));
                byte[] text = Encoding.ASCII.GetBytes("REF " + r + " " + refTag(r));
                Buffer.BlockCopy(text, 0, reference, 128 + 2048 * (r - 1), text.Length);
            }
            File.WriteAllBytes(FileOf("REF.DAT"), reference);

            // A 4-byte header followed by 250 records of 516 bytes, with unit u at offset 4 +
            // 516·(u−1). References are handed out in turn, so units {1,2,3} with refs {5,7} get
            // 5, 7, 5.
            byte[] list = new byte[4 + 250 * 516];
            for (int i = 0; i < units.Length; i++)
            {
                Buffer.BlockCopy(UnitRecord(units[i], refs[i % refs.Length]), 0, list, 4 + 516 * (units[i] - 1), 516);
                // Names are zero-padded to three digits, so unit 7 gets PLACE007.DAT.
                File.WriteAllBytes(FileOf(string.Format("PLACE{0:000}.DAT", units[i])), SlotFile(units[i], 2));
            }
            File.WriteAllBytes(FileOf("ULIST.DAT"), list);
        }

        public static byte[] UnitRecord(int unit, int reference)
        {
            byte[] record = new byte[516];
            byte[] name = Encoding.ASCII.GetBytes("UNIT " + unit);
            Buffer.BlockCopy(name, 0, record, 0, name.Length);
            // The reference is stored in one byte at 512. UnitReference reads bytes 512 and 513 as
            // a little-endian ushort, so values up to 255 come back unchanged.
            record[512] = (byte)reference;
            return record;
        }

        public static string UnitName(byte[] list, int unit)
        {
            return Encoding.ASCII.GetString(list, 4 + 516 * (unit - 1), 16).TrimEnd('\0');
        }

        public static int UnitReference(byte[] list, int unit)
        {
            return BitConverter.ToUInt16(list, 4 + 516 * (unit - 1) + 512);
        }

        /// <summary>
        /// A slot file whose first slots of each cell hold records: state 1 + (slot % 3), volt
        /// 12 + unit/10 + slot/100 V.
        /// </summary>
        public static byte[] SlotFile(int unit, int slots)
        {
            // A 5-byte header, then 100 state bytes per cell, then 100 records of 16 bytes per
            // cell: 6805 bytes for four cells.
            byte[] file = new byte[5 + 100 * Cells + 16 * 100 * Cells];
            BinaryWriter w = new BinaryWriter(new MemoryStream(file));
            w.Write((ushort)unit);
            file[4] = Cells;
            for (int c = 0; c < Cells; c++)
            {
                for (int s = 0; s < slots; s++)
                {
                    // The state byte is 2 + s % 3, so slots 0, 1 and 2 get 2, 3 and 4.
                    file[5 + 100 * c + s] = (byte)(1 + 1 + s % 3);
                    // The writer writes straight into the fixed array, so it must seek to each
                    // 16-byte record. The record holds a time 60 s apart per slot, then impedance
                    // 4.5 mΩ plus c µΩ, volts (unit 3, slot 1: 123100 → 12.31 V) and 25.0 + c/10
                    // ℃.
                    w.Seek(5 + 100 * Cells + 16 * (100 * c + s), SeekOrigin.Begin);
                    w.Write((uint)(800000000 + 60 * s));
                    w.Write(TestEnv.Raw((uint)(4500 + c), 3, 0, DEFINE.UNIT_FACTOR_MILLI, DEFINE.UNIT_OHM));
                    w.Write(TestEnv.Raw((uint)(120000 + 1000 * unit + 100 * s), 4, 0, DEFINE.UNIT_FACTOR_NONE, DEFINE.UNIT_VOLT));
                    w.Write(TestEnv.Raw((uint)(250 + c), 1, 0, DEFINE.UNIT_FACTOR_NONE, DEFINE.UNIT_CELSIUS));
                }
            }
            return file;
        }

        public static bool RefInUse(byte[] reference, int r)
        {
            return (reference[3 + (r - 1) / 8] & (0x80 >> ((r - 1) % 8))) != 0;
        }

        public static string RefText(byte[] reference, int r)
        {
            // Only the first 32 bytes are read back, so longer text comes back cut short.
            return Encoding.ASCII.GetString(reference, 128 + 2048 * (r - 1), 32).TrimEnd('\0');
        }

        /// <summary>
        /// The entries of an .sdb file, each decompressed with Debian's lz4.
        /// </summary>
        public static Dictionary<string, byte[]> Unpack(string sdb)
        {
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
            // Each call gets its own folder, so repeated unpacks never overwrite each other's
            // files.
            string dir = Path.Combine(TestEnv.Root, "unpack-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            using (ZipFile zip = ZipFile.Read(sdb))
            {
                foreach (ZipEntry entry in zip)
                {
                    string packed = Path.Combine(dir, entry.FileName);
                    using (FileStream fs = File.Create(packed))
                        entry.Extract(fs);
                    using (Process lz4 = Process.Start(new ProcessStartInfo("lz4", "-d -f -q \"" + packed + "\" \"" + packed + ".DAT\"") { UseShellExecute = false }))
                        lz4.WaitForExit();
                    // Entries are keyed by their name without its last extension.
                    files[Path.GetFileNameWithoutExtension(entry.FileName)] = File.ReadAllBytes(packed + ".DAT");
                }
            }
            return files;
        }

        /// <summary>
        /// Runs act while every message box that opens is answered with answer; returns their
        /// texts.
        /// </summary>
        public static List<string> AnsweringMessageBoxes(DialogResult answer, Action act)
        {
            List<string> texts = new List<string>();
            using (Timer timer = new Timer())
            {
                timer.Interval = 100;
                // The Windows Forms timer ticks on this thread while a modal box pumps messages.
                // Setting DialogResult closes the box, which returns control to act.
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        if (form.GetType().Name == "MessageBoxForm")
                        {
                            texts.Add(TestEnv.Field<string>(form, "msgbox_text"));
                            form.DialogResult = answer;
                        }
                    }
                };
                timer.Start();
                act();
            }
            return texts;
        }
    }
}
