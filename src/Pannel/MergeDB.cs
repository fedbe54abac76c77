/*
 * Merges a chosen range of unit records from one compressed backup archive into another, and
 * writes the merged set as a new archive. The source and destination pickers run the two
 * extractors in check mode, which read only each archive's ULIST entry: from the source they fill
 * the unit flags and DB numbers, and from the destination they find the index after its last used
 * unit. The two combo boxes then set an inclusive source range. The merge button unpacks the whole
 * source archive into a folder named after it, then walks the destination archive: PLACE entries
 * are copied into the output folder, REF slots are merged with duplicate detection into
 * dModifiedDB, and ULIST receives the copied records with renumbered DB references and their PLACE
 * files. Finally all .LZ4 files are zipped to the output path. Compression runs the external
 * LZ4.exe, and the shared fields carry state from the pickers through the extractors to the merge,
 * so the pickers must run before the merge.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using BatteryLink.Properties;
using Ionic.Zip;
using System.Diagnostics;
using System.Security.Cryptography;

namespace BatteryLink.Pannel
{
    public class MergeDB : UserControl
    {
        /// <summary>
        /// One flag per source unit record, 250 in all, set by ExtractSdbFile1 when either of the
        /// record's first two bytes is nonzero; it drives the combo box lists and decides which
        /// PLACE files the merge copies.
        /// </summary>
        bool[] bSrcUnit;
        /// <summary>
        /// Per source unit, the 16-bit little-endian number stored at bytes 512 and 513 of its
        /// ULIST record, or 0 for an unused record. The merge treats a nonzero value n as source
        /// REF slot n - 1, so 3 means slot 2.
        /// </summary>
        int[] dSrcDB;
        /// <summary>
        /// Destination counterpart of bSrcUnit, filled by ExtractSdbFile2 from the destination
        /// ULIST with the same two-byte test.
        /// </summary>
        bool[] bDesUnit;

        /// <summary>
        /// Number of set bits in the source REF bitmap; the slot-mapping loop stops once it has
        /// handled this many used source slots.
        /// </summary>
        int dNumSrcDB;
        /// <summary>
        /// Number of set bits in the destination REF bitmap. It grows by one for each source slot
        /// appended into a free destination slot, so the match scan for later source slots also
        /// compares against the appended ones.
        /// </summary>
        int dNumDestDB;
        /// <summary>
        /// Used-slot flags of the source REF file, one per bitmap bit: 125 bitmap bytes times 8
        /// bits gives the 1000 entries.
        /// </summary>
        bool[] bSrcDB;
        /// <summary>
        /// Used-slot flags of the destination REF file, laid out like bSrcDB and updated as slots
        /// are appended during the merge.
        /// </summary>
        bool[] bDestDB;
        /// <summary>
        /// Maps a zero-based source REF slot to the zero-based destination slot that holds the same
        /// 2048 bytes after the merge; the ULIST rewrite reads it to renumber each copied record's
        /// DB reference. Entries the current merge does not touch keep their earlier values.
        /// </summary>
        int[] dModifiedDB;
        /// <summary>
        /// Zero-based inclusive range of source unit records to merge, set from the combo boxes;
        /// both start at 0.
        /// </summary>
        int unitNumBegin, unitNumEnd;
        /// <summary>
        /// Zero-based index of the destination record where the copied block starts.
        /// ExtractSdbFile2 sets it to one past the highest used destination record, so with records
        /// 0, 1, 2 and 5 in use it is 6 and the block lands after record 5, leaving records 3 and 4
        /// as they were. It keeps its previous value when no record is used.
        /// </summary>
        int unitDestBeginUnit;
        /// <summary>
        /// Folder holding the extracted source archive. It is set only in ExtractSdbFile1's PLACE
        /// branch, so it stays unset when the source has no entry other than REF and ULIST. The
        /// merge reads REF.DAT, ULIST.DAT and the PLACE files from here.
        /// </summary>
        string srcCommonPath;
        /// <summary>
        /// Folder of the merged output, set when a merge handler writes a PLACE entry from the
        /// archive it walks; the ULIST step copies source PLACE files into it.
        /// </summary>
        string destCommonPath;

        /// <summary>
        /// Bytes of the archive entry being handled, held between extracting it into memory and
        /// writing it to disk, and set to null after most writes.
        /// </summary>
        byte[] payload;
        /// <summary>
        /// Public access to payload; the extract and merge code passes each entry's bytes through
        /// this property.
        /// </summary>
        public byte[] Payload
        {
            get { return payload; }
            set { payload = value; }
        }

        /// <summary>
        /// Designer container, disposed together with the control in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private BitmapButton bitmapButton1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox textBox11;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.TextBox textBox13;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.TextBox textBox14;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBox15;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBox12;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.TextBox textBox1;
        private BitmapButton bitmapButton2;

        /// <summary>
        /// Sizes the unit arrays for the 250 ULIST records and the slot arrays for the 1000 bits of
        /// the REF bitmap; every loop bound below stays within these sizes.
        /// </summary>
        public MergeDB()
        {
            InitializeComponent();

            bSrcUnit = new bool[250];
            dSrcDB = new int[250];
            bDesUnit = new bool[250];
            bSrcDB = new bool[1000];
            bDestDB = new bool[1000];
            dModifiedDB = new int[1000];
        }

        /// <summary>
        /// Picks the output archive path. The suggested name joins a prefix, Program.comm.SerialNum
        /// and today's date formatted as yyyy-MM-dd. The merge reads the chosen path from
        /// textBox15, both as the archive to write and, minus its .sdb ending, as its working
        /// folder.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            saveFileDialog1.Filter = "SBS-6500 Backup File|*.sdb";
            saveFileDialog1.Title = "Save a Backup File";
            saveFileDialog1.FileName = "SBS-6500_Backup_" + Program.comm.SerialNum + 
                "_" + string.Format("{0:yyyy-MM-dd}", System.DateTime.Now);
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                textBox15.Text = saveFileDialog1.FileName;
        }

        /// <summary>
        /// Picks the destination archive and runs ExtractSdbFile2 in check mode, which reads only
        /// its ULIST entry to set bDesUnit and unitDestBeginUnit and then deletes the temporary
        /// folder. Cancelling the dialog leaves the box and all state as they were.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "ZENVOVAN 900 Backup File|*.sdb";
            openFileDialog1.Title = "Select a Backup File";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
                textBox12.Text = openFileDialog1.FileName;
            else
                return;

            ExtractSdbFile2(true);
        }

        /// <summary>
        /// Picks the source archive, runs ExtractSdbFile1 in check mode to fill bSrcUnit and
        /// dSrcDB, and lists each used unit in comboBox1 as STRING n with n one-based, so record 0
        /// shows as STRING 1.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "ZENVOVAN 900 Backup File|*.sdb";
            openFileDialog1.Title = "Select a Backup File";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
                textBox11.Text = openFileDialog1.FileName;
            else
                return;

            ExtractSdbFile1(true);

            int i;

            // The list is rebuilt from scratch so that units from an earlier pick do not remain,
            // and the prompt text comes from the resource string STR_SELECT.
            comboBox1.Items.Clear();
            comboBox1.Text = Program.ResourceManager.GetString("STR_SELECT");
            for (i = 0; i < 250; i++)
            {
                if (bSrcUnit[i])
                {
                    // The label is built in the control's own Text property before being added, so
                    // that property is left holding the last label.
                    this.Text = string.Format("STRING {0}", i + 1);
                    this.comboBox1.Items.Add(this.Text);
                }
            }
        }

        /// <summary>
        /// Compresses input into output by running LZ4.exe from the folder stored as the app
        /// domain's DataDirectory, with -c0 and both quoted paths, in a hidden window. It returns
        /// the process exit code, and callers treat any nonzero code as failure and stop.
        /// </summary>
        private int LZ4Compress(string input, string output)
        {
            // Polls up to 10 times, one second apart, for the input to exist; after about 10
            // seconds the tool is started anyway.
            for (int i = 0; i < 10; i++)
            {
                if (File.Exists(input) == true) break;
                System.Threading.Thread.Sleep(1000);
            }

            string path = (string)AppDomain.CurrentDomain.GetData("DataDirectory");
            string exeFileName = path + "\\LZ4.exe";

            Process consoleProcess = new Process();
            consoleProcess.StartInfo.FileName = exeFileName;
            consoleProcess.StartInfo.Arguments = "-c0 \"" + input + "\" \"" + output + "\"";
            consoleProcess.StartInfo.ErrorDialog = true;
            consoleProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            consoleProcess.Start();
            // WaitForExit returns after 60 seconds even if the tool is still running, and reading
            // ExitCode of a process that has not exited throws InvalidOperationException.
            consoleProcess.WaitForExit(60000);

            int exitCode = consoleProcess.ExitCode;
            consoleProcess.Dispose();
            return exitCode;
        }

        /// <summary>
        /// Decompresses input into output with the same external tool and the same waiting rules as
        /// LZ4Compress, passing -d; it returns the tool's exit code.
        /// </summary>
        private int LZ4Uncompress(string input, string output)
        {
            for (int i = 0; i < 10; i++)
            {
                if (File.Exists(input) == true) break;
                System.Threading.Thread.Sleep(1000);
            }

            string path = (string)AppDomain.CurrentDomain.GetData("DataDirectory");
            string exeFileName = path + "\\LZ4.exe";

            Process consoleProcess = new Process();
            consoleProcess.StartInfo.FileName = exeFileName;
            consoleProcess.StartInfo.Arguments = "-d \"" + input + "\" \"" + output + "\"";
            consoleProcess.StartInfo.ErrorDialog = true;
            consoleProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            consoleProcess.Start();
            consoleProcess.WaitForExit(60000);

            int exitCode = consoleProcess.ExitCode;
            consoleProcess.Dispose();
            return exitCode;
        }

        /// <summary>
        /// Step 1
        /// </summary>
        private string ExtractSdbFile1(bool unitcheck)
        {
            // path stays null until the first entry is handled, so both the guard below and an
            // archive with no entries return null.
            string path = null;
            // unitNumBegin is set from comboBox1 as n - 1 for STRING n and starts at 0, so this
            // guard fires only for a negative value.
            if (unitNumBegin < 0) // select source string
            {
                MessageBox.Show("Please select source strings!");
                return path;
            }

            // In full mode this leaves REF.DAT, ULIST.DAT and a .LZ4 and .DAT pair for each PLACE
            // entry in a folder named after the archive. In check mode only ULIST is written and
            // parsed, and then the folder is deleted.
            string fileRoot = textBox11.Text;
            // The archive is disposed in the finally block even when an entry throws.
            ZipFile zip1 = ZipFile.Read(fileRoot);
            int i = 0;

            try
            {
                foreach (ZipEntry item in zip1)
                {
                    string input, output;
                    i++;

                    // Instantiate and start the timing.
                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Reset();
                    stopWatch.Start();

                    using (MemoryStream memStr = new MemoryStream())
                    {
                        // The whole entry is decompressed from the zip into memory before it is
                        // written out.
                        item.Extract(memStr);
                        Payload = memStr.ToArray();

                        byte[] data;
                        // The folder is the byte form of the archive path from Util.StrToByteArray
                        // minus its last four bytes, decoded as UTF-8, so C:\b\x.sdb gives C:\b\x.
                        // It is recomputed for every entry with the same result.
                        int copylen = Util.StrToByteArray(fileRoot).Length - 4; // delete string ".sdb"
                        data = new byte[copylen];
                        Buffer.BlockCopy(Util.StrToByteArray(fileRoot), 0, data, 0, copylen);
                        path = System.Text.Encoding.UTF8.GetString(data);

                        // make dir
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                        // write
                        if (item.FileName == "REF.LZ4" && !unitcheck)
                        {
                            File.WriteAllBytes(path + "\\REF.LZ4", Payload); // REF.LZ4
                            Payload = null;
                            input = path + "\\REF.LZ4";
                            output = path + "\\REF.DAT";

                            // A failed decompression returns the folder at once, leaving the
                            // remaining entries unextracted.
                            if (LZ4Uncompress(input, output) != 0) return path; // uncompress REF.DAT
                        }
                        else if (item.FileName == "ULIST.LZ4")
                        {
                            File.WriteAllBytes(path + "\\ULIST.LZ4", Payload); // ULIST.LZ4
                            Payload = null;
                            input = path + "\\ULIST.LZ4";
                            output = path + "\\ULIST.DAT";

                            // On failure the unit flags keep their values from an earlier run.
                            if (LZ4Uncompress(input, output) != 0) return path; // uncompress ULIST.DAT

                            // read unit list
                            FileStream fs = new FileStream(output, FileMode.Open, FileAccess.Read);
                            try
                            {
                                // The whole of ULIST.DAT is read into bytes; a short read ends the
                                // loop and leaves the rest zero.
                                int size = (int)fs.Length;
                                byte[] bytes = new byte[size];
                                int numBytesToRead = size;
                                int numBytesRead = 0;
                                while (numBytesToRead > 0)
                                {
                                    // Read may return anything from 0 to numBytesToRead.
                                    int n = fs.Read(bytes, numBytesRead, numBytesToRead);
                                    // The end of the file is reached.
                                    if (n == 0)
                                        break;
                                    numBytesRead += n;
                                    numBytesToRead -= n;
                                }
                                // ULIST.DAT holds a 4-byte header and then 250 records of 516
                                // bytes, with record j starting at 4 + 516j. A record is in use
                                // when either of its first two bytes is nonzero, and its DB number
                                // sits little-endian at record bytes 512 and 513. For j = 2 the
                                // flag bytes are 1036 and 1037 and the DB bytes are 1548 and 1549,
                                // and 0x05, 0x01 gives 5 + 256 = 261. A file shorter than 129002
                                // bytes throws IndexOutOfRangeException.
                                for (int j = 0; j < 250; j++)
                                {
                                    if ((bytes[4 + 516 * j] != 0) || (bytes[4 + 516 * j + 1] != 0))
                                    {
                                        bSrcUnit[j] = true;
                                        dSrcDB[j] = bytes[516 + 516 * j] + bytes[517 + 516 * j] * 256;
                                    }
                                    else
                                    {
                                        bSrcUnit[j] = false;
                                        dSrcDB[j] = 0;
                                    }
                                }
                            }
                            finally
                            {
                                fs.Close();
                            }

                            // In check mode the folder is deleted right after ULIST is parsed; in
                            // full mode it stays for the merge to read.
                            if (unitcheck) Directory.Delete(path, true);
                        }
                        else if (!unitcheck)
                        {
                            // Any entry other than REF and ULIST is taken as a PLACE file.
                            // Elements 5 to 7 of the byte form of its name are read as ASCII
                            // digits, with 48 being '0', so PLACE012.LZ4 gives 12, is written back
                            // as PLACE012.LZ4 and is decompressed to PLACE012.DAT. A name shorter
                            // than eight elements throws.
                            byte[] placenum = Util.StrToByteArray(item.FileName);
                            int place_p = (placenum[5] - 48) * 100 + (placenum[6] - 48) * 10 + (placenum[7] - 48);
                            string place = path + "\\PLACE" + string.Format("{0:000}", place_p) + ".LZ4";
                            // Recorded so that the merge can find the source REF.DAT, ULIST.DAT
                            // and PLACE files.
                            srcCommonPath = path;
                            File.WriteAllBytes(place, Payload);
                            Payload = null;
                            input = path + "\\PLACE" + string.Format("{0:000}", place_p) + ".LZ4";
                            output = path + "\\PLACE" + string.Format("{0:000}", place_p) + ".DAT";


                            // A failure here returns the folder with the remaining entries
                            // unextracted.
                            if (LZ4Uncompress(input, output) != 0) return path; // uncompress UNIT
                        }

                    }

                    stopWatch.Stop();
                }
            }
            finally
            {
                if (zip1 != null) zip1.Dispose();
            }

            // Returns the extraction folder; the merge handlers delete it when they finish.
            return path;
        }

        /// <summary>
        /// Destination counterpart of ExtractSdbFile1, reading the archive named in textBox12. It
        /// parses ULIST into bDesUnit and unitDestBeginUnit instead of the source fields, records
        /// no folder field, and stops silently on a failed decompression because it returns
        /// nothing. In full mode, which only bitmapButton2 uses, it also writes the REF and PLACE
        /// files into its folder.
        /// </summary>
        private void ExtractSdbFile2(bool unitcheck)
        {
            // Same guard as in ExtractSdbFile1: it fires only for a negative start index.
            if (unitNumBegin < 0) // select source string
            {
                MessageBox.Show("Please select source strings!");
                return;
            }

            string path;
            string input, output;

            string fileRoot = textBox12.Text;
            ZipFile zip1 = ZipFile.Read(fileRoot);
            int i = 0;

            try
            {
                // Entries are handled in archive order; each one is extracted, written and
                // decompressed before the next.
                foreach (ZipEntry item in zip1)
                {
                    i++;

                    // Instantiate and start the timing.
                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Reset();
                    stopWatch.Start();

                    using (MemoryStream memStr = new MemoryStream())
                    {
                        item.Extract(memStr);
                        Payload = memStr.ToArray();

                        byte[] data;
                        int copylen = Util.StrToByteArray(fileRoot).Length - 4; // delete string ".sdb"
                        data = new byte[copylen];
                        Buffer.BlockCopy(Util.StrToByteArray(fileRoot), 0, data, 0, copylen);
                        // Folder named after the destination archive minus its last four bytes,
                        // derived as in ExtractSdbFile1.
                        path = System.Text.Encoding.UTF8.GetString(data);

                        // make dir
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                        // write
                        if (item.FileName == "REF.LZ4" && !unitcheck)
                        {
                            File.WriteAllBytes(path + "\\REF.LZ4", Payload); // REF.LZ4
                            Payload = null;
                            input = path + "\\REF.LZ4";
                            output = path + "\\REF.DAT";

                            // A failure ends the whole extraction with no message.
                            if (LZ4Uncompress(input, output) != 0) return; // uncompress REF.DAT
                        }
                        else if (item.FileName == "ULIST.LZ4")
                        {
                            File.WriteAllBytes(path + "\\ULIST.LZ4", Payload); // ULIST.LZ4
                            Payload = null;
                            input = path + "\\ULIST.LZ4";
                            output = path + "\\ULIST.DAT";

                            if (LZ4Uncompress(input, output) != 0) return; // uncompress ULIST.DAT

                            // read unit list
                            FileStream fs = new FileStream(output, FileMode.Open, FileAccess.Read);
                            try
                            {
                                int size = (int)fs.Length;
                                byte[] bytes = new byte[size];
                                int numBytesToRead = size;
                                int numBytesRead = 0;
                                while (numBytesToRead > 0)
                                {
                                    // Read may return anything from 0 to numBytesToRead.
                                    int n = fs.Read(bytes, numBytesRead, numBytesToRead);
                                    // The end of the file is reached.
                                    if (n == 0)
                                        break;
                                    numBytesRead += n;
                                    numBytesToRead -= n;
                                }
                                for (int j = 0; j < 250; j++)
                                {
                                    // Same record test as on the source side. unitDestBeginUnit is
                                    // overwritten for each used record, so it ends as one past the
                                    // highest used index, not one past the count of used records.
                                    if ((bytes[4 + 516 * j] != 0) || (bytes[4 + 516 * j + 1] != 0))
                                    {
                                        bDesUnit[j] = true;
                                        unitDestBeginUnit = j + 1; 
                                    }
                                    else
                                    {
                                        bDesUnit[j] = false;
                                    }
                                }
                            }
                            finally
                            {
                                fs.Close();
                            }

                            // Check mode discards the temporary folder once the unit list is read.
                            if (unitcheck) Directory.Delete(path, true);
                        }
                        else if (!unitcheck)
                        {
                            byte[] placenum = Util.StrToByteArray(item.FileName);
                            // Same three-digit PLACE number as in ExtractSdbFile1, read from
                            // elements 5 to 7 of the entry name.
                            int place_p = (placenum[5] - 48) * 100 + (placenum[6] - 48) * 10 + (placenum[7] - 48);
                            File.WriteAllBytes(path + "\\PLACE" + string.Format("{0:000}", place_p) + ".LZ4", Payload);
                            Payload = null;
                            input = path + "\\PLACE" + string.Format("{0:000}", place_p) + ".LZ4";
                            output = path + "\\PLACE" + string.Format("{0:000}", place_p) + ".DAT";

                            if (LZ4Uncompress(input, output) != 0) return; // uncompress UNIT
                        }
                    }

                    stopWatch.Stop();
                }
            }
            finally
            {
                if (zip1 != null) zip1.Dispose();
            }
        }

        /// <summary>
        /// Returns true when length bytes of a1 from offset_a1 equal those of a2 from offset_a2,
        /// stopping at the first difference. A length of 0 gives true, and a range past either
        /// array's end throws IndexOutOfRangeException.
        /// </summary>
        bool CompareByteArray(byte[] a1, byte[] a2, int offset_a1, int offset_a2, int length)
        {
            for (int i = 0; i < length; i++)
            {
                if (a1[offset_a1 + i] != a2[offset_a2 + i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the merge. ExtractSdbFile1(false) first unpacks the whole source archive. Then each
        /// entry of the destination archive in textBox12 is handled in a working folder named after
        /// textBox15: PLACE entries are copied as they are, REF is merged slot by slot, and ULIST
        /// gets the selected records before everything is zipped to textBox15. REF and the PLACE
        /// entries must come before ULIST, because the ULIST step reads dModifiedDB and
        /// destCommonPath and then zips and deletes the folder.
        /// </summary>
        private void bitmapButton1_Click(object sender, EventArgs e)
        {
            string path, srcPath;

            // srcPath is the source extraction folder; srcCommonPath is set on the way and names
            // the same folder once a PLACE entry has been extracted.
            srcPath = ExtractSdbFile1(false); // merge step 1, extracts the source backup

            string input, output;

            // file merge
            ZipFile zip1 = ZipFile.Read(textBox12.Text);
            int i = 0;

            try
            {
                foreach (ZipEntry item in zip1)
                {
                    i++;

                    // Instantiate and start the timing.
                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Reset();
                    stopWatch.Start();

                    using (MemoryStream memStr = new MemoryStream())
                    {
                        // merge one by one
                        item.Extract(memStr);
                        // Each destination entry is held fully in memory before it is written to
                        // the working folder.
                        Payload = memStr.ToArray();

                        byte[] data;
                        // The output folder is the textBox15 path minus its .sdb suffix, cut from
                        // its UTF-8 bytes. An empty box makes copylen negative, and the array
                        // allocation then throws OverflowException.
                        int copylen1 = Util.StrToByteArray(textBox15.Text).Length - 4;
                        data = new byte[copylen1];
                        Buffer.BlockCopy(Util.StrToByteArray(textBox15.Text), 0, data, 0, copylen1);
                        path = System.Text.Encoding.UTF8.GetString(data);

                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }

                        // The destination REF is decompressed into the working folder, then merged
                        // in memory with the source REF.DAT and written back over itself.
                        if (item.FileName == "REF.LZ4")
                        {
                            File.WriteAllBytes(path + "\\REF.LZ4", Payload); // REF.LZ4
                            Payload = null;
                            input = path + "\\REF.LZ4";
                            output = path + "\\REF.DAT";

                            if (LZ4Uncompress(input, output) != 0) return; // uncompress REF.DAT

                            // read SDB file common db and append
                            int size;
                            byte[] bytes, bytes1;
                            // REF.DAT holds a used-slot bitmap in bytes 3 to 127, most significant
                            // bit first, and 2048-byte slots from byte 128 on, with slot s at 128
                            // + 2048s. So byte 3 = 0xA0 marks slots 0 and 2, and slot 2 occupies
                            // bytes 4224 to 6271.
                            FileStream fs = new FileStream(srcCommonPath + "\\REF.DAT", FileMode.Open, FileAccess.Read);
                            try
                            {
                                size = (int)fs.Length;
                                bytes = new byte[size];
                                int numBytesToRead = size;
                                int numBytesRead = 0;
                                while (numBytesToRead > 0)
                                {
                                    // Read may return anything from 0 to numBytesToRead.
                                    int n = fs.Read(bytes, numBytesRead, numBytesToRead);
                                    // The end of the file is reached.
                                    if (n == 0)
                                        break;
                                    numBytesRead += n;
                                    numBytesToRead -= n;
                                }
                                // The count is rebuilt on each merge, since the flag arrays are
                                // reused from one merge to the next.
                                dNumSrcDB = 0;
                                for (int j = 0; j < 125; j++)
                                {
                                    byte b1 = bytes[3 + j];
                                    for (int k = 0; k < 8; k++)
                                    {
                                        // The shift binds tighter than the &, so this tests b1 &
                                        // (0x80 >> k); k = 3 gives mask 0x10, the fourth bit from
                                        // the top.
                                        if ((b1 & 0x80 >> k) != 0)
                                        {
                                            bSrcDB[j * 8 + k] = true;
                                            dNumSrcDB++;
                                        }
                                        else
                                            bSrcDB[j * 8 + k] = false;
                                    }
                                }
                            }
                            finally
                            {
                                fs.Close();
                            }

                            // read dest common db 
                            input = path + "\\REF.DAT";
                            // The destination REF.DAT in the working folder is read the same way,
                            // and bytes1 becomes the merged REF.
                            FileStream fs1 = new FileStream(input, FileMode.Open, FileAccess.Read);
                            try
                            {
                                size = (int)fs1.Length;
                                bytes1 = new byte[size];
                                int numBytesToRead1 = size;
                                int numBytesRead1 = 0;
                                while (numBytesToRead1 > 0)
                                {
                                    // Read may return anything from 0 to numBytesToRead.
                                    int n = fs1.Read(bytes1, numBytesRead1, numBytesToRead1);
                                    // The end of the file is reached.
                                    if (n == 0)
                                        break;
                                    numBytesRead1 += n;
                                    numBytesToRead1 -= n;
                                }
                                dNumDestDB = 0;
                                // Same most-significant-bit-first decode as for the source bitmap,
                                // with the loop variables swapped.
                                for (int k = 0; k < 125; k++)
                                {
                                    byte b1 = bytes1[3 + k];
                                    for (int j = 0; j < 8; j++)
                                    {
                                        if ((b1 & 0x80 >> j) != 0)
                                        {
                                            bDestDB[k * 8 + j] = true;
                                            dNumDestDB++;
                                        }
                                        else
                                            bDestDB[k * 8 + j] = false;
                                    }
                                }

                                // dcount counts the used source slots handled so far, for the
                                // early stop at dNumSrcDB.
                                int dcount = 0;
                                int usedDestSeen = 0;
                                // Maps each used source slot to a destination slot. The used
                                // destination slots are scanned in order, and the first one whose
                                // 2048 bytes are identical becomes the mapping. usedDestSeen counts
                                // the used destination slots seen. When it reaches dNumDestDB without
                                // a match, the source entry is copied into the lowest destination
                                // slot whose flag is clear, and that slot's flag and bitmap bit
                                // are set, so the entries after it count the slot as used.
                                // Only slots 0..199 are looked at, although the bitmap holds 1000
                                // flags.
                                for (int src = 0; src < 200; src++)
                                {
                                    if (bSrcDB[src])
                                    {
                                        dcount++;
                                        usedDestSeen = 0;
                                        for (int dst = 0; dst < 200; dst++)
                                        {
                                            if (bDestDB[dst])
                                            {
                                                usedDestSeen++;
                                                // check redundancy
                                                if (CompareByteArray(bytes, bytes1, 128 + 2048 * src, 128 + 2048 * dst, 2048))
                                                {
                                                    dModifiedDB[src] = dst;
                                                    break;
                                                }
                                            }

                                            // The test runs after every dst step, whether that
                                            // slot is used or not. With an empty destination
                                            // bitmap, dNumDestDB and usedDestSeen are both 0 at
                                            // dst 0, so each source slot goes straight to the
                                            // lowest free slot. If slots 0 to 199 are all in use,
                                            // dModifiedDB[src] keeps its old value.
                                            if (dNumDestDB == usedDestSeen)
                                            {
                                                for (int freeSlot = 0; freeSlot < 200; freeSlot++)
                                                {
                                                    if (bDestDB[freeSlot] == false)
                                                    {
                                                        dModifiedDB[src] = freeSlot;
                                                        Array.Copy(bytes, 128 + 2048 * src, bytes1, 128 + 2048 * freeSlot, 2048);
                                                        // Sets the bitmap bit of freeSlot: byte 3 + freeSlot/8, mask
                                                        // 128 >> freeSlot%8. For freeSlot = 13 this is byte 4 and mask
                                                        // 0x04.
                                                        bytes1[freeSlot / 8 + 3] |= (byte)(128 >> (freeSlot % 8));
                                                        bDestDB[freeSlot] = true;
                                                        dNumDestDB++;
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    // Stops once every used source slot is counted: with 3 bits
                                    // set in the source bitmap, the loop ends right after the
                                    // third used slot instead of scanning on to 199.
                                    if (dNumSrcDB == dcount)
                                    {
                                        break;
                                    }
                                }
                            }
                            finally
                            {
                                fs1.Close();
                            }

                            // FileMode.Open with write access overwrites the file from its start.
                            // bytes1 has the length that was read, so the file keeps its size and
                            // the appended slots and bitmap bits replace the old bytes in place.
                            using (FileStream fs2 = new FileStream(input, FileMode.Open, FileAccess.Write))
                            {
                                fs2.Write(bytes1, 0, bytes1.Length);
                            }

                            input = path + "\\REF.DAT";
                            output = path + "\\REF.LZ4";

                            // The merged REF.DAT is compressed back into REF.LZ4 in the working
                            // folder, the file the final zip picks up. A failure returns with both
                            // folders left on disk and no Done message.
                            if (LZ4Compress(input, output) != 0) return; // compress REF.LZ4
                        }
                        else if (item.FileName == "ULIST.LZ4")
                        {
                            File.WriteAllBytes(path + "\\ULIST.LZ4", Payload); // ULIST.LZ4
                            Payload = null;
                            input = path + "\\ULIST.LZ4";
                            output = path + "\\ULIST.DAT";

                            if (LZ4Uncompress(input, output) != 0) return; // uncompress ULIST.DAT

                            // read source unit list
                            byte[] bytes;
                            // The source ULIST.DAT was left in srcCommonPath by ExtractSdbFile1 in
                            // full mode.
                            FileStream fs = new FileStream(srcCommonPath + "\\ULIST.DAT",
                                FileMode.Open, FileAccess.Read);
                            try
                            {
                                int size = (int)fs.Length;
                                bytes = new byte[size];
                                int numBytesToRead = size;
                                int numBytesRead = 0;
                                while (numBytesToRead > 0)
                                {
                                    int n = fs.Read(bytes, numBytesRead, numBytesToRead);
                                    if (n == 0) break;
                                    numBytesRead += n;
                                    numBytesToRead -= n;
                                }
                            }
                            finally
                            {
                                fs.Close();
                            }

                            // read destination unit list and append 
                            byte[] bytes1;
                            input = path + "\\ULIST.DAT";
                            FileStream fs1 = new FileStream(input, FileMode.Open, FileAccess.Read);
                            try
                            {
                                int size1 = (int)fs1.Length;
                                bytes1 = new byte[size1];
                                int numBytesToRead1 = size1;
                                int numBytesRead1 = 0;
                                while (numBytesToRead1 > 0)
                                {
                                    int n = fs1.Read(bytes1, numBytesRead1, numBytesToRead1);
                                    if (n == 0) break;
                                    numBytesRead1 += n;
                                    numBytesToRead1 -= n;
                                }
                                // Copies source records unitNumBegin..unitNumEnd as one block into
                                // the destination, starting at record unitDestBeginUnit. With
                                // begin 2, end 4 and dest 7: srcOffset = 1036, copyLength = 1548
                                // and destOffset = 3616, so bytes 1036..2583 go to 3616..5163.
                                // Records past the 250th are dropped; the PLACE loop below then
                                // says there is no more place.
                                int srcOffset = 4 + 516 * unitNumBegin;
                                int copyLength = (unitNumEnd - unitNumBegin + 1) * 516;
                                int destOffset = 4 + 516 * unitDestBeginUnit; // Begin of destination unit
                                // The loop stops at the end of the destination buffer, so a block
                                // reaching past it is cut short.
                                for (long l = 0; l < copyLength && destOffset + l < bytes1.Length; l++)
                                {
                                    bytes1[destOffset + l] = bytes[srcOffset + l];
                                }
                                // make a new DB list
                                int count = unitDestBeginUnit;
                                for (int l = unitNumBegin; l <= unitNumEnd; l++)
                                {
                                    // Records with DB number 0 keep the copied value, and count <
                                    // 250 keeps the write inside the 250 records.
                                    if (dSrcDB[l] != 0 && count < 250)
                                    {
                                        int new_DB_num = dModifiedDB[dSrcDB[l] - 1] + 1;

                                        int refOffset = 4 + 516 * (count + 1) - 4;
                                        bytes1[refOffset] = (byte)(new_DB_num & 0xFF);
                                        bytes1[refOffset + 1] = (byte)((new_DB_num >> 8) & 0xFF);
                                    }

                                    count++;
                                }
                            }
                            finally
                            {
                                fs1.Close();
                            }

                            input = path + "\\ULIST.DAT";
                            // Writes the updated list back in place before it is recompressed
                            // below.
                            FileStream fs2 = new FileStream(input, FileMode.Open, FileAccess.Write);
                            try
                            {
                                fs2.Write(bytes1, 0, bytes1.Length);
                            }
                            finally
                            {
                                fs2.Close();
                            }

                            // PLACE files are renumbered by position: source PLACE(l+1) becomes
                            // destination PLACE(count2+1). With l = 2 and count2 = 7, PLACE003.LZ4
                            // is copied over PLACE008.LZ4. A backup holds files only of units in
                            // use, so an empty record of the block gets none. A number past 250,
                            // the last unit, stops the loop with a message, and the files already
                            // copied stay in place.
                            int count2 = unitDestBeginUnit;
                            for (int l = unitNumBegin; l <= unitNumEnd; l++)
                            {
                                int srcUnit = l + 1;
                                int destUnit = count2 + 1;
                                string srcfile = srcCommonPath + "\\PLACE" + string.Format("{0:000}", srcUnit) + ".LZ4";
                                string desfile = destCommonPath + "\\PLACE" + string.Format("{0:000}", destUnit) + ".LZ4";
                                if (srcUnit <= 250 && destUnit <= 250)
                                {
                                    // Only used source units are copied, and any existing file is
                                    // overwritten. desfile lies in destCommonPath, which this
                                    // archive's PLACE entries set, and srcfile is the compressed
                                    // copy that ExtractSdbFile1 wrote.
                                    if (bSrcUnit[l]) File.Copy(srcfile, desfile, true);
                                }
                                else
                                {
                                    MessageBox.Show("There is no more place to merge. Please remove some units of the destinated back file.");
                                    break;
                                }
                                count2++;
                            }
                            input = path + "\\ULIST.DAT";
                            output = path + "\\ULIST.LZ4";

                            // A failure here returns before the zip is written, leaving both
                            // folders on disk.
                            if (LZ4Compress(input, output) != 0) return; // compress ULIST.LZ4

                            // The new archive holds every .LZ4 file of the working folder in name
                            // order: the PLACE files, then REF, then ULIST, which is the order the
                            // steps above rely on. The .DAT files are left out.
                            using (ZipOutputStream s = new ZipOutputStream(textBox15.Text))
                            {
                                // get the directory info
                                DirectoryInfo dii = new DirectoryInfo(path);
                                // and for each *.LZ4 file we find, in name order...
                                foreach (FileInfo fi in dii.GetFiles("*.LZ4").OrderBy(f => f.Name))
                                {
                                    // ...Add this file as an entry in the zipfile archive.
                                    s.PutNextEntry(fi.Name);

                                    using (FileStream fileStream = System.IO.File.Open(fi.FullName,
                                        FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                    {
                                        // Each file is copied through a 2048-byte buffer until
                                        // Read returns 0.
                                        byte[] fileBytes = new byte[2048];
                                        int noOfBytesRead;
                                        while ((noOfBytesRead = fileStream.Read(fileBytes, 0, fileBytes.Length)) > 0)
                                        {
                                            s.Write(fileBytes, 0, noOfBytesRead);
                                        }
                                    }
                                }
                            }

                            // The working folder is removed once the archive has been written.
                            Directory.Delete(path, true);
                        }
                        else
                        {
                            byte[] placenum = Util.StrToByteArray(item.FileName);
                            // Same three-digit PLACE number as in the extractors.
                            int place_p = (placenum[5] - 48) * 100 + (placenum[6] - 48) * 10 + (placenum[7] - 48);
                            string place = path + "\\PLACE" + string.Format("{0:000}", place_p) + ".LZ4";
                            destCommonPath = path;
                            File.WriteAllBytes(place, Payload);
                            Payload = null;
                        }
                    }
                    stopWatch.Stop();
                }
            }
            finally
            {
                if (zip1 != null) zip1.Dispose();
            }

            // Reached only when no step returned early.
            textBox13.Text = string.Format("Done!!");

            // Removes the source extraction folder; the early returns above skip this and leave it
            // on disk.
            Directory.Delete(srcPath, true);
        }

        /// <summary>
        /// Sets the start of the source range to the chosen string's unit. The end is reset to the
        /// same unit, so a single string is merged unless comboBox2 is used. comboBox2 is
        /// refilled after every start choice.
        /// </summary>
        private void comboBox1_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Parses the label back into an index: STRING 12 gives unit 12 and index 11.
            unitNumBegin = int.Parse(((ComboBox)sender).SelectedItem.ToString().Substring("STRING ".Length)) - 1;
            unitNumEnd = unitNumBegin;

            comboBox2.Items.Clear();
            comboBox2.Text = Program.ResourceManager.GetString("STR_SELECT");
            for (int i = 0; i < 250; i++)
            {
                if (bSrcUnit[i])
                {
                    this.Text = string.Format("STRING {0}", i + 1);
                    this.comboBox2.Items.Add(this.Text);
                }
            }
        }

        /// <summary>
        /// Sets the inclusive end of the source range to the chosen string's unit.
        /// </summary>
        private void comboBox2_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // No order check is made. An end before the start gives a copy length of zero or less,
            // and the loops from begin to end do not run, so no records or PLACE files are merged.
            unitNumEnd = int.Parse(((ComboBox)sender).SelectedItem.ToString().Substring("STRING ".Length)) - 1;
        }

        /// <summary>
        /// Attached to textBox14.TextChanged in InitializeComponent; the body is empty, so text
        /// changes do nothing.
        /// </summary>
        private void textBox14_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs the same merge steps as bitmapButton1, but walks the archive at the fixed path in
        /// fileRoot_s and takes its working folder and output archive from the fixed path in
        /// fileRoot_d. ExtractSdbFile1 and ExtractSdbFile2 still read the text boxes. Afterwards it
        /// writes a message to textBox14, empties the record, unit and ref data through Program's
        /// adapters and tables, and inserts two Ref rows.
        /// </summary>
        private void bitmapButton2_Click(object sender, EventArgs e)
        {
            string path, srcPath;

            srcPath = ExtractSdbFile1(false); // merge step 1, extracts the source backup
            // In full mode ExtractSdbFile2 extracts the REF, ULIST and PLACE files of the
            // textBox12 archive into its own folder and does not delete it.
            ExtractSdbFile2(false); // merge step 2, read the copied region

            string input, output;
            string fileRoot_s = @"E:\ZENVOVAN\SBS\3.Backupfiles\SBS-6500_Backup_KR13000000_2015-12-27.sdb";
            string fileRoot_d = @"E:\ZENVOVAN\SBS\3.Backupfiles\SBS-6500_Backup__2018-01-02.sdb";

            // file merge
            ZipFile zip1 = ZipFile.Read(fileRoot_s);
            int i = 0;

            try
            {
                foreach (ZipEntry item in zip1)
                {
                    i++;

                    // Instantiate and start the timing.
                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Reset();
                    stopWatch.Start();

                    using (MemoryStream memStr = new MemoryStream())
                    {
                        // merge one by one
                        item.Extract(memStr);
                        Payload = memStr.ToArray();

                        byte[] data;
                        // The folder is fileRoot_d with four taken off its character count: that
                        // many leading bytes of its byte form are copied and decoded as UTF-8.
                        int copylen = fileRoot_d.Length - 4; // delete string ".sdb"
                        data = new byte[copylen];
                        Buffer.BlockCopy(Util.StrToByteArray(fileRoot_d), 0, data, 0, copylen);
                        path = System.Text.Encoding.UTF8.GetString(data);

                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }

                        if (item.FileName == "REF.LZ4")
                        {
                            File.WriteAllBytes(path + "\\REF.LZ4", Payload); // REF.LZ4
                            Payload = null;
                            input = path + "\\REF.LZ4";
                            output = path + "\\REF.DAT";

                            if (LZ4Uncompress(input, output) != 0) return; // uncompress REF.DAT

                            // read SDB file common db and append
                            int size;
                            byte[] bytes, bytes1;
                            // Same REF merge as in bitmapButton1, reading the source REF.DAT from
                            // srcCommonPath.
                            FileStream fs = new FileStream(srcCommonPath + "\\REF.DAT", FileMode.Open, FileAccess.Read);
                            try
                            {
                                size = (int)fs.Length;
                                bytes = new byte[size];
                                int numBytesToRead = size;
                                int numBytesRead = 0;
                                while (numBytesToRead > 0)
                                {
                                    // Read may return anything from 0 to numBytesToRead.
                                    int n = fs.Read(bytes, numBytesRead, numBytesToRead);
                                    // The end of the file is reached.
                                    if (n == 0)
                                        break;
                                    numBytesRead += n;
                                    numBytesToRead -= n;
                                }
                                dNumSrcDB = 0;
                                for (int j = 0; j < 125; j++)
                                {
                                    byte b1 = bytes[3 + j];
                                    for (int k = 0; k < 8; k++)
                                    {
                                        if ((b1 & 0x80 >> k) != 0)
                                        {
                                            bSrcDB[j * 8 + k] = true;
                                            dNumSrcDB++;
                                        }
                                        else
                                            bSrcDB[j * 8 + k] = false;
                                    }
                                }
                            }
                            finally
                            {
                                fs.Close();
                            }

                            // read dest common db 
                            input = path + "\\REF.DAT";
                            FileStream fs1 = new FileStream(input, FileMode.Open, FileAccess.Read);
                            try
                            {
                                size = (int)fs1.Length;
                                bytes1 = new byte[size];
                                int numBytesToRead1 = size;
                                int numBytesRead1 = 0;
                                while (numBytesToRead1 > 0)
                                {
                                    // Read may return anything from 0 to numBytesToRead.
                                    int n = fs1.Read(bytes1, numBytesRead1, numBytesToRead1);
                                    // The end of the file is reached.
                                    if (n == 0)
                                        break;
                                    numBytesRead1 += n;
                                    numBytesToRead1 -= n;
                                }
                                dNumDestDB = 0;
                                for (int k = 0; k < 125; k++)
                                {
                                    byte b1 = bytes1[3 + k];
                                    for (int j = 0; j < 8; j++)
                                    {
                                        if ((b1 & 0x80 >> j) != 0)
                                        {
                                            bDestDB[k * 8 + j] = true;
                                            dNumDestDB++;
                                        }
                                        else
                                            bDestDB[k * 8 + j] = false;
                                    }
                                }

                                int dcount = 0;
                                int usedDestSeen = 0;
                                // Same slot mapping as in bitmapButton1: each used source slot is
                                // matched to an identical used destination slot, or else appended
                                // into the lowest free one.
                                for (int src = 0; src < 200; src++)
                                {
                                    if (bSrcDB[src])
                                    {
                                        dcount++;
                                        usedDestSeen = 0;
                                        for (int dst = 0; dst < 200; dst++)
                                        {
                                            if (bDestDB[dst])
                                            {
                                                usedDestSeen++;
                                                // check redundancy
                                                if (CompareByteArray(bytes, bytes1, 128 + 2048 * src, 128 + 2048 * dst, 2048))
                                                {
                                                    dModifiedDB[src] = dst;
                                                    break;
                                                }
                                            }

                                            if (dNumDestDB == usedDestSeen)
                                            {
                                                for (int freeSlot = 0; freeSlot < 200; freeSlot++)
                                                {
                                                    if (bDestDB[freeSlot] == false)
                                                    {
                                                        dModifiedDB[src] = freeSlot;
                                                        Array.Copy(bytes, 128 + 2048 * src, bytes1, 128 + 2048 * freeSlot, 2048);
                                                        bytes1[freeSlot / 8 + 3] |= (byte)(128 >> (freeSlot % 8));
                                                        bDestDB[freeSlot] = true;
                                                        dNumDestDB++;
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    if (dNumSrcDB == dcount)
                                    {
                                        break;
                                    }
                                }
                            }
                            finally
                            {
                                fs1.Close();
                            }

                            // Written back in place, as in bitmapButton1.
                            using (FileStream fs2 = new FileStream(input, FileMode.Open, FileAccess.Write))
                            {
                                fs2.Write(bytes1, 0, bytes1.Length);
                            }

                            input = path + "\\REF.DAT";
                            output = path + "\\REF.LZ4";

                            if (LZ4Compress(input, output) != 0) return; // compress REF.LZ4
                        }
                        else if (item.FileName == "ULIST.LZ4")
                        {
                            File.WriteAllBytes(path + "\\ULIST.LZ4", Payload); // ULIST.LZ4
                            Payload = null;
                            input = path + "\\ULIST.LZ4";
                            output = path + "\\ULIST.DAT";

                            if (LZ4Uncompress(input, output) != 0) return; // uncompress ULIST.DAT

                            // read source unit list
                            byte[] bytes;
                            FileStream fs = new FileStream(srcCommonPath + "\\ULIST.DAT",
                                FileMode.Open, FileAccess.Read);
                            try
                            {
                                int size = (int)fs.Length;
                                bytes = new byte[size];
                                int numBytesToRead = size;
                                int numBytesRead = 0;
                                while (numBytesToRead > 0)
                                {
                                    int n = fs.Read(bytes, numBytesRead, numBytesToRead);
                                    if (n == 0) break;
                                    numBytesRead += n;
                                    numBytesToRead -= n;
                                }
                            }
                            finally
                            {
                                fs.Close();
                            }

                            // read destination unit list and append 
                            byte[] bytes1;
                            input = path + "\\ULIST.DAT";
                            FileStream fs1 = new FileStream(input, FileMode.Open, FileAccess.Read);
                            try
                            {
                                int size1 = (int)fs1.Length;
                                bytes1 = new byte[size1];
                                int numBytesToRead1 = size1;
                                int numBytesRead1 = 0;
                                while (numBytesToRead1 > 0)
                                {
                                    int n = fs1.Read(bytes1, numBytesRead1, numBytesToRead1);
                                    if (n == 0) break;
                                    numBytesRead1 += n;
                                    numBytesToRead1 -= n;
                                }
                                // Same block copy of the selected records as in bitmapButton1,
                                // starting at record unitDestBeginUnit.
                                int srcOffset = 4 + 516 * unitNumBegin;
                                int copyLength = (unitNumEnd - unitNumBegin + 1) * 516;
                                int destOffset = 4 + 516 * unitDestBeginUnit; // Begin of destination unit
                                for (long l = 0; l < copyLength && destOffset + l < bytes1.Length; l++)
                                {
                                    bytes1[destOffset + l] = bytes[srcOffset + l];
                                }
                                // make a new DB list
                                int count = unitDestBeginUnit;
                                // Renumbers the DB references of the copied records exactly as in
                                // bitmapButton1.
                                for (int l = unitNumBegin; l <= unitNumEnd; l++)
                                {
                                    if (dSrcDB[l] != 0 && count < 250)
                                    {
                                        int new_DB_num = dModifiedDB[dSrcDB[l] - 1] + 1;

                                        int refOffset = 4 + 516 * (count + 1) - 4;
                                        bytes1[refOffset] = (byte)(new_DB_num & 0xFF);
                                        bytes1[refOffset + 1] = (byte)((new_DB_num >> 8) & 0xFF);
                                    }

                                    count++;
                                }
                            }
                            finally
                            {
                                fs1.Close();
                            }

                            input = path + "\\ULIST.DAT";
                            FileStream fs2 = new FileStream(input, FileMode.Open, FileAccess.Write);
                            try
                            {
                                fs2.Write(bytes1, 0, bytes1.Length);
                            }
                            finally
                            {
                                fs2.Close();
                            }

                            // Copies the PLACE files of the used units in the range, renumbered by
                            // position as in bitmapButton1.
                            int count2 = unitDestBeginUnit;
                            for (int l = unitNumBegin; l <= unitNumEnd; l++)
                            {
                                int srcUnit = l + 1;
                                int destUnit = count2 + 1;
                                string srcfile = srcCommonPath + "\\PLACE" + string.Format("{0:000}", srcUnit) + ".LZ4";
                                string desfile = destCommonPath + "\\PLACE" + string.Format("{0:000}", destUnit) + ".LZ4";
                                if (srcUnit <= 250 && destUnit <= 250)
                                {
                                    if (bSrcUnit[l]) File.Copy(srcfile, desfile, true);
                                }
                                else
                                {
                                    MessageBox.Show("There is no more place to merge. Please remove some units of the destinated back file.");
                                    break;
                                }
                                count2++;
                            }
                            input = path + "\\ULIST.DAT";
                            output = path + "\\ULIST.LZ4";

                            if (LZ4Compress(input, output) != 0) return; // compress ULIST.LZ4

                            // The merged archive replaces the file at fileRoot_d.
                            using (ZipOutputStream s = new ZipOutputStream(fileRoot_d))
                            {
                                // get the directory info
                                DirectoryInfo dii = new DirectoryInfo(path);
                                // and for each *.LZ4 file we find, in name order...
                                foreach (FileInfo fi in dii.GetFiles("*.LZ4").OrderBy(f => f.Name))
                                {
                                    // ...Add this file as an entry in the zipfile archive.
                                    s.PutNextEntry(fi.Name);

                                    using (FileStream fileStream = System.IO.File.Open(fi.FullName,
                                        FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                    {
                                        byte[] fileBytes = new byte[2048];
                                        int noOfBytesRead;
                                        while ((noOfBytesRead = fileStream.Read(fileBytes, 0, fileBytes.Length)) > 0)
                                        {
                                            s.Write(fileBytes, 0, noOfBytesRead);
                                        }
                                    }
                                }
                            }
                            Directory.Delete(path, true);
                        }
                        else
                        {
                            byte[] placenum = Util.StrToByteArray(item.FileName);
                            int place_p = (placenum[5] - 48) * 100 + (placenum[6] - 48) * 10 + (placenum[7] - 48);
                            string place = path + "\\PLACE" + string.Format("{0:000}", place_p) + ".LZ4";
                            destCommonPath = path;
                            File.WriteAllBytes(place, Payload);
                            Payload = null;
                        }
                    }
                    stopWatch.Stop();
                }
            }
            finally
            {
                if (zip1 != null) zip1.Dispose();
            }

            // Removes the source extraction folder once the walk is done.
            Directory.Delete(srcPath, true);
            // The message is shown once the archive walk finishes without an early return.
            textBox14.Text = string.Format("End of Test.2018!!");

            //*****************************************************//
            //**********   Start Generate Database ****************//
            //***************************************************//
            //     delete old db
            Program.recordAdapter.DeleteAll();
            // DeleteAll runs on the record, unit and ref adapters in that order, and the three
            // in-memory tables are cleared after it.
            Program.unitAdapter.DeleteAll();
            Program.refAdapter.DeleteAll();
            // clear dataset
            Program.refDataTable.Clear();
            Program.unitDataTable.Clear();
            Program.recordDataTable.Clear();

            //********* Make Database  ****************************************//
            Program.refDataTable = Program.refAdapter.GetData();

            // refDataTable has just been replaced by refAdapter.GetData(). numMake rows are built,
            // here 2, with Id 1 and 2 and Maker "test 1" and "test 2".
            int numMake = 2;
            for (int j = 0; j < numMake; j++)
            {
                // create datarow
                DataSet.RefRow row = Program.refDataTable.NewRefRow();

                row.Id = j+1;
                row.Maker = "test " + string.Format("{0}", j + 1);
                row.Model = "-";
                row.Type = "-";
                // BitConverter.GetBytes(0) on an int gives four zero bytes, so each of these Set
                // calls receives a 4-byte zero value.
                row.SetCapacity(BitConverter.GetBytes(0));
                row.SetVolt(BitConverter.GetBytes(0));
                row.SetImpedance(BitConverter.GetBytes(0));
                row.SetUpper2(BitConverter.GetBytes(0));
                row.SetUpper1(BitConverter.GetBytes(0));
                row.SetLower(BitConverter.GetBytes(0));
                row.SetNoImpe(true);
                row.SetCells(1);

                // add into table
                Program.refDataTable.AddRefRow(row);
                // Update runs after each added row, so each row is sent in its own call; after the
                // loop the table holds both rows.
                Program.refAdapter.Update(Program.refDataTable);
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing, then calls the base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls, applies their layout and text from the control's resources,
        /// and wires the handlers. button1 picks the source, button2 the destination, button3 the
        /// output path and the combo boxes the range; bitmapButton1 runs the merge and
        /// bitmapButton2 its fixed-path variant.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MergeDB));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBox12 = new System.Windows.Forms.TextBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.textBox11 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.textBox13 = new System.Windows.Forms.TextBox();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.textBox14 = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.button3 = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.textBox15 = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.bitmapButton2 = new BitmapButton();
            this.bitmapButton1 = new BitmapButton();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.pictureBox2);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.textBox12);
            this.groupBox1.Controls.Add(this.button2);
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Controls.Add(this.comboBox2);
            this.groupBox1.Controls.Add(this.textBox11);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.comboBox1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::BatteryLink.Properties.Resources.add_16;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // textBox12
            // 
            resources.ApplyResources(this.textBox12, "textBox12");
            this.textBox12.Name = "textBox12";
            this.textBox12.ReadOnly = true;
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // comboBox2
            // 
            this.comboBox2.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox2, "comboBox2");
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.SelectionChangeCommitted += new System.EventHandler(this.comboBox2_SelectionChangeCommitted);
            // 
            // textBox11
            // 
            resources.ApplyResources(this.textBox11, "textBox11");
            this.textBox11.Name = "textBox11";
            this.textBox11.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.SelectionChangeCommitted += new System.EventHandler(this.comboBox1_SelectionChangeCommitted);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // textBox13
            // 
            resources.ApplyResources(this.textBox13, "textBox13");
            this.textBox13.Name = "textBox13";
            this.textBox13.ReadOnly = true;
            // 
            // textBox14
            // 
            resources.ApplyResources(this.textBox14, "textBox14");
            this.textBox14.Name = "textBox14";
            this.textBox14.ReadOnly = true;
            this.textBox14.TextChanged += new System.EventHandler(this.textBox14_TextChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.button3);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.textBox15);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.button3.Name = "button3";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // textBox15
            // 
            resources.ApplyResources(this.textBox15, "textBox15");
            this.textBox15.Name = "textBox15";
            this.textBox15.ReadOnly = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::BatteryLink.Properties.Resources.DOWN16;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            // 
            // bitmapButton2
            // 
            this.bitmapButton2.BorderColor = System.Drawing.Color.DarkBlue;
            this.bitmapButton2.FocusRectangleEnabled = true;
            resources.ApplyResources(this.bitmapButton2, "bitmapButton2");
            this.bitmapButton2.ImageBorderColor = System.Drawing.Color.Chocolate;
            this.bitmapButton2.ImageBorderEnabled = true;
            this.bitmapButton2.ImageDropShadow = true;
            this.bitmapButton2.ImageFocused = null;
            this.bitmapButton2.ImageInactive = null;
            this.bitmapButton2.ImageMouseOver = null;
            this.bitmapButton2.ImageNormal = null;
            this.bitmapButton2.ImagePressed = null;
            this.bitmapButton2.InnerBorderColor = System.Drawing.Color.LightGray;
            this.bitmapButton2.InnerBorderColor_Focus = System.Drawing.Color.LightBlue;
            this.bitmapButton2.InnerBorderColor_MouseOver = System.Drawing.Color.Gold;
            this.bitmapButton2.Name = "bitmapButton2";
            this.bitmapButton2.OffsetPressedContent = true;
            this.bitmapButton2.StretchImage = false;
            this.bitmapButton2.TextDropShadow = true;
            this.bitmapButton2.UseVisualStyleBackColor = true;
            this.bitmapButton2.Click += new System.EventHandler(this.bitmapButton2_Click);
            // 
            // bitmapButton1
            // 
            this.bitmapButton1.BorderColor = System.Drawing.Color.DarkBlue;
            this.bitmapButton1.FocusRectangleEnabled = true;
            resources.ApplyResources(this.bitmapButton1, "bitmapButton1");
            this.bitmapButton1.ImageBorderColor = System.Drawing.Color.Chocolate;
            this.bitmapButton1.ImageBorderEnabled = true;
            this.bitmapButton1.ImageDropShadow = true;
            this.bitmapButton1.ImageFocused = null;
            this.bitmapButton1.ImageInactive = null;
            this.bitmapButton1.ImageMouseOver = null;
            this.bitmapButton1.ImageNormal = null;
            this.bitmapButton1.ImagePressed = null;
            this.bitmapButton1.InnerBorderColor = System.Drawing.Color.LightGray;
            this.bitmapButton1.InnerBorderColor_Focus = System.Drawing.Color.LightBlue;
            this.bitmapButton1.InnerBorderColor_MouseOver = System.Drawing.Color.Gold;
            this.bitmapButton1.Name = "bitmapButton1";
            this.bitmapButton1.OffsetPressedContent = true;
            this.bitmapButton1.StretchImage = false;
            this.bitmapButton1.TextDropShadow = true;
            this.bitmapButton1.UseVisualStyleBackColor = true;
            this.bitmapButton1.Click += new System.EventHandler(this.bitmapButton1_Click);
            // 
            // MergeDB
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.bitmapButton2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.textBox14);
            this.Controls.Add(this.textBox13);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.bitmapButton1);
            this.Name = "MergeDB";
            resources.ApplyResources(this, "$this");
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
