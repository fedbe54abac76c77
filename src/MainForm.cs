/*
 * Main window code: Backup opens as a modal dialog and is disposed on close, and Report is one
 * reusable window kept in Program.report and recreated once disposed.
 */
using System;
using System.Windows.Forms;

namespace BatteryLink
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        private void menuBackup_Click(object sender, EventArgs e)
        {
            using (Backup backup = new Backup())
            {
                backup.ShowDialog(this);
            }
        }

        private void menuReport_Click(object sender, EventArgs e)
        {
            if (Program.report == null || Program.report.IsDisposed)
                Program.report = new Report();
            Program.report.Show();
            Program.report.Activate();
        }
    }
}
