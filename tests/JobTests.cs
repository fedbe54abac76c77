/*
 * xUnit tests that drive the program's forms and protocol commands against the tester's files,
 * then check the results on screen, in the database and on disk. Most tests begin with
 * TestEnv.Start and read static state in Program (comm, main, the adapters, StopScreenMeasure).
 * The tests that set Program.main or StopScreenMeasure reset them afterwards. Private controls,
 * fields and handlers are reached by name through TestEnv.Field and TestEnv.Call, and worker
 * handlers are mostly called directly instead of through RunWorkerAsync. Tester files are written
 * and read through TesterMemory, and its AnsweringMessageBoxes answers the message boxes raised
 * inside its action and returns their texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using BatteryLink.Pannel;
using Xunit;

namespace BatteryLink.Tests
{
    /// <summary>
    /// Checks that after Start the link reports the tester's serial number, cell count and rotary
    /// keypad, and that readings reach the monitor chart of a live MainForm until the screen
    /// measurement is stopped.
    /// </summary>
    public class LinkTests
    {
        [Fact]
        public void TheLinkConnectsAndHandsEachReadingToTheMonitor()
        {
            // The asserts below expect Program.comm to be connected, with its serial number and
            // version set, once Start returns.
            TestEnv.Start();
            Assert.Equal("KR13000001", Program.comm.SerialNum);
            Assert.Equal(TesterMemory.Cells, Program.numofCell);
            Assert.Equal(Remote.KeyPad.Rotary, Program.comm.Version.KeyVersion);

            using (MainForm main = new MainForm())
            {
                // Reading Handle creates the form's window without showing it; the local itself is
                // not used.
                IntPtr handle = main.Handle;
                // The readings are checked on this form's monitorChart1, so Program.main points at
                // it before the wait and is cleared in the finally block.
                Program.main = main;
                // A reading may still sit in the monitor's private buffer, not yet moved into the
                // chart by its timer, so every count below adds both.
                var buffer = TestEnv.Field<System.Collections.Generic.List<MeterData>>(main.monitorChart1, "buffer");
                Chart chart = TestEnv.Field<Chart>(main.monitorChart1, "chart1");
                Assert.True(TestEnv.WaitFor(() => chart.Series["Volt"].Points.Count + buffer.Count > 0), "no reading arrived");
                // The first reading is taken from the chart if a point is plotted, else from the
                // buffer, and either way its voltage must be 12.6 to three decimals.
                DataPoint first = chart.Series["Volt"].Points.Count > 0 ? chart.Series["Volt"].Points[0] : null;
                MeterData reading = first == null ? buffer[0] : null;
                Assert.Equal(12.6, first != null ? first.YValues[0] : reading.volt.ValueToFloat(), 3);

                // No readings are asked while a transfer has stopped the screen measurement.
                Program.StopScreenMeasure = true;
                try
                {
                    // WaitFor with a condition that is never true only waits out its timeout;
                    // these 1.2 s let a reading already under way arrive before the baseline count
                    // is taken.
                    TestEnv.WaitFor(() => false, 1200);
                    int count = chart.Series["Volt"].Points.Count + buffer.Count;
                    // During the next 2.5 s the total of plotted and buffered readings must not
                    // grow.
                    TestEnv.WaitFor(() => false, 2500);
                    Assert.Equal(count, chart.Series["Volt"].Points.Count + buffer.Count);
                }
                finally
                {
                    // Reset even when an assert fails, because later tests read the same statics.
                    Program.StopScreenMeasure = false;
                    Program.main = null;
                }
            }
        }
    }

    /// <summary>
    /// Drives MonitorChart in a shown form and calls its private timer tick by hand, so the number
    /// of plotted points follows the number of ticks exactly.
    /// </summary>
    public class MonitorTests
    {
        /// <summary>
        /// Builds a MeterData from raw bytes: a leading int 0, then resistance, voltage, current
        /// and temperature values written by TestEnv.Raw. A voltCount of 121 reads back as 12.1 V,
        /// as the assert on the last point shows. Time is set after construction.
        /// </summary>
        private static MeterData Reading(DateTime time, uint voltCount)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(0);
            w.Write(TestEnv.Raw(4500, 3, 0, DEFINE.UNIT_FACTOR_MILLI, DEFINE.UNIT_OHM));
            w.Write(TestEnv.Raw(voltCount, 1, 0, DEFINE.UNIT_FACTOR_NONE, DEFINE.UNIT_VOLT));
            w.Write(TestEnv.Raw(15, 1, 0, DEFINE.UNIT_FACTOR_NONE, DEFINE.UNIT_AMPERE));
            w.Write(TestEnv.Raw(250, 1, 0, DEFINE.UNIT_FACTOR_NONE, DEFINE.UNIT_CELSIUS));
            MeterData data = new MeterData(ms.ToArray());
            data.Time = time;
            return data;
        }

        /// <summary>
        /// Invalidate asks for a repaint. The method waits up to 5 s until HitTest finds the named
        /// legend item, then calls the private MouseDown handler with a left click at that point.
        /// </summary>
        private static void Click(Chart chart, MonitorChart monitor, string name)
        {
            Point at = Point.Empty;
            chart.Invalidate();
            // The assignment inside the lambda keeps the found point for the click below.
            Assert.True(TestEnv.WaitFor(() => (at = Find(chart, name)) != Point.Empty, 5000), "no legend item " + name);
            TestEnv.Call(monitor, "chart1_MouseDown", chart, new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
        }

        /// <summary>
        /// Scans only the top 80 pixels, every second pixel in each direction, so the legend must
        /// lie in that band. Point.Empty means the item was not found.
        /// </summary>
        private static Point Find(Chart chart, string name)
        {
            for (int y = 0; y < 80; y += 2)
            {
                for (int x = 0; x < chart.Width; x += 2)
                {
                    HitTestResult hit = chart.HitTest(x, y);
                    if (hit != null && hit.Object is LegendItem && ((LegendItem)hit.Object).Name == name)
                        return new Point(x, y);
                }
            }
            return Point.Empty;
        }

        [Fact]
        public void EachTickPlotsOneReadingAndTheLatestWindowPinsTheView()
        {
            using (Form form = new Form())
            {
                MonitorChart monitor = new MonitorChart();
                monitor.Dock = DockStyle.Fill;
                form.ClientSize = new Size(766, 490);
                form.Controls.Add(monitor);
                form.Show();
                Chart chart = TestEnv.Field<Chart>(monitor, "chart1");
                ZoomBar zoom = TestEnv.Field<ZoomBar>(monitor, "zoomBar1");
                TestEnv.Field<CheckBox>(monitor, "checkBox2").Checked = true;

                DateTime start = new DateTime(2026, 1, 1, 12, 0, 0);
                // The first two readings are queued before the first tick; the time starts at the first.
                for (int s = 0; s <= 25; s++)
                {
                    // Even s gives a count of 120 and odd s gives 121, so s = 0 to 25 plots 13
                    // readings of 12.0 V and 13 of 12.1 V.
                    monitor.AddPoint(Reading(start.AddSeconds(s), (uint)(120 + s % 2)));
                    if (s > 0)
                        TestEnv.Call(monitor, "pointAddTimer_Tick", null, EventArgs.Empty);
                }
                // The loop ticks 25 times, for s = 1 to 25, and this last tick plots the reading
                // queued at s = 25, so 26 ticks plot all 26 readings.
                TestEnv.Call(monitor, "pointAddTimer_Tick", null, EventArgs.Empty);

                Assert.Equal(26, chart.Series["Volt"].Points.Count);
                // X is seconds since the first reading, 0 for s = 0 and 25 for s = 25, while Tag
                // keeps the reading's own time.
                Assert.Equal(0, chart.Series["Volt"].Points[0].XValue);
                Assert.Equal(25, chart.Series["Volt"].Points[25].XValue);
                Assert.Equal(12.1, chart.Series["Volt"].Points[25].YValues[0], 3);
                Assert.Equal(start.AddSeconds(25), chart.Series["Volt"].Points[25].Tag);
                // The view covers the latest 10 seconds, 15 to 25, both on the zoom bar and on the
                // Volt area's X axis.
                Assert.Equal(15, zoom.ViewStartValue);
                Assert.Equal(25, zoom.ViewEndValue);
                Assert.Equal(15, chart.ChartAreas["Volt"].AxisX.ScaleView.ViewMinimum);
                // The mean line sits at the mean of 13 readings of 12.0 V and 13 of 12.1 V.
                Assert.Equal(12.05, chart.ChartAreas["Volt"].AxisY.StripLines[0].IntervalOffset, 3);

                // Order matters here. The Volt item hides the Volt series and its area, the VA
                // item turns Volt back on in the AllVoCu area shown by ALL2, and the Setting item
                // opens panel1.
                Click(chart, monitor, "Volt");
                Assert.False(chart.Series["Volt"].Enabled);
                Assert.False(chart.ChartAreas["Volt"].Visible);
                Click(chart, monitor, "VA");
                Assert.True(chart.Series["Volt"].Enabled);
                Assert.Equal("AllVoCu", chart.Series["Volt"].ChartArea);
                Assert.True(chart.ChartAreas["ALL2"].Visible);
                Click(chart, monitor, "Setting");
                Assert.True(TestEnv.Field<Panel>(monitor, "panel1").Visible);

                // While an export runs no reading is plotted, and its failure is shown. With no path
                // chosen it fails before it reaches the workbook, which Mono has no OleDb for.
                BackgroundWorker save = TestEnv.Field<BackgroundWorker>(monitor, "backgroundWorker1");
                // Exactly one box, the export's error, is expected. The worker runs on its own
                // thread while the tick below happens.
                var texts = TesterMemory.AnsweringMessageBoxes(DialogResult.OK, () =>
                {
                    save.RunWorkerAsync();
                    // The reading added during the export stays queued, and the tick leaves the
                    // count at 26.
                    monitor.AddPoint(Reading(start.AddSeconds(40), 120));
                    TestEnv.Call(monitor, "pointAddTimer_Tick", null, EventArgs.Empty);
                    Assert.Equal(26, chart.Series["Volt"].Points.Count);
                    // Waits for the export to end, so that its error box is raised inside
                    // AnsweringMessageBoxes.
                    Assert.True(TestEnv.WaitFor(() => !save.IsBusy));
                });
                Assert.Single(texts);
                // The first tick after the export plots the queued reading, bringing the count to
                // 27.
                TestEnv.Call(monitor, "pointAddTimer_Tick", null, EventArgs.Empty);
                Assert.Equal(27, chart.Series["Volt"].Points.Count);
                // After a pause the mean is still that of the readings: (13 x 12.0 + 13 x 12.1 + 12.0) / 27.
                Assert.Equal(12.0481, chart.ChartAreas["Volt"].AxisY.StripLines[0].IntervalOffset, 3);
            }
        }
    }

    public class SlotDownloadTests
    {
        /// <summary>
        /// Read again after each download, so the count reflects only what the last download left
        /// for that unit.
        /// </summary>
        private static int RecordsOf(int unit)
        {
            return Program.recordAdapter.GetData().Count(r => (int)r["Unit"] == unit);
        }

        [Fact]
        public void ADownloadedSlotFileReplacesTheUnitsRecords()
        {
            TestEnv.Start();
            // Writes units 2 and 5, each naming reference 1. The unit file is fetched first so
            // that Program.unitDataTable lists both units before unit 5's slot file is asked for.
            TesterMemory.Write(new[] { 2, 5 }, new[] { 1 }, r => "");
            Program.comm.AddCommand(1000, new ProtocolSendUnitFile());
            // The asserts wait on WaitIdle so that the queued command has run before they read its
            // results.
            TestEnv.WaitIdle();
            Assert.Equal(new[] { 2, 5 }, Program.unitDataTable.Select(u => u.Id).ToArray());

            Program.comm.AddCommand(1000, new ProtocolSendSlotFile(5));
            TestEnv.WaitIdle();
            // Each unit as written holds two slots, giving 2 × Cells records for unit 5.
            Assert.Equal(2 * TesterMemory.Cells, RecordsOf(5));
            // The record for unit 5, cell 2, slot 2 carries state 2, 12.51 V, and a time 800000060
            // seconds after 2000-01-01.
            DataSet.RecordRow record = Program.recordAdapter.GetData().First(r => (int)r["Unit"] == 5 && (int)r["Cell"] == 2 && (int)r["Slot"] == 2);
            Assert.Equal(2, (int)record["State"]);
            Assert.Equal(12.51, (double)record["Volt"], 3);
            Assert.Equal(new DateTime(2000, 1, 1).AddSeconds(800000060), (DateTime)record["Time"]);
            Assert.Equal("Downloaded", Program.unitAdapter.GetData().FindById(5).Download);
            // The downloaded file is also kept in comm.DataPath, byte for byte as on the tester.
            Assert.Equal(TesterMemory.Read("PLACE005.DAT"), File.ReadAllBytes(Path.Combine(Program.comm.DataPath, "PLACE005.DAT")));

            // SlotFile(5, 1) holds a single slot. After this second download unit 5 has Cells
            // records, not 3 × Cells, so the old records are replaced rather than added to.
            File.WriteAllBytes(TesterMemory.FileOf("PLACE005.DAT"), TesterMemory.SlotFile(5, 1));
            Program.comm.AddCommand(1000, new ProtocolSendSlotFile(5));
            TestEnv.WaitIdle();
            Assert.Equal(TesterMemory.Cells, RecordsOf(5));
        }
    }

    public class BackupRestoreTests
    {
        /// <summary>
        /// Runs a backup to file by calling the BackupWorker's DoWork handler directly with that
        /// worker as sender, then checks the success text. It then clears
        /// Program.StopScreenMeasure, and it returns file so that callers can chain it.
        /// </summary>
        public static string MakeBackup(string file)
        {
            using (Backup backup = new Backup())
            {
                IntPtr handle = backup.Handle;
                TestEnv.Field<TextBox>(backup, "textBox1").Text = file;
                BackgroundWorker worker = TestEnv.Field<BackgroundWorker>(backup, "BackupWorker");
                TestEnv.Call(backup, "BackupWorker_DoWork", worker, new DoWorkEventArgs(null));
                Assert.Equal("Backup successfully completed.", TestEnv.Field<string>(backup, "backupResult"));
                Program.StopScreenMeasure = false;
            }
            return file;
        }

        [Fact]
        public void ABackupHoldsEveryFileAndRestoringItRebuildsTheTester()
        {
            TestEnv.Start();
            // Writes units 1 to 3, naming references 1 and 2 in turn.
            TesterMemory.Write(new[] { 1, 2, 3 }, new[] { 1, 2 }, r => "");
            string[] names = { "REF", "ULIST", "PLACE001", "PLACE002", "PLACE003" };
            // Keeps every file's bytes so that the restored files can be compared with them.
            var before = names.ToDictionary(n => n, n => TesterMemory.Read(n + ".DAT"));

            string sdb = MakeBackup(Path.Combine(TestEnv.Root, "backup.sdb"));
            // The archive stores each .DAT file as an .LZ4 entry.
            using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(sdb))
                Assert.Equal(new[] { "PLACE001.LZ4", "PLACE002.LZ4", "PLACE003.LZ4", "REF.LZ4", "ULIST.LZ4" }, zip.EntryFileNames.ToArray());
            // The backup also fills the database with 3 units × 2 slots × Cells records.
            Assert.Equal(3 * 2 * TesterMemory.Cells, Program.recordAdapter.GetData().Count(r => (int)r["Unit"] <= 3));

            // Clear empties the tester, so the restore must write every file again.
            TesterMemory.Clear();
            using (Backup backup = new Backup())
            {
                IntPtr handle = backup.Handle;
                TestEnv.Field<TextBox>(backup, "textBox2").Text = sdb;
                BackgroundWorker worker = TestEnv.Field<BackgroundWorker>(backup, "RestoreWorker");
                // DoWork and then the completed handler, given no error, show the success message.
                TestEnv.Call(backup, "RestoreWorker_DoWork", worker, new DoWorkEventArgs(null));
                var texts = TesterMemory.AnsweringMessageBoxes(DialogResult.OK,
                    () => TestEnv.Call(backup, "RestoreWorker_RunWorkerCompleted", worker, new RunWorkerCompletedEventArgs(null, null, false)));
                Assert.StartsWith("Data transfer successfully completed", texts.Single());

                // A broken archive shows its error, not the earlier success.
                TestEnv.Start();
                TestEnv.Field<TextBox>(backup, "textBox2").Text = Path.Combine(TestEnv.Root, "broken.sdb");
                File.WriteAllBytes(TestEnv.Field<TextBox>(backup, "textBox2").Text, new byte[] { 1, 2, 3, 4 });
                // Call surfaces the handler's exception inside TargetInvocationException. Its
                // InnerException is passed on as the Error that the completed handler shows.
                Exception error = Assert.Throws<TargetInvocationException>(() => TestEnv.Call(backup, "RestoreWorker_DoWork", worker, new DoWorkEventArgs(null))).InnerException;
                texts = TesterMemory.AnsweringMessageBoxes(DialogResult.OK,
                    () => TestEnv.Call(backup, "RestoreWorker_RunWorkerCompleted", worker, new RunWorkerCompletedEventArgs(null, error, false)));
                Assert.Equal(new[] { error.Message }, texts);
            }
            // After the restore every file must match the bytes kept before the backup.
            TestEnv.Start();
            foreach (string n in names)
                Assert.Equal(before[n], TesterMemory.Read(n + ".DAT"));

            // A second backup, of units 1 and 2, takes none of the files that the first one wrote.
            TesterMemory.Write(new[] { 1, 2 }, new[] { 1, 2 }, r => "");
            // Only units 1 and 2 exist now, so the second archive has four entries.
            using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(MakeBackup(Path.Combine(TestEnv.Root, "second.sdb"))))
                Assert.Equal(new[] { "PLACE001.LZ4", "PLACE002.LZ4", "REF.LZ4", "ULIST.LZ4" }, zip.EntryFileNames.ToArray());
        }

        [Fact]
        public void ABackupNeedsADestinationAndATesterAndStopsWhenCanceled()
        {
            TestEnv.Start();
            using (Backup backup = new Backup())
            {
                IntPtr handle = backup.Handle;
                // With no destination typed, the click only shows a message.
                var texts = TesterMemory.AnsweringMessageBoxes(DialogResult.OK, () => TestEnv.Call(backup, "buttonBackup_Click", null, EventArgs.Empty));
                Assert.Equal(new[] { "Please set destination." }, texts);

                BackgroundWorker worker = TestEnv.Field<BackgroundWorker>(backup, "BackupWorker");
                // CancelAsync before DoWork leaves CancellationPending set, so the run ends at
                // once with the cancel text.
                worker.CancelAsync();
                TestEnv.Call(backup, "BackupWorker_DoWork", worker, new DoWorkEventArgs(null));
                Assert.Equal("Backup was canceled by the user.", TestEnv.Field<string>(backup, "backupResult"));

                // A run that throws, here on a destination folder that is gone, shows its error.
                TestEnv.Field<TextBox>(backup, "textBox1").Text = Path.Combine(TestEnv.Root, "gone", "backup.sdb");
                // A new worker is used because the form's worker still has CancellationPending
                // set, which would end the run as canceled instead of failing on the missing
                // folder.
                worker = new BackgroundWorker { WorkerReportsProgress = true };
                Exception error = Assert.Throws<TargetInvocationException>(() => TestEnv.Call(backup, "BackupWorker_DoWork", worker, new DoWorkEventArgs(null))).InnerException;
                texts = TesterMemory.AnsweringMessageBoxes(DialogResult.OK,
                    () => TestEnv.Call(backup, "BackupWorker_RunWorkerCompleted", worker, new RunWorkerCompletedEventArgs(null, error, false)));
                Assert.Equal(new[] { error.Message }, texts);
            }

            // With BATTERY_TESTER_DIR empty and the link disconnected, the form shows Not Found
            // and a backup asks the user to check the connection. The variable is restored in
            // finally, and Start runs again afterwards.
            Environment.SetEnvironmentVariable("BATTERY_TESTER_DIR", "");
            try
            {
                Program.comm.Disconnect();
                using (Backup backup = new Backup())
                {
                    IntPtr handle = backup.Handle;
                    Assert.Equal("Not Found.", TestEnv.Field<Label>(backup, "label7").Text);
                    TestEnv.Field<TextBox>(backup, "textBox1").Text = Path.Combine(TestEnv.Root, "none.sdb");
                    var texts = TesterMemory.AnsweringMessageBoxes(DialogResult.OK, () => TestEnv.Call(backup, "buttonBackup_Click", null, EventArgs.Empty));
                    Assert.Equal(new[] { "Check the connection and try again." }, texts);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("BATTERY_TESTER_DIR", TestEnv.Tester);
            }
            TestEnv.Start();
        }
    }

    public class MergeTests
    {
        /// <summary>
        /// SelectionChangeCommitted is raised only by a user's choice, not by setting SelectedIndex
        /// in code, so the handler is called by hand after the index is set.
        /// </summary>
        private static void Choose(MergeDB merge, string combo, string handler, int index)
        {
            ComboBox box = TestEnv.Field<ComboBox>(merge, combo);
            box.SelectedIndex = index;
            TestEnv.Call(merge, handler, box, EventArgs.Empty);
        }

        /// <summary>
        /// Merges the source strings chosen as from and to (indices in strings, the list the
        /// panel shows for the source) into the destination; returns the output's entries.
        /// </summary>
        private static Dictionary<string, byte[]> Merge(string source, string destination, string[] strings, int from, int to)
        {
            // Each merge writes to its own new file, and the name holds a non-ASCII character.
            string output = Path.Combine(TestEnv.Root, "merged-ü-" + Guid.NewGuid().ToString("N") + ".sdb");
            using (MergeDB merge = new MergeDB())
            {
                TestEnv.Field<TextBox>(merge, "textBox11").Text = source;
                // ExtractSdbFile1 returns the source path without its last four characters, the
                // .sdb extension.
                Assert.Equal(source.Substring(0, source.Length - 4), TestEnv.Call(merge, "ExtractSdbFile1", true));
                // bSrcUnit marks which of the 250 units the source holds, and unit i + 1 is listed
                // as STRING i + 1, so strings must name exactly the units present.
                bool[] units = TestEnv.Field<bool[]>(merge, "bSrcUnit");
                Assert.Equal(strings, Enumerable.Range(0, 250).Where(i => units[i]).Select(i => "STRING " + (i + 1)).ToArray());
                // The combo is filled here with strings, which makes from and to indices into that
                // list.
                TestEnv.Field<ComboBox>(merge, "comboBox1").Items.AddRange(strings);
                Choose(merge, "comboBox1", "comboBox1_SelectionChangeCommitted", from);
                Choose(merge, "comboBox2", "comboBox2_SelectionChangeCommitted", to);
                TestEnv.Field<TextBox>(merge, "textBox12").Text = destination;
                TestEnv.Call(merge, "ExtractSdbFile2", true);
                TestEnv.Field<TextBox>(merge, "textBox15").Text = output;
                TestEnv.Call(merge, "bitmapButton1_Click", null, EventArgs.Empty);
                // The merge ends by showing Done!! in textBox13.
                Assert.Equal("Done!!", TestEnv.Field<TextBox>(merge, "textBox13").Text);
            }
            // Unpack returns the output's entries keyed by file name without extension, such as
            // PLACE001.
            return TesterMemory.Unpack(output);
        }

        /// <summary>
        /// Backs up source units naming sourceRefs in turn, and a destination of units 1 and 2
        /// naming destinationRefs; reference 1 is the same in both backups, the others are not.
        /// </summary>
        private static string[] Backups(int[] sourceUnits, int[] sourceRefs, int[] destinationRefs)
        {
            TesterMemory.Write(sourceUnits, sourceRefs, r => r == 1 ? "shared" : "source");
            string source = BackupRestoreTests.MakeBackup(Path.Combine(TestEnv.Root, "source-ü-" + Guid.NewGuid().ToString("N") + ".sdb"));
            TesterMemory.Write(new[] { 1, 2 }, destinationRefs, r => r == 1 ? "shared" : "destination");
            return new[] { source, BackupRestoreTests.MakeBackup(Path.Combine(TestEnv.Root, "destination-" + Guid.NewGuid().ToString("N") + ".sdb")) };
        }

        [Fact]
        public void TheChosenSourceStringsAreAppendedWithTheirReferencesMapped()
        {
            TestEnv.Start();
            string[] backups = Backups(new[] { 1, 2, 3 }, new[] { 1, 2 }, new[] { 1, 2 });
            var files = Merge(backups[0], backups[1], new[] { "STRING 1", "STRING 2", "STRING 3" }, 0, 1);

            // The destination's units 1 and 2 plus the two chosen source units give PLACE001 to
            // PLACE004.
            Assert.Equal(new[] { "PLACE001", "PLACE002", "PLACE003", "PLACE004", "REF", "ULIST" }, files.Keys.OrderBy(k => k).ToArray());
            byte[] list = files["ULIST"];
            // The appended units keep their source names, and unit 5 stays empty.
            Assert.Equal(new[] { "UNIT 1", "UNIT 2", "UNIT 1", "UNIT 2", "" }, Enumerable.Range(1, 5).Select(u => TesterMemory.UnitName(list, u)).ToArray());
            // The shared reference is reused; the other one takes the first free entry, 3.
            Assert.Equal(new[] { 1, 2, 1, 3 }, Enumerable.Range(1, 4).Select(u => TesterMemory.UnitReference(list, u)).ToArray());
            byte[] reference = files["REF"];
            Assert.Equal(new[] { "REF 1 shared", "REF 2 destination", "REF 2 source" }, Enumerable.Range(1, 3).Select(r => TesterMemory.RefText(reference, r)).ToArray());
            // Only three references are in use, so entry 4 stays free.
            Assert.False(TesterMemory.RefInUse(reference, 4));
            // Source unit 2's slot file is copied unchanged under its new number, 4.
            Assert.Equal(TesterMemory.SlotFile(2, 2), files["PLACE004"]);

            // A source whose units have a gap: STRING 3 is unit 3, not the list's second unit.
            backups = Backups(new[] { 1, 3 }, new[] { 1, 2 }, new[] { 1, 2 });
            files = Merge(backups[0], backups[1], new[] { "STRING 1", "STRING 3" }, 1, 1);
            Assert.Equal(new[] { "PLACE001", "PLACE002", "PLACE003", "REF", "ULIST" }, files.Keys.OrderBy(k => k).ToArray());
            Assert.Equal("UNIT 3", TesterMemory.UnitName(files["ULIST"], 3));
            Assert.Equal(3, TesterMemory.UnitReference(files["ULIST"], 3));
            Assert.Equal(TesterMemory.SlotFile(3, 2), files["PLACE003"]);

            // A range over that gap keeps the deleted unit's record empty and gives it no file.
            files = Merge(backups[0], backups[1], new[] { "STRING 1", "STRING 3" }, 0, 1);
            Assert.Equal(new[] { "PLACE001", "PLACE002", "PLACE003", "PLACE005", "REF", "ULIST" }, files.Keys.OrderBy(k => k).ToArray());
            Assert.Equal(new[] { "UNIT 1", "", "UNIT 3" }, Enumerable.Range(3, 3).Select(u => TesterMemory.UnitName(files["ULIST"], u)).ToArray());
            Assert.Equal(TesterMemory.SlotFile(1, 2), files["PLACE003"]);
            Assert.Equal(TesterMemory.SlotFile(3, 2), files["PLACE005"]);

            // Two source references that the destination lacks each take their own free entry.
            backups = Backups(new[] { 1, 2, 3 }, new[] { 1, 2, 4 }, new[] { 1, 3 });
            files = Merge(backups[0], backups[1], new[] { "STRING 1", "STRING 2", "STRING 3" }, 0, 2);
            Assert.Equal(new[] { 1, 2, 4 }, Enumerable.Range(3, 3).Select(u => TesterMemory.UnitReference(files["ULIST"], u)).ToArray());
            Assert.Equal(new[] { "REF 1 shared", "REF 2 source", "REF 3 destination", "REF 4 source" }, Enumerable.Range(1, 4).Select(r => TesterMemory.RefText(files["REF"], r)).ToArray());

            // A destination whose last unit is 249 takes one more string, then has no more place.
            TesterMemory.Write(new[] { 249 }, new[] { 1 }, r => "shared");
            string full = BackupRestoreTests.MakeBackup(Path.Combine(TestEnv.Root, "full.sdb"));
            // Appending starts after the destination's last unit, so only source unit 1 fits, at
            // 250. The no-more-place box is answered, and the merge still writes its output, which
            // files receives inside the lambda.
            var texts = TesterMemory.AnsweringMessageBoxes(DialogResult.OK, () => files = Merge(backups[0], full, new[] { "STRING 1", "STRING 2", "STRING 3" }, 0, 2));
            Assert.Equal(new[] { "There is no more place to merge. Please remove some units of the destinated back file." }, texts);
            Assert.Equal("UNIT 1", TesterMemory.UnitName(files["ULIST"], 250));
            Assert.Equal(TesterMemory.SlotFile(1, 2), files["PLACE250"]);
        }
    }

    public class LoggerTests
    {
        /// <summary>
        /// Writes LOGnn.DAT for a slot: six time bytes, a ushort interval of 60 s, a ushort count,
        /// then four values per reading. Reading i has 126 + i, so reading 2 reads 12.8 V. The time
        /// bytes give 09:30 on 2026-12-01, and reading 2 falls two intervals later, at 09:32.
        /// </summary>
        private static void WriteLog(int slot, int readings)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(new byte[] { 26, 12, 1, 9, 30, 0 });
            w.Write((ushort)60);
            w.Write((ushort)readings);
            for (int i = 0; i < readings; i++)
            {
                w.Write(TestEnv.Raw(4500, 3, 0, DEFINE.UNIT_FACTOR_MILLI, DEFINE.UNIT_OHM));
                w.Write(TestEnv.Raw((uint)(126 + i), 1, 0, DEFINE.UNIT_FACTOR_NONE, DEFINE.UNIT_VOLT));
                w.Write(TestEnv.Raw(15, 1, 0, DEFINE.UNIT_FACTOR_NONE, DEFINE.UNIT_AMPERE));
                w.Write(TestEnv.Raw(250, 1, 0, DEFINE.UNIT_FACTOR_NONE, DEFINE.UNIT_CELSIUS));
            }
            File.WriteAllBytes(TesterMemory.FileOf(string.Format("LOG{0:00}.DAT", slot)), ms.ToArray());
        }

        [Fact]
        public void TheLoggerTabListsShowsDeletesAndClearsSlots()
        {
            TestEnv.Start();
            TesterMemory.Clear();
            WriteLog(2, 3);
            WriteLog(7, 5);
            using (MainForm main = new MainForm())
            {
                IntPtr handle = main.Handle;
                Program.main = main;
                try
                {
                    LoggerPannel logger = main.loggerPannel1;
                    ListBox slots = TestEnv.Field<ListBox>(logger, "listSlots");
                    ListView data = TestEnv.Field<ListView>(logger, "listData");
                    TestEnv.Call(logger, "RequestList");
                    // RequestList fills listSlots asynchronously, so the test waits for both
                    // slots, 2 and 7.
                    Assert.True(TestEnv.WaitFor(() => slots.Items.Count == 2));
                    Assert.Equal(new object[] { 2, 7 }, slots.Items.Cast<object>().ToArray());

                    // Selecting slot 2 loads its three readings into listData.
                    slots.SelectedIndex = 0;
                    Assert.True(TestEnv.WaitFor(() => data.Items.Count == 3));
                    Assert.Contains("3 readings", TestEnv.Field<Label>(logger, "labelHeader").Text);
                    Assert.Equal("12.8V", data.Items[2].SubItems[3].Text);
                    Assert.Equal(new DateTime(2026, 12, 1, 9, 32, 0).ToString(), data.Items[2].SubItems[1].Text);

                    // Delete removes the selected slot, 2, leaving only 7.
                    TestEnv.Call(logger, "buttonDelete_Click", null, EventArgs.Empty);
                    Assert.True(TestEnv.WaitFor(() => slots.Items.Count == 1));
                    Assert.Equal(7, slots.Items[0]);
                    // Clear empties the list and removes LOG07.DAT from the tester.
                    TestEnv.Call(logger, "buttonClear_Click", null, EventArgs.Empty);
                    Assert.True(TestEnv.WaitFor(() => slots.Items.Count == 0));
                    Assert.False(File.Exists(TesterMemory.FileOf("LOG07.DAT")));
                }
                finally
                {
                    Program.main = null;
                }
            }
        }
    }

    public class RemoteTests
    {
        [Fact]
        public void EachStepOfTheDialGoesToTheTesterAsAKey()
        {
            TestEnv.Start();
            // The log is deleted first so that it holds only the keys of this test.
            File.Delete(TesterMemory.FileOf("KEYS.LOG"));
            using (Remote remote = new Remote())
            {
                wheel dial = remote.Controls.OfType<wheel>().Single();
                dial.RotateClockwise();
                dial.RotateCounterclockwise();
                TestEnv.WaitIdle();
            }
            // A clockwise step sends 0x4000 and a counterclockwise step sends 0x2000, in that
            // order.
            Assert.Equal(new[] { "0x4000", "0x2000" }, File.ReadAllLines(TesterMemory.FileOf("KEYS.LOG")));
        }
    }

    public class DeviceRequestTests
    {
        [Fact]
        public void UnitRequestsEditDeleteAndClearTheTestersUnits()
        {
            TestEnv.Start();
            TesterMemory.Write(new[] { 1, 2, 3 }, new[] { 1 }, r => "");
            DataSet.UnitRow row = new DataSet.UnitDataTable().NewUnitRow();
            row.Id = 2;
            // Byte 5 of the record is the digit in the name UNIT 2, so writing X there renames the
            // unit UNIT X.
            row.RawData = TesterMemory.UnitRecord(2, 1);
            row.RawData[5] = (byte)'X';
            // The four commands are queued in order and run before WaitIdle returns.
            Program.comm.AddCommand(1000, new ProtocolUnitEdit(row));
            Program.comm.AddCommand(1000, new ProtocolDelUnit(3));
            Program.comm.AddCommand(1000, new ProtocolClearUnit(1));
            Program.comm.AddCommand(1000, new ProtocolDelSlot(2, 1, 2));
            TestEnv.WaitIdle();

            byte[] list = TesterMemory.Read("ULIST.DAT");
            Assert.Equal("UNIT X", TesterMemory.UnitName(list, 2));
            // Deleting unit 3 empties its name and removes its slot file, while clearing unit 1
            // keeps its file but zeroes every byte after the first five.
            Assert.Equal("", TesterMemory.UnitName(list, 3));
            Assert.False(File.Exists(TesterMemory.FileOf("PLACE003.DAT")));
            Assert.True(TesterMemory.Read("PLACE001.DAT").Skip(5).All(b => b == 0));
            // In unit 2's file the byte at 6 is cleared while the byte at 5 remains.
            byte[] slots = TesterMemory.Read("PLACE002.DAT");
            Assert.Equal(0, slots[5 + 1]);
            Assert.NotEqual(0, slots[5 + 0]);
        }

        [Fact]
        public void DeletingAReferenceFreesItsEntry()
        {
            TestEnv.Start();
            TesterMemory.Write(new[] { 1 }, new[] { 1, 2 }, r => "");
            // Deleting reference 2 frees that entry and empties its text, and reference 1 stays in
            // use.
            Program.comm.AddCommand(1000, new ProtocolDelRef(2));
            TestEnv.WaitIdle();

            byte[] reference = TesterMemory.Read("REF.DAT");
            Assert.True(TesterMemory.RefInUse(reference, 1));
            Assert.False(TesterMemory.RefInUse(reference, 2));
            Assert.Equal("", TesterMemory.RefText(reference, 2));
        }
    }
}
