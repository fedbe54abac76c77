namespace BatteryLink
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuBackup = new System.Windows.Forms.ToolStripMenuItem();
            this.menuReport = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageMonitor = new System.Windows.Forms.TabPage();
            this.monitorChart1 = new BatteryLink.MonitorChart();
            this.tabPageLogger = new System.Windows.Forms.TabPage();
            this.loggerPannel1 = new BatteryLink.LoggerPannel();
            this.tabPageMerge = new System.Windows.Forms.TabPage();
            this.mergeDB1 = new BatteryLink.Pannel.MergeDB();
            this.tabPageRemote = new System.Windows.Forms.TabPage();
            this.remote1 = new BatteryLink.Remote();
            this.menuStrip1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageMonitor.SuspendLayout();
            this.tabPageLogger.SuspendLayout();
            this.tabPageMerge.SuspendLayout();
            this.tabPageRemote.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuBackup,
            this.menuReport});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(784, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // menuBackup
            // 
            this.menuBackup.Name = "menuBackup";
            this.menuBackup.Text = "Backup / Restore";
            this.menuBackup.Click += new System.EventHandler(this.menuBackup_Click);
            // 
            // menuReport
            // 
            this.menuReport.Name = "menuReport";
            this.menuReport.Text = "Report";
            this.menuReport.Click += new System.EventHandler(this.menuReport_Click);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageMonitor);
            this.tabControl.Controls.Add(this.tabPageLogger);
            this.tabControl.Controls.Add(this.tabPageMerge);
            this.tabControl.Controls.Add(this.tabPageRemote);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 24);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(784, 537);
            this.tabControl.TabIndex = 1;
            // 
            // tabPageMonitor
            // 
            this.tabPageMonitor.Controls.Add(this.monitorChart1);
            this.tabPageMonitor.Name = "tabPageMonitor";
            this.tabPageMonitor.Text = "Monitor";
            this.tabPageMonitor.UseVisualStyleBackColor = true;
            // 
            // monitorChart1
            // 
            this.monitorChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.monitorChart1.Name = "monitorChart1";
            // 
            // tabPageLogger
            // 
            this.tabPageLogger.Controls.Add(this.loggerPannel1);
            this.tabPageLogger.Name = "tabPageLogger";
            this.tabPageLogger.Text = "Logger";
            this.tabPageLogger.UseVisualStyleBackColor = true;
            // 
            // loggerPannel1
            // 
            this.loggerPannel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loggerPannel1.Name = "loggerPannel1";
            // 
            // tabPageMerge
            // 
            this.tabPageMerge.AutoScroll = true;
            this.tabPageMerge.Controls.Add(this.mergeDB1);
            this.tabPageMerge.Name = "tabPageMerge";
            this.tabPageMerge.Text = "Merge";
            this.tabPageMerge.UseVisualStyleBackColor = true;
            // 
            // mergeDB1
            // 
            this.mergeDB1.Location = new System.Drawing.Point(0, 0);
            this.mergeDB1.Name = "mergeDB1";
            // 
            // tabPageRemote
            // 
            this.tabPageRemote.Controls.Add(this.remote1);
            this.tabPageRemote.Name = "tabPageRemote";
            this.tabPageRemote.Text = "Remote";
            this.tabPageRemote.UseVisualStyleBackColor = true;
            // 
            // remote1
            // 
            this.remote1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.remote1.Name = "remote1";
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Battery Tester";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabPageMonitor.ResumeLayout(false);
            this.tabPageLogger.ResumeLayout(false);
            this.tabPageMerge.ResumeLayout(false);
            this.tabPageRemote.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuBackup;
        private System.Windows.Forms.ToolStripMenuItem menuReport;
        public System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageMonitor;
        public BatteryLink.MonitorChart monitorChart1;
        public System.Windows.Forms.TabPage tabPageLogger;
        public BatteryLink.LoggerPannel loggerPannel1;
        private System.Windows.Forms.TabPage tabPageMerge;
        private BatteryLink.Pannel.MergeDB mergeDB1;
        private System.Windows.Forms.TabPage tabPageRemote;
        private BatteryLink.Remote remote1;
    }
}
