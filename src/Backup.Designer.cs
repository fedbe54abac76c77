namespace BatteryLink
{
    partial class Backup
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Backup));
            this.tabControlBackRes = new System.Windows.Forms.TabControl();
            this.tabPageBackup = new System.Windows.Forms.TabPage();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.buttonBackup = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBoxBackupDest = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.button1 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBoxBackupSour = new System.Windows.Forms.GroupBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPageRestore = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonRest = new System.Windows.Forms.Button();
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBoxRestDest = new System.Windows.Forms.GroupBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.groupBoxRestSour = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.buttonRestOpen = new System.Windows.Forms.Button();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.BackupWorker = new System.ComponentModel.BackgroundWorker();
            this.RestoreWorker = new System.ComponentModel.BackgroundWorker();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.tabControlBackRes.SuspendLayout();
            this.tabPageBackup.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBoxBackupDest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBoxBackupSour.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.tabPageRestore.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBoxRestDest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.groupBoxRestSour.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControlBackRes
            // 
            resources.ApplyResources(this.tabControlBackRes, "tabControlBackRes");
            this.tabControlBackRes.Controls.Add(this.tabPageBackup);
            this.tabControlBackRes.Controls.Add(this.tabPageRestore);
            this.tabControlBackRes.Name = "tabControlBackRes";
            this.tabControlBackRes.SelectedIndex = 0;
            // 
            // tabPageBackup
            // 
            resources.ApplyResources(this.tabPageBackup, "tabPageBackup");
            this.tabPageBackup.Controls.Add(this.groupBox6);
            this.tabPageBackup.Controls.Add(this.groupBoxBackupDest);
            this.tabPageBackup.Controls.Add(this.pictureBox1);
            this.tabPageBackup.Controls.Add(this.groupBoxBackupSour);
            this.tabPageBackup.Name = "tabPageBackup";
            this.tabPageBackup.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Controls.Add(this.buttonBackup);
            this.groupBox6.Controls.Add(this.progressBar1);
            this.groupBox6.Controls.Add(this.label3);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // buttonBackup
            // 
            resources.ApplyResources(this.buttonBackup, "buttonBackup");
            this.buttonBackup.Name = "buttonBackup";
            this.buttonBackup.UseVisualStyleBackColor = true;
            this.buttonBackup.Click += new System.EventHandler(this.buttonBackup_Click);
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // groupBoxBackupDest
            // 
            resources.ApplyResources(this.groupBoxBackupDest, "groupBoxBackupDest");
            this.groupBoxBackupDest.Controls.Add(this.label10);
            this.groupBoxBackupDest.Controls.Add(this.pictureBox6);
            this.groupBoxBackupDest.Controls.Add(this.button1);
            this.groupBoxBackupDest.Controls.Add(this.textBox1);
            this.groupBoxBackupDest.Name = "groupBoxBackupDest";
            this.groupBoxBackupDest.TabStop = false;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // pictureBox6
            // 
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.buttonBackupBrowse_Click);
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // groupBoxBackupSour
            // 
            resources.ApplyResources(this.groupBoxBackupSour, "groupBoxBackupSour");
            this.groupBoxBackupSour.Controls.Add(this.pictureBox5);
            this.groupBoxBackupSour.Controls.Add(this.label7);
            this.groupBoxBackupSour.Controls.Add(this.label2);
            this.groupBoxBackupSour.Controls.Add(this.label1);
            this.groupBoxBackupSour.Name = "groupBoxBackupSour";
            this.groupBoxBackupSour.TabStop = false;
            // 
            // pictureBox5
            // 
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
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
            // tabPageRestore
            // 
            resources.ApplyResources(this.tabPageRestore, "tabPageRestore");
            this.tabPageRestore.Controls.Add(this.groupBox2);
            this.tabPageRestore.Controls.Add(this.groupBoxRestDest);
            this.tabPageRestore.Controls.Add(this.pictureBox2);
            this.tabPageRestore.Controls.Add(this.groupBoxRestSour);
            this.tabPageRestore.Name = "tabPageRestore";
            this.tabPageRestore.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.buttonRest);
            this.groupBox2.Controls.Add(this.progressBar2);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // buttonRest
            // 
            resources.ApplyResources(this.buttonRest, "buttonRest");
            this.buttonRest.Name = "buttonRest";
            this.buttonRest.UseVisualStyleBackColor = true;
            this.buttonRest.Click += new System.EventHandler(this.buttonRestore_Click);
            // 
            // progressBar2
            // 
            resources.ApplyResources(this.progressBar2, "progressBar2");
            this.progressBar2.Name = "progressBar2";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // groupBoxRestDest
            // 
            resources.ApplyResources(this.groupBoxRestDest, "groupBoxRestDest");
            this.groupBoxRestDest.Controls.Add(this.pictureBox4);
            this.groupBoxRestDest.Controls.Add(this.label8);
            this.groupBoxRestDest.Controls.Add(this.label5);
            this.groupBoxRestDest.Controls.Add(this.label6);
            this.groupBoxRestDest.Name = "groupBoxRestDest";
            this.groupBoxRestDest.TabStop = false;
            // 
            // pictureBox4
            // 
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // groupBoxRestSour
            // 
            resources.ApplyResources(this.groupBoxRestSour, "groupBoxRestSour");
            this.groupBoxRestSour.Controls.Add(this.label9);
            this.groupBoxRestSour.Controls.Add(this.pictureBox3);
            this.groupBoxRestSour.Controls.Add(this.buttonRestOpen);
            this.groupBoxRestSour.Controls.Add(this.textBox2);
            this.groupBoxRestSour.Name = "groupBoxRestSour";
            this.groupBoxRestSour.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // pictureBox3
            // 
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // buttonRestOpen
            // 
            resources.ApplyResources(this.buttonRestOpen, "buttonRestOpen");
            this.buttonRestOpen.Name = "buttonRestOpen";
            this.buttonRestOpen.UseVisualStyleBackColor = true;
            this.buttonRestOpen.Click += new System.EventHandler(this.buttonRestoreBrowse_Click);
            // 
            // textBox2
            // 
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            // 
            // saveFileDialog1
            // 
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // BackupWorker
            // 
            this.BackupWorker.WorkerReportsProgress = true;
            this.BackupWorker.WorkerSupportsCancellation = true;
            this.BackupWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackupWorker_DoWork);
            this.BackupWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BackupWorker_ProgressChanged);
            this.BackupWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackupWorker_RunWorkerCompleted);
            // 
            // RestoreWorker
            // 
            this.RestoreWorker.WorkerReportsProgress = true;
            this.RestoreWorker.WorkerSupportsCancellation = true;
            this.RestoreWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.RestoreWorker_DoWork);
            this.RestoreWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.RestoreWorker_ProgressChanged);
            this.RestoreWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.RestoreWorker_RunWorkerCompleted);
            // 
            // openFileDialog1
            // 
            resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
            // 
            // Backup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControlBackRes);
            this.Name = "Backup";
            this.tabControlBackRes.ResumeLayout(false);
            this.tabPageBackup.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBoxBackupDest.ResumeLayout(false);
            this.groupBoxBackupDest.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBoxBackupSour.ResumeLayout(false);
            this.groupBoxBackupSour.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.tabPageRestore.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBoxRestDest.ResumeLayout(false);
            this.groupBoxRestDest.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.groupBoxRestSour.ResumeLayout(false);
            this.groupBoxRestSour.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TabControl tabControlBackRes;
        private System.Windows.Forms.TabPage tabPageBackup;
        private System.Windows.Forms.TabPage tabPageRestore;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.GroupBox groupBoxBackupDest;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox groupBoxBackupSour;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ProgressBar progressBar2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBoxRestDest;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.GroupBox groupBoxRestSour;
        private System.Windows.Forms.Button buttonRestOpen;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button buttonBackup;
        private System.Windows.Forms.Button buttonRest;
        private System.ComponentModel.BackgroundWorker BackupWorker;
        private System.ComponentModel.BackgroundWorker RestoreWorker;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.PictureBox pictureBox5;
    }
}
