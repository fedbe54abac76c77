/*
 * Backs up a connected device to a single .sdb archive and restores one back to it, each operation
 * running on its own BackgroundWorker. Backup queues download commands on Program.comm, compresses
 * every received file with an external LZ4 tool, and zips the results into the chosen destination.
 * Restore sends a marker file, then every archive entry, then a closing marker straight through
 * Program.comm.Writer; its completion handler then resets the device and disconnects. DoWork
 * records its outcome in the success, icon and result fields, and RunWorkerCompleted reads them to
 * show the message and re-enable the controls. A one-second timer keeps the serial number labels
 * current.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Diagnostics;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ionic.Zip;

namespace BatteryLink
{
    public partial class Backup : Form
    {
        /// <summary>
        /// Written by BackupWorker_DoWork and read by BackupWorker_RunWorkerCompleted. DoWork
        /// resets this to false and the icon to Error at its start, so any early return is reported
        /// as a failure unless the branch changes the icon.
        /// </summary>
        private bool backupSuccess;
        private MessageBoxIcon backupMsgIcon;
        /// <summary>
        /// Every return path in DoWork sets this text before leaving; RunWorkerCompleted replaces
        /// it with the exception message when the run threw.
        /// </summary>
        private string backupResult;

        /// <summary>
        /// Restore counterparts of the backup outcome fields, used in the same way by
        /// RestoreWorker_DoWork and RestoreWorker_RunWorkerCompleted.
        /// </summary>
        private bool restoreSuccess;
        private MessageBoxIcon restoreMsgIcon;
        private string restoreResult;

        public Backup()
        {
            InitializeComponent();
            // Filled once here so the serial labels are correct before the first timer tick, which
            // comes 1000 ms later.
            RefreshSerialNumber();

            timer1.Enabled = true;
            timer1.Start();

            Icon = BatteryLink.Properties.Resources.DALTETEC;
            label1.Text = "DALTETEC-6500 Device";
            label6.Text = "DALTETEC-6500 Device";

            // The form icon is reused as the device picture on both the backup source and restore
            // destination panels.
            pictureBox4.Image = Icon.ToBitmap();
            pictureBox5.Image = Icon.ToBitmap();
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            RefreshSerialNumber();

        }
        
        /// <summary>
        /// Both tabs show the same serial number. A null Device is treated as no connection, and
        /// both labels then read "Not Found." instead of touching SerialNum.
        /// </summary>
        private void RefreshSerialNumber()
        {
            if (Program.comm.Device == null)
            {
                this.label7.Text = "Not Found.";
                this.label8.Text = "Not Found.";
                return;
            }

            this.label7.Text = Program.comm.SerialNum;
            this.label8.Text = Program.comm.SerialNum;
        }
        
        /// <summary>
        /// Polls the command queue every 100 ms until it is empty. It returns true at once if the
        /// queue is already empty, and false if the device disappears or the wait runs past the
        /// limit. With timeout 15000 the limit is 150 polls, so it gives up on the 151st, about
        /// 15.1 s in.
        /// </summary>
        private bool WaitCommFinish(object sender, int timeout)
        {
            int count = 0;
            while (Program.comm.PacketCount() > 0)
            {
                if (Program.comm.Device == null)
                {
                    return false;
                }

                Thread.Sleep(100);
                count++;
                if (count > (timeout / 100))
                {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Runs LZ4.exe from the folder stored as "DataDirectory" in the AppDomain data and returns
        /// its exit code; callers treat any non-zero code as a failed transfer. If the tool is
        /// still running after 60 s, reading ExitCode throws, and the exception ends the worker run
        /// and reaches RunWorkerCompleted through e.Error.
        /// </summary>
        private int LZ4Compress(string input, string output)
        {
            // The input is written after its download command has left the queue, so this waits
            // for it in 1 s steps. If it never appears, the loop ends after ten tries (about 10 s)
            // and the tool runs anyway, leaving its exit code to decide the outcome.
            for (int i = 0; i < 10; i++)
            {
                if (File.Exists(input) == true)
                {
                    break;
                }

                Thread.Sleep(1000);
            }

            string exeFileName;

            exeFileName = (string)AppDomain.CurrentDomain.GetData("DataDirectory") + "\\LZ4.exe";

            System.Diagnostics.Process consoleProcess = new System.Diagnostics.Process();

            consoleProcess.StartInfo.FileName = exeFileName;
            // Both paths are wrapped in quotes so paths containing spaces reach the tool as single
            // arguments.
            consoleProcess.StartInfo.Arguments = "-c0 \"" + input + "\" \"" + output + "\"";
            consoleProcess.StartInfo.ErrorDialog = true;
            consoleProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            consoleProcess.Start();
            consoleProcess.WaitForExit(60000);

            int exitCode = consoleProcess.ExitCode;
            consoleProcess.Dispose();
            return exitCode;
        }

        private void buttonBackupBrowse_Click(object sender, EventArgs e)
        {
            this.saveFileDialog1.Filter = "DALTETEC-6500 Backup File|*.sdb";
            this.saveFileDialog1.Title = "Save a Backup File";
            // The suggested name is a fixed prefix, the serial number and today's date as
            // year-month-day, for example ..._1234_<year>-<month>-<day>.
            this.saveFileDialog1.FileName = "DALTETEC-6500_Backup_" + Program.comm.SerialNum + "_" + String.Format("{0:yyyy-MM-dd}", DateTime.Now);
            // textBox1 is read-only, so only this dialog sets the destination, and only when it is
            // confirmed. The empty check before starting relies on that.
            if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.textBox1.Text = this.saveFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Runs on the worker thread, so every label and group box change goes through Invoke. The
        /// five labelled stages report progress 0, 5, 10, 15, then 15 to 90 across the units, and
        /// finally 100.
        /// </summary>
        private void BackupWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            backupSuccess = false;
            backupMsgIcon = MessageBoxIcon.Error;
            // Stays raised for the whole run, including early returns, and is lowered only in
            // BackupWorker_RunWorkerCompleted, which runs for every outcome.
            Program.StopScreenMeasure = true;

            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                groupBoxBackupSour.Enabled = false;
                groupBoxBackupDest.Enabled = false;
                buttonBackup.Text = "Cancel";
            }));

            (sender as BackgroundWorker).ReportProgress(0, null);


            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
             {
                 label3.Text = "[ 1 / 5 ] Waiting for previous operation to complete";

             }));
            // Commands already queued must drain first, with a 10 s limit, so the downloads below
            // are not mixed with earlier traffic.
            if (WaitCommFinish(sender, 10000) == false)
            {
                backupResult = "Please restart the program and try again.";
                return;
            }
            // Cancellation is checked only between stages and between units, so a cancel request
            // takes effect at the next check rather than during a transfer.
            if ((sender as BackgroundWorker).CancellationPending)
            {
                backupResult = "Backup was canceled by the user.";
                backupMsgIcon = MessageBoxIcon.Information;
                return;
            }

            (sender as BackgroundWorker).ReportProgress(5, null);



            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                label3.Text = "[ 2 / 5 ] Download battery reference...";
            }));

            // The files that earlier backups left in the data folder are removed, so the archive
            // holds only those that this run writes.
            foreach (string old in Directory.GetFiles(Program.comm.DataPath, "*.LZ4"))
                File.Delete(old);

            // Each download follows the same sequence: prepare the command, queue it, wait up to
            // 15 s for the queue to empty, then compress the received .DAT file into a .LZ4 file
            // beside it.
            ProtocolSendRefFile CmdRefFile = new ProtocolSendRefFile();
            CmdRefFile.PrepareSend();
            Program.comm.AddCommand(1000, CmdRefFile);

            if (WaitCommFinish(sender, 15000) == false)
            {
                backupResult = "Data transfer failed.";
                return;
            }

            string refFile = Program.comm.DataPath + "\\REF.DAT";
            string refFilelz4 = Program.comm.DataPath + "\\REF.LZ4";

            if (LZ4Compress(refFile, refFilelz4) != 0)
            {
                backupResult = "Data transfer failed.";
                return;
            }


            if ((sender as BackgroundWorker).CancellationPending)
            {
                backupResult = "Backup was canceled by the user.";
                backupMsgIcon = MessageBoxIcon.Information;
                return;
            }

            (sender as BackgroundWorker).ReportProgress(10, null);


            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                label3.Text = "[ 3 / 5 ] Download string list...";
            }));

            ProtocolSendUnitFile CmdUnitFile = new ProtocolSendUnitFile();
            CmdUnitFile.PrepareSend();

            Program.comm.AddCommand(1000, CmdUnitFile);

            if (WaitCommFinish(sender, 15000) == false)
            {
                backupResult = "Data transfer failed.";
                return;
            }

            // Same sequence as the reference file, producing ULIST.LZ4.
            string unitFile = Program.comm.DataPath + "\\ULIST.DAT";
            string unitlz4 = Program.comm.DataPath + "\\ULIST.LZ4";

            if (LZ4Compress(unitFile, unitlz4) != 0)
            {
                backupResult = "Data transfer failed.";
                return;
            }

            (sender as BackgroundWorker).ReportProgress(15, null);

            // The counter is 1-based, so the label reads "1 / N" for the first unit. With 4 units
            // the progress values are 15+75*1/4 = 33, then 52, 71 and 90; multiplying before
            // dividing keeps integer division from truncating to zero. With an empty table the
            // loop never runs and no division happens.
            int cnt = 1;

            foreach (DataSet.UnitRow u in Program.unitDataTable)
            {
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    backupResult = "Backup was canceled by the user.";
                    backupMsgIcon = MessageBoxIcon.Information;
                    return;
                }

                (sender as BackgroundWorker).ReportProgress(15 + 75 * cnt / Program.unitDataTable.Count, null);

                // Invoke blocks until the label is updated, so the lambda sees cnt before the
                // increment at the end of the iteration.
                this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    label3.Text = "[ 4 / 5 ] Download string record...( " + cnt + " / " + Program.unitDataTable.Count + " )";
                }));
                ProtocolSendSlotFile CmdSlotFile = new ProtocolSendSlotFile(Convert.ToInt16(u.Id));
                CmdSlotFile.PrepareSend();
                Program.comm.AddCommand(1000, CmdSlotFile);

                if (WaitCommFinish(sender, 15000) == false)
                {
                    backupResult = "Data transfer failed.";
                    return;
                }

                // The unit id is zero-padded to three digits, so id 7 gives PLACE007.DAT and
                // PLACE007.LZ4.
                string slotFile = Program.comm.DataPath + "\\PLACE" + String.Format("{0:000}", Convert.ToInt16(u.Id)) + ".DAT";
                string slotlz4 = Program.comm.DataPath + "\\PLACE" + String.Format("{0:000}", Convert.ToInt16(u.Id)) + ".LZ4";

                if (LZ4Compress(slotFile, slotlz4) != 0)
                {
                    backupResult = "Data transfer failed.";
                    return;
                }


                cnt++;

            }

            if ((sender as BackgroundWorker).CancellationPending)
            {
                backupResult = "Backup was canceled by the user.";
                backupMsgIcon = MessageBoxIcon.Information;
                return;
            }

            (sender as BackgroundWorker).ReportProgress(90, null);

            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                label3.Text = "[ 5 / 5 ] Save Backup data...";
            }));

            // The archive is written to the path chosen in the save dialog. Each entry is named by
            // the bare file name, so a restore sends files back under the same names, such as
            // REF.LZ4 or PLACE007.LZ4.
            using (ZipOutputStream s = new ZipOutputStream(this.textBox1.Text))
            {
                var fileDir = new DirectoryInfo(Program.comm.DataPath);
                // Every *.LZ4 file in the data folder, all written in this run, goes into the
                // archive in name order: PLACE entries, then REF, then ULIST.
                foreach (FileInfo file in fileDir.GetFiles("*.LZ4").OrderBy(f => f.Name))
                {
                    Console.WriteLine("file: {0}", file.FullName);
                    s.PutNextEntry(file.Name);
                    using (FileStream fs = File.Open(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        byte[] buffer = new byte[2048];
                        int n;
                        // Copies in 2048-byte chunks until Read returns 0 at end of file.
                        while ((n = fs.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            s.Write(buffer, 0, n);
                        }
                    }
                }
            }


            (sender as BackgroundWorker).ReportProgress(100, null);

            // Reached only after the using block has closed the archive, so success is never
            // reported for an unfinished file.
            backupSuccess = true;
            backupMsgIcon = MessageBoxIcon.Information;
            backupResult = "Backup successfully completed.";




        }

        /// <summary>
        /// The same button both starts and cancels. While a run is busy and no cancel is pending,
        /// it requests cancellation and shows "Stopping..."; a second click while the cancel is
        /// pending does nothing. When idle, it checks the connection and destination and then
        /// starts the worker.
        /// </summary>
        private void buttonBackup_Click(object sender, EventArgs e)
        {
            if (BackupWorker.IsBusy == true)
            {
                if (BackupWorker.CancellationPending == false)
                {
                    this.buttonBackup.Text = "Stopping...";
                    BackupWorker.CancelAsync();
                    return;
                }
            }
            else
            {
                if (Program.comm.Device == null)
                {
                    MessageBox.Show("Check the connection and try again.");
                    return;
                }

                if (this.textBox1.Text == "")
                {
                    MessageBox.Show("Please set destination.");
                    return;
                }

                // This warning is informational only; the backup still starts after it is
                // dismissed.
                if (Program.main.tabControl.TabPages.Contains(Program.main.tabPageLogger) == true)
                {
                    MessageBox.Show("Logger, capacity measurement data is not included in the backup.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                BackupWorker.RunWorkerAsync();
                this.buttonBackup.Text = "Cancel";
            }

        }

        private void BackupWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                // The values DoWork reports stay within 0 to 100.
                this.progressBar1.Value = e.ProgressPercentage;
            }));
        }

        /// <summary>
        /// Shows the outcome first, then re-enables the inputs and restores the button caption.
        /// StopScreenMeasure is lowered last, after the UI has been reset.
        /// </summary>
        private void BackupWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A run that threw reports its error; the icon is still the error one DoWork set.
            if (e.Error != null)
            {
                backupResult = e.Error.Message;
            }
            MessageBox.Show(backupResult, "Restoration", MessageBoxButtons.OK, backupMsgIcon, MessageBoxDefaultButton.Button1);

            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                groupBoxBackupSour.Enabled = true;
                groupBoxBackupDest.Enabled = true;
                buttonBackup.Text = "Backup";

                // Both cancel and failure show "Canceled", because only a completed run sets
                // backupSuccess.
                if (backupSuccess == false)
                {
                    label3.Text = "Canceled";
                }
                else
                {
                    label3.Text = "Finish";
                }

            }));

            Program.StopScreenMeasure = false;
        }



        /// <summary>
        /// Unlike the backup, this writes directly through Program.comm.Writer rather than the
        /// command queue, after waiting up to 5 s for queued commands to drain. The sequence is
        /// RESTORE.PRE, every archive entry in archive order, then RESTORE.POS. Any write result
        /// other than ErrorCode.None ends the run as a failure.
        /// </summary>
        private void RestoreWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            restoreSuccess = false;
            restoreMsgIcon = MessageBoxIcon.Error;
            int bytesWritten;
            // The fixed 256-byte buffer serves as the content of both marker files.
            byte[] dummy = new byte[256];

            Program.StopScreenMeasure = true;

            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                groupBoxRestSour.Enabled = false;
                groupBoxRestDest.Enabled = false;
                buttonRest.Text = "Cancel";

            }));

            (sender as BackgroundWorker).ReportProgress(0, null);

            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                label4.Text = "[ 1 / 3 ] Waiting for previous operation to complete";

            }));
            if (WaitCommFinish(sender, 5000) == false)
            {
                restoreResult = "Please restart the program and try again.";
                return;
            }

            if ((sender as BackgroundWorker).CancellationPending)
            {
                restoreResult = "Data transfer was canceled by the user.\r\nTo cancel operation, restart device.";
                restoreMsgIcon = MessageBoxIcon.Information;
                return;
            }

            (sender as BackgroundWorker).ReportProgress(5, null);

            using (MemoryStream ms = new MemoryStream(dummy))
            {
                ProtocolSendFile CmdSendFile = new ProtocolSendFile("RESTORE.PRE", ms);
                CmdSendFile.PrepareSend();
                if (Program.comm.Writer.Write(CmdSendFile.RawMessage, 1000000, out bytesWritten) != LibUsbDotNet.Main.ErrorCode.None)
                {
                    restoreResult = "Data transfer failed.";
                    return;
                }
            }

            if ((sender as BackgroundWorker).CancellationPending)
            {
                restoreResult = "Data transfer was canceled by the user.\r\nTo cancel operation, restart device.";
                restoreMsgIcon = MessageBoxIcon.Information;
                return;
            }

            // Each entry is extracted fully into memory and sent under its own entry name; the
            // stopwatch only times each send for the console log.
            using (ZipFile zip = ZipFile.Read(this.textBox2.Text))
            {

                int idx = 0;
                foreach (ZipEntry entry in zip)
                {
                    idx++;
                    Stopwatch sw = new Stopwatch();
                    sw.Reset();
                    sw.Start();

                    using (MemoryStream ms = new MemoryStream())
                    {
                        entry.Extract(ms);
                        Console.WriteLine(ms.Length);
                        ProtocolSendFile CmdSendFile = new ProtocolSendFile(entry.FileName, ms);
                        CmdSendFile.PrepareSend();
                        if (Program.comm.Writer.Write(CmdSendFile.RawMessage, 1000000, out bytesWritten) != LibUsbDotNet.Main.ErrorCode.None)
                        {
                            restoreResult = "Data transfer failed.";
                            return;
                        }
                        sw.Stop();
                        Console.WriteLine(entry.FileName + " ==> " + sw.ElapsedMilliseconds.ToString() + "ms");
                    }
                    (sender as BackgroundWorker).ReportProgress(5 + 90 * idx / zip.Count, null);
                    this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                    {
                        label4.Text = "[ 2 / 3 ] Download data ( " + idx + " / " + zip.Count + " )";

                    }));


                    if ((sender as BackgroundWorker).CancellationPending)
                    {
                        restoreResult = "Data transfer was canceled by the user.\r\nTo cancel operation, restart device.";
                        restoreMsgIcon = MessageBoxIcon.Information;
                        return;
                    }
                }
            }

            // The closing marker is sent only after every entry has been written successfully.
            using (MemoryStream ms = new MemoryStream(dummy))
            {
                ProtocolSendFile CmdSendFile = new ProtocolSendFile("RESTORE.POS", ms);
                CmdSendFile.PrepareSend();
                if (Program.comm.Writer.Write(CmdSendFile.RawMessage, 1000000, out bytesWritten) != LibUsbDotNet.Main.ErrorCode.None)
                {
                    restoreResult = "Data transfer failed.";
                    return;
                }
            }

            // The worker pauses two seconds after the closing marker before reporting 95 and
            // marking success.
            System.Threading.Thread.Sleep(2000);

            (sender as BackgroundWorker).ReportProgress(95, null);
            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                label4.Text = "[ 3 / 3 ] Reboot Device.";

            }));

            restoreSuccess = true;
            restoreMsgIcon = MessageBoxIcon.Information;
            restoreResult = "Data transfer successfully completed and ready for restoration.\r\nDevice is restarted, will start restoration.";

            (sender as BackgroundWorker).ReportProgress(100, null);
           

        }

        private void RestoreWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                this.progressBar2.Value = e.ProgressPercentage;

            }));
        }

        /// <summary>
        /// Runs for every outcome, including cancel and failure. It waits two seconds, sends a
        /// reset message, ignores that write's result and disconnects, all before the message box
        /// appears. After any restore attempt the device connection is therefore closed.
        /// </summary>
        private void RestoreWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            Thread.Sleep(2000);
            int bytesWritten;
            ProtocolReset ResetMsg = new ProtocolReset();
            ResetMsg.PrepareSend();
            Program.comm.Writer.Write(ResetMsg.RawMessage, 1000000, out bytesWritten);
            Program.comm.Disconnect();
            // A run that threw reports its error; the icon is still the error one DoWork set.
            if (e.Error != null)
            {
                restoreResult = e.Error.Message;
            }
            MessageBox.Show(restoreResult, "Restoration", MessageBoxButtons.OK, restoreMsgIcon, MessageBoxDefaultButton.Button1);

            this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                groupBoxRestSour.Enabled = true;
                groupBoxRestDest.Enabled = true;
                buttonRest.Text = "Restore";

                // On failure or cancel the progress bar is cleared here; the backup side leaves
                // its bar at the last value.
                if (restoreSuccess == false)
                {
                    progressBar2.Value = 0;
                    label4.Text = "Canceled";
                }
                else
                {
                    label4.Text = "Finish";
                }

            }));

            Program.StopScreenMeasure = false;

        }

        /// <summary>
        /// textBox2 is read-only, so this dialog is the only way to set the restore source, and
        /// only when it is confirmed.
        /// </summary>
        private void buttonRestoreBrowse_Click(object sender, EventArgs e)
        {
            this.openFileDialog1.Filter = "ZENVOVAN 900 Backup File|*.sdb";
            this.openFileDialog1.Title = "Select a Backup File";
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.textBox2.Text = this.openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Uses the same start-or-cancel toggle as the backup button. Before starting it also
        /// requires a connected device, a chosen source file and explicit confirmation.
        /// </summary>
        private void buttonRestore_Click(object sender, EventArgs e)
        {
            if (RestoreWorker.IsBusy == true)
            {
                if (RestoreWorker.CancellationPending == false)
                {
                    this.buttonRest.Text = "Stopping...";

                    RestoreWorker.CancelAsync();

                    return;
                }
            }
            else
            {
                if (Program.comm.Device == null)
                {
                    MessageBox.Show("Check the connection and try again.");
                    return;
                }

                if (this.textBox2.Text == "")
                {
                    MessageBox.Show("Please set source backup.");
                    return;
                }

                // No is the default button (Button2), so pressing Enter does not start the
                // overwrite.
                DialogResult dr = MessageBox.Show("If proceed with the restoration, you will lose all data on the target device.\r\nDo you want to continue?", "Restoration", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                if (dr == DialogResult.Yes)
                {
                    RestoreWorker.RunWorkerAsync();
                    buttonRest.Text = "Cancel";
                }
            }
        }
    }
}
